using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// Save and load, the rounds (tutorial, Classic, Timer, Hazard, Free), power-ups, stages, abilities,
/// pause and quit, and what follows a round, played from the menu as a player would.
public class RoundTests : GameTest
{
    protected static Leaf Bird => DataScript.leafScript;

    /// A later launch with three rounds played, so the game opens on the main menu.
    protected new void ToMenu(Action setup = null)
    {
        // This hides GameTest.ToMenu. It saves three played rounds but does not set askedForRating
        // or clear Engine.printed, so lines printed at launch stay in Printed.
        DataScript.roundCount = 3;
        setup?.Invoke();
        DataScript.instance.SaveImmediate();
        Restart();
    }

    /// Opens the mode picker and clicks a mode button.
    protected void Play(string modeButton)
    {
        // No step follows this click. The second of frames after it lets the mode picker come up
        // before its button is looked up by name.
        Engine.Click(Find("Button Single Player"));
        Engine.Run(1);
        Engine.Click(Find(modeButton));
        // The round's first 1.5 s run with circles lifted away from the bird, so an early catch or
        // hit does not change the state the test starts from.
        RunClearOfCircles(1.5f);
    }

    /// A circle from the bird's prefabs, dropped into play.
    protected static GameObject Spawn(GameObject prefab, float x = 0, float y = 4)
    {
        // A z of 0.1 matches the depth at which HitBird holds circles. The single step gives the
        // new circle one frame before the test uses it.
        var circle = (GameObject)UnityEngine.Object.Instantiate(prefab, new Vector3(x, y, 0.1f), Quaternion.identity);
        Engine.Step();
        return circle;
    }

    /// Holds the circle on the bird until the engine's trigger test hands it over (a power-up's
    /// collider wakes after 0.85 s) and the catch is done.
    protected static void HitBird(GameObject circle, Func<bool> done = null)
    {
        var script = circle.GetComponent<Circle>();
        // By default the catch is done once the circle is destroyed (Unity's overloaded == null)
        // or back in its pool.
        done = done ?? (() => circle == null || script.pooled);
        // The loop allows at most 150 frames. The position is set again every frame because the
        // circle moves between steps.
        for (int i = 0; i < 150 && !done(); i++)
        {
            circle.transform.position = Bird.transform.position + Vector3.forward * 0.1f;
            Engine.Step();
        }
        Assert.True(done(), "the bird did not take the circle");
        // One more frame runs after the catch so that its effects on score, texts and bars are in
        // place when the test checks them.
        Engine.Step();
    }

    protected static void WaitForGameOver()
    {
        // The loop polls in half-second runs, at most 240 of them (120 s of game time). It then
        // runs 2.5 s more so that what follows game over has shown.
        for (int i = 0; i < 240 && !PanelInGame.gameOver; i++) Engine.Run(0.5f);
        Assert.True(PanelInGame.gameOver, "the round did not end");
        Engine.Run(2.5f);
    }

    protected static MainCamera Cam => Camera.main.GetComponent<MainCamera>();
    protected static string Text(string name) => Find(name).GetComponentInChildren<TextMeshProUGUI>().text;
    protected static GameObject[] Bars => GameObject.FindGameObjectsWithTag("PowerUpBar");

