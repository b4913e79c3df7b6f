/*
 * Base for every character movement. MovementInfo is a simple name and description pair. Init
 * stores the character and its Input and finds an AnimationBridge on this object or its children,
 * then returns itself so calls can chain. Subclasses set characterState and then call base.Init.
 * The other virtuals default to doing nothing, returning false, priority 0 and the IDLE0
 * animation.
 */
using UnityEngine;

namespace ZendaRa.StrategyGameKit
{
	public class MovementInfo
	{
		public MovementInfo(string name, string description)
		{
			Name = name;
			Description = description;
		}

		public string Name { get; protected set; }
		public string Description { get; protected set; }
	}

	public class Movement : MonoBehaviour 
	{
		[HideInInspector]
		public CharacterState characterState;

		protected Character character;
		protected AnimationBridge animationBridge;
		protected BaseInput input;

		/// <summary>
		/// Reads the stored character, so it needs Init to have run first.
		/// </summary>
		public virtual int FacingDirection { get { return character.FacingDirection; } }
		public virtual bool ShouldSnapToGround { get { return true; } }
		public virtual AnimationState AnimationState { get { return AnimationState.IDLE0; } }

		public virtual Movement Init(Character character)
		{
			this.character = character;
			input = character.Input;
			animationBridge = GetComponent<AnimationBridge>();
			if (animationBridge == null)
			{
				// The child search is a fallback for models that keep the animator bridge below
				// the root.
				animationBridge = GetComponentInChildren<AnimationBridge>();
			}

			return this;
		}

		public virtual void Reset()
		{
			
		}

		public virtual bool DoMove()
		{
			return false;
		}

		public virtual void DoDamage(DamageInfo info)
		{
			
		}

		public virtual void DoDeath(DamageInfo info)
		{

		}

		public virtual void GainingControl()
		{
			
		}
		
		public virtual bool LosingControl()
		{
			return false;
		}

		public virtual void SetDirection(Vector2 direction)
		{
			
		}

		public virtual void HitCharacter(Character character, DamageInfo info)
		{
			
		}

		public virtual void SwitchDirection()
		{
			
		}

		public virtual bool ForceMaintainControl()
		{
			return false;
		}

		public virtual int AnimationPriority
		{
			get { return 0; }
		}
	}
}
