/*
 * Renders the terrain once from above with this camera, copies the 2048×2048 pixels of
 * renderTexture into a Texture2D used by the map background material, then releases the render
 * target and deactivates itself.
 */
using UnityEngine;

public class RenderMapBG : MonoBehaviour {

	public RenderTexture renderTexture;
	public Texture2D targetTexture2D;
	public Material mapBGMaterial;

	Terrain targetTerrain;
	Texture2D tex;
	Camera thisCamera;

	void Start () {

		targetTerrain = GameObject.Find ("Terrain").GetComponent<Terrain>();
		thisCamera = GetComponent<Camera>();

		// Centre of the terrain, then raised to 10 units above its top; orthographicSize of half
		// the width covers the whole x extent.
		transform.position = targetTerrain.transform.position + (targetTerrain.terrainData.size/2);
		transform.position = new Vector3 (transform.position.x, transform.position.y + targetTerrain.terrainData.size.y/2 + 10, transform.position.z);
		thisCamera.orthographicSize = targetTerrain.terrainData.size.x/2;

		thisCamera.Render();
		RenderTexture.active = renderTexture;
		tex = new Texture2D(2048, 2048, TextureFormat.RGB24, false);
		tex.ReadPixels(new Rect(0, 0, 2048, 2048), 0, 0);
		tex.Apply();
		targetTexture2D = tex;
		mapBGMaterial.mainTexture = targetTexture2D;

		gameObject.SetActive(false);
		RenderTexture.active = null;
		renderTexture.Release ();
		gameObject.SetActive(false);

	}

}
