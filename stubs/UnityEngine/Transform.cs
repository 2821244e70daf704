// Stand-in for Unity's Transform and RectTransform: a parent/child hierarchy with local and world
// position, rotation and scale composed through the parents.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        [System.NonSerialized] internal Transform _parent;
        [System.NonSerialized] internal readonly List<Transform> _children = new List<Transform>();
        private Vector3 _localPosition;
        private Quaternion _localRotation = Quaternion.identity;
        private Vector3 _localScale = Vector3.one;

        internal void CopyFrom(Transform t)
        {
            _localPosition = t._localPosition;
            _localRotation = t._localRotation;
            _localScale = t._localScale;
        }

        public Vector3 localPosition
        {
            get => _localPosition;
            set => _localPosition = value;
        }

        public Quaternion localRotation
        {
            get => _localRotation;
            set => _localRotation = value;
        }

        public Vector3 localScale
        {
            get => _localScale;
            set => _localScale = value;
        }

        internal Vector3 lossyScale => _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale);

        public Vector3 position
        {
            get => _parent == null ? _localPosition : _parent.TransformPoint(_localPosition);
            set => _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => _parent == null ? _localRotation : _parent.rotation * _localRotation;
            set => _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value.x, value.y, value.z);
        }

        public Vector3 localEulerAngles
        {
            get => _localRotation.eulerAngles;
            set => _localRotation = Quaternion.Euler(value.x, value.y, value.z);
        }

        public Vector3 up => rotation * Vector3.up;

        public Vector3 right
        {
            get => rotation * Vector3.right;
            // Only x and y of the value are used and the result is a rotation about z alone, so
            // any direction out of the XY plane is flattened, while Unity rotates from
            // Vector3.right to the full vector.
            set
            {
                Vector3 v = value;
                float angle = (float)(System.Math.Atan2(v.y, v.x) * 180 / System.Math.PI);
                rotation = Quaternion.Euler(0, 0, angle);
            }
        }

        internal Vector3 TransformPoint(Vector3 local) => position + rotation * Vector3.Scale(lossyScale, local);

        internal Vector3 InverseTransformPoint(Vector3 world)
        {
            Vector3 v = Quaternion.Inverse(rotation) * (world - position);
            Vector3 s = lossyScale;
            return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
        }

        public Transform parent
        {
            get => _parent;
            set => SetParent(value, true);
        }

        public Transform root => _parent == null ? this : _parent.root;
        public int childCount => _children.Count;

        public Transform GetChild(int index) => _children[index];

        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                t = t._children.Find(c => c.gameObject.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public void SetParent(Transform parent) => SetParent(parent, true);

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;
            AttachTo(parent);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = parent == null ? Vector3.one : parent.lossyScale;
                _localScale = new Vector3(ps.x == 0 ? 0 : scale.x / ps.x, ps.y == 0 ? 0 : scale.y / ps.y, ps.z == 0 ? 0 : scale.z / ps.z);
            }
            Engine.RefreshActive(gameObject);
        }

        internal void AttachTo(Transform parent)
        {
            _parent?._children.Remove(this);
            _parent = parent;
            parent?._children.Add(this);
            if (parent != null) gameObject._isAsset = parent.gameObject._isAsset;
        }

        public void SetAsLastSibling()
        {
            if (_parent == null) return;
            _parent._children.Remove(this);
            _parent._children.Add(this);
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        public void Rotate(Vector3 axis, float angle)
        {
            _localRotation = _localRotation * Quaternion.AngleAxis(angle, axis);
        }

        public void Translate(Vector3 translation)
        {
            position = position + rotation * translation;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);

        /// <summary>
        /// Equals the local position here, with no anchors or pivot, and sizeDelta sizes nothing,
        /// while in Unity this position is measured from the anchors.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
    }
}