    [Fact]
    public void TutorialTeachesCatchAndAvoidThenNormalPlayBegins()
    {
        // There is no ToMenu here: the fresh data folder makes this a first launch, which opens
        // the tutorial. Up to 20 half-second runs (10 s) wait for the bird to unfreeze.
        for (int i = 0; i < 20 && Bird.freeze; i++) Engine.Run(0.5f);   // the bird's tutorial lines, then it flies
        Assert.False(Bird.freeze);
        string Directive() => Find("Directive").GetComponent<TextMeshPro>().text;
        // Single requires exactly one circle marked firstCircle.
        var first = GameObject.FindGameObjectsWithTag("Circle").Single(c => c.GetComponent<Circle>().firstCircle);
        Assert.Contains("this circle", Directive());
        // The next step respawns the circle 4 units aside of the bird, here between x -1 and 0.
        Bird.transform.position = new Vector3(-0.5f, Bird.transform.position.y, 0);
        // The first hold runs inside WithinAMinute, so a frame that never ends fails the test
        // instead of hanging it. The hold is done when the directive moves on, since the circle
        // stays in play.
        WithinAMinute(() => HitBird(first, () => Directive().Contains("this one")));
        Assert.Contains("Now catch", Directive());
        Engine.Run(1);
        // The same circle stays in play and turns into type 1 for the avoid step.
        HitBird(first, () => Directive().Contains("Avoid"));
        Assert.Equal(1, first.GetComponent<Circle>().type);

        // The red one passes below the ground: the tutorial ends and circles start to come.
        var ground = Find("Ground").transform;
        // The circle is set at the ground for one frame, then three units under it, as in
        // MissACircle, so its fall past the ground shows up across two frames.
        first.transform.position = ground.position; Engine.Step();
        first.transform.position = ground.position + Vector3.down * 3; Engine.Step();
        RunClearOfCircles(1.5f);
        Assert.False(DataScript.firstTimePlaying);
        Assert.Null(Find("Directive"));
        Assert.Equal("Catch <b><color=#fff06e>all</color></b> of them.", Find("Tutorial Text").GetComponent<TextMeshPro>().text);
        RunClearOfCircles(3);
        // More than two created circles after 4.5 s shows that normal spawning has begun.
        Assert.True(Bird.createdCircleCount > 2);
        Assert.False(PanelInGame.gameOver);
        // Any exception text in Printed fails the run.
        Assert.DoesNotContain("Exception", Printed);
    }

    [Fact]
    public void TutorialLeftMidwayIsFollowedByANormalRound()
    {
        // This is a fresh launch, so the tutorial is running. After 4 s, Escape followed by Yes
        // leaves it for the menu.
        Engine.Run(4);
        Program.Run("key escape"); Engine.Run(1);
        Program.Run("click Button Yes"); Engine.Run(2);
        Program.Run("click Button Collect"); Engine.Run(2);   // the first day's bonus
        Play("Button Classic");
        // Leaving the tutorial still clears firstTimePlaying, so the mode picked next plays as a
        // normal round. Printed is the failure message.
        Assert.False(DataScript.firstTimePlaying, Printed);
        RunClearOfCircles(3);
        Assert.True(Bird.createdCircleCount > 2);
        Assert.Null(Find("Directive"));   // the tutorial's directive went with the round that was left
        Assert.DoesNotContain("Exception", Printed);
    }

    [Fact]
    public void ClassicRoundScoresThenSavesBestAndCoinsAndReportsTheScores()
    {
        ToMenu();
        Engine.Click(Find("Button Leaderboards"));   // signs in
        // A bird on its trial round greets the player (a seeded run gives the first greeting).
        int robin = Array.FindIndex(DataScript.instance.birds, b => b.id == 101);
        DataScript.instance.birds[robin].onTrial = 1;
        DataScript.selectedBirdIndex = robin;
        Engine.Click(Find("Button Single Player")); Engine.Run(1);
        // The seed is set again just before the mode click, so the draws that pick the greeting
        // start from the same seed every time.
        UnityEngine.Random.seed = 1;
        Engine.Click(Find("Button Classic")); RunClearOfCircles(1.5f);
        Assert.Equal(DataScript.GameMode.Classic, DataScript.gameMode);
        RunClearOfCircles(1.5f);
        Assert.Equal("Nice to\n<b>meet you!</b>", Find("Speech Text").GetComponent<TextMeshPro>().text);

        // A touch on the right side steers (clockwise), a release lets go.
        Input.Hold(new Vector2(Screen.width * 0.9f, Screen.height * 0.5f)); RunClearOfCircles(0.5f);
        // A hold at 0.9 of the width is on the right side. holdTime grows while held and is back
        // to 0 within a tenth of a second after release.
        Assert.True(Bird.holdTime > 0);
        Input.Release(); RunClearOfCircles(0.1f);
        Assert.Equal(0, Bird.holdTime);

        // The circles already falling (their kinds follow the clock-seeded draws) are lifted out of the way.
        foreach (var c in GameObject.FindGameObjectsWithTag("Circle")) c.transform.position += Vector3.up * 20;
        // With the falling circles lifted 20 units up, only the spawned yellow can reach the bird.
        int before = Bird.score;
        HitBird(Spawn(Bird.yellowCircleInstance));
        Assert.True(Bird.score > before);
        // The floating score text for the catch contains 1.
        Assert.Contains(GameObject.FindGameObjectsWithTag("PlusText"), t => t.GetComponent<TextMeshPro>().text.Contains("1"));
        WaitForGameOver();

        // The fresh save had a best of 0 and no coins, so after one round the best equals the
        // score and the saved coins equal those collected. roundCount goes from ToMenu's 3 to 4.
        int score = Bird.score, coins = Bird.collectedCoins;
        Assert.Equal(score, DataScript.highScore);
        Assert.Equal(coins, DataScript.coins);
        Assert.Equal(4, DataScript.roundCount);
        Assert.StartsWith("<b>" + score + "</b>\n<size=25>TOP " + score, Text("Score Text"));
        Assert.Equal(score, GooglePlayGames.StandIn.scores["LEADERBOARD_ID_CLASSIC"]);
        Restart();
        // The same three values come back from the file in a new run.
        Assert.Equal((score, coins, 4), (DataScript.highScore, DataScript.coins, DataScript.roundCount));
    }

