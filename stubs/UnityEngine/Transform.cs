// Stand-in for Unity's Transform and RectTransform: hierarchy, positions and scales (rotations are kept, not applied).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Vector3 localPos;
        internal Quaternion localRot = Quaternion.identity;
        internal Vector3 localScl = Vector3.one;
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();

        private static Vector3 Mul(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);

        private static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(Div(a.x, b.x), Div(a.y, b.y), Div(a.z, b.z));

        private static float Div(float a, float b) => b == 0f ? 0f : a / b;

        public Vector3 localPosition { get => localPos; set => localPos = value; }

        public Quaternion localRotation { get => localRot; set => localRot = value; }

        public Vector3 localScale { get => localScl; set => localScl = value; }

        /// <summary>World position: parent.position + Scale(parent.lossyScale, localPosition).</summary>
        public Vector3 position
        {
            // The world position adds the local offset scaled by the parent but not turned by the
            // parent's rotation. In Unity a rotated parent also rotates the offset. For example, a
            // parent at (1,0,0) with scale 2 puts local (1,0,0) at (3,0,0) whatever its rotation.
            get => parentT == null ? localPos : parentT.position + Mul(parentT.lossyScale, localPos);
            set => localPos = parentT == null ? value : Div(value - parentT.position, parentT.lossyScale);
        }

        public Quaternion rotation
        {
            get => parentT == null ? localRot : parentT.rotation * localRot;
            set => localRot = parentT == null ? value : Inverse(parentT.rotation) * value;
        }

        private static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

        public Vector3 lossyScale => parentT == null ? localScl : Mul(parentT.lossyScale, localScl);

        public Transform parent { get => parentT; set => SetParent(value, true); }

        public Transform root => parentT == null ? this : parentT.root;

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        /// <summary>Index among the siblings (for a root: among the roots of its scene).</summary>
        public int GetSiblingIndex()
        {
            return parentT != null ? parentT.children.IndexOf(this)
                : World.roots.FindAll(r => r.isAsset == go.isAsset && r.keep == go.keep).IndexOf(go);
        }

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            p = p ? p : null;
            for (Transform t = p; t != null; t = t.parentT)
            {
                if (t == this)
                {
                    Debug.LogError("SetParent: a transform cannot be parented to itself or a child of itself.");
                    return;
                }
            }
            if (p == parentT)
            {
                return;
            }
            Vector3 worldPos = position, worldScale = lossyScale;
            Quaternion worldRot = rotation;
            bool wasActive = go.activeInHierarchy, keptRoot = root.go.keep;
            AttachTo(p);
            go.keep = p == null && keptRoot;
            if (worldPositionStays)
            {
                localScl = p == null ? worldScale : Div(worldScale, p.lossyScale);
                position = worldPos;
                rotation = worldRot;
            }
            World.ActiveChanged(go, wasActive);
        }

        /// <summary>Moves this transform under p (or to the scene roots), local values unchanged.</summary>
        internal void AttachTo(Transform p)
        {
            Detach();
            parentT = p;
            if (p != null)
            {
                p.children.Add(this);
            }
            else
            {
                World.roots.Add(go);
            }
        }

        internal void Detach()
        {
            if (parentT != null)
            {
                parentT.children.Remove(this);
            }
            else
            {
                World.roots.Remove(go);
            }
            parentT = null;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector2 anchoredPosition;

        /// <summary>Screen-pixel corners around position: bottom-left, top-left, top-right, bottom-right.</summary>
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            // The corners assume a centred pivot and ignore rotation, while Unity's come from the
            // rect, the pivot and the full world transform.
            Vector3 c = position, s = lossyScale;
            float hx = sizeDelta.x * s.x / 2f, hy = sizeDelta.y * s.y / 2f;
            fourCornersArray[0] = new Vector3(c.x - hx, c.y - hy, c.z);
            fourCornersArray[1] = new Vector3(c.x - hx, c.y + hy, c.z);
            fourCornersArray[2] = new Vector3(c.x + hx, c.y + hy, c.z);
            fourCornersArray[3] = new Vector3(c.x + hx, c.y - hy, c.z);
        }
    }
}
