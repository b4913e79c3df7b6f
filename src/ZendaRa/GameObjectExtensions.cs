/*
 * Extension methods that test whether a GameObject or Transform has a component of type T by
 * comparing GetComponent's result with null.
 */
using UnityEngine;

namespace ZendaRa
{
    public static class GameObjectExtensions
    {
        public static bool HasComponent<T>(this GameObject gameObject) where T : Component
        {
            return gameObject.GetComponent<T>() != null;
        }

        public static bool HasComponent<T>(this Transform transform) where T : Component
        {
            return transform.GetComponent<T>() != null;
        }
    }
}
