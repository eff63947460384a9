// Stand-in for Unity's GameObject and Component (UnityEngine): components, activation, tags, hierarchy lookups.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal readonly List<GameObject> children = new List<GameObject>();
        internal GameObject up;
        internal bool active = true, persistent, isAsset;
        internal Action<GameObject> builder;
        Transform tr;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            tr = new Transform();
            tr.go = this;
            this.components.Add(tr);
            isAsset = UnityHost.makingAsset;
            if (!isAsset)
            {
                UnityHost.objects.Add(this);
                UnityHost.roots.Add(this);
            }
            foreach (var t in components)
                AddComponent(t);
        }

        public Transform transform => tr;
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is accepted as a tag. Unity throws when a tag that is not defined in its tag
        /// list is set.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool CompareTag(string tag) => this.tag == tag;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (up is null || up.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value)
                return;
            bool was = activeInHierarchy;
            active = value;
            // Only a change that makes the object active in the hierarchy calls into UnityHost.
            // Making it inactive calls nothing here, whereas Unity runs OnDisable on its enabled
            // behaviours.
            if (!was && activeInHierarchy)
                UnityHost.Activated(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                // A RectTransform takes the place of the plain Transform.
                if (type == typeof(RectTransform) && !(tr is RectTransform))
                {
                    var rt = new RectTransform { go = this, localPos = tr.localPos, localRot = tr.localRot, scale = tr.scale };
                    tr.destroyed = true;
                    components[0] = tr = rt;
                }
                return tr;
            }
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (r.type != null && GetComponent(r.type) is null)
                    AddComponent(r.type);
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            if (c is MonoBehaviour b && !isAsset)
                UnityHost.Added(b);
            return c;
        }

        public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c));
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeInHierarchy)
                return;
            list.AddRange(go.components.OfType<T>());
            foreach (var child in go.children)
                Collect(child, includeInactive, list);
        }

        public T GetComponentInParent<T>()
        {
            for (var go = this; go is not null; go = go.up)
                if (go.activeInHierarchy && go.GetComponent<T>() is T t)
                    return t;
            return default;
        }

        // An active object by name, or by path ("Parent/Child", "/Root/Child").
        public static GameObject Find(string name)
        {
            var parts = name.Split('/');
            return Scene().FirstOrDefault(go => go.activeInHierarchy && PathEnds(go, parts));
        }

        static bool PathEnds(GameObject go, string[] parts)
        {
            for (int i = parts.Length - 1; i >= 0; i--, go = go.up)
            {
                if (i == 0 && parts[0] == "")
                    return go is null;
                if (go is null || go.name != parts[i])
                    return false;
            }
            return true;
        }

        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        /// <summary>
        /// A tag that was never defined simply finds nothing here. Unity throws for a tag that is
        /// not defined.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => Scene().Where(go => go.activeInHierarchy && go.tag == tag).ToArray();

        static IEnumerable<GameObject> Scene() => UnityHost.objects.Where(go => !go.destroyed).ToArray();
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public bool CompareTag(string tag) => go.CompareTag(tag);
        public T GetComponent<T>() => go.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
        public bool isActiveAndEnabled => enabled && go.activeInHierarchy;
    }
}
