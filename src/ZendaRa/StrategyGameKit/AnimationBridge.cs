/*
 * Drives the Spine skeletons that show a Character. On Start it finds the Character on this object
 * or a parent, subscribes to its ChangeAnimationState event, collects child SkeletonAnimation
 * components if none are set, and registers itself on the character. Each state change applies the
 * animation name, the loop flag and the current pause state to every skeleton. Attack, FLY3 and
 * DIE states then start coroutines that call back into the character once the first skeleton's new
 * animation has run.
 */
using Spine.Unity;
using System;
using System.Collections;
using UnityEngine;

namespace ZendaRa.StrategyGameKit
{
    public class AnimationBridge : MonoBehaviour
    {
        protected SkeletonAnimation[] skeletonAnimation;
        protected Character character;
        /// <summary>
        /// This flag is kept so that AnimationStateChanged reapplies a zero timeScale while paused,
        /// instead of letting a new animation play.
        /// </summary>
        protected bool isPause;
        public SkeletonAnimation[] SkeletonAnimation
        {
            get
            {
                return skeletonAnimation;
            }
        }

        public void AnimationStuck(int stuckCount)
        {
            StartCoroutine(Stuck(stuckCount));
        }

        /// <summary>
        /// This slows one skeleton at a time for 0.06 s, then restores it for 0.02 s. The total
        /// time is count × skeleton count × 0.08 s; for example, 2 × 3 skeletons gives 0.48 s. It
        /// sets timeScale back to 1 even while isPause is set.
        /// </summary>
        IEnumerator Stuck(int count)
        {
            for (int i = 0; i < count; i++)
            {
                for (int j = 0; j < skeletonAnimation.Length; j++)
                {
                    skeletonAnimation[j].timeScale = 0.1f;
                    yield return Yielders.GetWaitForSeconds(0.06f);
                    skeletonAnimation[j].timeScale = 1f;
                    yield return Yielders.GetWaitForSeconds(0.02f);
                }
            }
        }

        public void Pause()
        {
            isPause = true;
            for (int i = 0; i < skeletonAnimation.Length; i++)
            {
                skeletonAnimation[i].timeScale = 0;
            }
        }

        /// <summary>
        /// This also stops any pending attack, blast-up or death coroutine, so their character
        /// callbacks never run.
        /// </summary>
        public void StopAllCoroutine()
        {
            StopAllCoroutines();
        }

        public void UnPause()
        {
            isPause = false;
            for (int i = 0; i < skeletonAnimation.Length; i++)
            {
                skeletonAnimation[i].timeScale = 1f;
            }
        }

        private void Start()
        {
            character = GetComponent<Character>();
            if (character == null)
            {
                character = GetComponentInParent<Character>();
            }

            character.ChangeAnimationState += new EventHandler<AnimationEventArgs>(AnimationStateChanged);
            // The null check keeps an array that was assigned before Start, for example by a
            // subclass.
            if (skeletonAnimation == null)
            {
                skeletonAnimation = GetComponentsInChildren<SkeletonAnimation>();
            }
          
            character.AnimationBridge = this;
            isPause = false;
        }

        void OnDestroy()
        {
            if(character!=null)
            {
                // Unsubscribing keeps the character's event from calling into a destroyed bridge.
                character.ChangeAnimationState -= AnimationStateChanged;
            }
        }

        protected void AnimationStateChanged(object sender, AnimationEventArgs args)
        {
            var name = args.State.ToString();

            for (int i = 0; i < skeletonAnimation.Length; i++)
            {
                if (isPause)
                {
                    skeletonAnimation[i].timeScale = 0;
                }
                else
                {
                    skeletonAnimation[i].timeScale = 1f;
                }
                skeletonAnimation[i].loop = args.Loop;
                skeletonAnimation[i].AnimationName = name;
            }
            // AnimationName was set just above, so GetCurrent(0) on the first skeleton returns the
            // new animation, and its duration is that clip's nominal length. The length is not
            // scaled by timeScale, so a pause or Stuck does not lengthen the wait.
            switch (args.State)
            {
                case AnimationState.ATTACK0:
                    StartCoroutine(CountAnimationStop(skeletonAnimation[0].state.GetCurrent(0).animation.duration));
                    break;

                case AnimationState.ATTACK1:
                    StartCoroutine(CountAnimationStop(skeletonAnimation[0].state.GetCurrent(0).animation.duration));
                    break;

                case AnimationState.MOBILE0:

                    break;

                case AnimationState.HIT:

                    break;

                case AnimationState.FLY0:

                    break;

                case AnimationState.FLY1:
                    break;

                case AnimationState.FLY2:
                    break;

                case AnimationState.FLY3:
                    StartCoroutine(WaitBlastUpOver(skeletonAnimation[0].state.GetCurrent(0).animation.duration));
                    break;

                case AnimationState.DIE:
                    StartCoroutine(RecycleAfterDeathAnimationComplete());
                    break;

                default:
                    break;
            }
        }

        IEnumerator WaitBlastUpOver(float time)
        {
            yield return Yielders.GetWaitForSeconds(time);
            // forceControl is cleared before FinishBlastUp runs.
            this.character.BlastUpMovement.forceControl = false;
            this.character.FinishBlastUp();
        }

        IEnumerator CountAnimationStop(float time)
        {
            yield return Yielders.GetWaitForSeconds(time);
            if (character.IsLeaderPlayer) Debug.Log("player普攻动作结束");
            character.Attacks.FinishAttack();
        }

        public IEnumerator RecycleAfterDeathAnimationComplete()
        {
            // After the death track entry completes, RecycleCadaver runs 4 s later.
            yield return new Spine.Unity.WaitForSpineAnimationComplete(this.skeletonAnimation[0].state.GetCurrent(0));

            Invoke("RecycleCadaver", 4);
        }


        public void RecycleCadaver()
        {
            // Pooled characters are left in place rather than destroyed.
            if (!this.character.isPooled)
                Destroy(this.character.gameObject);
        }
    }
}
