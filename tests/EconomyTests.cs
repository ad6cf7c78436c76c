using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Xunit;

/// How a player gets around: the menu, a round, the panels; and what the save holds.
public abstract class PlayerTest : GameTest
{
    /// The main menu of a player who has played before (the menu, not the tutorial).
    protected void ToMenu(int coins = 0, int rounds = 1)
    {
        DataScript.roundCount = rounds;
        DataScript.coins = coins;
        DataScript.instance.SaveImmediate();
        Restart();
    }

    protected static GameObject Under(GameObject root, string name)
    {
        if (root.name == name) return root;
        for (int i = 0; i < root.transform.childCount; i++)
        {
            var found = Under(root.transform.GetChild(i).gameObject, name);
            if (found != null) return found;
        }
        return null;
    }

    protected static string TextOf(GameObject go) => go.GetComponent<TextMeshProUGUI>().text;

    /// Shows a results banner of that type (which banners the results pick follows the day).
    protected static void ShowBanner(GameObject banner, sbyte type)
    {
        banner.SetActive(true);
        banner.GetComponent<OfferBanner>().type = type;
        banner.GetComponent<OfferBanner>().SetBanner();
        Engine.Run(0.5f);
    }

    protected static new void Click(string name) { Engine.Click(Find(name)); Engine.Run(0.5f); }

    /// A Classic round from the menu, played without touching until a circle is missed, then the results.
    protected static void PlayRound(Action whilePlaying = null)
    {
        Click("Button Single Player");
        Click("Button Classic");
        whilePlaying?.Invoke();
        MissACircle();
        Engine.Run(1.5f);
    }

    /// The save as written on disk.
    protected object Saved(string field)
    {
        using var file = File.OpenRead(Path.Combine(dataPath, "playerInfo.dat"));
        object data = new BinaryFormatter().Deserialize(file);
        return data.GetType().GetField(field).GetValue(data);
    }

}

/// Coins on screen, the earn panel, offer banners, the skin shop, the daily bonus and
/// objectives; and the coin and objective rules of DataScript they rest on.
public class EconomyTests : PlayerTest
{
    // ---------------------------------------------------------------- coins on screen
    [Fact]
    public void CoinCounterShowsBalanceEachChangeAndTheDoubleCoinCountdown()
    {
        ToMenu(coins: 100);
        var button = Find("Button Coin Menu");
        Assert.Equal("100", TextOf(Under(button, "Coin Text")));

        // EarnCoin with add: balance, change text, save.
        DataScript.instance.EarnCoin(30);
        Engine.Run(0.2f);
        Assert.Equal(130, DataScript.coins);
        Assert.Equal("130", TextOf(Under(button, "Coin Text")));
        Assert.Equal("+30", TextOf(Under(button, "Coin Earned Text")));
        Assert.Equal(130, Saved("coins"));

        // Without add (the round's coins were already added): shown, not added again.
        DataScript.instance.EarnCoin(40, false);
        Engine.Run(0.2f);
        Assert.Equal(130, DataScript.coins);
        Assert.Equal("+40", TextOf(Under(button, "Coin Earned Text")));

        // A spend shows red minus.
        DataScript.instance.EarnCoin(-20);
        Engine.Run(0.2f);
        Assert.Equal(110, DataScript.coins);
        Assert.Equal("-20", TextOf(Under(button, "Coin Earned Text")));

        // The double-coin ad: badge counts down, and a gain counts twice.
        DataScript.instance.ShowAd("Double");
        Engine.Run(0.1f);
        Assert.True(Under(button, "Double Coin Badge").activeSelf);
        Assert.Equal("5:00", TextOf(Under(button, "Double Coin Timer")));
        Engine.Run(3f);
        Assert.Equal("4:57", TextOf(Under(button, "Double Coin Timer")));
        DataScript.instance.EarnCoin(10);
        Assert.Equal(130, DataScript.coins);
    }

    // ---------------------------------------------------------------- earn coins panel
    void OpenEarnPanel()
    {
        Click("Button Coin Menu");
        Engine.Run(1f);
        Assert.True(Find("Panel Earn Bonus").GetComponent<PanelEarnBonus>().UIStatus);
    }

    void CloseEarnPanel()
    {
        Click("Button Earn Back");
        Engine.Run(1f);
    }

