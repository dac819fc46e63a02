/*
 * Tests drive the main menu through Sim. Most start with Menu, which writes a save.json into a new
 * temp directory, points GAME_DATA at it, starts the MainMenu scene and closes the carrots popup.
 * Each test then sends click, drag, wait and screen commands and checks the returned log, the
 * animator parameters, the sprite names and the save file read back from
 * Application.persistentDataPath. Label reads the last printed value of a named text, Open stands
 * for the set of open panels, and GoHome goes into a run and returns through Pause.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    /// <summary>A first start with that save file, the splash over and the carrots popup closed.</summary>
    private static void Menu(string save = "{}")
    {
        // Each call gets a fresh directory, so carrots, skins and settings saved by an earlier
        // test do not carry over.
        string dir = Directory.CreateTempSubdirectory("game").FullName;
        File.WriteAllText(Path.Combine(dir, "save.json"), save);
        Environment.SetEnvironmentVariable("GAME_DATA", dir);
        Sim.Start("MainMenu", true);
        // Five seconds lets the splash finish before PopupClose is clicked.
        Sim.Run("wait 5", "click PopupClose", "wait 1");
    }

    private static string Label(string log, string name)
    {
        // Seven is the length of "Text " plus ": ". For "Text Best: 120m" and name "Best", 4 + 7 =
        // 11 characters are skipped, leaving "120m". Last throws if the log has no such line, and
        // a trailing carriage return is dropped.
        return log.Split('\n').Last(l => l.StartsWith("Text " + name + ": ")).Substring(name.Length + 7).TrimEnd('\r');
    }

    /// <summary>
    /// Panel checks compare these parameter names, such as "Shop" or "Score", with the expected
    /// open panels.
    /// </summary>
    private static string[] Open { get { return Sim.Get<Animator>("Menu").SetParameters.ToArray(); } }

    private static SaveData Saved
    {
        // IncludeFields makes the serializer read public fields as well as properties, so Carrots,
        // skinOwned and bunnyIndex come back from the file.
        get { return JsonSerializer.Deserialize<SaveData>(File.ReadAllText(Path.Combine(Application.persistentDataPath, "save.json")), new JsonSerializerOptions { IncludeFields = true }); }
    }

    private static int SkinIndex { get { return Sim.Field<int>(Sim.Get<BunnyShopController>("SkinShop"), "currentIndex"); } }

    private static string Sprite(string name) { return Sim.Get<Image>(name).sprite.name; }

    private static string GoHome()
    {
        // This is a round trip from the menu into a run and back, so the menu scene is loaded
        // again with its saved state.
        return Sim.Run("click Play", "wait 1", "click TutorialClose", "click Pause", "wait 1", "click PauseHome", "wait 1.5");
    }

    [Fact]
    public void SplashShowsTheRunFramesOnTheFirstStartOnly()
    {
        // Without the second Start argument this counts as a first start, so the splash plays, and
        // at 0.75 s it shows the run_7 frame.
        string log = Sim.Start("MainMenu") + Sim.Run("wait 0.75");
        Assert.Equal("run_7", Sprite("SplashBunny"));
        log += Sim.Run("wait 5", "screen");
        Assert.Contains("Movie: splash_movie.mp4", log);
        Assert.Contains("Button PopupClose: interactable", log);
        // After the first start, neither the movie nor the splash comes back when the menu is
        // reached again.
        log = Sim.Run("click PopupClose", "wait 0.5") + GoHome();
        Assert.DoesNotContain("Movie", log);
        Assert.False(Sim.Get<Image>("Splash").gameObject.activeSelf);
        Assert.False(Sim.Get<Image>("CarrotsPopup").gameObject.activeSelf);
        Assert.InRange(Sim.Get<Image>("Circle").transform.localScale.x, 0.5f, 1.01f);
        Assert.True(Sim.Get<Button>("Play").interactable);
    }

    [Fact]
    public void APanelOpensWithTheButtonSoundAndBackClosesIt()
    {
        Menu();
        Assert.Contains("Sound: button", Sim.Run("click Shop", "wait 1"));
        Assert.Equal(new[] { "Shop" }, Open);
        Sim.Run("click ShopBack", "wait 1");
        Assert.Empty(Open);
    }

    [Fact]
    public void WhileOnePanelIsOpenTheOthersDoNotOpen()
    {
        Menu();
        string[] buttons = { "Shop", "Info", "Bonuses", "Scores", "Settings" };
        // The Scores button opens the panel whose parameter is "Score", so the two arrays differ
        // only there.
        string[] bools = { "Shop", "Info", "Bonuses", "Score", "Settings" };
        for (int i = 0; i < buttons.Length; i++)
        {
            Sim.Run("click " + buttons[i]);
            // While one panel is open, clicks on every other button must open nothing and play no
            // sound.
            string log = Sim.Run(buttons.Where(b => b != buttons[i]).Select(b => "click " + b).ToArray());
            Assert.Equal(new[] { bools[i] }, Open);
            Assert.DoesNotContain("Sound", log);
            // The 0.6 s wait lets the panel finish closing before the next button is tried.
            Sim.Run("click " + buttons[i] + "Back", "wait 0.6");
            Assert.Empty(Open);
        }
    }

    [Fact]
    public void ScoresShowTheBestFourAndTheCarrotsGathered()
    {
        // Only the best score is shown without a rank; the second and fourth are shown as "2. 80m"
        // and "4. 7m".
        Menu("{\"HighScores\":[120,80,40,7],\"totalCarrots\":345}");
        string log = Sim.Run("click Scores", "wait 1", "click Leaderboards", "click Achievements", "screen");
        Assert.Equal("120m", Label(log, "Best"));
        Assert.Equal("2. 80m", Label(log, "Second"));
        Assert.Equal("4. 7m", Label(log, "Fourth"));
        Assert.Equal("Carrots gathered: 345", Label(log, "TotalCarrots"));
        Assert.Contains("Social: leaderboard", log);
        Assert.Contains("Social: achievements", log);
    }

    [Fact]
    public void TappingASkinBuysItWithTheWalletsCarrots()
    {
        Menu("{\"Carrots\":250}");
        // Skin 1 costs 100, so tapping it with 250 carrots leaves 150 in the wallet and in the
        // save.
        string log = Sim.Run("click Shop", "click SkinNext", "wait 0.5", "screen");
        Assert.Equal("100 carrots", Label(log, "SkinPrice"));
        Assert.Equal("Get it for", Label(log, "SkinReach"));
        log = Sim.Run("click Skin", "wait 0.5", "screen");
        Assert.Equal("Owned", Label(log, "SkinPrice"));
        Assert.Equal("You have 150 carrots", Label(log, "Wallet"));
        Assert.Equal(150, Saved.Carrots);
        Assert.True(Saved.skinOwned[1]);
    }

    [Fact]
    public void TheSkinShopWrapsAtBothEndsAndTellsSwipeFromTap()
    {
        Menu("{\"Carrots\":250}");
        // Previous from skin 0 wraps to 11, the last of the twelve skins.
        Sim.Run("click Shop", "click SkinPrev", "wait 0.5");
        Assert.Equal(11, SkinIndex);
        // Drags from 800 to 500 and from 800 to 779 each move one skin forward (11 to 0, then 0 to
        // 1). A difference of 19 counts as a tap, which buys skin 1. Differences of 21 and 300 in
        // the other direction each move back (1 to 0, then 0 to 11).
        Sim.Run("drag Skin 800 500", "wait 0.5");
        Assert.Equal(0, SkinIndex);
        Sim.Run("drag Skin 800 779", "wait 0.5");
        Assert.Equal(1, SkinIndex);
        string log = Sim.Run("drag Skin 500 519", "wait 0.5", "screen");
        Assert.Equal(1, SkinIndex);
        Assert.Equal("Owned", Label(log, "SkinPrice"));
        Sim.Run("drag Skin 500 521", "drag Skin 500 800", "wait 0.5");
        Assert.Equal(11, SkinIndex);
        Sim.Run("click SkinNext", "wait 0.5");
        Assert.Equal(0, SkinIndex);
    }

    [Fact]
    public void BuyingTakesCarrotsOnlyWhenEnoughAndEquipsOwnedSkins()
    {
        Menu("{\"Carrots\":150}");
        // Skin 2 costs 200, more than the 150 held, so the tap leaves both the wallet and
        // skinOwned unchanged.
        string log = Sim.Run("click Shop", "click SkinNext", "click SkinNext", "wait 0.5", "click Skin", "wait 0.5", "screen");
        Assert.Equal("200 carrots", Label(log, "SkinPrice"));
        Assert.Equal(150, Saved.Carrots);
        Assert.False(Saved.skinOwned[2]);
        // Skin 1 is bought for 100, leaving 50. Buying does not equip it; the next tap does, and a
        // further tap keeps it equipped without charging.
        Sim.Run("click SkinPrev", "wait 0.5", "click Skin", "wait 0.5");
        Assert.Equal(50, Saved.Carrots);
        Assert.True(Saved.skinOwned[1]);
        Assert.Equal(0, Saved.bunnyIndex);
        log = Sim.Run("click Skin", "wait 0.5", "screen");
        Assert.Equal("Equipped", Label(log, "SkinPrice"));
        Assert.Equal(1, Saved.bunnyIndex);
        log = Sim.Run("click Skin", "wait 0.5", "screen");
        Assert.Equal("Equipped", Label(log, "SkinPrice"));
        Assert.Equal("You have 50 carrots", Label(log, "Wallet"));
        // With skin 1 equipped, previous reaches skin 0, and tapping an owned skin equips it.
        Menu("{\"bunnyIndex\":1,\"skinOwned\":[false,true,false,false,false,false,false,false,false,false,false,false]}");
        log = Sim.Run("click Shop", "click SkinPrev", "wait 0.5", "click Skin", "wait 0.5", "screen");
        Assert.Equal("Equipped", Label(log, "SkinPrice"));
        Assert.Equal(0, Saved.bunnyIndex);
    }

    [Fact]
    public void CarrotPacksGoToBillingAndGrantNothing()
    {
        Menu();
        // Previous from the first pack wraps to the 5$ pack. Pack taps only report the billing
        // result ("not bought"), so the wallet stays at 0.
        string log = Sim.Run("click Shop", "click PackPrev", "wait 0.5", "screen");
        Assert.Equal("5$", Label(log, "PackPrice"));
        // The drag from 600 to 605 moves only 5 and counts as a tap, which reports the 1000-carrot
        // pack.
        log = Sim.Run("click Pack", "click PackNext", "wait 0.5", "drag Pack 600 605", "wait 0.5", "screen");
        Assert.Equal("1$", Label(log, "PackPrice"));
        Assert.Contains("Purchaser: 6000 carrots not bought", log);
        Assert.Contains("Purchaser: 1000 carrots not bought", log);
        Assert.Equal("You have 0 carrots", Label(log, "Wallet"));
        Assert.Equal(0, Saved.Carrots);
    }

    [Fact]
    public void CarrotsPopupBouncesInLocksTheMenuAndShrinksAway()
    {
        // On a first start the carrots popup appears after the splash. Sampling 45 frames of 16 ms
        // after 3.9 s catches its overshoot to about 1.18 before it settles at 1.05.
        Sim.Start("MainMenu");
        Transform popup = Sim.Get<CarrotsPopupController>("CarrotsPopup").transform;
        Sim.Run("wait 3.9");
        float max = 0f;
        for (int i = 0; i < 45; i++)
        {
            Sim.Run("wait 0.016");
            max = Math.Max(max, popup.localScale.x);
        }
        Assert.InRange(max, 1.15f, 1.21f);
        Assert.Equal(1.05f, popup.localScale.x, 3);
        // While the popup is up, Shop opens nothing and Play cannot be clicked. The buy button
        // goes to billing and adds no carrots.
        string log = Sim.Run("click Shop", "click PopupBuy", "screen");
        Assert.Contains("Button Play: not interactable", log);
        Assert.Empty(Open);
        Assert.Contains("Purchaser: 20000 carrots not bought", log);
        Assert.Equal(0, BunnyShopController.Carrots);
        Sim.Run("click PopupClose", "wait 0.1");
        // After 0.1 s the popup is shrinking; about 0.3 s later it is deactivated and Play is
        // enabled again.
        Assert.InRange(popup.localScale.x, 0.01f, 1f);
        Sim.Run("wait 0.3");
        Assert.False(popup.gameObject.activeSelf);
        Assert.True(Sim.Get<Button>("Play").interactable);
    }

    [Fact]
    public void SettingsFlipAndAreKeptAcrossASceneLoad()
    {
        // A save with noAds set leaves the NoAds button disabled.
        Menu("{\"noAds\":true}");
        string log = Sim.Run("click Settings", "wait 0.5", "click Sound", "click Music", "wait 0.5", "screen");
        Assert.Contains("Button NoAds: not interactable", log);
        Assert.Equal("audio_off", Sprite("Sound"));
        Assert.Equal("music_on", Sprite("Music"));
        // The music mute lands between 0.1 and 0.5 s after the click, not at once.
        Sim.Run("click Music", "wait 0.1");
        Assert.False(Sim.Get<AudioSource>("MenuMusic").mute);
        Sim.Run("wait 0.4", "click Controls", "wait 0.5");
        Assert.True(Sim.Get<AudioSource>("MenuMusic").mute);
        Assert.Equal("swipe_off", Sprite("Controls"));
        // With sound muted, neither button clicks nor the round trip into a run log any sound.
        Assert.DoesNotContain("Sound:", Sim.Run("click SettingsBack", "click Info"));
        Assert.DoesNotContain("Sound:", GoHome());
        Assert.True(SettingsController.audioMute && SettingsController.musicMute && SettingsController.buttonsControlls);
        Assert.True(Sim.Get<AudioSource>("MenuMusic").mute);
        Assert.Equal("audio_off", Sprite("Sound"));
    }

    [Fact]
    public void LanguageSwitchRelabelsTheMenuAndIsKept()
    {
        Menu("{\"Carrots\":250,\"totalCarrots\":345}");
        string log = Sim.Run("click Settings", "wait 0.5", "click Polski", "wait 0.5", "screen");
        Assert.Equal("Polski", Label(log, "Language"));
        Assert.Equal("Masz 250 marchewek", Label(log, "Wallet"));
        Assert.Equal("Wybrany", Label(log, "SkinPrice"));
        Assert.Equal("Zebrane marchewki: 345", Label(log, "TotalCarrots"));
        Assert.StartsWith("Zwolnione tempo", Label(log, "bonusSlow"));
        // Starting the scene again keeps the chosen language and the wallet text.
        Sim.Start("MainMenu", true);
        log = Sim.Run("wait 1", "screen");
        Assert.Equal("Polski", Label(log, "Language"));
        Assert.Equal("Masz 250 marchewek", Label(log, "Wallet"));
        log = Sim.Run("click English", "wait 0.5", "screen");
        Assert.Equal("English", Label(log, "Language"));
        Assert.Equal("Equipped", Label(log, "SkinPrice"));
    }

    [Fact]
    public void InfoShowsTheAndroidStoreAndOpensTheCredits()
    {
        Menu();
        string log = Sim.Run("click Info", "click Logo", "click Caffeine", "click HelpInfo");
        Assert.Equal("google_play", Sprite("Store"));
        // Logo, Caffeine and HelpInfo must each open a different http address. Distinct stops a
        // repeated address from counting twice.
        Assert.Equal(3, log.Split('\n').Where(l => l.StartsWith("OpenURL: http")).Distinct().Count());
    }

    [Fact]
    public void BonusesPanelListsThePowerUps()
    {
        Menu();
        string log = Sim.Run("click Bonuses", "screen");
        Assert.Equal("Immortal: nothing can hurt you", Label(log, "bonusImmortal"));
        Assert.Equal("Double score: meters count twice", Label(log, "bonusScore"));
    }

    [Fact]
    public void PlayGrowsTheCircleAndLoadsTheRun()
    {
        Menu();
        // A tenth of a second after the first click the circle is growing; the second click plays
        // no further button sound.
        string log = Sim.Run("click Play", "wait 0.1");
        Assert.InRange(Sim.Get<Image>("Circle").transform.localScale.x, 2f, 39f);
        log += Sim.Run("click Play", "wait 0.5");
        Assert.Single(log.Split('\n'), l => l.StartsWith("Sound: button"));
        Assert.Null(UnityEngine.Object.FindObjectOfType<MenuController>());
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<GameController>());
    }

    [Fact]
    public void ColourButtonsFadeToAndFro()
    {
        Menu();
        Image image = Sim.Get<Image>("Play");
        ButtonColorChanger changer = Sim.Get<ButtonColorChanger>("Play");
        // The colour starts at firstColor. Each loop step is one 16 ms frame, so reaching
        // secondColor at step 44 and firstColor again at step 88 means about 0.7 s each way, with
        // the blue channel kept between the two colours.
        image.color = changer.firstColor;
        int second = 0, first = 0;
        for (int i = 1; i <= 100 && first == 0; i++)
        {
            Sim.Run("wait 0.016");
            if (image.color == changer.secondColor)
                second = i;
            else if (second > 0 && image.color == changer.firstColor)
                first = i;
            else
                Assert.InRange(image.color.b, changer.firstColor.b, changer.secondColor.b);
        }
        Assert.Equal(44, second);
        Assert.Equal(88, first);
    }
}
