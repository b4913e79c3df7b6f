/*
 * Plain holder of a direction and button state that one side writes and movement code reads.
 */
using UnityEngine;

namespace ZendaRa.StrategyGameKit
{
    /// <summary>
    /// 角色的输入：AI写入方向和按键状态，移动脚本读取
    /// </summary>
    public class BaseInput : MonoBehaviour
    {
        public Vector2 Axis { get; set; }

        public ButtonState AxisState { get; set; }
    }
}
