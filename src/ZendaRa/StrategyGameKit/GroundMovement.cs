/*
 * Grounded movement. Init tags the character GROUND, it plays MOBILE0, never gives up control, and
 * DoMove always returns true.
 */
using UnityEngine;

namespace ZendaRa.StrategyGameKit
{
	public class GroundMovement : Movement 
	{
		public override void Reset()
		{
			base.Reset();
		}

		public override Movement Init(Character character)
		{
			characterState = CharacterState.GROUND;
			return base.Init(character);
		}
		public override void GainingControl()
		{
		}

		public override bool LosingControl()
		{
			return false;
		}

		public override AnimationState AnimationState {get {return AnimationState.MOBILE0;}}
	    public override bool DoMove()
	    {
		    return true;
	    }
	}
}
