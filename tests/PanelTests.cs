/*
 * Each test starts from the main menu, clicks through a panel, and then reads back game statics,
 * component state and the lines collected in Engine.printed. The steps are driven by clicks, key
 * presses, pointer holds and commands passed to Program.Run. Opened links and share intents leave
 * no other trace in the engine, so they are matched as printed text. The shared picture is also
 * read back from disk. Restart puts every static back to its initial value, so anything that
 * matches after a Restart was read from the save file.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// The gift, settings and sound, the rate prompt, the info panels and sharing.
public class PanelTests : PlayerTest
{
    // ---------------------------------------------------------------- gift
    [Fact]
    public void ThrowingTheGiftBoxRevealsTheGift()
    {
        ToMenu();
        Click("Button Extras");
        Click("Button Gift");
        Engine.Run(1.5f);
        var gift = Find("Gift");
        var box = gift.GetComponent<GiftBox>();
        // A fresh box holds 3 gifts and its name label starts fully transparent, so the later
        // alpha above 0.9 shows that the gift was revealed.
        Assert.Equal(3, box.remainingGifts);
        Assert.Equal(0f, box.uiGiftName.GetComponent<TMPro.TextMeshProUGUI>().color.a);

        // Grab the box and fling it upward.
        Vector3 at = Camera.main.WorldToScreenPoint(gift.transform.position);
        // The box's world position was turned into screen pixels so that the drag starts on the
        // box, and the drag ends 400 pixels above it.
        Program.Run($"drag {at.x} {at.y} {at.x} {at.y + 400} 0.17");
        Engine.Run(2f);

        // One throw spends one gift, taking the count from 3 to 2.
        Assert.Equal(2, box.remainingGifts);
        Assert.Equal("BONUS", TextOf(box.uiGiftName));
        Assert.True(box.uiGiftName.GetComponent<TMPro.TextMeshProUGUI>().color.a > 0.9f);
    }

    // ---------------------------------------------------------------- settings and sound
    [Fact]
    public void SettingsInThePausePanelAreSavedAtOnce()
    {
        ToMenu();
        Click("Button Single Player");
        Click("Button Classic");
        RunClearOfCircles(1f);
        Input.PressKey(KeyCode.Escape);
        Engine.Run(1f);
        Assert.True(Camera.main.GetComponent<MainCamera>().paused);
        Click("Button Settings");
        Assert.True(Find("Panel Pause").GetComponent<PanelPauseGame>().settingsOn);

        // Engine.Click here is not followed by a step, so each Saved check shows that the value
        // reached the save during the click itself. The holiday button turns bypassHolidayMode
        // true, while the other three buttons turn their flags false.
        Engine.Click(Find("Button Effects"));
        Assert.Equal(false, Saved("effectsEnabled"));
        Engine.Click(Find("Button Controls"));
        Assert.Equal(false, Saved("newControls"));
        Engine.Click(Find("Button Bird Specialties"));
        Assert.Equal(false, Saved("birdSpecialties"));
        Engine.Click(Find("Button Holiday Mode"));
        Assert.Equal(true, Saved("bypassHolidayMode"));
        Assert.Equal("Disabled", TextOf(Under(Find("Button Effects"), "Value")));

        // The listener volume follows the stored level: level 2 gives 0.4 here and level 3 gives
        // 0.6 in the next test, a step of 0.2 per level.
        Program.Run("set Volume Slider 2");
        Assert.Equal(2, DataScript.volume);
        Assert.Equal(0.4f, AudioListener.volume, 3);
    }

    [Fact]
    public void SoundButtonMutesAndRestoresThePlayersVolume()
    {
        // The level is set before ToMenu so that it is saved and loaded at launch, where the
        // listener already reads 0.6.
        DataScript.volume = 3;
        ToMenu();
        Assert.Equal(0.6f, AudioListener.volume, 3);
        Click("Button Extras");
        Click("Button Sound");
        // The first click drops the listener to 0 and the second brings back the 0.6 that level 3
        // gives, so the player's level survives the mute.
        Assert.Equal(0f, AudioListener.volume);
        Assert.False(DataScript.soundOn);
        Click("Button Sound");
        Assert.Equal(0.6f, AudioListener.volume, 3);
        Assert.True(DataScript.soundOn);
    }

    // ---------------------------------------------------------------- rate prompt
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void RatePromptAfterRoundFourUnlocksTheDove(bool rate)
    {
        ToMenu(rounds: 5);
        Assert.True(Find("Panel Rate").GetComponent<PanelRateGame>().UIStatus);
        Click(rate ? "Button Rate Yes" : "Button Rate No");
        Engine.Run(2f);
        // Bird 21 is unlocked whichever answer is given. Only a yes sets reviewed and prints an
        // OpenURL line.
        Assert.True(DataScript.instance.birds[21].unlocked);
        Assert.Equal(rate, DataScript.reviewed);
        Assert.Equal(rate, Printed.Contains("OpenURL: market://details?id="));
        Assert.True(PanelMainMenu.instance.UIStatus);

        // Asked once: the next start goes to the menu.
        Restart();
        Assert.False(Find("Panel Rate").GetComponent<PanelRateGame>().UIStatus);
        Assert.True(DataScript.instance.birds[21].unlocked);
    }

    // ---------------------------------------------------------------- info panels
    [Fact]
    public void AnnouncementShowsOnceToAPlayerOfAnOlderVersion()
    {
        // Both values are set before ToMenu so that they are saved and the new run loads them,
        // which brings up the announcement at launch.
        DataScript.userSince = 13;
        DataScript.lastVersion = 13;
        ToMenu();
        Assert.True(Find("Panel Announcement").GetComponent<PanelAnnouncement>().UIStatus);
        Click("Button Announcement OK");
        Engine.Run(1f);
        Assert.True(PanelMainMenu.instance.UIStatus);
        Click("Button Quit");                       // quitting saves
        Restart();
        // The panel stays shut after the saving quit and a new run, so the dismissal reached the
        // save file.
        Assert.False(Find("Panel Announcement").GetComponent<PanelAnnouncement>().UIStatus);
        Assert.True(PanelMainMenu.instance.UIStatus);
    }

    [Fact]
    public void AboutPanelOpensTheCreditLinksAndTheSupportMail()
    {
        ToMenu();
        Click("Button Extras");
        Click("Button About");
        Assert.True(Find("Panel About").GetComponent<PanelAbout>().UIStatus);
        // Each Click steps one frame, so the four buttons print their lines in turn before the
        // checks.
        foreach (var name in new[] { "Facebook", "Twitter", "Apps", "Support" }) Click("Button Credits " + name);
        Assert.Contains("OpenURL: https://www.facebook.com/example-studio", Printed);
        Assert.Contains("OpenURL: https://twitter.com/intent/follow?", Printed);
        Assert.Contains("OpenURL: market://search?q=pub:Example%20Studio", Printed);
        // Single fails if the support button printed no mail line or more than one.
        string mail = Engine.printed.Single(l => l.StartsWith("OpenURL: mailto:"));
        Assert.StartsWith("OpenURL: mailto:support@studio.example?subject=", mail);
        Assert.Contains("1.5.0", mail);
    }

    [Fact]
    public void DonationPanelOpensItsLinksAndSharesTheCall()
    {
        ToMenu();
        Click("Button Extras");
        Click("Button Donation");
        Assert.True(Find("Panel Donation").GetComponent<PanelDonation>().UIStatus);
        Click("Button Donate");
        Assert.Contains("OpenURL: https://secure2.convio.net/abcb/site/Donation2?df_id=1744&1744.donation=form1", Printed);
        // A tap on the first link of the text.
        var text = Find("Donation Text");
        // GetWorldCorners fills bottom-left, top-left, top-right, bottom-right in that order. So
        // corners[0] and corners[2] give the horizontal middle, and corners[2].y is the top edge;
        // one unit below it lands on the first line of text.
        var corners = new Vector3[4];
        text.GetComponent<RectTransform>().GetWorldCorners(corners);
        // The pointer is held and a frame is stepped before the click, so the held position is
        // already in place when the click on the text is handled.
        Input.Hold(new Vector2((corners[0].x + corners[2].x) / 2, corners[2].y - 1));
        Engine.Step();
        Engine.Click(text);
        Input.Release();
        Engine.Step();
        // On failure, the message shows the last 15 printed lines.
        Assert.True(Printed.Contains("OpenURL: https://abcbirds.org/"), string.Join("\n", Engine.printed.TakeLast(15)));
        Click("Button Charity Navigator");
        Assert.Contains("OpenURL: https://www.charitynavigator.org/", Printed);
        Click("Button Donation Share");
        Assert.Contains("setType(\"text/html\")", Printed);
        Assert.Contains("startActivity", Printed);
    }

    // ---------------------------------------------------------------- share
    [Fact]
    public void ShareWritesThePictureAndSendsItAsPng()
    {
        ToMenu();
        PlayRound();
        // PlayRound must leave a ShareCamera in the scene; everything printed so far is the
        // failure message.
        Assert.True(Find("ShareCamera") != null, Printed);
        Click("Button Share");
        Engine.Run(1.5f);
        Assert.Contains("Android: permission granted", Printed);
        Assert.True(DataScript.sharedThisRound);
        // Exactly one picture must have been written to the external folder.
        string png = Directory.GetFiles(DataScript.instance.GetExternalPath(), "*.png").Single();
        // The first four bytes are the PNG signature, so the file holds PNG data and is not just
        // named like one.
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, File.ReadAllBytes(png).Take(4).ToArray());
        Assert.Contains("parse(\"file://" + png + "\")", Printed);
        Assert.Contains("setType(\"image/png\")", Printed);
        Assert.Contains("startActivity", Printed);
    }

    [Fact]
    public void WithoutInternetTheShareBannerPaysNothing()
    {
        ToMenu();
        PlayRound();
        var banner = PanelInGame.instance.offerBanner1;
        ShowBanner(banner, 1);
        // The banner is shown first and only then is the network cut, so it is the click that must
        // find no connection.
        Application.internetReachability = NetworkReachability.NotReachable;
        int before = DataScript.coins;
        Engine.Click(Under(banner, "Button Bonus"));
        Engine.Run(1.5f);
        // Coins are unchanged after 1.5 s, and the toast explains why.
        Assert.Equal(before, DataScript.coins);
        Assert.Equal("Please check your internet connection.", TextOf(Find("Toast Text")));
    }
}
