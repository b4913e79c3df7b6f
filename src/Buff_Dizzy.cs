/*
 * Keeps a stunned target in BUFF_DIZZY through the StateBuff hooks and turns its dizzy particle on
 * and off with the effect.
 */
using UnityEngine;
using ZendaRa.StrategyGameKit;

/// <summary>
/// 眩晕：目标进入BUFF_DIZZY由DizzyMovement接管，头顶显示眩晕特效；到时后恢复。
/// </summary>
public class Buff_Dizzy : StateBuff
{
	protected override CharacterState HeldState
	{
		get { return CharacterState.BUFF_DIZZY; }
	}

	protected override void ShowEffect(bool show)
	{
		// The particle is optional; a character without one gets no visual but is still stunned.
		if (character_goal.DizzyParticle != null)
		{
			character_goal.DizzyParticle.gameObject.SetActive(show);
		}
	}

	/// <summary>
	/// 眩晕期间每帧保持状态；死亡、击飞（直到落地）和冰冻优先
	/// </summary>
	protected override void DoUpdate()
	{
		if (character_goal == null)
		{
			return;
		}
		CharacterState state = character_goal.State;
		// Forces the state back only when nothing stronger holds: death, being beaten up, being
		// frozen, or an active blast-up movement; a target already dizzy is left alone.
		if (state != CharacterState.DEAD && state != CharacterState.BEAT_UP && state != CharacterState.BUFF_FROZEN && state != CharacterState.BUFF_DIZZY && character_goal.CurrentMovement != character_goal.BlastUpMovement)
		{
			character_goal.State = CharacterState.BUFF_DIZZY;
		}
	}
}
