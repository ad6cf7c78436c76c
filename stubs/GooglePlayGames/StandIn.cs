// Stand-in of Google Play Games: the host's and tests' handle on the game service (not part of the real API).
using System.Collections.Generic;
using GooglePlayGames.BasicApi.Multiplayer;
using GooglePlayGames.BasicApi.Quests;

namespace GooglePlayGames
{
    public static class StandIn
    {
        public static bool signInFails;
        public static int invitationCount;
        /// <summary>Best score reported per leaderboard id.</summary>
        public static Dictionary<string, long> scores = new Dictionary<string, long>();
        /// <summary>Count per event id (IncrementEvent).</summary>
        public static Dictionary<string, uint> events = new Dictionary<string, uint>();

        internal static List<Quest> quests = new List<Quest>();
        internal static BasicApi.Events.IEventsClient eventsClient = new EventsClient();
        internal static QuestsClient questsClient = new QuestsClient();
        internal static RealTimeClient realTime = new RealTimeClient();
        internal static SavedGameClient savedGame = new SavedGameClient();

        /// <summary>Queues a quest with one milestone whose reward data are these bytes.</summary>
        public static IQuest AddQuest(string id, string name, byte[] rewardData)
        {
            Quest quest = new Quest { id = id, name = name };
            quest.milestone = new QuestMilestone { quest = quest, CompletionRewardData = rewardData };
            quests.Add(quest);
            return quest;
        }

        /// <summary>A message from the stand-in opponent of the open room.</summary>
        public static void OpponentSends(bool reliable, byte[] data)
        {
            if (realTime.listener == null) { UnityEngine.Engine.Print("RealTime: no room"); return; }
            realTime.listener.OnRealTimeMessageReceived(reliable, realTime.opponent.ParticipantId, data);
        }

        /// <summary>The stand-in opponent leaves the open room.</summary>
        public static void OpponentLeaves()
        {
            if (realTime.listener == null) { UnityEngine.Engine.Print("RealTime: no room"); return; }
            Participant opponent = realTime.opponent;
            realTime.connected.Remove(opponent);
            realTime.listener.OnParticipantLeft(opponent);
            if (realTime.listener != null)
                realTime.listener.OnPeersDisconnected(new[] { opponent.ParticipantId });
        }

        /// <summary>Forgets everything: sign-in, scores, events, quests, room, invitations; also the ad stand-ins (Heyzap, Fyber).</summary>
        public static void Reset()
        {
            signInFails = false;
            invitationCount = 0;
            scores.Clear();
            events.Clear();
            quests.Clear();
            realTime = new RealTimeClient();
            UnityEngine.Social.Reset();
            Heyzap.HZIncentivizedAd.Reset();
            FyberPlugin.FyberCallback.Reset();
        }
    }
}
