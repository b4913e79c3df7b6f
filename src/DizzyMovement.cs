/*
 * Holds a character in the dizzy state. Init tags the movement with BUFF_DIZZY, control is kept
 * while a Buff_Dizzy buff remains, and DoMove moves nothing.
 */
using UnityEngine;
using ZendaRa.StrategyGameKit;


public class DizzyMovement : Movement
{
    public DizzyMovement()
    {

    }

    public override void Reset()
    {
        base.Reset();
    }

    public override Movement Init(ZendaRa.StrategyGameKit.Character character)
    {
        //设置为眩晕状态值
        this.characterState = ZendaRa.StrategyGameKit.CharacterState.BUFF_DIZZY;
        return base.Init(character);
    }

    public override void GainingControl()
    {
    }
    public override bool LosingControl()
    {
        return false;
    }
    public override ZendaRa.StrategyGameKit.AnimationState AnimationState
    {
        get
        {
            // A grounded character shows STOP, while one still in the air shows IDLE0.
            if (character.Grounded)
            {
                return ZendaRa.StrategyGameKit.AnimationState.STOP;
            }
            else
            {
                return ZendaRa.StrategyGameKit.AnimationState.IDLE0;
            }
        }
    }

    public override bool ForceMaintainControl()
    {
        // Control is released as soon as the Buff_Dizzy buff is gone.
        return character.ContainsBuff(BuffType.Buff_Dizzy);
    }

    public override bool DoMove()
    {
        return true;
    }
}
