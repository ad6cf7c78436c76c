// Stand-in of the Unity engine: YieldInstruction, Coroutine, WaitForSeconds, WaitForEndOfFrame, AsyncOperation.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    /// <summary>Scaled time, as in Unity.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>A scene loading in the background: it loads at the end of a frame where allowSceneActivation is true.</summary>
    public class AsyncOperation : YieldInstruction
    {
        internal int sceneIndex;
        public bool allowSceneActivation { get; set; } = true;
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { Frame, Seconds, EndOfFrame, Other, Async }
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal bool done;
        internal Wait wait;
        internal int frame;
        internal double until;
        internal AsyncOperation operation;
        internal readonly List<Coroutine> waiters = new List<Coroutine>();
        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }
    }
}
