using UnityEngine;
using ZendaRa.StrategyGameKit;

/// <summary>
/// 冰冻：目标进入BUFF_FROZEN由Freezemovement接管，显示冰块、动画定格；到时后恢复。
/// 冰冻期间血量打空不会死，解冻时再死亡。
/// </summary>
public class Buff_Freeze : Buff
{
	private bool released;

	public override void Init(BuffInfo buffInfo, Character character_causer, Character character_goal)
	{
		base.Init(buffInfo, character_causer, character_goal);
		character_goal.State = CharacterState.BUFF_FROZEN;
		if (character_goal.FrezzeSprite != null)
		{
			character_goal.FrezzeSprite.gameObject.SetActive(true);
		}
		if (character_goal.AnimationBridge != null)
		{
			character_goal.AnimationBridge.Pause();
		}
	}

	/// <summary>
	/// 攻击结束等会把状态改掉，冰冻期间每帧改回来
	/// </summary>
	protected override void DoUpdate()
	{
		if (character_goal != null && character_goal.State != CharacterState.DEAD && character_goal.State != CharacterState.BUFF_FROZEN)
		{
			character_goal.State = CharacterState.BUFF_FROZEN;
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
		if (character_goal.FrezzeSprite != null)
		{
			character_goal.FrezzeSprite.gameObject.SetActive(false);
		}
		if (character_goal.AnimationBridge != null)
		{
			character_goal.AnimationBridge.UnPause();
		}
		if (character_goal.State == CharacterState.BUFF_FROZEN)
		{
			character_goal.State = character_goal.Blood <= 0 ? CharacterState.DEAD : CharacterState.IDLE_FIGHT;
		}
	}
}
