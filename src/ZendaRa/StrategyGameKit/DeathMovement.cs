/*
 * Death movement. Init tags the character DEAD and it plays DIE. When it gains control, it posts
 * CHARACTER_DEAD with the character as sender and its team in the arguments, which lets each Buff
 * on that character remove itself. Characters on other teams post nothing.
 */
using UnityEngine;

namespace ZendaRa.StrategyGameKit
{
	public class DeathMovement : Movement 
	{

		public override Movement Init(Character character)
		{
			characterState = CharacterState.DEAD;
			return base.Init(character);
		}

		public override AnimationState AnimationState {get {return AnimationState.DIE;}}

		public override void GainingControl()
		{
			if (character.TeamType == TeamType.Player)
			{
				Singleton<XJEventManager>.Instance.PostNotification(XJEventType.CHARACTER_DEAD, character,new DeathEventArgs(TeamType.Player));
			}
			if (character.TeamType == TeamType.Opponent)
			{
				Singleton<XJEventManager>.Instance.PostNotification(XJEventType.CHARACTER_DEAD, character,new DeathEventArgs(TeamType.Opponent));
			}
			
		}

	}
}
