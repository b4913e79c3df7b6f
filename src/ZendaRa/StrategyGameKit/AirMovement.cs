/*
 * Movement that moves nothing itself and turns off ground snapping, so the character is left to
 * fall.
 */
using UnityEngine;

namespace ZendaRa.StrategyGameKit
{
	/// <summary>
	/// 空中：没有其他动作接管又不在地面时使用，下落由Character的重力处理
	/// </summary>
	public class AirMovement : Movement
	{
		public override bool ShouldSnapToGround { get { return false; } }

		public override bool DoMove()
		{
			return true;
		}
	}
}
