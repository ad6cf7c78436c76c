// Stand-in of Google Play Games: the platform object and its clients (events, quests, real-time, saved games).
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi.Events;
using GooglePlayGames.BasicApi.Multiplayer;
using GooglePlayGames.BasicApi.Quests;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        static PlayGamesPlatform instance;
        public static PlayGamesPlatform Instance { get { if (instance == null) instance = new PlayGamesPlatform(); return instance; } }

        public static void Activate() { Social.Active = Instance; }

        public IEventsClient Events { get { return StandIn.eventsClient; } }
        public IQuestsClient Quests { get { return StandIn.questsClient; } }
        public IRealTimeMultiplayerClient RealTime { get { return StandIn.realTime; } }
        public SavedGameClient SavedGame { get { return StandIn.savedGame; } }
    }

    /// <summary>Cloud saves: one file a name under persistentDataPath/cloud.</summary>
    public class SavedGameClient
    {
        static string PathOf(string name) { return Path.Combine(Application.persistentDataPath, "cloud", name); }

        /// <summary>callback(true, bytes) when a save of that name exists, else callback(false, null).</summary>
        public void Read(string name, System.Action<bool, byte[]> callback)
        {
            string path = PathOf(name);
            bool found = File.Exists(path);
            Engine.Print("Cloud read: " + name + (found ? "" : " (none)"));
            callback(found, found ? File.ReadAllBytes(path) : null);
        }

        public void Write(string name, byte[] data)
        {
            string path = PathOf(name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // The save goes to a local file in this stub, whereas Play Games saved games are kept
            // in the player's Google account online.
            File.WriteAllBytes(path, data);
            Engine.Print("Cloud write: " + name + " (" + data.Length + " bytes)");
        }
    }

    class EventsClient : IEventsClient
    {
        public void IncrementEvent(string eventId, uint stepsToIncrement)
        {
            StandIn.events.TryGetValue(eventId, out uint count);
            // This stub only counts increments in memory and sends nothing to Google's servers as
            // Play Games does.
            StandIn.events[eventId] = count + stepsToIncrement;
        }
    }
}

namespace GooglePlayGames.BasicApi.Events
{
    public interface IEventsClient
    {
        void IncrementEvent(string eventId, uint stepsToIncrement);
    }
}
