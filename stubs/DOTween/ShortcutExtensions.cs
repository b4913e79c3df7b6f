// Stand-in of DOTween's shortcut tweens on Transform: moves along one axis, jumps and a position shake.
// Every move is linear; snapping rounds the tweened values to whole numbers.
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>The offsets a shake passes through in turn, as fractions of its strength on each axis.</summary>
        private static readonly Vector3[] shakePattern =
        {
            new Vector3(1f, 0.5f, 0.25f),
            new Vector3(-0.5f, -1f, -0.5f),
            new Vector3(-1f, 0.5f, 0.25f),
            new Vector3(0.5f, -1f, -0.5f)
        };

        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return MoveAxis(target, endValue, duration, snapping, () => target.position.x,
                x => target.position = new Vector3(x, target.position.y, target.position.z));
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return MoveAxis(target, endValue, duration, snapping, () => target.position.y,
                y => target.position = new Vector3(target.position.x, y, target.position.z));
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return MoveAxis(target, endValue, duration, snapping, () => target.localPosition.y,
                y => target.localPosition = new Vector3(target.localPosition.x, y, target.localPosition.z));
        }

        /// <summary>One coordinate moved from where it is at the tween's start to endValue.</summary>
        private static Tweener MoveAxis(Transform target, float endValue, float duration, bool snapping, System.Func<float> read, System.Action<float> write)
        {
            float start = 0f;
            return TweenManager.Play(new ActionTweener(target, duration,
                () => start = read(),
                t => write(Snap(Mathf.Lerp(start, endValue, t), snapping))));
        }

        /// <summary>Moves the world position to endValue in a straight line, hopping numJumps times jumpPower high on the way.</summary>
        public static Sequence DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            return Jump(target, endValue, jumpPower, numJumps, duration, snapping, () => target.position, p => target.position = p);
        }

        /// <summary>As DOJump, on the local position.</summary>
        public static Sequence DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            return Jump(target, endValue, jumpPower, numJumps, duration, snapping, () => target.localPosition, p => target.localPosition = p);
        }

        /// <summary>A position hopped from where it is at the tween's start to endValue.</summary>
        private static Sequence Jump(Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping, System.Func<Vector3> read, System.Action<Vector3> write)
        {
            Vector3 start = Vector3.zero;
            Sequence sequence = new Sequence(target);
            sequence.Insert(0f, new ActionTweener(target, duration,
                () => start = read(),
                t => write(Snap(JumpPoint(start, endValue, jumpPower, numJumps, t), snapping))));
            return TweenManager.Play(sequence);
        }

        /// <summary>
        /// Shakes the local position through a fixed pattern of offsets (vibrato of them a second, strength on each
        /// axis, shrinking to nothing when fadeOut), and ends where it began. There is no randomness: randomness is
        /// not used.
        /// </summary>
        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
        {
            int shakes = Mathf.Max(2, Mathf.RoundToInt(vibrato * duration));
            Vector3[] points = new Vector3[shakes + 1];
            for (int k = 1; k < shakes; k++)
            {
                Vector3 d = shakePattern[(k - 1) % shakePattern.Length];
                float fade = fadeOut ? 1f - (float)k / shakes : 1f;
                points[k] = Snap(new Vector3(strength.x * d.x, strength.y * d.y, strength.z * d.z) * fade, snapping);
            }
            // The shake is laid over a base position; a move that something else makes meanwhile is carried into
            // the base, so it stays, and the shake ends exactly on the base.
            Vector3 basePosition = Vector3.zero;
            Vector3 lastSet = Vector3.zero;
            return TweenManager.Play(new ActionTweener(target, duration,
                () =>
                {
                    basePosition = target.localPosition;
                    lastSet = basePosition;
                },
                t =>
                {
                    Vector3 now = target.localPosition;
                    if (now.x != lastSet.x || now.y != lastSet.y || now.z != lastSet.z)
                    {
                        basePosition = basePosition + (now - lastSet);
                    }
                    float s = t * shakes;
                    int k = Mathf.Min((int)s, shakes - 1);
                    Vector3 offset = t >= 1f ? Vector3.zero : Vector3.Lerp(points[k], points[k + 1], s - k);
                    lastSet = basePosition + offset;
                    target.localPosition = lastSet;
                }));
        }

        /// <summary>The straight line from start to end at t, raised by a parabolic hop (numJumps of them, at least one).</summary>
        private static Vector3 JumpPoint(Vector3 start, Vector3 end, float jumpPower, int numJumps, float t)
        {
            int jumps = numJumps < 1 ? 1 : numJumps;
            Vector3 p = Vector3.Lerp(start, end, t);
            float hop = t >= 1f ? 0f : t * jumps - (int)(t * jumps);
            p.y += jumpPower * 4f * hop * (1f - hop);
            return p;
        }

        private static float Snap(float value, bool snapping)
        {
            return snapping ? Mathf.Round(value) : value;
        }

        private static Vector3 Snap(Vector3 value, bool snapping)
        {
            return snapping ? new Vector3(Mathf.Round(value.x), Mathf.Round(value.y), Mathf.Round(value.z)) : value;
        }
    }
}
