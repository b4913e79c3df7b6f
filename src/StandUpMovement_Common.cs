/*
 * Handles getting up. On gaining control, it starts a timer for the length of the current
 * animation that then sets the GROUND state. After 0.45 s it also eases the x position 2.5 units
 * toward the opponent: positive x for the player team, negative otherwise. LosingControl stops
 * both coroutines and the easing.
 */
using UnityEngine;
using System.Collections;
using ZendaRa.StrategyGameKit;

public class StandUpMovement_Common : StandUpMovement {

    const float moveFrontDistance = 2.5f;
    private float finalPosition;
    private float lerpPosition;
    private bool moveFront = false;

    public override AnimationState AnimationState
    {
        get
        {
            return base.AnimationState;
        }
    }
    public override Movement Init(Character character)
    {
        return base.Init(character);
    }
    public override void Reset()
    {
        base.Reset();
    }

    public override bool DoMove()
    {
        if (moveFront)
        {
            // Each frame closes 20% of the remaining gap. Example: from 0 toward 2.5 it goes 0.5,
            // 0.9, 1.22 and so on, so the rate depends on the frame rate.
            lerpPosition = Mathf.Lerp(lerpPosition, finalPosition, 0.2f);
            transform.position = new Vector3(lerpPosition, transform.position.y, transform.position.z);
        }
        return true;
    }

    public override bool LosingControl()
    {
        moveFront = false;
        StopAllCoroutines();
        // Returns false after cancelling the timer and the pending MoveFront, so the GROUND state
        // is not set later.
        return false;
    }

    public override void GainingControl()
    {
        // The timer length is the duration of the animation currently on track 0 of the first
        // skeleton.
        StartCoroutine(CountAnimationStop(character.AnimationBridge.SkeletonAnimation[0].state.GetCurrent(0).animation.duration));
        if (character.TeamType == TeamType.Player)
        {
            finalPosition = transform.position.x + moveFrontDistance;
        }
        else
        {
            finalPosition = transform.position.x - moveFrontDistance;
        }
        // Easing starts from the character's present x, so there is no jump when moveFront turns
        // on.
        lerpPosition = transform.position.x;
        StartCoroutine(MoveFront());
    }
    IEnumerator MoveFront() {            
        yield return Yielders.GetWaitForSeconds(0.45f);
        moveFront = true;
    }

    IEnumerator CountAnimationStop(float time) {
        yield return Yielders.GetWaitForSeconds(time);            
        character.State = CharacterState.GROUND;
    }
}
