/*
 * Bit flags for raycast directions, plus a test for whether a combination holds given flags.
 */
using System;
using ZendaRa.StrategyGameKit;

namespace ZendaRa.StrategyGameKit
{
	// 射线类型
	[Flags]
	public enum MyRaycastType:uint
	{
		Left = 1 << 1,
		Right = 1 << 2,
		LeftBottom = 1 << 3,
		RightBottom = 1 << 4,
		LeftTop = 1 << 5,
		RightTop = 1 << 6,
		Bottom = 1 << 7,
	}

	public static class MyRaycastTypeExtensions
	{
		public static bool Contains(this MyRaycastType container, MyRaycastType type)
		{
			// Needs every bit of type; a zero type always passes.
			if ((container & type) == type)
			{
				return true;
			}
			return false;
		}
	}

}
