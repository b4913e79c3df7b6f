/*
 * Dodge movement. Init tags the character DODGE, it keeps the base idle animation and gaining
 * behaviour, never gives up control, and DoMove reports true.
 */
using UnityEngine;

namespace ZendaRa.StrategyGameKit
{
	public class DodgeMovement : Movement 
	{
		
		public override AnimationState AnimationState {get {return base.AnimationState;}}

		public override void Reset()
		{
			base.Reset();
		}

		public override Movement Init(Character character)
		{
			characterState = CharacterState.DODGE;
			return base.Init(character);
		}

		public override void GainingControl()
		{
			base.GainingControl();
		}

		public override bool LosingControl()
		{
			return false;
		}

	    public override bool DoMove()
	    {
		    return true;
	    }
	}
}
