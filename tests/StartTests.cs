using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void GameplayShowsTheTutorialOnTheFirstStartThenRuns()
    {
        Sim.Start("Gameplay");
        string screen = Sim.Run("wait 1", "screen");
        Assert.Contains("Button TutorialClose: interactable", screen);
        Assert.Equal(0f, Time.timeScale);
        screen = Sim.Run("click TutorialClose", "wait 3", "screen");
        Assert.DoesNotContain("TutorialClose", screen);
        int meters = int.Parse(screen.Split('\n').First(l => l.StartsWith("Text Meters:")).Split(' ')[2]);
        Assert.InRange(meters, 5, 30);
    }

    [Fact]
    public void MainMenuShowsTheSplashThenTheMenuWithTheCarrotsPopup()
    {
        string log = Sim.Start("MainMenu") + Sim.Run("wait 6", "screen");
        Assert.Contains("Movie: splash_movie.mp4", log);
        Assert.Contains("Button PopupClose: interactable", log);
        Assert.Contains("Button Play: not interactable", log);
        Assert.False(MenuController.showSplash);
    }

    [Fact]
    public void HighScoresKeepTheBestFourInOrder()
    {
        Sim.Start("Gameplay");
        foreach (int score in new[] { 30, 10, 50, 20, 40, 5 })
            AchievementsController.Instance.CheckHighScores(score);
        Assert.Equal(new[] { 50, 40, 30, 20 }, MPlugin.Instance.SaveData.HighScores);
    }
}
