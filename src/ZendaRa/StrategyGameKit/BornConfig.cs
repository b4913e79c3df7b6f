/*
 * Holds an explicit spawn position that, when passed in, replaces the loader's random lane choice.
 */
using UnityEngine;

namespace ZendaRa.StrategyGameKit
{
    /// <summary>
    /// 武将诞生配置
    /// </summary>
    public class BornConfig
    {
        public Vector3 BornPosition;

        public BornConfig(Vector3 BornPosition)
        {
            this.BornPosition = BornPosition;
        }
    }
}