    [Fact]
    public void EarnPanelPaysForAnAdAndOnceForALike()
    {
        ToMenu(coins: 0);
        OpenEarnPanel();
        Click("Button Earn watchad");
        Assert.Equal(25, DataScript.coins);

        var like = Find("Button Earn like");
        Engine.Click(like);
        Engine.Run(1.5f);
        Assert.Contains("OpenURL: https://www.facebook.com/example-studio", Printed);
        Assert.Equal(75, DataScript.coins);
        Assert.True(DataScript.likedOnFacebook);
        Engine.Click(like);                    // a second tap pays nothing
        Engine.Run(1.5f);
        Assert.Equal(75, DataScript.coins);

        // Reopened, the like is gone; the flag was saved.
        CloseEarnPanel();
        OpenEarnPanel();
        Assert.Null(Find("Button Earn like"));
        Assert.Equal(true, Saved("likedOnFacebook"));
    }

    [Theory]
    [InlineData("follow", "twitter.com/intent/follow")]
    [InlineData("download", "market://search?q=pub:Example%20Studio")]
    [InlineData("quests", "Quests UI")]
    [InlineData("achievements", "Leaderboards UI")]
    public void EachEarnOfferDoesItsPart(string intent, string printed)
    {
        ToMenu(coins: 0);
        OpenEarnPanel();
        var button = Find("Panel Earn Bonus").GetComponent<PanelEarnBonus>().bonuses.First(b => b.name == "Button Earn " + intent).GetComponent<ButtonEarnCoin>();
        button.OnClick(intent);
        Engine.Run(1.5f);
        Assert.Contains(printed, Printed);
        int paid = intent == "follow" ? 50 : 0;
        Assert.Equal(paid, DataScript.coins);
        if (paid > 0)
        {
            // Paid once: the button is off, and the flag keeps it hidden next time.
            Assert.False(button.GetComponent<Button>().interactable);
            Assert.True(DataScript.followedOnTwitter);
        }
    }

    [Fact]
    public void OfferWallOpensFromTheEarnPanel()
    {
        ToMenu();
        OpenEarnPanel();
        Click("Button Earn takeoffer");
        Assert.Contains("Showing Fyber Offer Wall.", Printed);
    }

    [Fact]
    public void WithoutInternetAnEarnOfferPaysNothing()
    {
        ToMenu(coins: 0);
        OpenEarnPanel();
        Application.internetReachability = NetworkReachability.NotReachable;
        Engine.Click(Find("Button Earn like"));
        Engine.Run(1.5f);
        Assert.Equal(0, DataScript.coins);
        Assert.False(DataScript.likedOnFacebook);
        Assert.Equal("Please check your internet connection.", TextOf(Find("Toast Text")));
    }

    [Fact]
    public void AppsOfTheSameMakerPay250OnceEach()
    {
        ToMenu(coins: 0);
        Program.Run("install com.braverix.yirmibir");
        OpenEarnPanel();
        Assert.Equal(250, DataScript.coins);
        CloseEarnPanel();
        Program.Run("install com.braverix.baccarat");
        OpenEarnPanel();
        Assert.Equal(500, DataScript.coins);
        // Both installed: the download offer is gone, and nothing more is paid.
        Assert.Null(Find("Button Earn download"));
        CloseEarnPanel();
        OpenEarnPanel();
        Assert.Equal(500, DataScript.coins);
        Assert.Equal(true, Saved("blackjackInstalled"));
        Assert.Equal(true, Saved("baccaratInstalled"));
    }

    // ---------------------------------------------------------------- offer banners
    static GameObject BannerButton(GameObject banner) => Under(banner, "Button Bonus");

    [Fact]
    public void UnlockBannerAfterItsAdKeepsThePlayersCoinsAndUnlocksTheBird()
    {
        // 120 coins: the Canary (150) is just out of reach, so the results offer it for an ad (the
        // stage birds are out of the way, so no unlock in the round takes the banner).
        DataScript.unlockedBirds.AddRange(new sbyte[] { 102, 122 });
        ToMenu(coins: 120);
        PlayRound();
        var banner = PanelInGame.instance.offerBannerBasic;
        Assert.True(banner.activeSelf);
        var button = BannerButton(banner);
        Assert.Equal("UNLOCK", TextOf(button.GetComponent<ButtonBonus>().text));
        Assert.Equal("Canary", TextOf(banner.GetComponent<OfferBanner>().text));

        int before = DataScript.coins;
        Engine.Click(button);
        Engine.Run(1f);
        Assert.Contains("Heyzap: incentivized ad shown and watched to the end (Unlock)", Printed);
        Assert.Equal(before, DataScript.coins);
        Assert.True(DataScript.instance.birds[3].unlocked);
        Assert.Contains((sbyte)103, DataScript.unlockedBirds);
        Assert.Equal(103, DataScript.selectedBirdID);
    }