    [Fact]
    public void TimerModeUnlocksAtClassic50CountsDownGainsTimeAStageAndEndsAtZero()
    {
        // A Classic best of 49 keeps Timer locked, while 50 below unlocks it.
        ToMenu(() => DataScript.highScore = 49);
        Engine.Click(Find("Button Single Player")); Engine.Run(1);
        Assert.False(Find("Button Timer").GetComponent<Button>().interactable);
        Assert.Contains("LOCKED", Text("Button Timer"));
        // Clicking the locked button starts nothing: no Leaf appears.
        Engine.Click(Find("Button Timer")); Engine.Run(1);
        Assert.Null(Find("Leaf"));
        Engine.Click(Find("Button Back Menu")); Engine.Run(1);

        DataScript.highScore = 50;
        Play("Button Timer");
        Assert.Equal(DataScript.GameMode.Timer, DataScript.gameMode);
        RunClearOfCircles(2);
        // About 3.5 s into the round, the countdown reads in the fifty-seconds range.
        Assert.Contains("0:5", Text("Timer Text"));

        // From 9, one yellow catch reaches stage 2, which must add at least 4 s to the timer.
        Bird.score = 9;
        int before = Bird.timer;
        HitBird(Spawn(Bird.yellowCircleInstance));
        Assert.Equal(2, Bird.level);
        Assert.True(Bird.timer >= before + 4, "a stage gives more time");

        // At 0 the round ends (the rewind offer of stage 2 runs out first) and the Timer best is kept.
        Bird.timer = 2;
        WaitForGameOver();
        Assert.Equal(Bird.score, DataScript.highScoreTimer);
        // The Classic best stays 50, because the Timer round kept its score apart.
        Assert.Equal(50, DataScript.highScore);
        Restart();
        // The score was at least 10 once stage 2 was reached, so the reloaded Timer best is at
        // least 10 too.
        Assert.True(DataScript.highScoreTimer >= 10);
    }

    [Fact]
    public void HazardModeUnlocksAtTimer50AndKeepsItsOwnBest()
    {
        // A Classic best of 50 unlocks Timer, and a Timer best of 49 keeps Hazard locked until it
        // is raised to 50.
        ToMenu(() => { DataScript.highScore = 50; DataScript.highScoreTimer = 49; });
        Engine.Click(Find("Button Single Player")); Engine.Run(1);
        Assert.True(Find("Button Timer").GetComponent<Button>().interactable);
        Assert.False(Find("Button Hazard").GetComponent<Button>().interactable);
        Engine.Click(Find("Button Back Menu")); Engine.Run(1);

        DataScript.highScoreTimer = 50;
        Play("Button Hazard");
        Assert.Equal(DataScript.GameMode.Hazard, DataScript.gameMode);
        // After one yellow catch and one red, the round is left to end by itself.
        HitBird(Spawn(Bird.yellowCircleInstance));
        HitBird(Spawn(Bird.redCircleInstance));
        WaitForGameOver();
        // The Hazard best holds the round's score, while the Classic and Timer bests stay at 50.
        Assert.Equal(Bird.score, DataScript.highScoreHazard);
        Assert.Equal((50, 50), (DataScript.highScore, DataScript.highScoreTimer));
        Assert.StartsWith("<b>" + Bird.score + "</b>\n<size=25>TOP " + Bird.score, Text("Score Text"));
    }

