// Stand-in for Unity's Transform and RectTransform: local position, rotation and scale, world
// values through the parents, and the child list.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        Vector3 localPositionValue = Vector3.zero;
        Quaternion localRotationValue = Quaternion.identity;
        Vector3 localScaleValue = Vector3.one;
        Transform parentValue;
        readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get => localPositionValue; set => localPositionValue = value; }

        public Quaternion localRotation { get => localRotationValue; set => localRotationValue = value; }

        public Vector3 localScale { get => localScaleValue; set => localScaleValue = value; }

        public Vector3 localEulerAngles { get => localRotationValue.eulerAngles; set => localRotationValue = Quaternion.Euler(value); }

        public Vector3 position { get => parentValue == null ? localPositionValue : parentValue.TransformPoint(localPositionValue); set => localPositionValue = parentValue == null ? value : parentValue.InverseTransformPoint(value); }

        public Quaternion rotation { get => parentValue == null ? localRotationValue : parentValue.rotation * localRotationValue; set => localRotationValue = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value; }

        public Vector3 eulerAngles => rotation.eulerAngles;

        public Vector3 lossyScale => parentValue == null ? localScaleValue : Vector3.Scale(parentValue.lossyScale, localScaleValue);

        public Vector3 forward => rotation * Vector3.forward;

        public Vector3 right => rotation * Vector3.right;

        public Transform parent { get => parentValue; set => SetParent(value, true); }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public IEnumerator GetEnumerator() => ChildrenSnapshot().GetEnumerator();

        internal Transform[] ChildrenSnapshot() => children.ToArray();

        public Vector3 TransformPoint(Vector3 point) => position + rotation * Vector3.Scale(lossyScale, point);

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (point - position);
            Vector3 s = lossyScale;
            return new Vector3(Divide(local.x, s.x), Divide(local.y, s.y), Divide(local.z, s.z));
        }

        static float Divide(float value, float by) => by == 0f ? 0f : value / by;

        public void SetParent(Transform newParent)
        {
            SetParent(newParent, true);
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (newParent == parentValue)
                return;
            bool wasActive = gameObject.activeInHierarchy;
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            SetParentLocal(newParent);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                Vector3 ps = newParent == null ? Vector3.one : newParent.lossyScale;
                localScale = new Vector3(Divide(worldScale.x, ps.x), Divide(worldScale.y, ps.y), Divide(worldScale.z, ps.z));
            }
            gameObject.RefreshActivation(wasActive);
        }

        internal void SetParentLocal(Transform newParent)
        {
            if (parentValue != null)
                parentValue.children.Remove(this);
            parentValue = newParent;
            if (newParent != null)
                newParent.children.Add(this);
        }

        internal void RemoveChild(Transform child)
        {
            children.Remove(child);
            child.parentValue = null;
        }

        internal void CopyLocal(Transform from)
        {
            localPositionValue = from.localPositionValue;
            localRotationValue = from.localRotationValue;
            localScaleValue = from.localScaleValue;
        }

        // AddComponent<RectTransform>() swaps the object's Transform for the new one in place.
        internal void ReplaceWith(Transform replacement)
        {
            replacement.CopyLocal(this);
            replacement.parentValue = parentValue;
            if (parentValue != null)
                parentValue.children[parentValue.children.IndexOf(this)] = replacement;
            foreach (Transform child in children)
            {
                child.parentValue = replacement;
                replacement.children.Add(child);
            }
            children.Clear();
            IsDestroyed = true;
        }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 direction = worldPosition - position;
            if (direction.sqrMagnitude > 0f)
                rotation = Quaternion.LookRotation(direction);
        }

        public void LookAt(Transform target)
        {
            LookAt(target.position);
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            localRotationValue = localRotationValue * Quaternion.Euler(xAngle, yAngle, zAngle);
        }

        public void Rotate(Vector3 eulers)
        {
            Rotate(eulers.x, eulers.y, eulers.z);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100f, 100f);

        /// <summary>
        /// anchoredPosition here is just the x and y of localPosition. Unity measures it from the
        /// anchor reference point, so the two agree only when that point lies at the parent's
        /// pivot.
        /// </summary>
        public Vector2 anchoredPosition { get => new Vector2(localPosition.x, localPosition.y); set => localPosition = new Vector3(value.x, value.y, localPosition.z); }

        public Vector3 anchoredPosition3D { get => localPosition; set => localPosition = value; }

        /// <summary>
        /// rect is built from sizeDelta alone and centred on the pivot. In Unity it also depends on
        /// the pivot and anchors, so this result matches Unity only for a centred pivot with
        /// anchors that coincide.
        /// </summary>
        public Rect rect => new Rect(-sizeDelta.x / 2f, -sizeDelta.y / 2f, sizeDelta.x, sizeDelta.y);
    }
}
