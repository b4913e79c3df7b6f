/*
 * Axis-driven ground movement tied to an AI_Mx107's warning flag. Init fetches the AI component
 * before handing off to the base Init. IsWarning then selects both the animation (MOBILE1 or
 * MOBILE0) and the speed field (speed_warning or speed_forward) used by DoMove. Reset,
 * GainingControl and LosingControl are plain base calls.
 */
using UnityEngine;
using ZendaRa.StrategyGameKit;

public class GroundMovement_Mx107 : GroundMovement
{
    AI_Mx107 ai_Mx107;
    public override AnimationState AnimationState
    {
        get
        {
            if (ai_Mx107.IsWarning)
            {
                return AnimationState.MOBILE1;
            }
            else
            {
                return AnimationState.MOBILE0;
            }
        }
    }
    public override void Reset()
    {
        base.Reset();
    }

    public override Movement Init(Character character)
    {
        // An AI_Mx107 must sit on the same GameObject, since it is read without a null check.
        ai_Mx107 = GetComponent<AI_Mx107>();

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
        if (input.AxisState == ButtonState.DOWN_OR_HELD)
        {
            if (ai_Mx107.IsWarning)
            {
                character.Translate(character.CharacterData.speed_warning * (input.Axis.x) * Time.deltaTime, character.CharacterData.speed_warning * (input.Axis.y) * Time.deltaTime, false);
            }
            else
            {
                // Example: speed_forward 5, axis (-1, 0), dt 0.02 translates x by -0.1.
                character.Translate(character.CharacterData.speed_forward * (input.Axis.x) * Time.deltaTime, character.CharacterData.speed_forward * (input.Axis.y) * Time.deltaTime, false);
            }
        }


        // Returns the base DoMove result after any translation.
        return base.DoMove();
    }
}
