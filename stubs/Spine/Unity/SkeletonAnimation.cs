// Stand-in of spine-unity's SkeletonRenderer and SkeletonAnimation components. They keep the skin, the animation
// name, loop and time scale; assigning AnimationName starts that animation on track 0 at once with the current
// loop value. The state advances in Update by the frame's scaled time times timeScale, so a disabled or inactive
// skeleton stands still. The skeleton and the state are built when the component wakes (or when first asked for),
// from initialSkinName and the animation name set beforehand; a copy builds its own.
using System;
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonRenderer : MonoBehaviour
    {
        /// <summary>The skin the skeleton starts with; empty means the "default" skin.</summary>
        public string initialSkinName;

        [NonSerialized]
        internal Skeleton skeleton;

        public Skeleton Skeleton
        {
            get
            {
                Initialize();
                return skeleton;
            }
        }

        internal virtual void Initialize()
        {
            if (skeleton == null)
            {
                skeleton = new Skeleton(string.IsNullOrEmpty(initialSkinName) ? "default" : initialSkinName);
            }
        }

        private void Awake()
        {
            Initialize();
        }
    }

    public class SkeletonAnimation : SkeletonRenderer
    {
        [NonSerialized]
        public Spine.AnimationState state;

        /// <summary>The animation played on track 0 (set in a prefab to start with one).</summary>
        [SerializeField]
        private string animationName;

        public bool loop;

        public float timeScale = 1f;

        public Spine.AnimationState AnimationState
        {
            get
            {
                Initialize();
                return state;
            }
        }

        public string AnimationName
        {
            get { return animationName; }
            set
            {
                Initialize();
                animationName = value;
                if (string.IsNullOrEmpty(value))
                {
                    state.ClearTrack(0);
                }
                else
                {
                    state.SetAnimation(0, value, loop);
                }
            }
        }

        internal override void Initialize()
        {
            base.Initialize();
            if (state != null)
            {
                return;
            }
            state = new Spine.AnimationState();
            if (!string.IsNullOrEmpty(animationName))
            {
                state.SetAnimation(0, animationName, loop);
            }
        }

        private void Update()
        {
            if (state != null)
            {
                state.Update(Time.deltaTime * timeScale);
            }
        }
    }
}
