/*
 * Stand-up movement. Init tags the character STAND_UP, it plays FLY0, never gives up control, and
 * DoMove always returns true.
 */
using UnityEngine;

namespace ZendaRa.StrategyGameKit
{
	public class StandUpMovement : Movement 
	{
		public override void Reset()
		{
			base.Reset();
		}

		public override Movement Init(Character character)
		{
			characterState = CharacterState.STAND_UP;
			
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
