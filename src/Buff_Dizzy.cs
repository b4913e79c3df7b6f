using UnityEngine;
using ZendaRa.StrategyGameKit;

/// <summary>
/// 眩晕：目标进入BUFF_DIZZY由DizzyMovement接管，头顶显示眩晕特效；到时后恢复。
/// </summary>
public class Buff_Dizzy : Buff
{
	private bool released;

	public override void Init(BuffInfo buffInfo, Character character_causer, Character character_goal)
	{
		base.Init(buffInfo, character_causer, character_goal);
		character_goal.State = CharacterState.BUFF_DIZZY;
		if (character_goal.DizzyParticle != null)
		{
			character_goal.DizzyParticle.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// 眩晕期间每帧保持状态；死亡、击飞和冰冻优先
	/// </summary>
	protected override void DoUpdate()
	{
		if (character_goal == null)
		{
			return;
		}
		CharacterState state = character_goal.State;
		if (state != CharacterState.DEAD && state != CharacterState.BEAT_UP && state != CharacterState.BUFF_FROZEN && state != CharacterState.BUFF_DIZZY)
		{
			character_goal.State = CharacterState.BUFF_DIZZY;
		}
	}

	protected override void OnRemove()
	{
		Release();
	}

	void OnDestroy()
	{
		Release();
	}

	private void Release()
	{
		if (released || character_goal == null)
		{
			return;
		}
		released = true;
		if (character_goal.DizzyParticle != null)
		{
			character_goal.DizzyParticle.gameObject.SetActive(false);
		}
		if (character_goal.State == CharacterState.BUFF_DIZZY)
		{
			character_goal.State = character_goal.Blood <= 0 ? CharacterState.DEAD : CharacterState.IDLE_FIGHT;
		}
	}
}
