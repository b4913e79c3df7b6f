/*
 * Caches every Collider2D under this object, inactive ones included, when Init runs, then enables
 * or disables all of them together.
 */
using UnityEngine;

namespace ZendaRa.StrategyGameKit
{
    /// <summary>
    /// 挂在角色的Collider节点上，统一开关它下面的所有碰撞体（死亡时关掉，出生时打开）
    /// </summary>
    public class ColliderController : MonoBehaviour
    {
        private Collider2D[] colliders;

        public void Init(Character character)
        {
            // Only colliders present at Init are cached; ones added later are not switched.
            colliders = GetComponentsInChildren<Collider2D>(true);
        }

        public void ShowAllColliders()
        {
            SetCollidersEnabled(true);
        }

        public void HideAllColliders()
        {
            SetCollidersEnabled(false);
        }

        private void SetCollidersEnabled(bool value)
        {
            // Before Init the cache is null and both switches do nothing.
            if (colliders == null)
            {
                return;
            }
            for (int i = 0; i < colliders.Length; i++)
            {
                // Entries destroyed since Init are skipped.
                if (colliders[i] != null)
                {
                    colliders[i].enabled = value;
                }
            }
        }
    }
}
