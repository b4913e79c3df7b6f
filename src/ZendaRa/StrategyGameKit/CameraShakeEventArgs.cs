/*
 * Event data for a camera shake that carries only the id of the damage box whose settings define
 * it.
 */
using System;

namespace ZendaRa.StrategyGameKit
{
    /// <summary>
    /// 震屏事件参数：震动的幅度和时间取自这个伤害盒的配置
    /// </summary>
    public class CameraShakeEventArgs : EventArgs
    {
        public CameraShakeEventArgs(string damageBoxId)
        {
            DamageBoxId = damageBoxId;
        }

        public string DamageBoxId { get; private set; }
    }
}
