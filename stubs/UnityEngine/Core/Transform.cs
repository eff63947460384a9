// Stand-in for Unity's Transform and RectTransform (UnityEngine): the hierarchy, sibling order, and positions as offsets from the parent.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Vector3 localPos, scale = Vector3.one;
        internal Quaternion localRot = Quaternion.identity;

        public Transform parent { get => go.up?.transform; set => SetParent(value); }
        public Transform root => go.up is null ? this : go.up.transform.root;
        public int childCount => go.children.Count;
        public Transform GetChild(int index) => go.children[index].transform;
        public IEnumerator GetEnumerator() => go.children.Select(c => c.transform).ToList().GetEnumerator();

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            for (var t = p; t is not null; t = t.parent)
                if (ReferenceEquals(t, this))
                    return;
            Vector3 pos = position;
            Quaternion rot = rotation;
            bool was = go.activeInHierarchy;
            bool persistent = root.go.persistent;
            Siblings()?.Remove(go);
            go.up = p?.go;
            if (p is null)
            {
                go.persistent = persistent;
                if (!go.isAsset)
                    UnityHost.roots.Add(go);
            }
            else
                p.go.children.Add(go);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
            }
            if (!was && go.activeInHierarchy)
                UnityHost.Activated(go);
        }

        // A child by name, or by path ("A/B"), inactive ones included.
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (var part in n.Split('/'))
            {
                t = t.go.children.FirstOrDefault(c => c.name == part)?.transform;
                if (t is null)
                    return null;
            }
            return t;
        }

        List<GameObject> Siblings() => go.up is not null ? go.up.children : go.isAsset ? null : UnityHost.roots;
        public int GetSiblingIndex() => Siblings()?.IndexOf(go) ?? 0;
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        public void SetSiblingIndex(int index)
        {
            var list = Siblings();
            if (list is null)
                return;
            list.Remove(go);
            list.Insert(Mathf.Clamp(index, 0, list.Count), go);
        }

        public Vector3 localPosition { get => localPos; set => localPos = value; }
        public Vector3 position
        {
            // Parent positions are simply added, so a parent's rotation and scale do not move
            // children as they do in Unity; a child at local (1,0,0) under a parent at (5,0,0)
            // turned 90° still reports (6,0,0).
            get => parent is null ? localPos : parent.position + localPos;
            set => localPos = parent is null ? value : value - parent.position;
        }
        public Quaternion rotation
        {
            get => parent is null ? localRot : parent.rotation * localRot;
            set { var q = parent is null ? Quaternion.identity : parent.rotation; localRot = new Quaternion(-q.x, -q.y, -q.z, q.w) * value; }
        }
        public Vector3 localScale { get => scale; set => scale = value; }
        public void Rotate(float xAngle, float yAngle, float zAngle) => localRot = localRot * Quaternion.Euler(xAngle, yAngle, zAngle);
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
        /// <summary>
        /// Here it is just the local position with the anchors ignored; Unity measures it relative
        /// to the anchors.
        /// </summary>
        public Vector2 anchoredPosition { get => localPos; set => localPos = new Vector3(value.x, value.y, localPos.z); }

        public Vector2 offsetMin
        {
            get => anchoredPosition - new Vector2(sizeDelta.x * pivot.x, sizeDelta.y * pivot.y);
            set
            {
                Vector2 d = value - offsetMin;
                sizeDelta -= d;
                anchoredPosition += new Vector2(d.x * (1f - pivot.x), d.y * (1f - pivot.y));
            }
        }

        public Vector2 offsetMax
        {
            get => anchoredPosition + new Vector2(sizeDelta.x * (1f - pivot.x), sizeDelta.y * (1f - pivot.y));
            set
            {
                Vector2 d = value - offsetMax;
                sizeDelta += d;
                anchoredPosition += new Vector2(d.x * pivot.x, d.y * pivot.y);
            }
        }
    }
}
