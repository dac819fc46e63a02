using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the references that the Gameplay scene sets: controllers, views and models.
/// </summary>
public class App : MonoBehaviour
{
    public static App Instance;

    public Controllers controller = new Controllers();
    public Views view = new Views();
    public Models model = new Models();

    private void Awake()
    {
        Instance = this;
    }

    [Serializable]
    public class Controllers
    {
        public BunnyController bunny;
        public ObstacleController obstacle;
        public GamePlayHUDController gamePlayHUD;
        public GameController game;
        public TouchController touch;
        public DustController dust;
        public MusicController music;
        public TutorialController tutorial;
        public BonusController bonus;
    }

    [Serializable]
    public class Views
    {
        public GameObject bunny;
        public Transform gamePlay;
        public GameObject circle;
        public GameObject UIAnimator;
        public UI ui = new UI();
    }

    [Serializable]
    public class UI
    {
        public PauseMenu pause;
        public GameOverMenu gameOver;
        public GamePlay gamePlayHud;
        public Text ReviveText;
        public Bonuses bonuses = new Bonuses();
        public Tutorial tutorial = new Tutorial();
    }

    [Serializable]
    public class Bonuses
    {
        public GameObject bonus;
        public Slider timer;
        public Text description;
    }

    [Serializable]
    public class Tutorial
    {
        public GameObject tutorialHUD;
        public Button endTutorial, skipTutorial, swipingButton, bcontButton;
    }

    [Serializable]
    public class Models
    {
        public BunnyModel bunny;
        public ObstaclesModel obstacles;
        public GameStatsModel game;
        public GamePlayHUDModel gamePlayHUD;
        public BonusModel bonus;
    }
}

[Serializable]
public class PauseMenu
{
    public GameObject pauseHud;
    public Button pausePlay, pauseRepeat, pauseHome;
}

[Serializable]
public class GameOverMenu
{
    public GameObject gameOverHud;
    public Button reviev;
    public Text revievText;
    public Button repeat, home, facebook, leaderboards;
    public Text scoreText, carrots;
}

[Serializable]
public class GamePlay
{
    public Text carrotText, scoreText;
    public Button pauseButton;
    public GameObject scoreGameObject;
    public Button jumpButton, slideButton;
}
