// Stand-in of UnityEngine.Transform and RectTransform: the hierarchy, local and world position, rotation and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space
    {
        World,
        Self
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentField;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPositionField;
        internal Quaternion localRotationField = Quaternion.identity;
        internal Vector3 localScaleField = Vector3.one;

        public Vector3 localPosition
        {
            get { return localPositionField; }
            set { localPositionField = value; }
        }

        public Quaternion localRotation
        {
            get { return localRotationField; }
            set { localRotationField = value; }
        }

        public Vector3 localScale
        {
            get { return localScaleField; }
            set { localScaleField = value; }
        }

        public Vector3 position
        {
            get { return parentField == null ? localPositionField : parentField.TransformPoint(localPositionField); }
            set { localPositionField = parentField == null ? value : parentField.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentField == null ? localRotationField : parentField.rotation * localRotationField; }
            set { localRotationField = parentField == null ? value : Quaternion.Inverse(parentField.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale
        {
            // Multiplies the scales axis by axis and leaves out the parents' rotations. Unity
            // derives lossyScale from the world matrix, so the two differ under a rotated parent
            // with non-uniform scale.
            get { return parentField == null ? localScaleField : Vector3.Scale(parentField.lossyScale, localScaleField); }
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 local = localPositionField + localRotationField * Vector3.Scale(localScaleField, p);
            return parentField == null ? local : parentField.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 inParent = parentField == null ? p : parentField.InverseTransformPoint(p);
            Vector3 unrotated = Quaternion.Inverse(localRotationField) * (inParent - localPositionField);
            return new Vector3(Div(unrotated.x, localScaleField.x), Div(unrotated.y, localScaleField.y), Div(unrotated.z, localScaleField.z));
        }

        static float Div(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }

        public Transform parent
        {
            get { return parentField; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.parentField != null)
                {
                    t = t.parentField;
                }
                return t;
            }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            SetParent(parent, worldPositionStays, true);
        }

        internal void SetParent(Transform newParent, bool worldPositionStays, bool notify)
        {
            if (newParent == parentField)
            {
                return;
            }
            GameObject go = gameObject;
            bool wasActive = go.activeInHierarchy;
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;
            if (parentField != null)
            {
                parentField.children.Remove(this);
            }
            else
            {
                PlayerLoop.roots.Remove(go);
            }
            parentField = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
            }
            else if (!go.isAsset)
            {
                PlayerLoop.roots.Add(go);
            }
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = newParent == null ? Vector3.one : newParent.lossyScale;
                localScaleField = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            if (!notify)
            {
                return;
            }
            bool nowActive = go.activeInHierarchy;
            if (!wasActive && nowActive)
            {
                PlayerLoop.HierarchyActivated(go);
            }
            else if (wasActive && !nowActive)
            {
                PlayerLoop.HierarchyDeactivated(go);
            }
        }

        internal void AttachTo(Transform p)
        {
            parentField = p;
            p.children.Add(this);
        }

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split(new[] { '/' }, System.StringSplitOptions.RemoveEmptyEntries))
            {
                Transform next = null;
                foreach (Transform child in t.children)
                {
                    // Skips children that are flagged destroyed. Unity's Destroy takes effect only
                    // at the end of the frame, so Unity's Find still returns such a child until
                    // then.
                    if (child.name == part && !child.destroyed)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                t = next;
            }
            return t;
        }

        public void SetSiblingIndex(int index)
        {
            // A root object stays where it is in this stub. Unity reorders the scene's root
            // objects instead.
            if (parentField == null)
            {
                return;
            }
            parentField.children.Remove(this);
            parentField.children.Insert(Mathf.Clamp(index, 0, parentField.children.Count), this);
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        public bool IsChildOf(Transform parent)
        {
            for (Transform t = this; t != null; t = t.parentField)
            {
                if (t == parent)
                {
                    return true;
                }
            }
            return false;
        }

        public void Translate(Vector3 translation, Space relativeTo)
        {
            position += relativeTo == Space.World ? translation : rotation * translation;
        }

        public void Translate(float x, float y, float z, Space relativeTo)
        {
            Translate(new Vector3(x, y, z), relativeTo);
        }

        public void Rotate(Vector3 eulers)
        {
            Rotate(eulers, Space.Self);
        }

        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            Quaternion q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self)
            {
                localRotationField = localRotationField * q;
            }
            else
            {
                rotation = q * rotation;
            }
        }

        public IEnumerator GetEnumerator()
        {
            // Enumerates a copy of the children taken when the loop starts, so reparenting inside
            // a foreach skips no child. Unity's enumerator walks the live children.
            return children.ToArray().GetEnumerator();
        }
    }

    public class RectTransform : Transform
    {
        internal Vector2 sizeDeltaField = new Vector2(100f, 100f);
        internal Vector2 anchorMinField = new Vector2(0.5f, 0.5f);
        internal Vector2 anchorMaxField = new Vector2(0.5f, 0.5f);
        internal Vector2 pivotField = new Vector2(0.5f, 0.5f);

        public Vector2 anchoredPosition
        {
            // Reads localPosition as it is and ignores the anchors and the parent's rect. Unity
            // measures anchoredPosition from the anchor reference point, so the two agree only
            // when that point lies on the parent's pivot.
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Vector2 anchorMin
        {
            get { return anchorMinField; }
            set { anchorMinField = value; }
        }

        public Vector2 anchorMax
        {
            get { return anchorMaxField; }
            set { anchorMaxField = value; }
        }

        public Vector2 offsetMin
        {
            get { return anchoredPosition - Vector2.Scale(sizeDeltaField, pivotField); }
            set
            {
                Vector2 max = offsetMax;
                sizeDeltaField = max - value;
                anchoredPosition = value + Vector2.Scale(sizeDeltaField, pivotField);
            }
        }

        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(sizeDeltaField, Vector2.one - pivotField); }
            set
            {
                Vector2 min = offsetMin;
                sizeDeltaField = value - min;
                anchoredPosition = min + Vector2.Scale(sizeDeltaField, pivotField);
            }
        }

        internal void CopyRect(RectTransform other)
        {
            sizeDeltaField = other.sizeDeltaField;
            anchorMinField = other.anchorMinField;
            anchorMaxField = other.anchorMaxField;
            pivotField = other.pivotField;
        }
    }
}
