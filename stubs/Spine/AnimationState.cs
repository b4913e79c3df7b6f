// Stand-in of the Spine runtime's animation state (Spine.AnimationState, TrackEntry, Animation).
// The skeleton data is blank placeholder art: every animation asked for exists, lasts 1 second and has no events.
// An entry completes once its time reaches its animation's duration, unless it loops (then it never completes).
// The runtime keeps TrackEntry.animation and Animation.duration internal; here they are public, as the game reads them.
using System.Collections.Generic;

namespace Spine
{
    public class Animation
    {
        internal readonly string name;

        /// <summary>In seconds.</summary>
        public float duration;

        internal Animation(string name, float duration)
        {
            this.name = name;
            this.duration = duration;
        }

        public float Duration
        {
            get { return duration; }
        }
    }

    public class TrackEntry
    {
        public Animation animation;
        internal readonly bool loop;

        /// <summary>Seconds played, already scaled by the skeleton's time scale.</summary>
        internal float trackTime;

        internal bool complete;

        internal TrackEntry(Animation animation, bool loop)
        {
            this.animation = animation;
            this.loop = loop;
        }

        public Animation Animation
        {
            get { return animation; }
        }
    }

    public class AnimationState
    {
        /// <summary>Every animation lasts this long in the blank skeleton data.</summary>
        internal const float PlaceholderDuration = 1f;

        private readonly List<TrackEntry> tracks = new List<TrackEntry>();

        /// <summary>The entry playing on the track, or null.</summary>
        public TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex >= 0 && trackIndex < tracks.Count ? tracks[trackIndex] : null;
        }

        /// <summary>Poses the skeleton for the current entries (there is nothing to pose); true when a track has one.</summary>
        public bool Apply(Skeleton skeleton)
        {
            foreach (TrackEntry entry in tracks)
            {
                if (entry != null)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>Starts the named animation on the track at once, in place of what played there.</summary>
        internal TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            TrackEntry entry = new TrackEntry(new Animation(animationName, PlaceholderDuration), loop);
            SetTrack(trackIndex, entry);
            return entry;
        }

        internal void ClearTrack(int trackIndex)
        {
            SetTrack(trackIndex, null);
        }

        private void SetTrack(int trackIndex, TrackEntry entry)
        {
            while (tracks.Count <= trackIndex)
            {
                tracks.Add(null);
            }
            tracks[trackIndex] = entry;
        }

        /// <summary>Moves every entry on by delta seconds; an entry that is not looping completes at its duration.</summary>
        internal void Update(float delta)
        {
            foreach (TrackEntry entry in tracks)
            {
                if (entry == null)
                {
                    continue;
                }
                entry.trackTime += delta;
                if (!entry.loop && !entry.complete && entry.trackTime >= entry.animation.duration)
                {
                    entry.complete = true;
                }
            }
        }
    }
}
