// Stand-in of UnityEngine.Object and ScriptableObject: names, cloning, destruction and Unity's "destroyed is null".
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        private string nameField;

        public virtual string name
        {
            get { return nameField; }
            set { nameField = value; }
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object exists)
        {
            return !IsNull(exists);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && IsNull(this);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Gives the bare name, unlike Unity, whose ToString adds the object's type in parentheses
        /// after the name.
        /// </summary>
        public override string ToString()
        {
            return name;
        }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (obj)
            {
                PlayerLoop.QueueDestroy(obj, t);
            }
        }

        /// <summary>
        /// allowDestroyingAssets is ignored here and the object is always destroyed, unlike Unity,
        /// which refuses to destroy an asset when this argument is false.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (obj)
            {
                PlayerLoop.DestroyNow(obj);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go)
            {
                go.transform.root.gameObject.dontDestroyOnLoad = true;
            }
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in PlayerLoop.AllSceneObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.components)
                {
                    if (c is T t)
                    {
                        return t;
                    }
                }
            }
            return null;
        }

        public static Object Instantiate(Object original)
        {
            return Cloner.Clone(original, null, false);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Clone(original, null, false);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Cloner.Clone(original, parent, false);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Cloner.Clone(original, parent, worldPositionStays);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Instantiate(original, position, rotation, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            T copy = (T)Cloner.Clone(original, parent, true, false);
            Transform t = copy is GameObject g ? g.transform : (copy as Component)?.transform;
            if (t != null)
            {
                t.position = position;
                t.rotation = rotation;
            }
            Cloner.Activate(copy);
            return copy;
        }
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Only runs the type's constructor, unlike Unity, whose CreateInstance also calls the new
        /// object's Awake and OnEnable.
        /// </summary>
        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = type.Name;
            return so;
        }
    }

    /// <summary>Instantiate: a deep copy of a GameObject tree, references inside the tree pointed at the copy.</summary>
    static class Cloner
    {
        public static Object Clone(Object original, Transform parent, bool worldPositionStays, bool activate = true)
        {
            if (!original)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            Object result;
            if (original is GameObject go)
            {
                result = CloneTree(go, parent, worldPositionStays);
            }
            else if (original is Component comp)
            {
                CloneTree(comp.gameObject, parent, worldPositionStays, out Dictionary<object, object> map);
                result = (Object)map[comp];
            }
            else
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, new Dictionary<object, object>());
                copy.name = original.name + "(Clone)";
                return copy;
            }
            if (activate)
            {
                Activate(result);
            }
            return result;
        }

        public static void Activate(Object result)
        {
            GameObject root = result as GameObject ?? (result as Component)?.gameObject;
            if (root != null && root.activeInHierarchy)
            {
                PlayerLoop.HierarchyActivated(root);
            }
        }

        static GameObject CloneTree(GameObject original, Transform parent, bool worldPositionStays)
        {
            return CloneTree(original, parent, worldPositionStays, out _);
        }

        static GameObject CloneTree(GameObject original, Transform parent, bool worldPositionStays, out Dictionary<object, object> map)
        {
            map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root = CopyObjects(original, map);
            root.name = original.name + "(Clone)";
            foreach (KeyValuePair<object, object> pair in map)
            {
                if (pair.Key is Component src && !(src is Transform))
                {
                    CopyFields(src, pair.Value, map);
                }
            }
            // The copy enters the scene only now, so that its scripts wake with every field in place.
            PlayerLoop.EnterScene(root);
            if (parent != null)
            {
                root.transform.SetParent(parent, worldPositionStays, false);
            }
            return root;
        }

        static GameObject CopyObjects(GameObject original, Dictionary<object, object> map)
        {
            GameObject copy = new GameObject(original.name, true);
            map[original] = copy;
            map[original.transform] = copy.transform;
            copy.tag = original.tag;
            copy.layer = original.layer;
            copy.activeSelfField = original.activeSelfField;
            Transform ot = original.transform, ct = copy.transform;
            ct.localPositionField = ot.localPositionField;
            ct.localRotationField = ot.localRotationField;
            ct.localScaleField = ot.localScaleField;
            if (ot is RectTransform ort && ct is RectTransform crt)
            {
                crt.CopyRect(ort);
            }
            foreach (Component c in original.components)
            {
                if (c is Transform)
                {
                    continue;
                }
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(cc);
                if (c is Behaviour b)
                {
                    ((Behaviour)cc).enabledField = b.enabledField;
                }
                map[c] = cc;
            }
            foreach (Transform child in ot.children)
            {
                GameObject cchild = CopyObjects(child.gameObject, map);
                cchild.transform.AttachTo(ct);
            }
            return copy;
        }

        public static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized)
            {
                return false;
            }
            return f.IsPublic || f.GetCustomAttribute<SerializeField>() != null;
        }

        public static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (IsSerialized(f))
                    {
                        yield return f;
                    }
                }
            }
        }

        public static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in SerializedFields(src.GetType()))
            {
                f.SetValue(dst, CopyValue(f.GetValue(src), f.FieldType, map, 0));
            }
        }

        static object CopyValue(object value, Type type, Dictionary<object, object> map, int depth)
        {
            if (value == null || depth > 8)
            {
                return value;
            }
            if (value is Object obj)
            {
                return map.TryGetValue(obj, out object mapped) ? mapped : obj;
            }
            Type vt = value.GetType();
            if (vt.IsPrimitive || vt.IsEnum || value is string || vt.IsValueType)
            {
                return value;
            }
            if (value is Array arr)
            {
                Type et = vt.GetElementType();
                Array copy = Array.CreateInstance(et, arr.Length);
                for (int i = 0; i < arr.Length; i++)
                {
                    copy.SetValue(CopyValue(arr.GetValue(i), et, map, depth + 1), i);
                }
                return copy;
            }
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(vt);
                Type et = vt.GetGenericArguments()[0];
                foreach (object item in (IList)value)
                {
                    list.Add(CopyValue(item, et, map, depth + 1));
                }
                return list;
            }
            if (vt.IsSerializable && !(value is Delegate) && vt.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                object copy = Activator.CreateInstance(vt, true);
                foreach (FieldInfo f in SerializedFields(vt))
                {
                    f.SetValue(copy, CopyValue(f.GetValue(value), f.FieldType, map, depth + 1));
                }
                return copy;
            }
            // A field holding any other class instance, such as one whose type is not marked
            // Serializable, gets the same reference as the original, so the copy and the original
            // share it. Unity does not serialize such a field, so Unity's copy keeps whatever its
            // own construction set.
            return value;
        }
    }
}
