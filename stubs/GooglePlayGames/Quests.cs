// Stand-in of Google Play Games quests: a quest list only the host or a test fills (StandIn.AddQuest).
using System;

namespace GooglePlayGames.BasicApi.Quests
{
    public interface IQuest { }

    public interface IQuestMilestone
    {
        byte[] CompletionRewardData { get; }
    }

    public interface IQuestsClient
    {
        void ShowAllQuestsUI(Action<QuestUiResult, IQuest, IQuestMilestone> callback);
        void Accept(IQuest quest, Action<QuestAcceptStatus, IQuest> callback);
        void ClaimMilestone(IQuestMilestone milestone, Action<QuestClaimMilestoneStatus, IQuest, IQuestMilestone> callback);
    }

    public enum QuestUiResult { UserRequestsQuestAcceptance, UserRequestsMilestoneClaiming }
    public enum QuestAcceptStatus { Success }
    public enum QuestClaimMilestoneStatus { Success }

    class Quest : IQuest
    {
        public string id, name;
        public bool accepted;
        public QuestMilestone milestone;
    }

    class QuestMilestone : IQuestMilestone
    {
        public Quest quest;
        public byte[] CompletionRewardData { get; set; }
    }

    class QuestsClient : IQuestsClient
    {
        /// <summary>Prints the list; the player picks the first queued quest: accept it, or claim its milestone once accepted.</summary>
        public void ShowAllQuestsUI(Action<QuestUiResult, IQuest, IQuestMilestone> callback)
        {
            UnityEngine.Engine.Print("Quests UI: " + StandIn.quests.Count + " quest(s)");
            foreach (Quest q in StandIn.quests)
                UnityEngine.Engine.Print("  " + q.id + " " + q.name + (q.accepted ? " (accepted)" : ""));
            if (StandIn.quests.Count == 0)
                return;
            // This stub makes the choice itself and always takes the first queued quest, while the
            // real plugin shows the Play Games quest screen and reports what the player picked
            // there.
            Quest quest = StandIn.quests[0];
            if (quest.accepted)
                callback(QuestUiResult.UserRequestsMilestoneClaiming, quest, quest.milestone);
            else
                callback(QuestUiResult.UserRequestsQuestAcceptance, quest, null);
        }

        public void Accept(IQuest quest, Action<QuestAcceptStatus, IQuest> callback)
        {
            ((Quest)quest).accepted = true;
            callback(QuestAcceptStatus.Success, quest);
        }

        public void ClaimMilestone(IQuestMilestone milestone, Action<QuestClaimMilestoneStatus, IQuest, IQuestMilestone> callback)
        {
            Quest quest = ((QuestMilestone)milestone).quest;
            StandIn.quests.Remove(quest);
            callback(QuestClaimMilestoneStatus.Success, quest, milestone);
        }
    }
}
