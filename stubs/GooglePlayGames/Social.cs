// Stand-in of Unity's Social API (UnityEngine.Social), backed by the Google Play Games stand-in.
using System;
using System.Linq;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        static LocalUser user = new LocalUser();
        public static ILocalUser localUser { get { return user; } }
        /// <summary>
        /// Stored but never used here, unlike Unity, whose Social calls go to this platform.
        /// </summary>
        public static ISocialPlatform Active { get; set; }

        /// <summary>Keeps the best score per board; fails when not signed in.</summary>
        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!user.authenticated) { callback(false); return; }
            if (!StandIn.scores.TryGetValue(board, out long best) || score > best)
                StandIn.scores[board] = score;
            callback(true);
        }

        public static void ShowLeaderboardUI()
        {
            Engine.Print("Leaderboards UI:" + (StandIn.scores.Count == 0 ? " no scores" : ""));
            foreach (var entry in StandIn.scores.OrderBy(e => e.Key, StringComparer.Ordinal))
                Engine.Print("  " + entry.Key + ": " + entry.Value);
        }

        /// <summary>
        /// Prints the stored scores, not achievements, unlike Unity, which opens the active
        /// platform's achievements view.
        /// </summary>
        public static void ShowAchievementsUI()
        {
            Engine.Print("Achievements UI:" + (StandIn.scores.Count == 0 ? " no scores" : ""));
            foreach (var entry in StandIn.scores.OrderBy(e => e.Key, StringComparer.Ordinal))
                Engine.Print("  " + entry.Key + ": " + entry.Value);
        }

        internal static void Reset() { user = new LocalUser(); Active = null; }

        class LocalUser : ILocalUser
        {
            public bool authenticated { get; private set; }

            /// <summary>Signs in at once as a local player, unless StandIn.signInFails or there is no internet.</summary>
            public void Authenticate(Action<bool> callback)
            {
                authenticated = !StandIn.signInFails && Application.internetReachability != NetworkReachability.NotReachable;
                Engine.Print(authenticated ? "Sign-in: local player" : "Sign-in failed");
                callback(authenticated);
            }
        }
    }
}
