/*
 * Hit-reaction movement. Init tags the character DAMAGE, it plays HIT, keeps control, and carries
 * a DamageInfo that is hidden from the inspector.
 */
using UnityEngine;

namespace ZendaRa.StrategyGameKit
{
	public class DamageMovement : Movement 
	{
		[HideInInspector]
		public DamageInfo DamageInfo;
		
		public override void Reset()
		{
			base.Reset();
		}

		public override Movement Init(Character character)
		{
			characterState = CharacterState.DAMAGE;
			
			return base.Init(character);
		}

		public override void GainingControl()
		{
			
		}

		public override bool LosingControl()
		{
			return false;
		}

		public override AnimationState AnimationState {get {return AnimationState.HIT;}}
	    
	    public override bool DoMove()
	    {
		    return true;
	    }
	}
}
