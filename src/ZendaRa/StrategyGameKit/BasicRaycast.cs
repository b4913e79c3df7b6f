/*
 * Casts a 2D ray for a Transform. The origin is the position plus Extent rotated by the Transform,
 * and the direction comes from RaycastType rotated the same way. The reach is Length plus
 * LookAhead. LayerMask and Length are virtual so subclasses can compute them.
 */
using UnityEngine;

namespace ZendaRa.StrategyGameKit
{
	/// <summary>
	/// 基础射线：从Transform位置加上Extent偏移处，沿RaycastType指的方向（随Transform旋转）
	/// 射出Length + LookAhead长的射线。
	/// </summary>
	public class BasicRaycast
	{
		protected int layerMask;
		protected float length;

		public Transform Transform { get; set; }

		public bool Disabled { get; set; }

		/// <summary>
		/// 射线起点相对Transform的偏移
		/// </summary>
		public Vector3 Extent { get; set; }

		/// <summary>
		/// 超出Length多探测的距离
		/// </summary>
		public float LookAhead { get; set; }

		public MyRaycastType RaycastType { get; set; }

		public virtual int LayerMask
		{
			get { return layerMask; }
			set { layerMask = value; }
		}

		public virtual float Length
		{
			get { return length; }
			set { length = value; }
		}

		public Vector2 WorldPosition
		{
			get
			{
				// Extent is rotated with the object before z is dropped, so the origin turns with
				// it.
				Vector3 position = Transform.position + Transform.rotation * Extent;
				return new Vector2(position.x, position.y);
			}
		}

		/// <summary>
		/// 射线方向（单位向量）：含Left的向左，含Right的向右，含Bottom的向下，含Top的向上
		/// </summary>
		public Vector2 GetDirection()
		{
			float x = 0;
			float y = 0;
			// Flags add up per axis. For example, LeftBottom gives (-1,-1), normalized to about
			// (-0.707,-0.707).
			if (RaycastType.Contains(MyRaycastType.Left) || RaycastType.Contains(MyRaycastType.LeftBottom) || RaycastType.Contains(MyRaycastType.LeftTop))
			{
				x -= 1;
			}
			if (RaycastType.Contains(MyRaycastType.Right) || RaycastType.Contains(MyRaycastType.RightBottom) || RaycastType.Contains(MyRaycastType.RightTop))
			{
				x += 1;
			}
			if (RaycastType.Contains(MyRaycastType.Bottom) || RaycastType.Contains(MyRaycastType.LeftBottom) || RaycastType.Contains(MyRaycastType.RightBottom))
			{
				y -= 1;
			}
			if (RaycastType.Contains(MyRaycastType.LeftTop) || RaycastType.Contains(MyRaycastType.RightTop))
			{
				y += 1;
			}
			// If no flag matches, the zero vector stays zero after normalizing.
			return new Vector2(x, y).normalized;
		}

		public virtual RaycastHit2D GetRaycastHit()
		{
			if (Disabled)
			{
				// A default hit has no collider, so callers see a miss.
				return new RaycastHit2D();
			}
			// The flag direction is rotated by the Transform so the ray follows the object's
			// rotation; z is discarded.
			Vector3 direction = Transform.rotation * new Vector3(GetDirection().x, GetDirection().y, 0);
			return Physics2D.Raycast(WorldPosition, new Vector2(direction.x, direction.y), Length + LookAhead, LayerMask);
		}
	}
}
