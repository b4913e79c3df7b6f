/*
 * Holds the target in HeldState for the buff's life and restores it once, whether the buff is
 * removed or its component destroyed; the released flag stops a second restore.
 */
using ZendaRa.StrategyGameKit;

/// <summary>
/// 控制类BUFF（冰冻、眩晕）：持续期间目标停在一个状态，结束（到时或被移除）时恢复；血量已空则死亡
/// </summary>
public abstract class StateBuff : Buff
{
	private bool released;

	/// <summary>
	/// 持续期间目标所处的状态
	/// </summary>
	protected abstract CharacterState HeldState { get; }

	/// <summary>
	/// 显示或隐藏目标身上的效果
	/// </summary>
	protected abstract void ShowEffect(bool show);

	public override void Init(BuffInfo buffInfo, Character character_causer, Character character_goal)
	{
		base.Init(buffInfo, character_causer, character_goal);
		//同一击击飞的目标先飞起，之后由DoUpdate进入该状态
		if (character_goal.State != CharacterState.BEAT_UP)
		{
			character_goal.State = HeldState;
		}
		ShowEffect(true);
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
		ShowEffect(false);
		// Only a target still in HeldState is reset, so a target that is BEAT_UP or in another
		// state at release is left alone.
		if (character_goal.State == HeldState)
		{
			character_goal.State = character_goal.Blood <= 0 ? CharacterState.DEAD : CharacterState.IDLE_FIGHT;
		}
	}
}
