/*
 * Two raycast classes: the base exposes its layer mask, and the smart variant casts a single 2D
 * ray from its world position, with a length floor and look-ahead.
 */
using UnityEngine;

namespace ZendaRa.StrategyGameKit
{
	// 基本射线
	public class NoAllocationRaycast : BasicRaycast
	{
		public NoAllocationRaycast ()
		{
		}


		public override int LayerMask {
			get {
				return layerMask;
			}
			set {
				layerMask = value;
			}
		}

		public static RaycastHit2D EmptyRaycastHit = new RaycastHit2D ();
	}



	// 智能射线
	public class NoAllocationSmartcast : NoAllocationRaycast, IRaycastColliderWithIMob
	{
		protected const float minFeetLength = 0.33f; 


		protected IMob character;

		public IMob Mob {
			get {
				return character;
			}

			set {
				character = value;
			}
		}



		public NoAllocationSmartcast ()
		{
		}

		public override float Length {
			get {
				// Floors the length at 0.33: a set value of 0.1 reads as 0.33, while 0.5 stays
				// 0.5.
				return Mathf.Max (length, minFeetLength);
			}

			set {
				length = value;
			}
		}



		// 获取射线hit
		public override RaycastHit2D GetRaycastHit ()
		{
			// Disabled rays return the shared empty hit.
			if (this.Disabled)
				return EmptyRaycastHit;

			Vector3 location = WorldPosition;
			Vector3 dir = Transform.rotation * GetDirection ();
			// The distance is the floored Length plus LookAhead.
			float dist = (this.Length + this.LookAhead);
			return Physics2D.Raycast (location, dir, dist, LayerMask);
		}


	}
}
