/*
 * Holds a frozen target in BUFF_FROZEN, showing its ice sprite and pausing its animation while the
 * effect is shown, and undoing both when it is hidden.
 */
using UnityEngine;
using ZendaRa.StrategyGameKit;

/// <summary>
/// 冰冻：目标进入BUFF_FROZEN由Freezemovement接管，显示冰块、动画定格；到时后恢复。
/// 冰冻期间血量打空不会死，解冻时再死亡。
/// </summary>
public class Buff_Freeze : StateBuff
{
	protected override CharacterState HeldState
	{
		get { return CharacterState.BUFF_FROZEN; }
	}

	protected override void ShowEffect(bool show)
	{
		if (character_goal.FrezzeSprite != null)
		{
			character_goal.FrezzeSprite.gameObject.SetActive(show);
		}
		// Pause and UnPause hang on the same show flag, so hiding the effect always unpauses the
		// animation.
		if (character_goal.AnimationBridge != null)
		{
			if (show)
			{
				character_goal.AnimationBridge.Pause();
			}
			else
			{
				character_goal.AnimationBridge.UnPause();
			}
		}
	}

	/// <summary>
	/// 攻击结束等会把状态改掉，冰冻期间每帧改回来
	/// </summary>
	protected override void DoUpdate()
	{
		// DEAD is never overwritten, so the character can still die; any other state, such as one
		// set when an attack ends, is forced back to frozen.
		if (character_goal != null && character_goal.State != CharacterState.DEAD && character_goal.State != CharacterState.BUFF_FROZEN)
		{
			character_goal.State = CharacterState.BUFF_FROZEN;
		}
	}
}
