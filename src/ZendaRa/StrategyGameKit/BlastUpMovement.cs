/*
 * Movement for a character knocked into the air. Init tags it BEAT_UP and zeroes
 * BlastVelocityRemain. It plays FLY0, never gives up control, and DoMove always returns true.
 */
using UnityEngine;

namespace ZendaRa.StrategyGameKit
{
	public class BlastUpMovement : Movement 
	{
		public bool forceControl;
		// 每秒受击后速度
		public float BlastVelocityRemain { get; set; }

		public override void Reset()
		{
			base.Reset();
		}

		public override Movement Init(Character character)
		{
			characterState = CharacterState.BEAT_UP;

			BlastVelocityRemain = 0;
			
			return base.Init(character);
		}

		public override void GainingControl()
		{
			
		}

		public override bool LosingControl()
		{
			return false;
		}

		public override AnimationState AnimationState {get {return AnimationState.FLY0;}}
	    public override bool DoMove()
	    {
		    return true;
	    }
	}
}
