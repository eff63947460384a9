// Stand-in for Unity's Object (UnityEngine): names, null for destroyed objects, Destroy, DontDestroyOnLoad, Instantiate of prefabs, FindObjectOfType.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        readonly int id = ++nextId;
        string objectName = "";
        internal bool destroyed;

        public string name
        {
            get { return this is Component c && c.gameObject is not null ? c.gameObject.name : objectName; }
            set { if (this is Component c && c.gameObject is not null) c.gameObject.name = value; else objectName = value ?? ""; }
        }

        public override string ToString() => name + " (" + GetType().FullName + ")";
        public override bool Equals(object other) => other is Object o ? this == o : other is null && destroyed;
        public override int GetHashCode() => id;

        internal static bool Alive(Object o) => o is not null && !o.destroyed;
        public static implicit operator bool(Object o) => Alive(o);
        public static bool operator ==(Object a, Object b) => a is null ? !Alive(b) : b is null ? !Alive(a) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);

        // Takes effect at the end of the frame (or t seconds later).
        public static void Destroy(Object obj, float t = 0f)
        {
            if (Alive(obj))
                UnityHost.destroys.Add((obj, Time.now + t));
        }

        // Keeps the root of the object across scene loads.
        public static void DontDestroyOnLoad(Object target)
        {
            // Unity only honours root objects and warns otherwise; this stub instead marks the
            // root of whatever object it is given.
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go is not null)
                go.transform.root.gameObject.persistent = true;
        }

        public static Object Instantiate(Object original) => Clone(original, null, false, default, default);
        public static Object Instantiate(Object original, Transform parent) => Clone(original, parent, false, default, default);
        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, false, default, default);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, false, default, default);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            (T)Clone(original, parent, true, position, rotation);

        // A fresh copy of a prefab, made by its builder; Awake runs once it is built and placed.
        static Object Clone(Object original, Transform parent, bool world, Vector3 position, Quaternion rotation)
        {
            if (!Alive(original))
                throw new ArgumentException("Instantiate of a null or destroyed object.");
            GameObject prefab = original as GameObject ?? (original as Component)?.gameObject;
            // Unity clones any live object or component; here only objects made by
            // UnityHost.Prefab can be copied, by rerunning their builder rather than copying
            // fields.
            if (prefab?.builder == null)
                throw new ArgumentException("Only prefabs made with UnityHost.Prefab can be instantiated: " + original.name);
            UnityHost.building++;
            GameObject go;
            try
            {
                go = new GameObject(prefab.name + "(Clone)");
                prefab.builder(go);
                if (parent is not null)
                    go.transform.SetParent(parent, false);
                if (world)
                {
                    go.transform.position = position;
                    go.transform.rotation = rotation;
                }
            }
            finally
            {
                UnityHost.EndBuild();
            }
            return original is Component ? go.GetComponent(original.GetType()) : go;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        // Components of active scene objects, in creation order.
        public static T[] FindObjectsOfType<T>() where T : Object => Live(false).OfType<T>().ToArray();

        internal static IEnumerable<Object> Live(bool includeInactive)
        {
            foreach (var go in UnityHost.objects.ToArray())
            {
                if (go.destroyed || !includeInactive && !go.activeInHierarchy)
                    continue;
                yield return go;
                foreach (var c in go.components.ToArray())
                    yield return c;
            }
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        /// <summary>
        /// The header text is dropped here; Unity keeps it in the attribute's header field.
        /// </summary>
        public HeaderAttribute(string header) { }
    }

    // AddComponent adds the required components first.
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type type;
        public RequireComponent(Type requiredComponent) { type = requiredComponent; }
    }
}
