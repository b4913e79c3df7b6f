/*
 * Keeps a character frozen in place: the movement is tagged BUFF_FROZEN, keeps control while a
 * Buff_Freeze buff is present, and its DoMove moves nothing.
 */
using ZendaRa.StrategyGameKit;
using UnityEngine;

/// <summary>
/// 冰冻状态: 无动画(暂时用最后一帧代替)
/// </summary>
public class Freezemovement : Movement 
{
    public Freezemovement()
    { }

    public override void Reset()
    {
        base.Reset();
    }

    public override Movement Init(ZendaRa.StrategyGameKit.Character character)
    {
        this.characterState  = ZendaRa.StrategyGameKit.CharacterState.BUFF_FROZEN;
        return base.Init(character);
    }

    public override void GainingControl()
    {
    }
    public override bool LosingControl()
    {
        return false;
    }

    public override bool DoMove()
    {
        // Returns true without moving, so the character stays where the freeze caught it.
        return true;
    }

    public override bool ForceMaintainControl()
    {
        return character.ContainsBuff(BuffType.Buff_Freeze);
    }
}
