// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform and RectTransform, with Unity's null for destroyed objects, cloning,
// delayed destruction and messages called by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {

    public class Object {
        [NonSerialized] internal bool destroyed;
        string objectName = string.Empty;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public static bool operator ==(Object a, Object b) {
            bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
        public override int GetHashCode() { return base.GetHashCode(); }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, position, rotation); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, Quaternion.identity); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t) {
            if (obj != null) PlayerLoop.destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        /// <summary>
        /// Only components are collected, so asking for GameObject gives an empty array here,
        /// unlike Unity, where FindObjectsOfType&lt;GameObject&gt; returns game objects.
        /// </summary>
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object {
            List<T> found = new List<T>();
            foreach (GameObject go in PlayerLoop.objects)
                if (!go.destroyed && (includeInactive || go.activeInHierarchy))
                    foreach (Component c in go.components) if (c is T t) found.Add(t);
            return found.ToArray();
        }

        static Object Clone(Object original, Vector3? position, Quaternion rotation) {
            GameObject source = original is Component oc ? oc.gameObject : (GameObject)original;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(source, map);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map) CopyFields(pair.Key, pair.Value, map);
            copy.transform.position = position ?? source.transform.position;
            copy.transform.rotation = position.HasValue ? rotation : source.transform.rotation;
            PlayerLoop.Wake(copy);
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map) {
            GameObject copy = new GameObject(source.name, source.transform is RectTransform);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.activeSelfValue = source.activeSelfValue;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components) {
                if (c is Transform) continue;
                Component added = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(added);
                map[c] = added;
            }
            foreach (Transform child in source.transform.children) {
                GameObject childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        /// <summary>
        /// Every instance field not marked NonSerialized is copied, private ones included, and
        /// values that are not engine objects or arrays of them, such as lists, are shared by
        /// reference. Unity copies only serialized fields and gives the clone its own copies of
        /// serialized lists and arrays.
        /// </summary>
        static void CopyFields(Object from, Object to, Dictionary<Object, Object> map) {
            if (from is GameObject) return;
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType) {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    if (f.IsNotSerialized) continue;
                    object value = f.GetValue(from);
                    if (value is Object o && o != null && map.TryGetValue(o, out Object mapped)) value = mapped;
                    else if (value is Object[] array) {
                        Array copied = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                        for (int i = 0; i < array.Length; i++)
                            copied.SetValue(array[i] != null && map.TryGetValue(array[i], out Object m) ? m : array[i], i);
                        value = copied;
                    }
                    f.SetValue(to, value);
                }
            }
        }
    }

    public sealed class GameObject : Object {
        [NonSerialized] internal List<Component> components = new List<Component>();
        [NonSerialized] internal bool activeSelfValue = true;
        [NonSerialized] Transform transformValue;

        public string tag = "Untagged";
        public int layer;

        public GameObject(string name, params Type[] components) : this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0) {
            foreach (Type type in components)
                if (type != typeof(RectTransform) && type != typeof(Transform)) AddComponent(type);
        }

        internal GameObject(string name, bool rect) {
            this.name = name;
            transformValue = rect ? new RectTransform() : new Transform();
            Attach(transformValue);
            PlayerLoop.objects.Add(this);
        }

        public Transform transform { get { return transformValue; } }
        public bool activeSelf { get { return activeSelfValue; } }

        public bool activeInHierarchy {
            get { return activeSelfValue && !destroyed && (transformValue.parent == null || transformValue.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value) {
            if (activeSelfValue == value) return;
            activeSelfValue = value;
            if (value) PlayerLoop.Wake(this);
        }

        internal void Attach(Component c) {
            c.owner = this;
            components.Add(c);
        }

        public Component AddComponent(Type type) {
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (c is Behaviour b && activeInHierarchy && !PlayerLoop.loading) PlayerLoop.Awaken(b);
            return c;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public T GetComponent<T>() {
            foreach (Component c in components) if (c is T t && !c.destroyed) return t;
            return default(T);
        }

        public T[] GetComponents<T>() {
            List<T> found = new List<T>();
            foreach (Component c in components) if (c is T t && !c.destroyed) found.Add(t);
            return found.ToArray();
        }

        public T GetComponentInChildren<T>() {
            T[] all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>() {
            List<T> found = new List<T>();
            Collect(found);
            return found.ToArray();
        }

        void Collect<T>(List<T> found) {
            if (!activeInHierarchy) return;
            found.AddRange(GetComponents<T>());
            foreach (Transform child in transformValue.children) child.gameObject.Collect(found);
        }

        /// <summary>
        /// A missing receiver is silently ignored in this stub, while Unity's SendMessage logs an
        /// error by default when no component has the method.
        /// </summary>
        public void SendMessage(string methodName) {
            foreach (MonoBehaviour m in GetComponents<MonoBehaviour>()) m.Send(methodName, null);
        }

        /// <summary>
        /// Only the exact name is compared in this stub, while Unity also accepts a path with
        /// slashes.
        /// </summary>
        public static GameObject Find(string name) {
            foreach (GameObject go in PlayerLoop.objects)
                if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }

        /// <summary>
        /// A tag that is not defined just gives an empty array in this stub, unlike Unity, which
        /// throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) {
            return PlayerLoop.objects.FindAll(go => go.tag == tag && go.activeInHierarchy).ToArray();
        }
    }

    public class Component : Object {
        [NonSerialized] internal GameObject owner;

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }
        public override string name { get { return owner.name; } set { owner.name = value; } }
        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(); }
        internal virtual void EngineStep() { }
    }

    public class Behaviour : Component {
        bool enabledValue = true;
        [NonSerialized] internal bool awoken, started;

        /// <summary>
        /// The setter itself sends no OnEnable or OnDisable, unlike Unity. It only calls
        /// EnabledChanged, which is empty unless a subclass overrides it.
        /// </summary>
        public bool enabled {
            get { return enabledValue; }
            set { if (enabledValue != value) { enabledValue = value; EnabledChanged(); } }
        }

        public bool isActiveAndEnabled { get { return enabledValue && owner.activeInHierarchy; } }
        internal virtual void EnabledChanged() { }
    }

    public class MonoBehaviour : Behaviour {
        static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();

        // Calls the message by name as Unity does, private or inherited, with or without its argument.
        internal bool Send(string message, object argument) {
            string key = GetType().FullName + "." + message;
            if (!messages.TryGetValue(key, out MethodInfo method)) {
                for (Type t = GetType(); method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.Name == message && m.GetParameters().Length <= 1) method = m;
                messages[key] = method;
            }
            if (method == null) return false;
            try {
                method.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { argument });
            } catch (TargetInvocationException e) {
                Debug.LogException(e.InnerException);
            }
            return true;
        }
    }

    public enum Space { World, Self }

    public class Transform : Component, IEnumerable {
        Vector3 localPositionValue;
        Quaternion localRotationValue = Quaternion.identity;
        Vector3 localScaleValue = Vector3.one;
        [NonSerialized] Transform parentValue;
        [NonSerialized] internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get { return localPositionValue; } set { localPositionValue = value; } }
        public Quaternion localRotation { get { return localRotationValue; } set { localRotationValue = value; } }
        public Vector3 localScale { get { return localScaleValue; } set { localScaleValue = value; } }

        public Vector3 position {
            get { return parentValue == null ? localPositionValue : parentValue.TransformPoint(localPositionValue); }
            set { localPositionValue = parentValue == null ? value : parentValue.InverseTransformPoint(value); }
        }

        public Quaternion rotation {
            get { return parentValue == null ? localRotationValue : parentValue.rotation * localRotationValue; }
            set { localRotationValue = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value; }
        }

        /// <summary>
        /// Scales multiply axis by axis and ignore the parents' rotations, whereas Unity's
        /// lossyScale takes rotation into account.
        /// </summary>
        public Vector3 lossyScale { get { return parentValue == null ? localScaleValue : Vector3.Scale(parentValue.lossyScale, localScaleValue); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public int childCount { get { return children.Count; } }
        public Transform parent { get { return parentValue; } set { SetParent(value, true); } }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays) {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            if (parentValue != null) parentValue.children.Remove(this);
            parentValue = p;
            if (p != null) p.children.Add(this);
            if (!worldPositionStays) return;
            position = pos;
            rotation = rot;
            localScale = p == null ? scale : Divide(scale, p.lossyScale);
        }

        static Vector3 Divide(Vector3 a, Vector3 b) {
            return new Vector3(b.x == 0 ? a.x : a.x / b.x, b.y == 0 ? a.y : a.y / b.y, b.z == 0 ? a.z : a.z / b.z);
        }

        public Vector3 TransformPoint(Vector3 point) {
            Vector3 p = localPositionValue + localRotationValue * Vector3.Scale(localScaleValue, point);
            return parentValue == null ? p : parentValue.TransformPoint(p);
        }

        public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }

        public Vector3 InverseTransformPoint(Vector3 point) {
            if (parentValue != null) point = parentValue.InverseTransformPoint(point);
            return Divide(Quaternion.Inverse(localRotationValue) * (point - localPositionValue), localScaleValue);
        }

        public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z), Space.Self); }
        public void Translate(float x, float y, float z, Space relativeTo) { Translate(new Vector3(x, y, z), relativeTo); }

        public void Translate(Vector3 translation, Space relativeTo) {
            position += relativeTo == Space.Self ? rotation * translation : translation;
        }

        public void Rotate(float x, float y, float z) { localRotationValue = localRotationValue * Quaternion.Euler(x, y, z); }
        public void Rotate(Vector3 axis, float angle) { localRotationValue = localRotationValue * Quaternion.AngleAxis(angle, axis); }
        public void LookAt(Transform target) { LookAt(target.position); }

        public void LookAt(Vector3 worldPosition) {
            Vector3 direction = worldPosition - position;
            if (direction.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(direction);
        }

        public Transform Find(string path) {
            Transform current = this;
            foreach (string part in path.Split('/')) {
                Transform next = null;
                foreach (Transform child in current.children) if (child.name == part && !child.destroyed) { next = child; break; }
                if (next == null) return null;
                current = next;
            }
            return current;
        }

        public Transform FindChild(string path) { return Find(path); }

        public bool IsChildOf(Transform ancestor) {
            for (Transform t = this; t != null; t = t.parentValue) if (t == ancestor) return true;
            return false;
        }

        public IEnumerator GetEnumerator() { return new List<Transform>(children).GetEnumerator(); }
    }

    public class RectTransform : Transform {
        /// <summary>
        /// These fields do not move the transform in this stub, while in Unity anchoredPosition
        /// drives the local position relative to the anchors.
        /// </summary>
        public Vector2 sizeDelta;
        public Vector2 anchoredPosition;
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        float anchoredZ;

        public Vector3 anchoredPosition3D {
            get { return new Vector3(anchoredPosition.x, anchoredPosition.y, anchoredZ); }
            set { anchoredPosition = value; anchoredZ = value.z; }
        }
    }
}
