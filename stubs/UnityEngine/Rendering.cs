// Stand-in for the Unity engine's cameras and rendering. Cameras project in perspective onto a
// 1920 x 1080 screen; renderers, materials, meshes, textures, sprites, fonts, the terrain and the
// image effect only hold their values, and nothing is drawn.
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine {

    /// <summary>
    /// Always projects in perspective over the whole screen and ignores orthographic and
    /// orthographicSize, unlike Unity, which projects orthographically when orthographic is set.
    /// </summary>
    public class Camera : Behaviour {
        public float fieldOfView = 60f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public RenderTexture targetTexture;

        public static Camera[] allCameras {
            get { return new List<Camera>(Object.FindObjectsOfType<Camera>(false)).FindAll(c => c.enabled).ToArray(); }
        }

        float aspect { get { return (float)Screen.width / Screen.height; } }
        float tanHalf { get { return Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }

        // Camera space direction of a screen point at depth 1.
        Vector3 Direction(Vector3 screen) {
            return new Vector3((screen.x / Screen.width * 2f - 1f) * tanHalf * aspect, (screen.y / Screen.height * 2f - 1f) * tanHalf, 1f);
        }

        public Ray ScreenPointToRay(Vector3 position) { return new Ray(transform.position, transform.rotation * Direction(position)); }
        public Vector3 ScreenToWorldPoint(Vector3 position) { return transform.position + transform.rotation * (Direction(position) * position.z); }

        public Vector3 WorldToScreenPoint(Vector3 position) {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3((local.x / (local.z * tanHalf * aspect) + 1f) * 0.5f * Screen.width,
                (local.y / (local.z * tanHalf) + 1f) * 0.5f * Screen.height, local.z);
        }

        /// <summary>
        /// Draws nothing, unlike Unity, where Render draws the camera's view into its target.
        /// </summary>
        public void Render() { }
    }

    public class Renderer : Component {
        public bool enabled = true;
        public bool receiveShadows = true;
        public ShadowCastingMode shadowCastingMode = ShadowCastingMode.On;
        public Material sharedMaterial;

        /// <summary>
        /// Returns the shared material itself, creating one if none is set, unlike Unity, which
        /// gives the renderer its own copy on first use.
        /// </summary>
        public Material material {
            get { return sharedMaterial ?? (sharedMaterial = new Material()); }
            set { sharedMaterial = value; }
        }

        // The blank placeholder art is a unit cube at the transform.
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public class TrailRenderer : Renderer {
        public float startWidth = 1f;
        public float time = 5f;
    }

    public class Material : Object {
        public Texture mainTexture;
        Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }
    }

    public class Mesh : Object {
        public Vector3[] vertices = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public int[] triangles = new int[0];
    }

    public class MeshFilter : Component {
        public Mesh sharedMesh;
        public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
    }

    public class Texture : Object { }

    public enum TextureFormat { RGB24 }

    public class Texture2D : Texture {
        public int width, height;

        public Texture2D(int width, int height) {
            this.width = width;
            this.height = height;
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
        /// <summary>
        /// Copies no pixels, unlike Unity, which reads them from the active render target.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
    }

    public class RenderTexture : Texture {
        public static RenderTexture active;
        public int width, height;

        public RenderTexture(int width, int height, int depth) {
            this.width = width;
            this.height = height;
        }

        public void Release() { }
    }

    public class Sprite : Object { }
    public class Font : Object { }

    public class TerrainData : Object {
        public Vector3 size;
    }

    public class Terrain : Behaviour {
        public TerrainData terrainData;
    }
}

namespace UnityEngine.Rendering {
    public enum ShadowCastingMode { Off, On }
}

namespace UnityStandardAssets.ImageEffects {
    // The grey image effect of the standard assets; here only its enabled flag.
    public class Grayscale : UnityEngine.MonoBehaviour { }
}
