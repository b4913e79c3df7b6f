/*
 * Extension helpers for searching the scene, finding the character behind a hit, and converting or
 * mirroring vectors. None of them keeps state; each returns a new value or a found object.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ZendaRa.StrategyGameKit
{
    public static class StrategyGameKitExtensions
    {
        /// <summary>
        /// 按名字逐层（广度优先）查找子孙节点，找不到返回null
        /// </summary>
        public static Transform FindDeepChild(this Transform parent, string name)
        {
            // The search is breadth-first: every child at one depth is checked before any deeper
            // node. So the shallowest match wins, ties go to the earlier sibling, and parent
            // itself is never compared.
            Queue<Transform> queue = new Queue<Transform>();
            queue.Enqueue(parent);
            while (queue.Count > 0)
            {
                Transform current = queue.Dequeue();
                for (int i = 0; i < current.childCount; i++)
                {
                    Transform child = current.GetChild(i);
                    if (child.name == name)
                    {
                        return child;
                    }
                    queue.Enqueue(child);
                }
            }
            return null;
        }

        /// <summary>
        /// 碰撞体所属的角色（碰撞体自身或其父节点上的Character），不属于角色返回null
        /// </summary>
        public static Character GetCharacter(this Collider2D collider)
        {
            // Unity's == also treats a destroyed collider as null.
            if (collider == null)
            {
                return null;
            }
            // GetComponentInParent checks the collider's own object first, then walks up through
            // its parents.
            return collider.GetComponentInParent<Character>();
        }

        public static Character GetCharacter(this RaycastHit2D hit)
        {
            // A hit that struck nothing has a null collider, and GetCharacter turns that into
            // null.
            return hit.collider.GetCharacter();
        }

        public static Vector2 ToVector2(this Vector3 v)
        {
            return new Vector2(v.x, v.y);
        }

        public static Vector3 ToVector3(this Vector2 v)
        {
            return new Vector3(v.x, v.y, 0);
        }

        /// <summary>
        /// 把指定轴的分量取反（镜像）
        /// </summary>
        public static Vector3 OverturnAxis(this Vector3 v, Axis axis)
        {
            // Only X or Y is flipped and z is always kept; any other axis value returns v
            // unchanged.
            switch (axis)
            {
                case Axis.X:
                    return new Vector3(-v.x, v.y, v.z);
                case Axis.Y:
                    return new Vector3(v.x, -v.y, v.z);
                default:
                    return v;
            }
        }

        /// <summary>
        /// 把指定轴的分量取绝对值
        /// </summary>
        public static Vector3 Abs(this Vector3 v, Axis axis)
        {
            switch (axis)
            {
                case Axis.X:
                    return new Vector3(Mathf.Abs(v.x), v.y, v.z);
                case Axis.Y:
                    return new Vector3(v.x, Mathf.Abs(v.y), v.z);
                default:
                    return v;
            }
        }

        public static Vector3 ResetZ(this Vector3 v)
        {
            // Gives the same result as v.ToVector2().ToVector3().
            return new Vector3(v.x, v.y, 0);
        }
    }
}