    [Fact]
    public void FreeModeDropsNoHazards()
    {
        ToMenu();
        Play("Button Calm");
        Assert.Equal(DataScript.GameMode.Free, DataScript.gameMode);
        var types = new HashSet<int>();
        // Circle types are sampled every 0.5 s for up to 12 s, or until the round ends.
        for (int i = 0; i < 24 && !PanelInGame.gameOver; i++)
        {
            Engine.Run(0.5f);
            foreach (var c in GameObject.FindGameObjectsWithTag("Circle")) types.Add(c.GetComponent<Circle>().type);
        }
        Assert.Contains(0, types);
        // Yellow (type 0) appears, while types 1, 4 and 5 never do.
        Assert.DoesNotContain(1, types); Assert.DoesNotContain(4, types); Assert.DoesNotContain(5, types);

        // Points scored in free mode are no Classic best.
        HitBird(YellowInPlay().gameObject);
        Assert.True(Bird.score > 0);
        Assert.Equal(0, DataScript.highScore);
    }

    [Fact]
    public void PowerUpsTakeEffectWithABarThatRunsOutAndTextsGoBackToTheirPools()
    {
        ToMenu();
        Play("Button Calm");
        // Eagle eye reveals the power-ups in play.
        var hidden = Spawn(Bird.longCircleInstance, -4, 4.5f);
        // The long circle lies far to the left of the bird and starts with a sprite other than its
        // orgSprite.
        Assert.NotSame(hidden.GetComponent<Circle>().orgSprite, hidden.GetComponent<SpriteRenderer>().sprite);
        HitBird(Spawn(Bird.windCircleInstance));
        // The wind catch sets theAllSeingEye, and the hidden circle shows its orgSprite again.
        Assert.True(Bird.theAllSeingEye);
        Assert.Same(hidden.GetComponent<Circle>().orgSprite, hidden.GetComponent<SpriteRenderer>().sprite);

        // Ice: a bar of 5 s; a red circle then scores 5 instead of ending the round.
        HitBird(Spawn(Bird.iceCircleInstance));
        Assert.True(Bird.iced);
        // Single requires exactly one bar of kind 16, the ice bar.
        var ice = Bars.Single(b => b.GetComponent<PowerUpBar>().powerUpKind == 16).GetComponent<PowerUpBar>();
        // A few frames have passed since the catch, so the time left sits between 4 and 5 s.
        Assert.InRange(ice.timeLeft, 4f, 5f);
        int score = Bird.score;
        HitBird(Spawn(Bird.redCircleInstance));
        Assert.Equal(score + 5, Bird.score);
        Assert.False(PanelInGame.gameOver);

        // The +5 text and the power-up icons float away and go back to their pools.
        Engine.Run(1.5f);
        // After 1.5 s, at least one text and one power-up icon are marked pooled in their pools.
        Assert.Contains(DataScript.instance.textPool, t => t.GetComponent<TextMovement>().pooled);
        Assert.Contains(DataScript.instance.powerUpSpritePool, t => t.GetComponent<TextMovement>().pooled);

        // With the catch frames, 1.5 s and 4 s have now run, past the bar's 5 s, so the ice bar is
        // gone and iced is false.
        Engine.Run(4);
        Assert.DoesNotContain(Bars, b => b.GetComponent<PowerUpBar>().powerUpKind == 16);
        Assert.False(Bird.iced);
        Assert.False(PanelInGame.gameOver);
    }

