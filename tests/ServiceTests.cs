/*
 * Plays the game service flows end to end against StandIn and the offer wall's currency requester,
 * then checks what the game prints, shows and stores. StandIn can sign in or fail, hold quests and
 * invitations, and send opponent bytes. Match tests feed those bytes through Opponent, which sends
 * them reliably and steps the engine once so the handler has run before the next assertion. Single
 * letters such as 'F', 'R' and 'B' mark finishing, a rematch and a caught circle, while bare
 * two-byte values carry a score. StartQuickMatch and CatchACircle are the shared steps the match
 * tests build on.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using GooglePlayGames;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// The game service, match, chat, rematch, toasts and rank, and the Fyber offer wall.
public class ServiceTests : GameTest
{
    /// <summary>
    /// Returns the text of the first TMP_Text under the named object, so a button's label can be
    /// read through the button.
    /// </summary>
    static string Text(string name) => Find(name).GetComponentInChildren<TMP_Text>().text;
    static bool ToastShown => Find("Toast").GetComponent<Canvas>().enabled;
    /// <summary>
    /// Sends the bytes as reliable, then steps once so the game has handled them before the caller
    /// asserts.
    /// </summary>
    static void Opponent(params byte[] data) { StandIn.OpponentSends(true, data); Engine.Step(); }
    /// <summary>
    /// Picks the avatar's rematch tag when rematch is true, else its disconnected tag.
    /// </summary>
    static GameObject Tag(GameObject avatar, bool rematch) => rematch ? avatar.GetComponent<Avatar>().rematchTag : avatar.GetComponent<Avatar>().disconnectedTag;
    /// <summary>
    /// The wreath is the Image on the avatar's first child; it counts as shown when enabled.
    /// </summary>
    static bool Wreath(string avatar) => Find(avatar).transform.GetChild(0).GetComponent<Image>().enabled;

    // A yellow circle meets the bird: caught.
    static void CatchACircle()
    {
        int score = DataScript.leafScript.score;
        Circle c = YellowInPlay();
        // Putting the circle on the bird and running a second must raise the score, otherwise the
        // helper fails the calling test.
        c.transform.position = Find("Leaf").transform.position; Engine.Run(1);
        Assert.True(DataScript.leafScript.score > score);
    }

    void StartQuickMatch()
    {
        ToMenu();
        Click("Button GPGS"); Engine.Run(1);
        Click("Button Quick Match");
        Engine.Run(0.5f);
        // Half a second after Quick Match is clicked, the match must be flagged as in progress.
        Assert.True(DataScript.matchInProgress);
    }

    // ---------------------------------------------------------------- leaderboards and achievements
    [Fact]
    public void LeaderboardAndAchievementButtonsSignInThenShowTheirScreens()
    {
        ToMenu(() => DataScript.highScore = 37);
        Click("Button Leaderboards");
        // The first click has to sign in; the second button finds the player signed in already and
        // opens straight away.
        Assert.Contains("Sign-in: local player", Printed);
        Assert.Contains("Leaderboards UI", Printed);
        Engine.printed.Clear();
        Click("Button Achievements");
        Assert.DoesNotContain("Sign-in", Printed);
        Assert.Contains("Achievements UI", Printed);

        // A Classic round's score goes to its board at game over.
        Click("Button Single Player"); Engine.Run(1); Click("Button Classic"); Engine.Run(2);
        MissACircle();
        // Escape and two seconds bring the game back to the menu before the leaderboards are
        // opened again.
        Input.PressKey(KeyCode.Escape); Engine.Run(2);
        Engine.printed.Clear();
        Click("Button Leaderboards");
        Assert.Contains("Leaderboards UI:\n", Printed);
        Assert.DoesNotContain("Exception", Printed);
    }

    [Fact]
    public void LeaderboardsOfflineOrFailedSignInShowOnlyAToast()
    {
        ToMenu();
        // Offline, the click shows a toast and skips sign-in; the toast is hidden again by 3.2 s.
        Application.internetReachability = NetworkReachability.NotReachable;
        Click("Button Leaderboards");
        Assert.Equal("Please check your internet connection.", Text("Toast Text"));
        Assert.DoesNotContain("Sign-in", Printed);
        Engine.Run(3.2f);
        Assert.False(ToastShown);

        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        // Back online but with sign-in set to fail, the toast changes and the achievements screen
        // is never opened.
        StandIn.signInFails = true;
        Click("Button Achievements");
        Assert.Contains("Sign-in failed", Printed);
        Assert.Equal("Could not sign in. Please try again later.", Text("Toast Text"));
        Assert.DoesNotContain("Achievements UI", Printed);
    }

    // ---------------------------------------------------------------- quests
    // The milestone's reward data: a RewardData (the game's own class) as ButtonQuest decodes it.
    static byte[] Reward(object data)
    {
        // Any serializable object can be written here, which lets a test hand ButtonQuest data of
        // the wrong type.
        var stream = new MemoryStream();
        new BinaryFormatter().Serialize(stream, data);
        return stream.ToArray();
    }

    [Fact]
    public void QuestIsAcceptedThenItsMilestonePaysTheReward()
    {
        ToMenu(() => DataScript.coins = 10);
        Program.Run("quest Catch 100 circles 50");
        // The first click accepts the quest and pays nothing; the second claims its milestone,
        // adding 50 to the 10 coins.
        Click("Button Quests");
        Assert.Contains("Quest accepted", Printed);
        Assert.Equal(10, DataScript.coins);
        Click("Button Quests");
        Assert.Contains("Milestone claimed", Printed);
        Assert.Equal(60, DataScript.coins);
        // No RewardData.fg file is left behind after the claim.
        Assert.False(File.Exists(Path.Combine(dataPath, "RewardData.fg")));
        Engine.Run(0.5f);
        // The 60 coins survive a restart, so the reward was stored.
        Restart();
        Assert.Equal(60, DataScript.coins);
    }

    [Fact]
    public void QuestRewardOfAnotherTypePaysNothing()
    {
        ToMenu(() => DataScript.coins = 10);
        // A list of ints stands where RewardData is expected; decoding it must print a
        // SerializationException and leave the coins at 10.
        StandIn.AddQuest("q1", "Odd reward", Reward(new System.Collections.Generic.List<int> { 500 }));
        Click("Button Quests"); Click("Button Quests");
        Assert.Contains("SerializationException", Printed);
        Assert.Equal(10, DataScript.coins);
    }

    // ---------------------------------------------------------------- two-player match
    [Fact]
    public void QuickMatchIsPlayedAgainstTheOpponentToAWin()
    {
        ToMenu(() => { DataScript.highScore = 300; DataScript.winCount = 2; });
        Click("Opponent Profile");
        // Before any match the opponent's stats are not loaded, so the profile shows only a toast.
        Assert.Equal("Opponent stats hasn't been loaded yet.", Text("Toast Text"));
        Click("Button GPGS"); Engine.Run(1);
        Click("Button Quick Match");
        Engine.Run(0.5f);
        Assert.Contains("RealTime: quick game", Printed);
        Assert.Equal(3, RTMPListener.rtmpState);
        // Our stats: best 300, 2 wins, rank, bird 100.
        Assert.Contains("RealTime send (reliable): 2C010200" + ((byte)DataScript.level).ToString("X2") + "64", Printed);
        Assert.True(Find("Leaf").activeSelf);
        Assert.False(PanelMainMenu.instance.UIStatus);

        // The opponent's stats (best 120, 3 wins, rank 4, bird 103) fill their profile and bird.
        Opponent(120, 0, 3, 0, 4, 103);
        Assert.Equal("Level: 4\nBest: 120\nWins: 3", Text("Opponent Stats"));
        Assert.Equal(DataScript.instance.birds[3].bodyColor, DataScript.currentOpponent.GetComponent<OpponentMovement>().parts[0].color);
        Click("Opponent Profile");
        Engine.Run(1);
        Assert.True(Find("Opponent Profile").transform.localScale.x > 0.9f);

        // Score, movement and a caught circle.
        Opponent(BitConverter.GetBytes((ushort)7));
        Assert.Equal("7", DataScript.opponentScore.text);
        Assert.Equal("You Are Losing!", Text("Game Over"));
        // Movement is sent unreliably; -63 is wrapped into a byte, and after a second x and y are
        // 25 × 0.0785 and 50 × 0.039.
        StandIn.OpponentSends(false, new byte[] { 25, 50, unchecked((byte)-63) });
        Engine.Run(1);
        Vector3 at = DataScript.currentOpponent.transform.position;
        Assert.Equal(25 * 0.0785f, at.x, 2);
        Assert.Equal(50 * 0.039f, at.y, 2);
        Assert.Equal(90f, DataScript.currentOpponent.transform.eulerAngles.z, 0);
        Circle circle = GameObject.FindGameObjectsWithTag("Circle").Select(g => g.GetComponent<Circle>()).First(c => !c.caughtByOpponent);
        byte[] count = BitConverter.GetBytes((ushort)circle.circleCount);
        // 'B' plus the circle's count, low byte first, marks that circle as caught by the
        // opponent.
        Opponent((byte)'B', count[0], count[1]);
        Assert.True(circle.caughtByOpponent);

        // The opponent finishes with 1 while we fly on and catch more; then our round ends.
        CatchACircle(); CatchACircle();
        // The opponent's final score is 1, below ours after two catches, and 'F' ends their round.
        Opponent(BitConverter.GetBytes((ushort)1));
        Opponent((byte)'F');
        Assert.True(DataScript.currentOpponentMovement.die);
        Assert.Equal("You Are Winning!", Text("Game Over"));
        MissACircle();
        // 46 is 'F', the same finish byte the opponent sent; once both have finished the result is
        // a win.
        Assert.Contains("RealTime send (reliable): 46", Printed);
        Assert.Equal("You Won!", Text("Game Over"));
        Assert.True(Wreath("My Avatar"));
        Assert.False(Wreath("Opponent Avatar"));
        // winCount rises from 2 to 3, and the restart button becomes REMATCH.
        Assert.Equal(3, DataScript.winCount);
        Assert.Equal("REMATCH", Text("Button Restart"));
        Assert.DoesNotContain("Exception", Printed);
        Engine.Run(0.5f);
        Restart();
        // The win count is still 3 after a restart, so it was saved.
        Assert.Equal(3, DataScript.winCount);
    }

    [Fact]
    public void MatchIsLostWhenTheOpponentFinishesWithMore()
    {
        StartQuickMatch();
        // A score of 900 puts the opponent ahead; after our miss the game reads losing until they
        // send 'F'.
        Opponent(BitConverter.GetBytes((ushort)900));
        MissACircle();
        Assert.Equal("You Are Losing!", Text("Game Over"));
        Opponent((byte)'F');
        Assert.Equal("You Lost!", Text("Game Over"));
        Assert.True(Wreath("Opponent Avatar"));
        Assert.False(Wreath("My Avatar"));
        // A loss leaves winCount at its starting 0 and puts the wreath on the opponent.
        Assert.Equal(0, DataScript.winCount);
    }

    [Fact]
    public void OpponentLeavingMidMatchLeavesOnlyTheWayBackToTheMenu()
    {
        StartQuickMatch();
        Program.Run("opponent leaves");
        // The opponent's avatar shows its disconnected tag, the score text is blanked to a space
        // and their bird dies.
        Assert.Equal("Stand-in has left the game.", Text("Toast Text"));
        Assert.True(Tag(Find("Opponent Avatar"), false).activeSelf);
        Assert.Equal(" ", DataScript.opponentScore.text);
        Assert.True(DataScript.currentOpponentMovement.die);
        // A late finish message after leaving reads the " " score as 0.
        Opponent((byte)'F');
        Assert.DoesNotContain("Exception", Printed);
        Assert.Equal("It's a Tie!", Text("Game Over"));

        MissACircle();
        // With the opponent gone the restart button leads to the main menu instead of a rematch.
        Assert.Equal("MAIN MENU", Text("Button Restart"));
        Click("Button Restart");
        Engine.Run(1);
        Assert.True(PanelMainMenu.instance.UIStatus);
        Assert.False(DataScript.matchInProgress);
        Assert.DoesNotContain("Exception", Printed);
    }

    // ---------------------------------------------------------------- chat
    [Fact]
    public void ChatMessagesShowInBubblesOnBothSides()
    {
        StartQuickMatch();
        Click("Button Chat");
        Engine.Run(0.5f);
        Click("Button Chat 3");
        // Chat option 3 sends 33, the character '3', and shows "Haha!" in our bubble.
        Assert.Contains("RealTime send (reliable): 33", Printed);
        GameObject mine = Find("Chat Bubble");
        Assert.Equal("Haha!", mine.GetComponent<ChatBubble>().chatMessage.GetComponent<TMP_Text>().text);
        // The opponent sending '1' shows "Nice!" in their bubble.
        Opponent((byte)'1');
        GameObject theirs = Find("Opponent Chat Bubble");
        Assert.Equal("Nice!", theirs.GetComponent<ChatBubble>().chatMessage.GetComponent<TMP_Text>().text);
        Engine.Run(1);
        // Our bubble grows mirrored with negative x scale, theirs with positive; both are hidden
        // six seconds after opening.
        Assert.True(mine.transform.localScale.x < -0.4f);
        Assert.True(theirs.transform.localScale.x > 0.4f);
        Engine.Run(5);
        Assert.False(mine.activeSelf);
        Assert.False(theirs.activeSelf);
    }

    // ---------------------------------------------------------------- rematch and invitations
    [Fact]
    public void RematchFromTheRestartButtonBeginsWhenTheOpponentAgrees()
    {
        StartQuickMatch();
        // The opponent finishes first, so our miss ends the match and offers a rematch.
        Opponent((byte)'F');
        MissACircle();
        Engine.printed.Clear();
        Click("Button Restart");
        Assert.Equal("WAITING", Text("Button Restart"));
        // 52 is 'R'; the restart button reads WAITING and our avatar shows its rematch tag until
        // the opponent answers.
        Assert.Contains("RealTime send (reliable): 52", Printed);
        Assert.True(Tag(Find("My Avatar"), true).activeSelf);
        // The opponent's own 'R' completes the handshake: game over clears, tags hide, their bird
        // revives and play resumes.
        Opponent((byte)'R');
        Assert.Contains("Successfully rematched with Stand-in!", Text("Toast Text"));
        Assert.Equal(1, RTMPListener.rematchCount);
        Assert.False(PanelInGame.gameOver);
        Assert.False(Tag(Find("My Avatar"), true).activeSelf);
        Assert.False(DataScript.currentOpponentMovement.die);
        Engine.Run(1);
        Assert.True(Find("Leaf").activeSelf);
        Assert.DoesNotContain("Exception", Printed);
    }

    [Fact]
    public void RematchChallengeIsAnsweredFromTheToast()
    {
        StartQuickMatch();
        // An 'R' arriving while no request of ours is pending shows a challenge toast that is
        // still up after five seconds.
        Opponent((byte)'R');
        Assert.Equal("Stand-in challenges you for a rematch!", Text("Toast Text"));
        Engine.Run(5);
        Assert.True(ToastShown);
        Engine.printed.Clear();
        // Declining hides the toast and sends no 'R'; a second challenge accepted with Yes sends
        // it and counts one rematch.
        Click("Toast No");
        Assert.False(ToastShown);
        Assert.DoesNotContain("RealTime send (reliable): 52", Printed);

        Opponent((byte)'R');
        Click("Toast Yes");
        Assert.Contains("RealTime send (reliable): 52", Printed);
        Assert.Equal(1, RTMPListener.rematchCount);
        Assert.False(ToastShown);
    }

    [Fact]
    public void InvitationsShowOnTheInboxAndTheirToastJoinsTheMatch()
    {
        ToMenu();
        Program.Run("invitations 2");
        // Opening the leaderboards signs in, and one more step lets the invitation count show.
        Click("Button Leaderboards");
        Engine.Step();
        Assert.Equal("2", Text("Inbox Count"));
        Assert.True(Find("Inbox Counter").GetComponent<Image>().enabled);
        Assert.Equal("Stand-in invites you to a match!", Text("Toast Text"));
        Click("Toast Yes");
        // Accepting from the toast joins the first invitation, inv_1, and starts the match.
        Assert.Contains("RealTime: accept invitation inv_1", Printed);
        Assert.True(DataScript.matchInProgress);

        StandIn.invitationCount = 0;
        // With the count set to 0 the inbox text empties and its counter image is hidden.
        DataScript.instance.GetInvitationCount(0);
        Engine.Run(0.5f);
        Assert.Equal("", Text("Inbox Count"));
        Assert.False(Find("Inbox Counter").GetComponent<Image>().enabled);
    }

    [Fact]
    public void RematchButtonOutsideAMatchLooksForANewOne()
    {
        ToMenu();
        // Outside a match the rematch button starts a new quick game.
        Click("Button Rematch");
        Assert.Contains("RealTime: quick game", Printed);
        Assert.True(DataScript.matchInProgress);
    }

    // ---------------------------------------------------------------- toasts and rank
    [Fact]
    public void RoundThatRaisesTheRankShowsTheRankToast()
    {
        // Starting from 19 rounds, finishing one more raises the level to 2 and shows the rank
        // toast, hidden again by 4.2 s.
        ToMenu(() => DataScript.roundCount = 19);
        Click("Button Single Player"); Engine.Run(1); Click("Button Classic"); Engine.Run(2);
        MissACircle();
        Assert.Equal(2, DataScript.level);
        Assert.Equal("RANK UP!\nYou are now <b>rank 2</b>.", Text("Rank Toast Text"));
        Assert.True(Find("Rank Toast").GetComponent<Canvas>().enabled);
        Engine.Run(4.2f);
        Assert.False(Find("Rank Toast").GetComponent<Canvas>().enabled);

        // The next round keeps the rank: no toast.
        Click("Button Restart"); Engine.Run(2);
        MissACircle();
        Assert.Equal(2, DataScript.level);
        Assert.False(Find("Rank Toast").GetComponent<Canvas>().enabled);
    }

    // ---------------------------------------------------------------- the offer wall (Fyber)
    [Fact]
    public void OfferWallPaysTheCoinsTheCurrencyServerReports()
    {
        ToMenu(() => DataScript.coins = 5);
        Click("Button Coin Menu");
        Engine.Run(1);
        // The requester reports 40, so closing the offer wall lifts 5 coins to 45.
        FyberPlugin.VirtualCurrencyRequester.deltaForTest = 40;
        Click("Button Earn takeoffer");
        Assert.Contains("Fyber: offer wall closes", Printed);
        Assert.Equal(45, DataScript.coins);

        // The poll every 5 s pays what the server reports later.
        FyberPlugin.VirtualCurrencyRequester.deltaForTest = 15;
        Engine.Run(5);
        Assert.Equal(60, DataScript.coins);

        // Offline, the offer wall is not opened and only the connection toast is shown.
        Application.internetReachability = NetworkReachability.NotReachable;
        Engine.printed.Clear();
        Click("Button Earn takeoffer");
        Assert.DoesNotContain("offer wall opens", Printed);
        Assert.Equal("Please check your internet connection.", Text("Toast Text"));
    }
}
