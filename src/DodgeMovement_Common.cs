/*
 * Timed dodge for AI characters. Init reads the minimum and maximum distance and a forward flag
 * from the AI config, keyed by AIBehaviorId; the id "-1" disables dodging. GainingControl picks a
 * random angle and distance and starts a timer that returns the character to IDLE_FIGHT. Meanwhile
 * DoMove moves it every frame at speed_back along that angle, mirrored by facing and the forward
 * flag. LosingControl and ForceMaintainControl always return false.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ZendaRa.StrategyGameKit;


public class DodgeMovement_Common : DodgeMovement
{
    private bool forwardDodge = false;//前闪、后闪
    float dodgeDistance = 0;
    float dodgeDistance_min = 0;
    float dodgeDistance_max = 0;
    Dictionary<string, AIData> aiDictionary;
    float theta = 0;
    bool cantDodge = false;//不能闪避
    float speed = 0;
    /// <summary>
    /// A forward dodge plays MOBILE1; a backward dodge plays BACK.
    /// </summary>
    public override AnimationState AnimationState
    {
        get
        {
            if (forwardDodge)
            {
                return AnimationState.MOBILE1;
            }
            else
            {
                return AnimationState.BACK;
            }
        }
    }

    public override void Reset()
    {
        base.Reset();
    }
    public override Movement Init(Character character)
    {
        cantDodge = false;
        if (!character.CharacterData.AIBehaviorId.Equals("-1"))
        {
            aiDictionary = StrategyGameData.Instance.aiConfig.aiDictionary;
            // The indexer throws KeyNotFoundException if the behaviour id is missing from the
            // config.
            dodgeDistance_min = aiDictionary[character.CharacterData.AIBehaviorId].dodgeDistance_min;
            dodgeDistance_max = aiDictionary[character.CharacterData.AIBehaviorId].dodgeDistance_max;
            forwardDodge = aiDictionary[character.CharacterData.AIBehaviorId].forward;
        }
        else
        {
            // With cantDodge set, no timer starts and DoMove does not move, so this class never
            // changes the character's state.
            cantDodge = true;
        }
        return base.Init(character);
    }

    public override void GainingControl()
    {
        if (cantDodge)
        {
            return;
        }
        // The angle is in degrees within -90..90, so its cosine is never negative. The facing and
        // forward flag alone decide the horizontal sign, while the vertical part can go either
        // way.
        theta = UnityEngine.Random.Range(-90f, 90f);
        dodgeDistance = UnityEngine.Random.Range(dodgeDistance_min, dodgeDistance_max);
        StartCoroutine(WaitForDodgeOver());
    }

    public override bool LosingControl()
    {
        return false;
    }

    public override bool ForceMaintainControl()
    {
        return false;
    }
    public override bool DoMove()
    {
        if (cantDodge)
        {
            return true;
        }

        speed = character.CharacterData.speed_back * Time.deltaTime;

        // Example: facing 1, backward dodge, theta 30 gives x = -0.866·speed and y = 0.5·speed,
        // away from the facing side. Facing -1 flips x. Any other facing value moves nothing.
        if (character.FacingDirection == -1)
        {
            if (!forwardDodge)
            {
                character.Translate(speed * Mathf.Cos(theta * Mathf.PI / 180), speed * Mathf.Sin(theta * Mathf.PI / 180), false);
            }
            else
            {
                character.Translate(-1 * speed * Mathf.Cos(theta * Mathf.PI / 180), speed * Mathf.Sin(theta * Mathf.PI / 180), false);
            }
        }
        else if (character.FacingDirection == 1)
        {
            if (!forwardDodge)
            {
                character.Translate(-1 * speed * Mathf.Cos(theta * Mathf.PI / 180), speed * Mathf.Sin(theta * Mathf.PI / 180), false);
            }
            else
            {
                character.Translate(speed * Mathf.Cos(theta * Mathf.PI / 180), speed * Mathf.Sin(theta * Mathf.PI / 180), false);
            }
        }
        return true;
    }

    IEnumerator WaitForDodgeOver()
    {
        // Duration equals distance divided by speed. For example, 3 units at speed_back 6 lasts
        // 0.5 s, which is the time DoMove needs to cover that distance.
        yield return Yielders.GetWaitForSeconds(dodgeDistance / character.CharacterData.speed_back);
        character.State = CharacterState.IDLE_FIGHT;
    }
}
