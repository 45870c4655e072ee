// Stands in for Unity's Transform and RectTransform: a hierarchy of parents and children with local
// position, z rotation and scale, world positions worked out through the parents, Translate and Rotate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        internal Transform _parent;
        internal readonly List<Transform> _children = new List<Transform>();
        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Quaternion localRotation { get; set; } = Quaternion.identity;

        internal void CopyTransform(Transform other)
        {
            _parent = other._parent;
            _children.AddRange(other._children);
            localPosition = other.localPosition;
            localScale = other.localScale;
            localRotation = other.localRotation;
        }

        public Transform parent { get => _parent; set => SetParent(value); }
        public Transform root => _parent == null ? this : _parent.root;
        public int childCount => _children.Count;
        public Transform GetChild(int index) => _children[index];
        public IEnumerator GetEnumerator() => _children.ToList().GetEnumerator();

        public void SetParent(Transform newParent) => SetParent(newParent, true);
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 position = this.position;
            float angle = WorldAngle;
            Vector3 scale = lossyScale;
            bool before = gameObject.activeInHierarchy;
            _parent?._children.Remove(this);
            _parent = newParent;
            newParent?._children.Add(this);
            if (newParent != null && gameObject._scene != newParent.gameObject._scene)
            {
                Engine.MoveToScene(gameObject, newParent.gameObject._scene);
            }
            if (worldPositionStays)
            {
                Vector3 parentScale = newParent == null ? Vector3.one : newParent.lossyScale;
                localScale = new Vector3(scale.x / parentScale.x, scale.y / parentScale.y, scale.z / parentScale.z);
                localRotation = Quaternion.Euler(localRotation.eulerAngles.x, localRotation.eulerAngles.y, angle - (newParent == null ? 0 : newParent.WorldAngle));
                this.position = position;
            }
            if (before != gameObject.activeInHierarchy) Engine.OnActiveChanged(gameObject, gameObject.activeInHierarchy);
        }

        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string part in path.Split('/'))
            {
                current = current._children.FirstOrDefault(c => c.name == part);
                if (current == null) return null;
            }
            return current;
        }

        internal IEnumerable<Transform> SelfAndDescendants()
        {
            yield return this;
            foreach (Transform child in _children.ToList())
                foreach (Transform t in child.SelfAndDescendants()) yield return t;
        }

        private float WorldAngle => localRotation.eulerAngles.z + (_parent == null ? 0 : _parent.WorldAngle);
        public Vector3 lossyScale => _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);

        /// <summary>From this transform's space to the world: scale, turn about z, move, then the parent's.</summary>
        public Vector3 TransformPoint(Vector3 p)
        {
            // Only the z angle turns the point, here and in InverseTransformPoint, rotation and
            // Translate; x and y rotations of this or any parent leave world positions unchanged,
            // unlike Unity, which applies the full 3D rotation.
            Vector3 local = Rotate(Vector3.Scale(p, localScale), localRotation.eulerAngles.z) + localPosition;
            return _parent == null ? local : _parent.TransformPoint(local);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 inParent = _parent == null ? p : _parent.InverseTransformPoint(p);
            Vector3 unrotated = Rotate(inParent - localPosition, -localRotation.eulerAngles.z);
            return new Vector3(Divide(unrotated.x, localScale.x), Divide(unrotated.y, localScale.y), Divide(unrotated.z, localScale.z));
        }
        private static float Divide(float a, float b) => b == 0 ? 0 : a / b;
        private static Vector3 Rotate(Vector3 v, float degrees)
        {
            if (degrees == 0) return v;
            double r = degrees * Math.PI / 180.0;
            float c = (float)Math.Cos(r), s = (float)Math.Sin(r);
            return new Vector3(v.x * c - v.y * s, v.x * s + v.y * c, v.z);
        }

        public Vector3 position
        {
            get => _parent == null ? localPosition : _parent.TransformPoint(localPosition);
            set => localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => Quaternion.Euler(localRotation.eulerAngles.x, localRotation.eulerAngles.y, WorldAngle);
            set => localRotation = Quaternion.Euler(value.eulerAngles.x, value.eulerAngles.y, value.eulerAngles.z - (_parent == null ? 0 : _parent.WorldAngle));
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }

        public void Translate(Vector3 translation, Space relativeTo = Space.Self)
        {
            position += relativeTo == Space.Self ? Rotate(translation, WorldAngle) : translation;
        }
        public void Translate(float x, float y, float z, Space relativeTo = Space.Self) => Translate(new Vector3(x, y, z), relativeTo);
        public void Rotate(float xAngle, float yAngle, float zAngle) =>
            localRotation = Quaternion.Euler(localRotation.eulerAngles + new Vector3(xAngle, yAngle, zAngle));
        public void Rotate(Vector3 eulers) => Rotate(eulers.x, eulers.y, eulers.z);
    }

    /// <summary>A UI object's transform: its anchored position is its place in the parent, its size a rect around it.</summary>
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchoredPosition
        {
            // Anchored position is just the local x and y here, as the stub has no anchors; in
            // Unity it is measured from the anchors' reference point, so the two agree only for
            // some anchor settings.
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
        /// <summary>
        /// The rect comes from sizeDelta alone; in Unity sizeDelta is added to the span between the
        /// anchors, so it equals the size only when the anchors coincide.
        /// </summary>
        public Rect rect => new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y);
    }
}
