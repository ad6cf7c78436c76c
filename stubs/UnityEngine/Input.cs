// Stand-in of the Unity engine: Input (two touches, mouse position, keys, acceleration), fed by the host and tests.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Input
    {
        // Two fingers at most (the old paint shop pinches); finger 0 is also the mouse.
        static readonly bool[] holdWanted = new bool[2], touching = new bool[2], tapPending = new bool[2];
        static readonly Vector2[] wanted = new Vector2[2], current = new Vector2[2];
        static readonly List<Touch> touches = new List<Touch>();
        static readonly HashSet<KeyCode> keysNext = new HashSet<KeyCode>(), keysNow = new HashSet<KeyCode>();

        public static Vector3 acceleration { get; set; }
        public static int touchCount { get { return touches.Count; } }
        public static Vector3 mousePosition { get { return new Vector3(current[0].x, current[0].y, 0f); } }
        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= touches.Count) throw new ArgumentException("Index out of bounds.");
            return touches[index];
        }
        public static bool GetKeyDown(KeyCode key) { return keysNow.Contains(key); }

        // ------------------------------------------------------------------ the stand-in's setters
        /// <summary>Holds a finger (0 or 1) at a screen point: Began on the next frame, then Moved or Stationary.</summary>
        public static void Hold(Vector2 screenPos, int finger = 0) { holdWanted[finger] = true; wanted[finger] = screenPos; }
        /// <summary>Lifts the finger: Ended on the next frame, then no touch.</summary>
        public static void Release(int finger = 0)
        {
            if (holdWanted[finger] && !touching[finger]) tapPending[finger] = true;
            holdWanted[finger] = false;
        }
        /// <summary>GetKeyDown(key) is true during the next frame.</summary>
        public static void PressKey(KeyCode key) { keysNext.Add(key); }

        internal static void BeginFrame()
        {
            keysNow.Clear();
            keysNow.UnionWith(keysNext);
            keysNext.Clear();
            touches.Clear();
            for (int f = 0; f < 2; f++)
            {
                if (holdWanted[f] || tapPending[f])
                {
                    Vector2 last = current[f];
                    current[f] = wanted[f];
                    if (!touching[f]) touches.Add(new Touch { fingerId = f, position = current[f], deltaPosition = Vector2.zero, phase = TouchPhase.Began });
                    else touches.Add(new Touch { fingerId = f, position = current[f], deltaPosition = current[f] - last, phase = current[f].x != last.x || current[f].y != last.y ? TouchPhase.Moved : TouchPhase.Stationary });
                    touching[f] = true;
                    tapPending[f] = false;
                }
                else if (touching[f])
                {
                    touches.Add(new Touch { fingerId = f, position = current[f], deltaPosition = Vector2.zero, phase = TouchPhase.Ended });
                    touching[f] = false;
                }
            }
        }
        internal static void Reset()
        {
            for (int f = 0; f < 2; f++) { holdWanted[f] = touching[f] = tapPending[f] = false; wanted[f] = current[f] = Vector2.zero; }
            touches.Clear();
            keysNext.Clear(); keysNow.Clear();
            acceleration = Vector3.zero;
        }
    }
}
