// Stand-in of spine-unity's WaitForSpineAnimationComplete: yielded from a coroutine, it waits until the track entry
// completes. A looping entry never completes, nor does one replaced on its track before its end, so then it waits on.
using System;
using System.Collections;

namespace Spine.Unity
{
    public class WaitForSpineAnimationComplete : IEnumerator
    {
        private readonly TrackEntry trackEntry;

        public WaitForSpineAnimationComplete(TrackEntry trackEntry)
        {
            if (trackEntry == null)
            {
                throw new ArgumentNullException("trackEntry");
            }
            this.trackEntry = trackEntry;
        }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return !trackEntry.complete;
        }

        public void Reset()
        {
        }
    }
}
