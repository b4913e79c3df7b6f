using UnityEngine;

namespace ZendaRa.StrategyGameKit
{
    /// <summary>
    /// 投掷物基类，从对象池取出
    /// </summary>
    public class Projectile : PoolObject
    {
        /// <summary>
        /// 发出这个投掷物的攻击id
        /// </summary>
        [HideInInspector]
        public string AttackDataId;

        /// <summary>
        /// 落地时调用，子类处理
        /// </summary>
        public virtual void HitGround()
        {
        }
    }
}