    [Fact]
    public void ObjectiveCompletedInARoundShowsItsBannerPaysItsPrizeOnceAndTheNextFollows()
    {
        ToMenu(coins: 0);
        Assert.Equal(1, DataScript.instance.currentObjective.order);
        PlayRound(() => {
            DataScript.instance.FireEvent("combo", 5);          // not the event objective 1 counts
            Assert.Equal(0, DataScript.instance.currentObjective.increment);
            for (int i = 0; i < 10; i++) DataScript.instance.FireEvent("collect", 0);
            Assert.True(DataScript.instance.currentObjective.completed);
            Engine.Step();
            Assert.Contains("OBJECTIVE 1 COMPLETE", TextOf(Find("Toast Text")));
        });

        // An objective done this round: the objective's banner.
        var objective = PanelInGame.instance.offerBanner2;
        ShowBanner(objective, 9);
        Assert.Equal("CATCH 10 CIRCLES (10/10)", TextOf(objective.GetComponent<OfferBanner>().text));

        int before = DataScript.coins;
        var prize = BannerButton(objective);
        Engine.Click(prize);
        Engine.Run(1f);
        Assert.Equal(before + 25, DataScript.coins);
        prize.GetComponent<ButtonBonus>().OnClick();          // a second collect pays nothing
        Engine.Run(1f);
        Assert.Equal(before + 25, DataScript.coins);
        Assert.True(DataScript.instance.currentObjective.prizeCollected);

        // Once collected, the objective banner moves on to objective 2.
        objective.SetActive(true);
        objective.GetComponent<OfferBanner>().SetBanner();
        Engine.Run(0.5f);
        Assert.Equal(2, DataScript.instance.currentObjective.order);
        Assert.Equal("MAKE A 3X COMBO (0/3)", TextOf(objective.GetComponent<OfferBanner>().text));
        Assert.False(prize.GetComponent<Button>().interactable);
    }

    [Fact]
    public void ObjectiveRulesReachAddUpAndOneRoundStartsOver()
    {
        var data = DataScript.instance;
        data.RequestObjective(2);                 // a 3x combo: the largest value counts
        data.FireEvent("combo", 2);
        data.FireEvent("combo", 1);
        Assert.Equal(2, data.currentObjective.increment);
        data.FireEvent("combo", 3);
        Assert.True(data.currentObjective.completed);

        data.RequestObjective(4);                 // 50 points in one round: values add up, per round
        data.FireEvent("score", 30);
        data.RefreshProgress();
        Assert.Equal(0, data.currentObjective.increment);
        data.FireEvent("score", 30);
        data.FireEvent("score", 20);
        Assert.True(data.currentObjective.completed);
        data.RefreshProgress();
        Assert.Equal(50, data.currentObjective.increment);
    }

    [Fact]
    public void ShareBannerPays25()
    {
        ToMenu(coins: 0);
        PlayRound();
        var banner = PanelInGame.instance.offerBanner1;
        ShowBanner(banner, 1);
        Assert.Equal("SHARE YOUR SCORE", TextOf(banner.GetComponent<OfferBanner>().text));
        int before = DataScript.coins;
        Engine.Click(BannerButton(banner));
        Engine.Run(1.5f);
        Assert.Equal(before + 25, DataScript.coins);
    }

    // ---------------------------------------------------------------- skin shop
    void OpenShop()
    {
        Click("Button Shop");
        Engine.Run(1f);
        Assert.True(Find("Panel Shop").GetComponent<PanelShop>().UIStatus);
    }

    /// A tap on the scroll moves on to the next bird.
    static void NextBird() { Engine.Click(Find("Skin Scroll")); Engine.Run(0.3f); }

    static Leaf Bird => Find("Button Select Skin").GetComponent<ButtonSelectSkin>().bird.GetComponent<Leaf>();

    static string SelectLabel => TextOf(Under(Find("Button Select Skin"), "Label"));

    [Fact]
    public void ShopSelectsAnUnlockedBirdAndBuysALockedOne()
    {
        ToMenu(coins: 200);
        OpenShop();
        Assert.Equal("SELECTED", SelectLabel);
        NextBird();                                 // Robin, free
        Assert.Equal("SELECT", SelectLabel);
        Click("Button Select Skin");
        Assert.Equal(101, DataScript.selectedBirdID);
        Assert.Equal(1, Bird.currentColorIndex);
        Engine.Run(0.5f);
        Assert.Equal(101, Saved("selectedBirdID"));

        NextBird(); NextBird();                     // Canary, 150
        Assert.Equal("150", SelectLabel);
        Click("Button Select Skin");
        Assert.Equal(50, DataScript.coins);
        Assert.True(DataScript.instance.birds[3].unlocked);
        Assert.Equal("SELECT", SelectLabel);
        Engine.Run(0.5f);
        Restart();
        Assert.Equal(50, DataScript.coins);
        Assert.True(DataScript.instance.birds[3].unlocked);
        Assert.Equal(101, DataScript.selectedBirdID);
    }