    [Fact]
    public void DoubleCircleCountsItsLivesDownThenScores()
    {
        ToMenu();
        Play("Button Calm");
        var circle = Spawn(Bird.doubleCircleInstance);
        // myText is the count shown on the double circle.
        var count = circle.GetComponent<Circle>().myText.GetComponent<TextMeshPro>();
        int score = Bird.score;
        // The first hold ends once the count reads 1, with no score added.
        HitBird(circle, () => count.text == "1");
        Assert.Equal(score, Bird.score);
        // Lifting the circle 3 units above the bird for a frame ends the contact, so the next
        // HitBird starts a new hit, and that one scores.
        circle.transform.position = Bird.transform.position + Vector3.up * 3; Engine.Step();
        HitBird(circle);
        Assert.True(Bird.score > score);
        Assert.DoesNotContain("Exception", Printed);
    }

    [Fact]
    public void StagesLevelUpRunPatternsAndUnlockBirds102And122()
    {
        ToMenu();
        Play("Button Calm");
        Bird.score = 9;
        HitBird(Spawn(Bird.yellowCircleInstance));
        Assert.Equal(2, Bird.level);
        Assert.Contains((sbyte)102, DataScript.unlockedBirds);
        Assert.Contains(GameObject.FindGameObjectsWithTag("PlusText"), t => t.GetComponent<TextMeshPro>().text == "STAGE\n<b><size=20>2</size></b>");
        // Stage 2 sets yLimit to 5.3 at once, and within 3 s the camera's orthographic size has
        // reached it.
        Assert.Equal(5.3f, DataScript.yLimit, 3);
        Engine.Run(3);
        Assert.Equal(5.3f, Camera.main.orthographicSize, 2);
        Assert.Contains(GameObject.FindGameObjectsWithTag("Circle"), c => c.GetComponent<Circle>().patternIndex > -1);

        // From 149, one more catch lands on stage 5, which adds bird 122 to the unlocked list.
        Bird.score = 149;
        HitBird(Spawn(Bird.yellowCircleInstance));
        Assert.Equal(5, Bird.level);
        Assert.Contains((sbyte)122, DataScript.unlockedBirds);
    }

    [Fact]
    public void AbilityWorksOnlyWithBirdSpecialtiesOn()
    {
        // The peacock's power-ups never fade, unless bird specialties are off.
        ToMenu(() => { DataScript.unlockedBirds.Add(116); DataScript.selectedBirdID = 116; });
        // The setup adds bird 116 and selects it before the save, so the new run loads with that
        // bird.
        Play("Button Calm");
        Assert.Equal(DataScript.Ability.PowerUpNoFade, DataScript.instance.currentBird.ability);
        var kept = Spawn(Bird.longCircleInstance, -4, 4.5f);
        Engine.Run(1);
        // Specialties are turned off only after kept was spawned. After 7.5 s, faded must have
        // been destroyed (Unity's == null).
        DataScript.birdSpecialties = false;
        var faded = Spawn(Bird.longCircleInstance, 4, 4.5f);
        Engine.Run(7.5f);
        Assert.False(PanelInGame.gameOver);
        Assert.NotNull(kept);
        Assert.True(faded == null, "with specialties off the power-up fades away");
    }

    [Fact]
    public void ACircleIsStillPlacedWhenTheRowAtTheTopIsFull()
    {
        // The hawk's circles fall only while it flies: left untouched, they fill the row at the top.
        ToMenu(() => { DataScript.unlockedBirds.Add(123); DataScript.selectedBirdID = 123; });
        Play("Button Classic");
        Assert.Equal(DataScript.Ability.LinkedMovement, DataScript.instance.currentBird.ability);
        int created = Bird.createdCircleCount;
        // The run is bounded by WithinAMinute, so a full row that keeps a frame from ending fails
        // the test instead of hanging it.
        WithinAMinute(() =>
        {
            // pos runs -85, -76, …, 77: 19 circles, 9 apart.
            for (int pos = -85; pos <= 85; pos += 9)
                ((GameObject)UnityEngine.Object.Instantiate(Bird.yellowCircleInstance)).GetComponent<Circle>().posInt = pos;
            Engine.Run(4);
        });
        // At least one more circle was created after the row was filled, and the round is still
        // going.
        Assert.True(Bird.createdCircleCount > created);
        Assert.False(PanelInGame.gameOver);
    }

