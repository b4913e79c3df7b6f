/*
 * Mutable data passed when a damage box is spawned. Clear resets every field to its default so the
 * same instance can be reused without keeping old references.
 */
using UnityEngine;

namespace ZendaRa.StrategyGameKit
{
    /// <summary>
    /// 生成伤害盒时附带的信息；同一个对象可以Clear后重复使用
    /// </summary>
    public class DamageBoxInfo
    {
        public string AttackId;
        public float angle;
        public Collider2D Collider2D;
        public GameObject DamageBoxEffectGameObject;
        public Projectile_Wiard ParentProjectile;

        public void Clear()
        {
            AttackId = null;
            angle = 0;
            Collider2D = null;
            DamageBoxEffectGameObject = null;
            ParentProjectile = null;
        }
    }
}
