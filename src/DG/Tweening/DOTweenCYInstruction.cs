/*
 * Custom yield instructions that let a Unity coroutine wait on a tween's state. Each class keeps
 * one tween, and Unity polls keepWaiting once per frame, resuming the coroutine when it returns
 * false. Every condition first requires t.active, so killing the tween always ends the wait,
 * whatever else it is waiting for. The instructions only read the tween and never change it.
 */
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTweenCYInstruction
    {
        /// <summary>
        /// Waits until the tween is killed or complete.
        /// (Use this instead of <code>yield return tween.WaitForCompletion()</code> to avoid unnecessary allocation of memory)
        /// </summary>
        public class WaitForCompletion : CustomYieldInstruction
        {
            /// <summary>
            /// Held by reference, so each poll reads the tween's current state rather than a
            /// snapshot taken at construction.
            /// </summary>
            private readonly Tween t;

            /// <summary>
            /// Waits until the tween is killed or complete.
            /// (Use this instead of <code>yield return tween.WaitForCompletion()</code> to avoid unnecessary allocation of memory)
            /// </summary>
            public WaitForCompletion(Tween tween) { t = tween; }

            public override bool keepWaiting
            {
                // Completion and a kill both end the wait, so the coroutine cannot tell which of
                // the two happened.
                get { return t.active && !t.IsComplete(); }
            }
        }

        /// <summary>
        /// Waits until the tween is killed or rewinded.
        /// (Use this instead of <code>yield return tween.WaitForRewind()</code> to avoid unnecessary allocation of memory)
        /// </summary>
        public class WaitForRewind : CustomYieldInstruction
        {
            private readonly Tween t;

            /// <summary>
            /// Waits until the tween is killed or rewinded.
            /// (Use this instead of <code>yield return tween.WaitForRewind()</code> to avoid unnecessary allocation of memory)
            /// </summary>
            public WaitForRewind(Tween tween) { t = tween; }

            public override bool keepWaiting
            {
                // Before the tween has played once, the wait always continues. After that, it ends
                // only when position times (completed loops + 1) is zero. For example, position
                // 0.5 with 1 completed loop gives 0.5 × 2 = 1, so the wait continues; a rewind to
                // position 0 makes the product 0 and resumes the coroutine.
                get { return t.active && (!t.playedOnce || t.position * (t.CompletedLoops() + 1) > 0); }
            }
        }

        /// <summary>
        /// Waits until the tween is killed.<para/>
        /// (Use this instead of <code>yield return tween.WaitForKill()</code> to avoid unnecessary allocation of memory)
        /// </summary>
        public class WaitForKill : CustomYieldInstruction
        {
            private readonly Tween t;

            /// <summary>
            /// Waits until the tween is killed.<para/>
            /// (Use this instead of <code>yield return tween.WaitForKill()</code> to avoid unnecessary allocation of memory)
            /// </summary>
            public WaitForKill(Tween tween) { t = tween; }

            /// <summary>
            /// Completion alone does not resume the coroutine; only a kill clears active.
            /// </summary>
            public override bool keepWaiting { get { return t.active; } }
        }

        /// <summary>
        /// Waits until the tween is killed or has gone through the given amount of loops.
        /// (Use this instead of <code>yield return tween.WaitForElapsedLoops(elapsedLoops)</code> to avoid unnecessary allocation of memory)
        /// </summary>
        public class WaitForElapsedLoops : CustomYieldInstruction
        {
            private readonly Tween t;
            /// <summary>
            /// Target loop count. A value of 0 releases the coroutine at the first poll, because
            /// the completed-loop count is never below zero.
            /// </summary>
            private readonly int elapsedLoops;

            /// <summary>
            /// Waits until the tween is killed or has gone through the given amount of loops.
            /// (Use this instead of <code>yield return tween.WaitForElapsedLoops(elapsedLoops)</code> to avoid unnecessary allocation of memory)
            /// </summary>
            public WaitForElapsedLoops(Tween tween, int elapsedLoops)
            {
                t = tween;
                this.elapsedLoops = elapsedLoops;
            }

            public override bool keepWaiting
            {
                // Example: with elapsedLoops 3, the wait continues after 2 completed loops (2 < 3)
                // and ends once the third loop completes.
                get { return t.active && t.CompletedLoops() < elapsedLoops; }
            }
        }

        /// <summary>
        /// Waits until the tween is killed or has gone past the given position (loops included, delays excluded).
        /// (Use this instead of <code>yield return tween.WaitForPosition(position)</code> to avoid unnecessary allocation of memory)
        /// </summary>
        public class WaitForPosition : CustomYieldInstruction
        {
            private readonly Tween t;
            /// <summary>
            /// Threshold compared against the tween's position scaled by its loop count below.
            /// </summary>
            private readonly float position;

            /// <summary>
            /// Waits until the tween is killed or has gone past the given position (loops included, delays excluded).
            /// (Use this instead of <code>yield return tween.WaitForPosition(position)</code> to avoid unnecessary allocation of memory)
            /// </summary>
            public WaitForPosition(Tween tween, float position)
            {
                t = tween;
                this.position = position;
            }

            public override bool keepWaiting
            {
                // The wait continues while position × (completed loops + 1) is below the target.
                // For example, position 0.4 after 2 completed loops gives 0.4 × 3 = 1.2, which
                // already passes a target of 1.0.
                get { return t.active && t.position * (t.CompletedLoops() + 1) < position; }
            }
        }

        /// <summary>
        /// Waits until the tween is killed or reaches its first update (meaning when it ends any eventual delay set).
        /// (Use this instead of <code>yield return tween.WaitForStart()</code> to avoid unnecessary allocation of memory)
        /// </summary>
        public class WaitForStart : CustomYieldInstruction
        {
            private readonly Tween t;

            /// <summary>
            /// Waits until the tween is killed or reaches its first update (meaning when it ends any eventual delay set).
            /// (Use this instead of <code>yield return tween.WaitForStart()</code> to avoid unnecessary allocation of memory)
            /// </summary>
            public WaitForStart(Tween tween) { t = tween; }

            public override bool keepWaiting
            {
                // The wait ends once playedOnce is set or the tween is killed, whichever happens
                // first.
                get { return t.active && !t.playedOnce; }
            }
        }
    }
}
