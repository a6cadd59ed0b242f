// Stand-in for Unity's object model: Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform, RectTransform and ScriptableObject, as plain C# objects that Host's frames drive.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        /// <summary>A destroyed object compares equal to null, as in Unity.</summary>
        public static bool operator ==(Object x, Object y)
        {
            bool xNull = x is null || x.destroyed, yNull = y is null || y.destroyed;
            return xNull || yNull ? xNull && yNull : ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) => !(x == y);
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            GameObject clone = CreateTree(original, map);
            foreach (var pair in map)
                if (pair.Key is Component from && !(from is Transform))
                    Host.CopyFields(from, (Component)pair.Value, map);
            clone.name = original.name + "(Clone)";
            clone.transform.parent = parent;
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            Host.Awaken(clone);
            return clone;
        }

        static GameObject CreateTree(GameObject from, Dictionary<Object, Object> map)
        {
            var to = new GameObject(from.name) { tag = from.tag };
            to.activeSelf = from.activeSelf;
            if (from.transform is RectTransform fromRect)
            {
                var rect = to.AddComponent<RectTransform>();
                rect.sizeDelta = fromRect.sizeDelta;
                rect.anchoredPosition = fromRect.anchoredPosition;
            }
            to.transform.localPosition = from.transform.localPosition;
            to.transform.localRotation = from.transform.localRotation;
            map[from] = to;
            map[from.transform] = to.transform;
            foreach (var c in from.components.Where(c => !(c is Transform)))
                map[c] = to.Attach((Component)Activator.CreateInstance(c.GetType(), true));
            foreach (var child in from.transform.children)
                CreateTree(child.gameObject, map).transform.SetParent(to.transform, false);
            return to;
        }

        /// <summary>The components of type T on active objects, in the order the objects were made.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object =>
            Host.objects.Where(go => !go.destroyed && go.activeInHierarchy).SelectMany(go => go.components.OfType<T>()).ToArray();

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj) => Host.pendingDestroys.Add(obj);

        /// <summary>
        /// Unity keeps only a root object and warns otherwise, while this stub keeps the root of
        /// whatever object it is given.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component c ? c.gameObject : (GameObject)target;
            Host.kept.Add(go.transform.root.gameObject);
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        string _tag = "Untagged";
        public Transform transform { get; private set; }
        public bool activeSelf { get; internal set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = (Transform)Attach(new Transform());
            Host.objects.Add(this);
        }

        public string tag
        {
            get => _tag;
            // Any string is accepted as a tag here, while Unity throws for a tag that is not
            // defined in its tag list.
            set
            {
                // Untagged objects, the ground tiles among them, are left out of the index.
                if (_tag != "Untagged") Host.Tagged(_tag).Remove(this);
                _tag = value;
                if (value != "Untagged") Host.Tagged(value).Add(this);
            }
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Deactivating only clears the flag here, while Unity also sends OnDisable to the object's
        /// enabled scripts.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
            if (value) Host.Awaken(this);
        }

        internal Component Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour b) Host.behaviours.Add(b);
            if (c is Collider2D col) Host.colliders.Add(col);
            if (c is AudioSource s) Host.sources.Add(s);
            return c;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T();
            if (c is RectTransform rect)
            {
                // A RectTransform takes the place of the plain Transform, keeping its links.
                rect.localPosition = transform.localPosition;
                rect.parent = transform.parent;
                foreach (var child in transform.children.ToArray()) child.SetParent(rect, false);
                transform.parent = null;
                components.Remove(transform);
                components.Insert(0, rect);
                rect.gameObject = this;
                transform = rect;
                return c;
            }
            Attach(c);
            Host.Awaken(this);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy) return default;
            T found = GetComponent<T>();
            foreach (var child in transform.children)
                if (found == null) found = child.gameObject.GetComponentInChildren<T>();
            return found;
        }

        /// <summary>An active object by name, or by a path of names from a root object.</summary>
        public static GameObject Find(string name)
        {
            string[] parts = name.Split('/');
            foreach (var go in Host.objects)
            {
                if (go.destroyed || go.name != parts[0] || (parts.Length > 1 && go.transform.parent != null)) continue;
                Transform t = parts.Length > 1 ? go.transform.Find(string.Join("/", parts.Skip(1))) : go.transform;
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();

        /// <summary>
        /// A tag that is not defined gives an empty array in this stub, while Unity throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Host.Tagged(tag).Where(go => !go.destroyed && go.activeInHierarchy).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        internal readonly List<Transform> children = new List<Transform>();
        Transform _parent;

        public Transform parent
        {
            get => _parent;
            set => SetParent(value, true);
        }

        public void SetParent(Transform value, bool worldPositionStays)
        {
            Vector3 p = position;
            Quaternion r = rotation;
            _parent?.children.Remove(this);
            _parent = value;
            value?.children.Add(this);
            if (worldPositionStays) { position = p; rotation = r; }
        }

        public Transform root => _parent == null ? this : _parent.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        /// <summary>
        /// The stub has no scale, so the world position depends only on the parents' positions and
        /// z rotations, while Unity also applies lossy scale.
        /// </summary>
        public Vector3 position
        {
            get => _parent == null ? localPosition : _parent.position + _parent.rotation * localPosition;
            set => localPosition = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * (value - _parent.position);
        }

        public Quaternion rotation
        {
            get => _parent == null ? localRotation : _parent.rotation * localRotation;
            set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }

        /// <summary>A child by name, or by a path of names below this one.</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.gameObject.name == part);
                if (t == null) return null;
            }
            return t;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector2 anchoredPosition;
        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }
}
