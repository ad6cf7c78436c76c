/*
 * Waits a real-time number of seconds, ignoring Time.timeScale, and checks once each frame.
 */
using UnityEngine;
using System.Collections;

public static class CoroutineUtil {
    public static IEnumerator WaitForRealSeconds(float time) {
        float start = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup < start + time) {
            yield return null;
        }
    }
}
