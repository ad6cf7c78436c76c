// Stand-in of Google Play Games real-time multiplayer: a room with one stand-in opponent, driven by the host or a test.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GooglePlayGames.BasicApi.Multiplayer
{
    public class Participant : IComparable<Participant>
    {
        public Participant(string participantId, string displayName) { ParticipantId = participantId; DisplayName = displayName; }
        public string DisplayName { get; private set; }
        public string ParticipantId { get; private set; }
        public int CompareTo(Participant other) { return string.CompareOrdinal(ParticipantId, other.ParticipantId); }
    }

    public class Invitation
    {
        public string InvitationId { get; internal set; }
        public Participant Inviter { get; internal set; }
    }

    public interface RealTimeMultiplayerListener
    {
        void OnRoomSetupProgress(float percent);
        void OnRoomConnected(bool success);
        void OnLeftRoom();
        void OnParticipantLeft(Participant participant);
        void OnPeersConnected(string[] participantIds);
        void OnPeersDisconnected(string[] participantIds);
        void OnRealTimeMessageReceived(bool isReliable, string senderId, byte[] data);
    }

    public interface IRealTimeMultiplayerClient
    {
        void CreateQuickGame(uint minOpponents, uint maxOpponents, uint variant, RealTimeMultiplayerListener listener);
        void CreateWithInvitationScreen(uint minOpponents, uint maxOpponents, uint variant, RealTimeMultiplayerListener listener);
        void AcceptFromInbox(RealTimeMultiplayerListener listener);
        void AcceptInvitation(string invitationId, RealTimeMultiplayerListener listener);
        void LeaveRoom();
        void GetAllInvitations(Action<Invitation[]> callback);
        void ShowWaitingRoomUI();
        void SendMessageToAll(bool reliable, byte[] data);
        Participant GetSelf();
        List<Participant> GetConnectedParticipants();
    }

    class RealTimeClient : IRealTimeMultiplayerClient
    {
        public RealTimeMultiplayerListener listener;
        public Participant self, opponent;
        public List<Participant> connected = new List<Participant>();

        /// <summary>Opens a room at once: self and the stand-in opponent, then the listener hears setup progress and a connection.</summary>
        void Open(string how, RealTimeMultiplayerListener l)
        {
            Engine.Print("RealTime: " + how);
            listener = l;
            self = new Participant("p_1", "Local Player");
            opponent = new Participant("p_2", "Stand-in Opponent");
            connected = new List<Participant> { self, opponent };
            connected.Sort();
            // These callbacks run synchronously inside the creating call here, while the plugin
            // reports setup progress and the connection later, once the service has built the
            // room.
            l.OnRoomSetupProgress(50f);
            l.OnRoomConnected(true);
        }

        /// <summary>
        /// Here the opponent counts and the variant are ignored, and every room opens at once with
        /// exactly one fixed opponent, while the plugin matches players by these values.
        /// </summary>
        public void CreateQuickGame(uint minOpponents, uint maxOpponents, uint variant, RealTimeMultiplayerListener l) { Open("quick game", l); }
        public void CreateWithInvitationScreen(uint minOpponents, uint maxOpponents, uint variant, RealTimeMultiplayerListener l) { Open("invitation screen", l); }
        public void AcceptFromInbox(RealTimeMultiplayerListener l) { Open("accept from inbox", l); }
        public void AcceptInvitation(string invitationId, RealTimeMultiplayerListener l) { Open("accept invitation " + invitationId, l); }

        public void LeaveRoom()
        {
            Engine.Print("RealTime: leave room");
            RealTimeMultiplayerListener l = listener;
            listener = null;
            connected = new List<Participant>();
            if (l != null)
                l.OnLeftRoom();
        }

        public void GetAllInvitations(Action<Invitation[]> callback)
        {
            Invitation[] invitations = new Invitation[Math.Max(0, StandIn.invitationCount)];
            for (int i = 0; i < invitations.Length; i++)
                invitations[i] = new Invitation { InvitationId = "inv_" + (i + 1), Inviter = new Participant("p_inv" + (i + 1), "Stand-in Inviter " + (i + 1)) };
            callback(invitations);
        }

        public void ShowWaitingRoomUI() { Engine.Print("RealTime: waiting room"); }

        public void SendMessageToAll(bool reliable, byte[] data)
        {
            // Messages are only printed as hex here and reach no one, while the plugin delivers
            // them to the other participants.
            Engine.Print("RealTime send (" + (reliable ? "reliable" : "unreliable") + "): " + Convert.ToHexString(data));
        }

        public Participant GetSelf() { return self; }
        public List<Participant> GetConnectedParticipants() { return connected; }
    }
}
