/*
 * Idle movement whose every override simply calls the matching IdleMovement member, so animation,
 * control handover and per-frame movement all behave exactly as the base class.
 */
using UnityEngine;
using ZendaRa.StrategyGameKit;

public class IdleMovement_Common : IdleMovement
{
    public override AnimationState AnimationState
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

    public override Movement Init(Character character)
    {
        return base.Init(character);
    }

    public override void GainingControl()
    {
        base.GainingControl();
    }

    public override bool LosingControl()
    {
        return base.LosingControl();
    }

    public override bool DoMove()
    {
        return base.DoMove();
    }
}
