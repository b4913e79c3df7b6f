/*
 * Carries a new and a previous AnimationState to AnimationBridge, along with whether the animation
 * should loop. The constructor leaves Loop false. UpdateAnimationEventArgs overwrites both states
 * and derives Loop, which lets one instance be reused across changes.
 */
using System;

namespace ZendaRa.StrategyGameKit
{
    public class AnimationEventArgs : EventArgs
    {
        public AnimationEventArgs(AnimationState state, AnimationState previousState)
        {
            State = state;
            PreviousState = previousState;
        }

        public AnimationState State { get; protected set; }
        public AnimationState PreviousState { get; protected set; }

        public bool Loop { get; protected set; }

        public virtual void UpdateAnimationEventArgs(AnimationState state, AnimationState previousState)
        {
            State = state;
            PreviousState = previousState;
            var name = AnimationStateExtensions.AsString(state);

            // The idle, movement, BACK, STOP and FLY0–FLY2 states loop; every other state, such as
            // an attack, FLY3 or DIE, plays once.
            switch (state)
            {
                case AnimationState.BACK:
                case AnimationState.IDLE0:
                case AnimationState.IDLE1:
                case AnimationState.IDLE2:
                case AnimationState.MOBILE0:
                case AnimationState.MOBILE1:
                case AnimationState.FLY0:
                case AnimationState.FLY1:
                case AnimationState.FLY2:
                case AnimationState.STOP:
                    Loop = true;
                    break;
 
                default:
                    Loop = false;
                    break;
            }
        }
    }
}
