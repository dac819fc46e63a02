/*
 * Drives the game through Sim. Each test starts a scene with Sim.Start or Sim.Play, sends command
 * strings such as wait, click, key, swipe and screen to Sim.Run, and checks the returned text for
 * log lines (Sound:, Social:, Ads:) and screen dumps. The helpers share one App.Instance: Die
 * steps a natural run until the game-over HUD shows, Kill forces a death at a chosen distance, and
 * Play starts a seeded run and closes the tutorial. Besides that text, tests read model fields,
 * static values such as Time.timeScale and BonusModel.immortal, and the save.json in the GAME_DATA
 * folder.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 23-26, 28, 31: game over, revive, pause/repeat/home, tutorial, sounds, game-over buttons.
/// </summary>
public class GameOverTests
{
    private static GameOverMenu Menu { get { return App.Instance.view.ui.gameOver; } }

    /// <summary>Plays on until the game-over screen shows; returns the log.</summary>
    private static string Die()
    {
        string log = "";
        // At most 60 one-second steps; the loop stops once the HUD is active, and the assert after
        // it fails the test if 60 steps were not enough.
        for (int i = 0; i < 60 && !Menu.gameOverHud.activeSelf; i++)
            log += Sim.Run("wait 1");
        Assert.True(Menu.gameOverHud.activeSelf);
        return log;
    }

    /// <summary>A quick death at the given meters: the hazards' call, then the death clip.</summary>
    private static string Kill(float meters)
    {
        // Meters is set before the death so the score is that value; for example, Kill(80) and a
        // later Kill(30) file HighScores as 80, 30, 0, 0.
        App.Instance.model.game.Meters = meters;
        App.Instance.controller.bunny.PlayerDead();
        return Sim.Run("wait 1");
    }

    private static void Play(int seed)
    {
        Sim.Start("Gameplay", false, seed);
        Sim.Run("wait 0.5", "click TutorialClose");
    }

    private static int Meters(string screen)
    {
        // Takes the first screen line starting with Text Meters: and keeps its third
        // space-separated token. For example, Text Meters: 42 splits into Text, Meters: and 42,
        // giving 42; a missing line or a non-number throws.
        return int.Parse(screen.Split('\n').First(l => l.StartsWith("Text Meters:")).Split(' ')[2]);
    }

    [Fact]
    public void GameOverShowsTheBestScoreFilesReportsAndSavesIt()
    {
        Sim.Play();
        string log = Die() + Sim.Run("screen");
        int meters = MPlugin.Instance.SaveData.HighScores[0];
        // A natural death in this run lands between 20 and 99 m, below 100 m, so no ad is
        // expected, as the DoesNotContain check below requires.
        Assert.InRange(meters, 20, 99);
        // The \\n is a backslash and an n in the expected text, so the dump shows the line break
        // escaped.
        Assert.Contains("Text FinalScore: Best score! \\n" + meters + " m", log);
        Assert.Contains("Social: score " + meters + " to LEADERBOARD_HIGHSCORE_ID", log);
        Assert.Contains("Social: increment ACHIEVEMENT_100_CARROTS_ID", log);
        Assert.Contains("Button Repeat: interactable", log);
        Assert.DoesNotContain("Ads:", log);
        Assert.Equal(App.Instance.model.gamePlayHUD.highScoreBackground, Menu.gameOverHud.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>().color);
        Assert.Contains("\"HighScores\":[" + meters + ",0,0,0]", File.ReadAllText(Path.Combine(Environment.GetEnvironmentVariable("GAME_DATA"), "save.json")));
    }

    [Fact]
    public void ALowerScoreIsFiledSecondAndNotHighlighted()
    {
        Sim.Play();
        Kill(80);
        Sim.Run("click Repeat", "wait 1");
        string log = Kill(30) + Sim.Run("screen");
        Assert.Contains("Text FinalScore: 30m", log);
        Assert.Equal(App.Instance.model.gamePlayHUD.normalBackground, Menu.gameOverHud.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>().color);
        Assert.Equal(new[] { 80, 30, 0, 0 }, MPlugin.Instance.SaveData.HighScores);
        // A 30 m death earns no achievement, while 250 m on a later run unlocks the 200 m one.
        Assert.DoesNotContain("unlock", log);
        Assert.Contains("Social: unlock ACHIEVEMENT_200_METERS_ID", Sim.Run("click Repeat", "wait 1") + Kill(250));
    }

    [Fact]
    public void TheSkippableAdComesAt100MetersOrThe7thGameThenTheCountRestartsAndNeverWithNoAds()
    {
        Sim.Play();
        // A death at exactly 100 m counts, so the threshold is inclusive.
        Assert.Contains("Ads: skippable ad shown", Kill(100));
        Assert.Contains("Button Repeat: interactable", Sim.Run("screen"));
        // Seven more games at 99 m: games 1 to 6 show no ad and the 7th does, so the game count
        // started over after the 100 m ad.
        for (int game = 1; game <= 7; game++)
        {
            string log = Sim.Run("click Repeat", "wait 1") + Kill(99);
            Assert.Equal(game == 7, log.Contains("Ads: skippable ad shown"));
        }
        MPlugin.Instance.SaveData.noAds = true;
        Assert.DoesNotContain("Ads:", Sim.Run("click Repeat", "wait 1") + Kill(500));
    }

    [Fact]
    public void RepeatDuringTheReviveCountdownEndsItAndADropKeyDoesNotStopTheDeath()
    {
        Sim.Play();
        Die();
        string screen = Sim.Run("click Revive", "wait 0.6", "click Pause", "click PauseRepeat", "wait 2", "screen");
        Assert.DoesNotContain("Countdown", screen);
        // A speed between -5.6 and -3.5 shows that the new run is moving, instead of the 0 held
        // during the countdown.
        Assert.InRange(ObstaclesModel.BASIC_SPEED.x, -5.6f, -3.5f);
        App.Instance.controller.bunny.PlayerDead();
        // A drop key 0.2 s after the death must not bring the bunny back; the game-over HUD still
        // follows one second later.
        Sim.Run("wait 0.2", "key DownArrow");
        Assert.True(App.Instance.controller.bunny.IsDead);
        Sim.Run("wait 1");
        Assert.True(Menu.gameOverHud.activeSelf);
    }

    [Fact]
    public void ReviveCountsDownOnABoxThenRunsOnImmortalAndOnlyOnce()
    {
        Sim.Play();
        Die();
        float meters = App.Instance.model.game.Meters;
        Assert.Contains("Ads: rewarded ad shown", Sim.Run("click Revive"));
        Transform bunny = App.Instance.view.bunny.transform;
        // GetMask("Shadows") is 1 << 8 = 256, so the ray straight down from x = -4 hits only the
        // box top, which the bunny must stand 0.3 to 0.6 above.
        RaycastHit2D box = Physics2D.Raycast(new Vector2(-4f, 8f), Vector2.down, Mathf.Infinity, LayerMask.GetMask("Shadows"));
        Assert.Equal(-4f, bunny.position.x, 2);
        Assert.InRange(bunny.position.y - box.point.y, 0.3f, 0.6f);
        Assert.True(BonusModel.immortal);
        Assert.Equal(0f, ObstaclesModel.BASIC_SPEED.x);
        // The countdown is read after 0.4, 1.2, 2.0 and 2.6 s in total: 3, 2, 1, then Go with the
        // speed restored.
        Assert.Contains("Text Countdown: 3", Sim.Run("wait 0.4", "screen"));
        App.Instance.model.game.Carrots++;
        Assert.Contains("Text Countdown: 2", Sim.Run("wait 0.8", "screen"));
        Assert.Contains("Text Countdown: 1", Sim.Run("wait 0.8", "screen"));
        string screen = Sim.Run("wait 0.6", "screen");
        Assert.Contains("Text Countdown: Go", screen);
        Assert.False(Menu.gameOverHud.activeSelf);
        Assert.InRange(ObstaclesModel.BASIC_SPEED.x, -3.6f, -3.2f);
        screen = Sim.Run("wait 1", "screen");
        Assert.DoesNotContain("Countdown", screen);
        // The run continues after the revive, so the meters pass the distance of the death.
        Assert.True(Meters(screen) > meters);

        // A second death in the same run finds Revive locked and shows no rewarded ad; only a new
        // run started through Repeat unlocks it again.
        string log = Kill(meters + 5) + Sim.Run("click Revive", "screen");
        Assert.Contains("Button Revive: not interactable", log);
        Assert.DoesNotContain("Ads: rewarded", log);
        Assert.Contains("Button Revive: interactable", Sim.Run("click Repeat", "wait 1") + Kill(10) + Sim.Run("screen"));
    }

    [Fact]
    public void PauseStopsTimeAndResumeHidesIt()
    {
        Sim.Play();
        Sim.Run("wait 1", "click Pause");
        Assert.Equal(0f, Time.timeScale);
        float meters = App.Instance.model.game.Meters;
        string screen = Sim.Run("wait 2", "screen");
        Assert.Contains("Button Resume: interactable", screen);
        Assert.DoesNotContain("Button Pause:", screen);
        Assert.Equal(meters, App.Instance.model.game.Meters);
        screen = Sim.Run("click Resume", "wait 1", "screen");
        Assert.Equal(1f, Time.timeScale);
        Assert.DoesNotContain("Resume", screen);
        Assert.True(App.Instance.model.game.Meters > meters);
    }

    [Fact]
    public void PauseIsRefusedWhileTheTutorialShowsAndAfterDeath()
    {
        Sim.Start("Gameplay");
        Assert.DoesNotContain("Resume", Sim.Run("wait 1", "click Pause", "screen"));
        Sim.Run("click TutorialClose", "wait 1");
        Kill(20);
        // After the death the Pause button is gone, and Sim reports the missing button.
        Assert.Contains("no button Pause", Sim.Run("click Pause"));
        Assert.DoesNotContain("Resume", Sim.Run("screen"));
    }

    [Fact]
    public void RepeatStartsANewRunInPlaceWithOneStartPatternAndThe50MeterMarker()
    {
        Play(3);
        Die(); // at 40 m, the 50 m marker over the floor
        string screen = Sim.Run("click Repeat", "wait 1", "screen");
        Assert.InRange(Meters(screen), 1, 6);
        Assert.Contains("Button Pause: interactable", screen);
        Assert.Contains("TextMesh Checkpoint: 50 m", screen);
        Assert.DoesNotContain("Repeat", screen);
        Assert.Single(App.Instance.view.gamePlay.GetComponentsInChildren<PatternHandler>(), p => p.name.StartsWith("Start"));
        // Exactly three carrots lie left of x = 9 at the start of the new run.
        Assert.Equal(3, App.Instance.view.gamePlay.GetComponentsInChildren<CarrotsHandler>().Count(c => c.transform.position.x < 9f));
        Sim.Run("wait 2", "click Pause", "click PauseRepeat", "wait 1");
        Assert.InRange(App.Instance.model.game.Meters, 1f, 6f);
    }

    [Fact]
    public void RepeatKeepsTheBestScoreMarkerThatWasOverTheFloor()
    {
        Sim.Play();
        Kill(20);
        Sim.Run("click Repeat", "wait 4");
        Assert.Contains("TextMesh CheckpointText: Best score!", Sim.Run("screen"));
        App.Instance.controller.bunny.PlayerDead();
        Assert.Contains("TextMesh CheckpointText: Best score!", Sim.Run("wait 1", "click Repeat", "wait 3", "screen"));
    }

    [Fact]
    public void RepeatMovesTheReusedBestScoreMarkerWithTheNewBestOnIt()
    {
        Sim.Play();
        Kill(20);
        Sim.Run("click Repeat", "wait 1");
        // Dying at 27 m after the 20 m best moves the reused marker, which then shows the new
        // best.
        Assert.Contains("TextMesh Checkpoint: highscore! \\n 27", Kill(27) + Sim.Run("click Repeat", "wait 1", "screen"));
    }

    [Fact]
    public void RepeatAfterTheLastCheckpointDistanceStartsAgainAt50Meters()
    {
        Sim.Play();
        // The distances are not used; the loop calls HandleCheckpoint once per entry of
        // checkPoints to pass every checkpoint before the death.
        foreach (int distance in App.Instance.model.obstacles.checkPoints)
            App.Instance.controller.obstacle.HandleCheckpoint();
        Assert.Contains("TextMesh Checkpoint: 50 m", Kill(30) + Sim.Run("click Repeat", "wait 1", "screen"));
    }

    [Fact]
    public void HomeLoadsTheMainMenuFromPauseAndFromGameOverAndLockedButtonsDoNothing()
    {
        Sim.Play();
        Sim.Run("wait 1", "click Pause", "click PauseHome", "wait 1");
        Assert.Contains("Button Play: interactable", Sim.Run("screen"));
        Assert.Equal(1f, Time.timeScale);
        Sim.Run("click Play", "wait 2", "click TutorialClose");
        Kill(20);
        // All of these clicks come in the same step as Home, before the scene changes, and none of
        // the later ones may take effect.
        string log = Sim.Run("click Home", "click Leaderboard", "click Repeat", "click Facebook", "screen");
        Assert.Contains("Button Repeat: not interactable", log);
        Assert.DoesNotContain("Social: leaderboard", log);
        Assert.DoesNotContain("implemented", log);
        Assert.Contains("Button Play", Sim.Run("wait 1", "screen"));
    }

    [Fact]
    public void GameOverLeaderboardAndFacebookButtons()
    {
        Sim.Play();
        Kill(20);
        Assert.Contains("Social: leaderboard", Sim.Run("click Leaderboard"));
        Assert.Contains("GamePlayHUDController: To be implemented", Sim.Run("click Facebook"));
    }

    [Fact]
    public void TheTutorialStopsTimeSwitchesControlsAndCloses()
    {
        Sim.Start("Gameplay");
        string screen = Sim.Run("wait 1", "click SwipeMode", "click ButtonMode", "screen");
        Assert.Equal(0f, Time.timeScale);
        // The chosen control mode's button turns not interactable, and choosing ButtonMode also
        // shows the Jump button.
        Assert.Contains("Button ButtonMode: not interactable", screen);
        Assert.Contains("Button SwipeMode: interactable", screen);
        Assert.Contains("Button Jump: interactable", screen);
        Assert.Contains("Sound: jump", Sim.Run("click TutorialSkip", "wait 1", "click Jump"));
        Assert.Equal(1f, Time.timeScale);
        Assert.DoesNotContain("Tutorial", Sim.Run("screen"));
    }

    /// <summary>Gameplay started again on the same data.</summary>
    private static string Again()
    {
        Sim.Start("Gameplay", true);
        return Sim.Run("wait 1", "screen");
    }

    [Fact]
    public void TheTutorialShowsOnTheFirstFiveRunsOnlyAndKeepsTheControlStyle()
    {
        Sim.Start("Gameplay");
        Sim.Run("wait 1", "click ButtonMode", "click TutorialClose");
        // Runs 2 to 4 show the tutorial again and keep the ButtonMode chosen in run 1.
        for (int run = 2; run <= 4; run++)
            Assert.Contains("Button ButtonMode: not interactable", Again() + Sim.Run("click TutorialClose"));
        // Run 5 still shows the tutorial, with the Jump button of button mode.
        Assert.Contains("Button Jump", Again());
        Assert.DoesNotContain("Button Jump", Sim.Run("click SwipeMode", "screen"));
        Assert.Contains("Sound: jump", Sim.Run("click TutorialClose", "wait 1", "swipe 300 600"));
        string screen = Again();
        Assert.DoesNotContain("Tutorial", screen);
        Assert.DoesNotContain("Button Jump", screen);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void JumpDeathGameOverAndButtonSoundsPlay()
    {
        Sim.Play();
        string log = Sim.Run("wait 1", "key UpArrow", "click Pause", "click Resume", "wait 1") + Kill(20);
        foreach (string sound in new[] { "jump", "button", "death", "game_over" })
            Assert.Contains("Sound: " + sound, log);
    }

    [Fact]
    public void SoundsAreSilentWhenMutedInTheSettings()
    {
        Sim.Start("MainMenu");
        // Menu steps: close the opening popup, open Settings, toggle Sound, go back, then start
        // play and close the tutorial.
        Sim.Run("wait 6", "click PopupClose", "wait 1", "click Settings", "wait 1", "click Sound", "wait 1", "click SettingsBack", "wait 1", "click Play", "wait 2", "click TutorialClose");
        string log = Sim.Run("wait 1", "key UpArrow", "click Pause", "click Resume", "wait 1") + Kill(20) + Sim.Run("click Repeat");
        Assert.True(SettingsController.audioMute);
        Assert.DoesNotContain("Sound:", log);
    }
}