    [Fact]
    public void PauseBackButtonAndQuitSaveFirst()
    {
        ToMenu();
        Play("Button Classic");
        // Escape takes effect on the next step. Time then slows to under 0.05 within 1.5 s.
        Input.PressKey(KeyCode.Escape); Engine.Step();
        Assert.True(Cam.paused);
        Assert.Contains("go back?", Text("Quit Text"));
        Engine.Run(1.5f);
        Assert.True(Time.timeScale < 0.05f);
        // No resumes the round with timeScale back at exactly 1.
        Engine.Click(Find("Button No")); Engine.Step();
        Assert.False(Cam.paused);
        Assert.Equal(1f, Time.timeScale);

        // Back again and yes: the round is left for the menu and counted.
        Input.PressKey(KeyCode.Escape); Engine.Run(0.5f);
        Engine.Click(Find("Button Yes")); Engine.Run(1);
        Assert.True(Cam.scriptPanelMainMenu.UIStatus);
        Assert.Null(Find("Leaf"));
        // Leaving with Yes counts the round, so ToMenu's 3 becomes 4.
        Assert.Equal(4, DataScript.roundCount);

        // Back on the menu asks to quit; yes saves, then quits.
        DataScript.coins = 42;
        // The 42 coins are only in memory, so finding them after Restart shows that the Yes on the
        // quit prompt saved before quitting.
        Input.PressKey(KeyCode.Escape); Engine.Run(0.5f);
        Assert.Contains("quit?", Text("Quit Text"));
        Engine.Click(Find("Button Yes"));
        Assert.True(Engine.quit);
        Restart();
        Assert.Equal(42, DataScript.coins);

        DataScript.coins = 43;
        // The menu's Quit button saves in the same way, as the 43 shows.
        Engine.Click(Find("Button Quit"));
        Assert.True(Engine.quit);
        Restart();
        Assert.Equal(43, DataScript.coins);
    }

    [Fact]
    public void BackFromTheBackgroundARoundOffersResumeOrQuit()
    {
        ToMenu();
        Play("Button Calm");
        // Pausing and resuming the app during a round brings up the pause panel with RESUME and
        // QUIT labels.
        Program.Run("app pause"); Program.Run("app resume");
        Assert.True(Cam.paused);
        Assert.Equal(("RESUME", "QUIT"), (Text("Button Yes"), Text("Button No")));
        Assert.True(Time.timeScale < 0.05f);
        // Yes resumes play, and the bird is still in the scene.
        Program.Run("click Button Yes"); Engine.Run(1);
        Assert.Equal((false, 1f), (Cam.paused, Time.timeScale));
        Assert.NotNull(Find("Leaf"));
        Program.Run("app pause"); Program.Run("app resume");
        // No leaves the round for the menu.
        Program.Run("click Button No"); Engine.Run(1);
        Assert.True(Cam.scriptPanelMainMenu.UIStatus);
        Assert.Null(Find("Leaf"));
    }

    [Fact]
    public void RewindIsOfferedOnceFromStageTwoThenContinueRestartsAndMainMenuLeaves()
    {
        ToMenu();
        Play("Button Calm");
        Bird.score = 9;
        HitBird(Spawn(Bird.yellowCircleInstance));
        // A red catch at stage 2 brings the rewind offer instead of ending the round, and time
        // stops at 0.
        HitBird(Spawn(Bird.redCircleInstance));
        var rewind = Bird.panelRewind.GetComponent<PanelRewind>();
        Assert.True(rewind.UIStatus);
        Assert.False(PanelInGame.gameOver);
        Assert.Equal(0f, Time.timeScale);
        Engine.Run(2);
        // While timeScale is 0, the offer's fill still runs down over 2 s, landing between 0.01
        // and 0.9.
        Assert.InRange(rewind.timer.GetComponent<Image>().fillAmount, 0.01f, 0.9f);

        // Watching the ad lets the round go on; the next fall ends it without a second offer.
        Engine.Click(Find("Button Rewind")); Engine.Step();
        // The rewind keeps the score of at least 10 reached at stage 2.
        Assert.False(rewind.UIStatus);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Bird.score >= 10);
        HitBird(Spawn(Bird.redCircleInstance));
        // The second red ends the round at once, and no offer comes up.
        Assert.True(PanelInGame.gameOver);
        Assert.False(rewind.UIStatus);
        WaitForGameOver();

