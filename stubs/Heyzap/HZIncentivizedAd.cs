// Stand-in of the Heyzap ad SDK: incentivized (rewarded) video ads, available after a fetch and always watched to the end.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Heyzap
{
    public static class HZIncentivizedAd
    {
        static HashSet<string> fetched = new HashSet<string>();
        static Action<string, string> displayListener;

        static string TagOf(string tag) { return string.IsNullOrEmpty(tag) ? "default" : tag; }

        /// <summary>An ad of that tag (null: "default") becomes available, unless there is no internet.</summary>
        public static void Fetch(string tag = null)
        {
            if (Application.internetReachability != NetworkReachability.NotReachable)
                fetched.Add(TagOf(tag));
        }

        public static bool IsAvailable() { return IsAvailable(null); }
        public static bool IsAvailable(string tag) { return fetched.Contains(TagOf(tag)); }

        public static void SetDisplayListener(Action<string, string> listener) { displayListener = listener; }

        /// <summary>Shows a fetched ad (it is used up): the listener hears "show", "incentivized_result_complete", "hide"; else "failed".</summary>
        public static void Show(string tag = null)
        {
            tag = TagOf(tag);
            if (!fetched.Remove(tag))
            {
                Engine.Print("Heyzap: no ad to show (" + tag + ")");
                Tell("failed", tag);
                return;
            }
            Engine.Print("Heyzap: incentivized ad shown and watched to the end (" + tag + ")");
            Tell("show", tag);
            Tell("incentivized_result_complete", tag);
            Tell("hide", tag);
        }

        static void Tell(string state, string tag) { if (displayListener != null) displayListener(state, tag); }

        internal static void Reset() { fetched.Clear(); displayListener = null; }
    }
}
