/*
 * Idle movement chosen by IdleType. A value of 0 gives IDLE0 and sets the character's State to
 * IDLE_FIGHT; any other value gives IDLE1 and IDLE_FREE. Init writes the character's State
 * directly, while the movement's own characterState is IDLE_FIGHT in both cases.
 */
using UnityEngine;
using ZendaRa.StrategyGameKit;

namespace ZendaRa.StrategyGameKit
{
	public class IdleMovement : Movement 
	{
        public int IdleType;

		public override AnimationState AnimationState 
		{
			get
			{
				if (IdleType == 0)
				{
					return AnimationState.IDLE0;
				} else
				{
					return AnimationState.IDLE1;
				}
			}
		}
		
		public override void Reset()
		{
			base.Reset();
		}

		public override Movement Init(Character character)
		{
            
            if (IdleType == 0)
            {
				character.State = CharacterState.IDLE_FIGHT;
            }
            else
            {
				character.State = CharacterState.IDLE_FREE;
            }

            characterState = CharacterState.IDLE_FIGHT;
			return base.Init(character);
		}

		public override void GainingControl()
		{
			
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
