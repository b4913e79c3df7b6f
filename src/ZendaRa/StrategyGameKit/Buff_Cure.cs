/*
 * Buff subclass whose per-interval DoBuff checks that the target's State is not DEAD.
 */
using UnityEngine;

namespace ZendaRa.StrategyGameKit
{
	public class Buff_Cure : Buff
	{
		protected override void DoBuff()
		{
			if (character_goal.State != CharacterState.DEAD)
			{
			}
		}
	}
}