    [Fact]
    public void ShopRefusesABirdTheCoinsDoNotCoverAndOneUnlockedByACondition()
    {
        ToMenu(coins: 100);
        OpenShop();
        for (int i = 0; i < 4; i++) NextBird();     // Finch, 200
        Click("Button Select Skin");
        Assert.Equal(100, DataScript.coins);
        Assert.False(DataScript.instance.birds[4].unlocked);
        Assert.Contains("You need <b>100</b> more coins for Finch.", TextOf(Find("Toast Text")));

        for (int i = 4; i < 21; i++) NextBird();    // Dove: rate the game
        Assert.Equal("LOCKED", SelectLabel);
        Click("Button Select Skin");
        Assert.False(DataScript.instance.birds[21].unlocked);
        Assert.Contains("<b>Rate</b> the game to unlock.", TextOf(Find("Toast Text")));
    }

    [Fact]
    public void TrialBirdFliesForItsRoundsThenThePlayersBirdComesBack()
    {
        ToMenu(coins: 0);
        PlayRound();
        var banner = PanelInGame.instance.offerBannerTrial;
        banner.SetActive(true);
        banner.GetComponent<OfferBanner>().SetBanner();
        Engine.Run(0.5f);
        var button = BannerButton(banner);
        sbyte id = button.GetComponent<ButtonBonus>().trialBird.GetComponent<BirdTrial>().currentID;
        int index = Array.FindIndex(DataScript.instance.birds, b => b.id == id);
        Assert.False(DataScript.instance.birds[index].unlocked);
        Engine.Click(button);
        Engine.Run(0.5f);
        var leaf = Bird;
        Assert.Equal(index, leaf.currentColorIndex);

        Click("Button Main Menu");
        PlayRound();                               // the trial round
        Assert.Equal(index, leaf.currentColorIndex);
        Click("Button Main Menu");
        PlayRound();                               // over: the player's own bird again
        Assert.Equal(0, leaf.currentColorIndex);
        Assert.Equal(100, DataScript.selectedBirdID);
        Assert.False(DataScript.instance.birds[index].unlocked);
    }

    // ---------------------------------------------------------------- daily bonus
    /// The player last played daysAgo days ago (the saved last day, not the clock), with that streak.
    void ComeBack(int daysAgo, int streak)
    {
        DataScript.roundCount = 1;
        DataScript.consecutiveDays = streak;
        DataScript.instance.SaveImmediate();
        string path = Path.Combine(dataPath, "playerInfo.dat");
        object data;
        using (var file = File.OpenRead(path)) data = new BinaryFormatter().Deserialize(file);
        data.GetType().GetField("lastDayPlayed").SetValue(data, DataScript.GetCurrentDay() - daysAgo);
        using (var file = File.Create(path)) new BinaryFormatter().Serialize(file, data);
        Restart();
    }

    [Fact]
    public void DailyBonusOnTheNextDayPaysOnce()
    {
        ComeBack(1, 1);
        Assert.Equal(2, DataScript.consecutiveDays);
        Assert.True(Find("Panel Daily Bonus").GetComponent<PanelDailyBonus>().UIStatus);
        var collect = Find("Button Collect");
        Engine.Click(collect);
        Engine.Click(collect);                      // a second tap on the same bonus
        Engine.Run(1f);
        Program.Run("click Button Collect");        // and one on the hidden panel
        Assert.Equal(25, DataScript.coins);
        Assert.True(PanelMainMenu.instance.UIStatus);
        Assert.Equal(25, Saved("coins"));
        Assert.Equal(2, Saved("consecutiveDays"));
    }

    [Theory]
    [InlineData(1, 4, 5, 100)]     // day 5
    [InlineData(1, 9, 10, 100)]    // past day 5 pays as day 5
    [InlineData(3, 4, 1, 10)]      // a missed day starts again at 1
    [InlineData(0, 3, 3, 0)]       // the same day: no bonus
    public void DailyBonusDayRules(int daysAgo, int streak, int days, int pays)
    {
        ComeBack(daysAgo, streak);
        Assert.Equal(days, DataScript.consecutiveDays);
        Assert.Equal(pays > 0, Find("Panel Daily Bonus").GetComponent<PanelDailyBonus>().UIStatus);
        Assert.Equal(pays == 0, PanelMainMenu.instance.UIStatus);
        Engine.Click(Find("Button Collect"));
        Engine.Run(1f);
        Assert.Equal(pays, DataScript.coins);
    }
}
