/*
 * Plays the short hit reaction, then switches the character back to IDLE_FIGHT once the damage
 * box's target hold duration runs out, while base movement logic still runs every frame.
 */
using ZendaRa.StrategyGameKit;
using UnityEngine;
using ZendaRa;

/// <summary>
/// 受击-----普通动画（短）
///      |-__无动画 保持最后一帧 几十帧后失控
/// </summary>
public class DamageMovement_Common : DamageMovement
{
    private float holdTime;

    public DamageMovement_Common()
    {
    }

    public override ZendaRa.StrategyGameKit.AnimationState AnimationState
    {
        get
        {
            return base.AnimationState;
        }
    }

    public override void Reset()
    {
        base.Reset();
    }

    public override Movement Init(ZendaRa.StrategyGameKit.Character character)
    {
        return base.Init(character);
    }

    public override void GainingControl()
    {
        base.GainingControl();
        if (DamageInfo != null)
        {
            // Without DamageInfo the previous holdTime is kept.
            holdTime = DamageInfo.DamageBox.DamageBoxData.targetHoldDuration;
        }
    }

    public override bool LosingControl()
    {
        return base.LosingControl();
    }

    public override bool DoMove()
    {
        // Example: a 0.5 s hold at 60 fps goes negative after about 30 frames, and from then on
        // the state is set again on every call.
        holdTime -= Time.deltaTime;
        if (holdTime < 0)
        {
            character.State = CharacterState.IDLE_FIGHT;
        }
        return base.DoMove();
    }
}
