// Stand-in of the Unity engine: Input (one touch, mouse position, keys, acceleration), fed by the host and tests.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Input
    {
        static bool holdWanted, touching, tapPending;
        static Vector2 wanted, current;
        static Touch touch;
        static int count;
        static readonly HashSet<KeyCode> keysNext = new HashSet<KeyCode>(), keysNow = new HashSet<KeyCode>();

        public static Vector3 acceleration { get; set; }
        public static int touchCount { get { return count; } }
        public static Vector3 mousePosition { get { return new Vector3(current.x, current.y, 0f); } }
        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= count) throw new ArgumentException("Index out of bounds.");
            return touch;
        }
        public static bool GetKeyDown(KeyCode key) { return keysNow.Contains(key); }

        // ------------------------------------------------------------------ the stand-in's setters
        /// <summary>Holds the touch at a screen point: Began on the next frame, then Moved or Stationary.</summary>
        public static void Hold(Vector2 screenPos) { holdWanted = true; wanted = screenPos; }
        /// <summary>Ends the touch: Ended on the next frame, then no touch.</summary>
        public static void Release()
        {
            if (holdWanted && !touching) tapPending = true;
            holdWanted = false;
        }
        /// <summary>GetKeyDown(key) is true during the next frame.</summary>
        public static void PressKey(KeyCode key) { keysNext.Add(key); }

        internal static void BeginFrame()
        {
            keysNow.Clear();
            keysNow.UnionWith(keysNext);
            keysNext.Clear();
            if (holdWanted || tapPending)
            {
                Vector2 last = current;
                current = wanted;
                if (!touching) touch = new Touch { position = current, deltaPosition = Vector2.zero, phase = TouchPhase.Began };
                else touch = new Touch { position = current, deltaPosition = current - last, phase = current.x != last.x || current.y != last.y ? TouchPhase.Moved : TouchPhase.Stationary };
                touching = true;
                tapPending = false;
                count = 1;
            }
            else if (touching)
            {
                touch = new Touch { position = current, deltaPosition = Vector2.zero, phase = TouchPhase.Ended };
                touching = false;
                count = 1;
            }
            else count = 0;
        }
        internal static void Reset()
        {
            holdWanted = touching = tapPending = false;
            wanted = current = Vector2.zero;
            touch = new Touch();
            count = 0;
            keysNext.Clear(); keysNow.Clear();
            acceleration = Vector3.zero;
        }
    }
}
