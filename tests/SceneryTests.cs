/*
 * Runs the game through its menus in a test engine and checks the scenery. It covers the
 * time-of-day and stage palettes on each coloured sprite, holiday snow and hats, the title
 * letters, the menu bird's hair particles, the edge indicator, the menu info text, drifting
 * clouds, the LetterSpacing effect on a UI Text's vertices, and the old paint shop's painting,
 * dragging and pinch zoom. Most tests start from ToMenu, drive input through Click, Engine and
 * Input, and read state back from objects found by name. Col and Same turn a sprite's colour into
 * a tolerance check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// Colours and scenery, letter spacing and the old paint shop.
public class SceneryTests : GameTest
{
    /// <summary>
    /// Reads the SpriteRenderer colour of the object found by this name.
    /// </summary>
    static Color Col(string name) => Find(name).GetComponent<SpriteRenderer>().color;
    /// <summary>
    /// Compares only r, g and b, each within the tolerance, so alpha differences never fail it; the
    /// message shows both colours when it does fail.
    /// </summary>
    static void Same(Color expected, Color actual, float within = 0.01f)
    {
        Assert.True(Mathf.Abs(expected.r - actual.r) <= within && Mathf.Abs(expected.g - actual.g) <= within && Mathf.Abs(expected.b - actual.b) <= within,
            "expected " + expected + ", got " + actual);
    }

    // ---------------------------------------------------------------- colours and scenery
    [Fact]
    public void PaletteOfTheTimeOfDayColoursTheScenery()
    {
        // The hour is taken before the menu loads so the palette check can be skipped if the clock
        // rolls over meanwhile.
        int hour = DateTime.Now.Hour;
        ToMenu();
        Engine.Run(1);
        ColorScript cs = ColorScript.instance;
        if (DateTime.Now.Hour == hour)
            Assert.Equal(hour > 4 && hour < 17 ? 8 : 10, (int)cs.index);
        // Every scenery sprite below must carry the matching field of whatever palette is current,
        // whichever of the two was picked.
        ColorScript.Palette p = cs.currentPalette();
        Same(p.background, Camera.main.GetComponent<MainCamera>().targetColor);
        Same(p.mountains, Col("Mountain Row 0"));
        Same(p.clouds, Col("Cloud 0"));
        // Grass blades and flowers get a wider tolerance of 0.021 instead of the default 0.01.
        Same(p.grass, Col("Blade"), 0.021f);
        Same(p.flower, Col("Flower"), 0.021f);
        Same(p.treeBody, Col("Tree"));
        Same(p.treeTrunk, Col("Trunk"));
        Same(p.rock, Col("Rock"));
        Same(p.sun, Col("Sun"));
        Same(p.backgroundBird, Col("Background Bird 0"));
        Same(p.water, Col("Water Static"));
        // The added term scales Color.black, whose r, g and b are zero, so only alpha changes and
        // Same still compares the plain fish colour.
        Same(p.fish + Color.black * Find("Fish 0").transform.localScale.x * 0.4f, Col("Fish 0"));
        // Stars are fully opaque only when the palette's sun is drawn as a moon, otherwise fully
        // transparent.
        Assert.Equal(p.sunIsMoon ? 1f : 0f, Col("Star 0").a);
    }

    [Fact]
    public void StagePaletteFollowsTheLevelAndHazardModeHasItsOwn()
    {
        // The high score and timer are set in the setup passed to ToMenu, before the menu is
        // shown.
        ToMenu(() => { DataScript.highScore = 50; DataScript.highScoreTimer = 50; });
        Click("Button Single Player"); Engine.Run(1); Click("Button Hazard"); RunClearOfCircles(1);
        Leaf leaf = DataScript.leafScript;
        // ChangeColor is called directly after each level change so the index is read without
        // waiting for a round to advance.
        leaf.level = 2; ColorScript.instance.ChangeColor();
        // Level 2 maps to palette 12 here and level 5 to palette 4, both while in Hazard mode.
        Assert.Equal(12, (int)ColorScript.instance.index);
        leaf.level = 5; ColorScript.instance.ChangeColor();
        Assert.Equal(4, (int)ColorScript.instance.index);
        // After a second of play the sprites must have taken palette 4's colours, not only the
        // index.
        RunClearOfCircles(1);
        Same(ColorScript.instance.palettes[4].mountains, Col("Mountain Row 0"));
        Same(ColorScript.instance.palettes[4].rock, Col("Rock"));
        Assert.DoesNotContain("Exception", Printed);
    }

    [Fact]
    public void HolidaySeasonBringsSnowAndHatsUnlessSwitchedOff()
    {
        ToMenu();
        Restart(0);
        // The holiday flag is set after the restart, so the snow and hats must come on while the
        // game runs rather than at load.
        DataScript.christmas = true;
        Engine.Run(0.1f);
        Assert.True(Find("Snow").GetComponent<ParticleSystem>().isPlaying);
        Engine.Run(4);
        Assert.NotNull(Find("Snowy Top 0"));
        Assert.True(PanelMainMenu.instance.mainMenuBirdSantaHat.activeSelf);

        // Saving before the restart lets the bypass survive it; after the restart the holiday flag
        // reads false and all three decorations stay off.
        DataScript.bypassHolidayMode = true;
        DataScript.instance.SaveImmediate();
        Restart();
        Assert.False(DataScript.christmas);
        Assert.False(Find("Snow").GetComponent<ParticleSystem>().isPlaying);
        Assert.Null(Find("Snowy Top 0"));
        Assert.False(PanelMainMenu.instance.mainMenuBirdSantaHat.activeSelf);
    }

    [Fact]
    public void TitleLettersPopInAndPlayTheirNoteWhenTouched()
    {
        ToMenu();
        Engine.Run(1);
        Transform title = PanelMainMenu.instance.logoText.transform;
        // After a second every title letter has finished popping in to full width, checked to two
        // decimal places.
        foreach (Transform letter in title)
            Assert.Equal(1f, letter.localScale.x, 2);
        GameObject second = title.GetChild(1).gameObject;
        Engine.Click(second);
        // Touching a letter sets the title's shared AudioSource pitch to that letter's own
        // pitchIndex.
        Assert.Equal(second.GetComponent<CharButton>().pitchIndex, title.GetComponent<AudioSource>().pitch);
        Engine.Run(0.6f);
        // Some 0.6 s after the touch the letter is squashed to between 0.76 and 0.84 of its height
        // and tinted vanilla.
        Assert.InRange(second.transform.localScale.y, 0.76f, 0.84f);
        Same(ColorScript.vanilla, second.GetComponent<TMP_Text>().color, 0.05f);
    }

    [Fact]
    public void MenuBirdFlapsOnATapAndShedsHairOfItsColours()
    {
        ToMenu();
        Engine.Run(1);
        ParticleSystem hair = PanelMainMenu.instance.mainMenuBirdBody.GetComponent<MainMenuBird>().hair.GetComponent<ParticleSystem>();
        // The buffer of 300 is larger than the 60 particles the test ever expects.
        var particles = new ParticleSystem.Particle[300];
        Click("Button Main Menu Bird");
        Assert.Equal(30, hair.GetParticles(particles));
        Color[] colours = DataScript.instance.birds[DataScript.selectedBirdIndex].hairColors;
        // Particle colours are stored as Color32, so each hair colour goes through Color32 too
        // before the exact match.
        Assert.All(particles.Take(30), p => Assert.Contains((Color)p.color, colours.Select(c => (Color)(Color32)c)));
        Click("Button Main Menu Bird");
        // A second tap during the same flap adds no particles; one after 0.6 s adds another 30,
        // making 60.
        Assert.Equal(30, hair.GetParticles(particles));   // still flapping
        Engine.Run(0.6f);
        Click("Button Main Menu Bird");
        Assert.Equal(60, hair.GetParticles(particles));
    }

    [Fact]
    public void EdgeArrowShowsWhenTheBirdNearsAnEdge()
    {
        ToMenu();
        Click("Button Single Player"); Engine.Run(1); Click("Button Classic"); RunClearOfCircles(1);
        Transform leaf = Find("Leaf").transform;
        GameObject arrow = Find("Indicator");
        // right is the world x of the screen's right edge, and the left edge is taken as its
        // negation.
        float right = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0, 0)).x;
        // Near the right edge, turning: the arrow stands on the left edge at the bird's height.
        for (int i = 1; i <= 3; i++) { leaf.position = new Vector3(right - 2f, 1f, 0); leaf.eulerAngles = Vector3.forward * 60 * i; Engine.Step(); }
        // After three steps turning by 60 degrees each near the right edge, the arrow is visible
        // at half to full opacity.
        Assert.True(arrow.GetComponent<SpriteRenderer>().enabled);
        Assert.InRange(arrow.GetComponent<SpriteRenderer>().color.a, 0.5f, 1f);
        Assert.True(arrow.transform.position.x < -right + 1f);
        Assert.Equal(leaf.position.y, arrow.transform.position.y, 1);
        // Moving the bird back to x 0 hides the arrow within one step.
        leaf.position = new Vector3(0, leaf.position.y, 0); Engine.Step();
        Assert.False(arrow.GetComponent<SpriteRenderer>().enabled);
    }

    [Fact]
    public void MenuInfoAlternatesTheTapPromptWithTheBestScore()
    {
        ToMenu(() => DataScript.highScore = 42);
        var seen = new HashSet<string>();
        // Forty-five samples 0.1 s apart cover 4.5 s, long enough to see both texts; the set must
        // hold exactly those two and nothing else.
        for (int i = 0; i < 45; i++) { Engine.Run(0.1f); seen.Add(Find("Info").GetComponent<TMP_Text>().text); }
        Assert.True(seen.SetEquals(new[] { "<b>Tap</b> to begin...", "Best Score: 42" }), string.Join(" / ", seen));
    }

    [Fact]
    public void MenuInfoPulsesAfterItFadesInForAMatch()
    {
        ToMenu();
        // Quick Match is clicked through Engine.Click on the found object, after the GPGS button
        // has opened its menu.
        Click("Button GPGS"); Engine.Run(1);
        Engine.Click(Find("Button Quick Match"));
        TMP_Text info = Find("Info").GetComponent<TMP_Text>();
        Engine.Run(0.35f);
        // Alpha is compared to one decimal place, so 0.95 would pass as 1.
        Assert.Equal(1f, info.color.a, 1);
        // The fade-in completes, then the pulse toward 0.2 loops.
        Engine.Run(0.7f);
        Assert.Equal(0.2f, info.color.a, 1);
        Engine.Run(0.7f);
        Assert.Equal(1f, info.color.a, 1);
        Engine.Run(0.7f);
        Assert.Equal(0.2f, info.color.a, 1);
    }

    [Fact]
    public void CloudsDriftLeftAndComeBackFromTheRight()
    {
        ToMenu();
        Transform cloud = Find("Cloud 2").transform;
        float before = cloud.position.x;
        Engine.Run(0.5f);
        // Either the cloud moved left by more than a unit or it has already wrapped to more than 5
        // units right of where it was.
        Assert.True(cloud.position.x < before - 1f || cloud.position.x > before + 5f);
        float right = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0, 0)).x;
        bool wrapped = false;
        // Up to 150 steps of 0.1 s give the cloud 15 s to wrap, seen as a jump of more than 5
        // units to the right.
        for (int i = 0; i < 150 && !wrapped; i++)
        {
            float last = cloud.position.x;
            Engine.Run(0.1f);
            wrapped = cloud.position.x > last + 5f;
        }
        Assert.True(wrapped);
        // A wrapped cloud reappears beyond the right screen edge.
        Assert.True(cloud.position.x > right);
    }

    // ---------------------------------------------------------------- letter spacing
    [Fact]
    public void LetterSpacingSpreadsTheGlyphsOfEachLine()
    {
        var go = new GameObject("Title");
        var text = go.AddComponent<Text>();
        text.text = "AB\nCD"; text.fontSize = 50; text.alignment = TextAnchor.MiddleCenter;
        // The vertices are read before and after adding LetterSpacing; quad q occupies vertices
        // q*4 to q*4+3.
        List<UIVertex> plain = text.GetVertices();
        go.AddComponent<LetterSpacing>().spacing = 10;
        List<UIVertex> spaced = text.GetVertices();
        // 10 at size 50 is 5 units a glyph; centred lines are pulled back by half; the newline's quad is skipped.
        float[] shift = { -2.5f, 2.5f, 0f, -2.5f, 2.5f };
        for (int q = 0; q < shift.Length; q++)
            for (int v = 0; v < 4; v++)
                Assert.Equal(plain[q * 4 + v].position.x + shift[q], spaced[q * 4 + v].position.x, 3);
    }

    // ---------------------------------------------------------------- old paint shop
    [Fact]
    public void OldPaintShopPaintsTheSkinInThePickedColourAndDragsTheView()
    {
        ToMenu();
        Click("Button Extras"); Engine.Run(0.5f);
        Click("Button Paint Shop"); Engine.Run(1);
        GameObject shop = Find("Panel Shop Old");
        PanelShopOld po = shop.GetComponent<PanelShopOld>();
        // The slide and fade of SetUIStatus(true) run to their ends.
        Assert.Equal(Vector2.zero, shop.GetComponent<RectTransform>().anchoredPosition);
        Assert.Equal(1f, shop.GetComponent<CanvasGroup>().alpha);

        Click("Button Paint CYAN");
        Click("Button Paint OCEAN");
        Click("Button Paint CYAN");   // picked again, it shows as picked again
        // After picking CYAN, OCEAN and CYAN again, only images[1] is active.
        Assert.True(po.images[1].activeSelf);
        Assert.False(po.images[0].activeSelf || po.images[2].activeSelf);
        var tex = (Texture2D)po.leafTexture.GetComponent<SpriteRenderer>().material.mainTexture;
        Vector3 at = Camera.main.WorldToScreenPoint(po.leafTexture.transform.position);
        // A short tap at the skin's screen position paints one pixel; the release needs a further
        // step before the texture is read.
        Input.Hold(new Vector2(at.x, at.y)); Engine.Run(0.1f); Input.Release(); Engine.Step();
        Color cyan = new Color32(73, 213, 205, 255);
        // Pixel index i maps to column i % width and row i / width, so painted holds flat indices
        // of exact cyan pixels.
        var painted = Enumerable.Range(0, tex.width * tex.height).Where(i => tex.GetPixel(i % tex.width, i / tex.width) == cyan).ToList();
        Assert.Single(painted);
        // The single painted pixel lies in column 31 or 32.
        Assert.InRange(painted[0] % tex.width, 31, 32);

        // A drag beside the skin moves the view (up to 9 while held), which springs back to 6.
        Input.Hold(new Vector2(1900, 540)); Engine.Run(0.1f);
        // Moving the held touch 200 pixels left drags the view; its x is read while still held.
        Input.Hold(new Vector2(1700, 540)); Engine.Run(1);
        float held = Camera.main.transform.position.x;
        Input.Release(); Engine.Run(2);
        float after = Camera.main.transform.position.x;
        // Held above 3, and after two seconds released it has come back but stays above 2.
        Assert.True(held > 3f, "held " + held);
        Assert.True(after < held && after > 2f, "after " + after);

        // Two fingers moving apart zoom in, to 0.6 at the least; let go, the view settles back to 0.85.
        Program.Run("pinch 950 300 300 1500 2");
        // During the pinch the orthographic size stays between 0.6 and 0.7, and two seconds after
        // it ends it is between 0.84 and 0.9.
        Assert.InRange(Camera.main.orthographicSize, 0.6f, 0.7f);
        Engine.Run(2);
        Assert.InRange(Camera.main.orthographicSize, 0.84f, 0.9f);
        Assert.DoesNotContain("Exception", Printed);
    }
}