        // The results button reads CONTINUE after this round. Clicking it starts a new round with
        // score 0, level 1 and the offer available again.
        Assert.Equal("CONTINUE", Text("Button Restart"));
        Engine.Click(Find("Button Restart")); Engine.Run(1);
        Assert.False(PanelInGame.gameOver);
        Assert.Equal((0, 1, false), (Bird.score, Bird.level, Bird.rewindOffered));

        // The label decides the click: "MAIN MENU" (a match sets it) goes back to the menu.
        HitBird(Spawn(Bird.redCircleInstance));
        WaitForGameOver();
        Find("Button Restart").GetComponent<ButtonRestart>().SetText("MAIN MENU");
        Engine.Click(Find("Button Restart")); Engine.Run(1);
        Assert.True(Cam.scriptPanelMainMenu.UIStatus);
        Assert.Null(Find("Leaf"));
    }

    [Fact]
    public void SaveLoadsInANewRunAndOlderLayoutsKeepDefaults()
    {
        // Restart resets every static to its initial value, so whatever matches after it was read
        // from the saved file.
        DataScript.coins = 321; DataScript.highScore = 77; DataScript.highScoreTimer = 12; DataScript.roundCount = 6;
        DataScript.askedForRating = true; DataScript.volume = 3; DataScript.birdSpecialties = false;
        DataScript.unlockedBirds.Add(103); DataScript.selectedBirdID = 103;
        DataScript.instance.currentObjective.increment = 4;
        DataScript.instance.SaveImmediate();
        Restart();
        Assert.Equal((321, 77, 12, 6, 3, false), (DataScript.coins, DataScript.highScore, DataScript.highScoreTimer, DataScript.roundCount, (int)DataScript.volume, DataScript.birdSpecialties));
        Assert.Equal(103, DataScript.instance.currentBird.id);
        Assert.Contains((sbyte)103, DataScript.unlockedBirds);
        // order was never set and comes back as 1, and the saved increment of 4 comes back with
        // it.
        Assert.Equal((1, 4), (DataScript.instance.currentObjective.order, DataScript.instance.currentObjective.increment));

        string file = Path.Combine(dataPath, "playerInfo.dat");
        foreach (string layout in new[] { "PlayerData", "PlayerData013" })
        {
            // Each older layout type is created by reflection, filled field by field and written
            // with BinaryFormatter over the save file.
            object old = Activator.CreateInstance(typeof(DataScript).Assembly.GetType(layout));
            void Set(string field, object value) => old.GetType().GetField(field).SetValue(old, value);
            Set("coins", 55); Set("highScore", 60); Set("roundCount", 2); Set("volume", (sbyte)2);
            Set("unlockedBirds", new List<sbyte> { 100, 104 }); Set("selectedBirdID", 104);
            using (var stream = File.Create(file)) new BinaryFormatter().Serialize(stream, old);
            Restart();
            Assert.Equal((55, 60, 2, 2), (DataScript.coins, DataScript.highScore, DataScript.roundCount, (int)DataScript.volume));
            // The three values the old objects were never given come back as 0, 0 and true.
            Assert.Equal((0, 0, true), (DataScript.highScoreTimer, DataScript.highScoreHazard, DataScript.birdSpecialties));
            Assert.Equal(104, DataScript.instance.currentBird.id);
            // With roundCount 2 the game opens on the menu, so there is no Leaf.
            Assert.Null(Find("Leaf"));
        }

        // An unreadable save starts a fresh game (the tutorial) instead of failing, and is written over.
        File.WriteAllText(file, "not a save");
        Restart();
        // Loading prints a could-not-be-read line and falls back to a first game with 0 coins.
        Assert.Contains("could not be read", Printed);
        Assert.Equal((0, true), (DataScript.coins, DataScript.firstTimePlaying));
        DataScript.coins = 7;
        // A save written afterwards replaces the unreadable file and loads in the next run.
        DataScript.instance.SaveImmediate();
        Restart();
        Assert.Equal(7, DataScript.coins);
    }
}
