using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

/// <summary>
/// Controlls GamePlayHUD buttons and text;
/// </summary>
public class GamePlayHUDController : MonoBehaviour
{
    private static readonly Color COLOR_ACTIVE = new Color(1f, 1f, 1f, 1f);
    private static readonly Color COLOR_INACTIVE = new Color(85f/255f, 223f/255f, 1f, 1f);
    private static readonly Color COLOR_INACTIVE_HIGHSCORE = new Color(1f, 1f, 128f / 255f, 1f);
    public bool gameOver;
    private const string ANIMATOR_PAUSE = "Pause";
    private const string ANIMATOR_TO_MENU = "ToMenu"; 
    private const string ANIMATOR_GAMEOVER = "GameOver";

    private GamePlayHUDModel hudModel;

    private PauseMenu pause;
    private GameOverMenu gameover;
    private GamePlay gameplay;

    private GameStatsModel stats;

    AchievementsController achievements;
    private LayerMask shadowLayer;
    private Text reviveText;
    private Image reviveImage;


    private Animator HUDAnimator;

    private int pauseAnimation;
    private int gameOverAnimation;
    private int toMenuAnimation;

    private GameObject startCircle;

    private Vector3 hitPosition;

    private bool restarted = false;

    private Assets.Scripts.FunnyEvents events;

    private float reviveTime = 0.8f;

    private float dif = 6f;

    private Coroutine carrotTextAnimation;

    /// <summary>
    /// Should be called after App Instance init;
    /// </summary>
    public void Init()
    {
        restarted = false;
        startCircle = App.Instance.view.circle;
        achievements = AchievementsController.Instance;
        hudModel = App.Instance.model.gamePlayHUD;

        pause = App.Instance.view.ui.pause;
        gameover = App.Instance.view.ui.gameOver;
        gameplay = App.Instance.view.ui.gamePlayHud;
        stats = App.Instance.model.game;


        stats.OnCarrotsScoreChanged += ChangeCarrotText;
        stats.OnMetersScoreChanged += ChangeScoreText;

        reviveText = App.Instance.view.ui.ReviveText;
        reviveImage = gameover.reviev.GetComponent<Image>();

        AddListeners();
        App.Instance.controller.game.OnPlayerDeath += OnPlayerDeath;

        gameplay.carrotText.text = stats.Carrots.ToString();

        HUDAnimator = App.Instance.view.UIAnimator.GetComponent<Animator>();

        pauseAnimation = Animator.StringToHash(ANIMATOR_PAUSE);
        gameOverAnimation = Animator.StringToHash(ANIMATOR_GAMEOVER);
        toMenuAnimation = Animator.StringToHash(ANIMATOR_TO_MENU);

        StartCoroutine(StartGamePlay());

        App.Instance.controller.game.Revive += Revive;

        shadowLayer = LayerMask.GetMask("Shadows");

        events = FindObjectOfType<Assets.Scripts.FunnyEvents>();

    }

    /// <summary>
    /// Called afte Carrots number change;
    /// </summary>
    /// <param name="score"></param>
    private void ChangeCarrotText(int score)
    {
        if (carrotTextAnimation != null)
            StopCoroutine(carrotTextAnimation);
        carrotTextAnimation = StartCoroutine(TextAnimationHandler(score.ToString(),
               gameplay.carrotText));
    }

    IEnumerator TextAnimationHandler(string score, Text text)
    {
        while (text.transform.localScale.x < 1.2f)
        {
            text.transform.localScale += Vector3.one * 0.03f;
            yield return new WaitForEndOfFrame();
        }
        text.text = score;

        while (text.transform.localScale.x > 1f)
        {
            text.transform.localScale -= Vector3.one * 0.03f;
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Called afte Meters number change;
    /// </summary>
    /// <param name="score"></param>
    private void ChangeScoreText(float score)
    {
        gameplay.scoreText.text = string.Format("{0} m", (int)stats.Meters);
    }

    /// <summary>
    /// Pause game
    /// </summary>
    private void OnPauseButtonPressed()
    {
        if (gameOver || App.Instance.controller.tutorial.TUTORIAL_ON)
            return;

        if (Time.timeScale > 0f)
        {
            PauseButtonsInteractable(true);
            pause.pauseHud.SetActive(true);
            HUDAnimator.SetTrigger(ANIMATOR_PAUSE);
            Time.timeScale = 0f;
            gameplay.pauseButton.gameObject.SetActive(false);
            gameplay.scoreGameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Restarts player bunny;
    /// </summary>
    public void Revive()
    {
        restarted = true;
        StartCoroutine(HideHUD(gameOverAnimation, gameover.gameOverHud));
        App.Instance.controller.bunny.Revive(hitPosition);
        StartCoroutine(ReviveTimer());

    }

    private IEnumerator ReviveTimer()
    {
        reviveText.gameObject.SetActive(true);
        reviveText.transform.localScale = Vector3.one;
        reviveText.text = "3";
        yield return new WaitForSeconds(reviveTime);
        reviveText.text = "2";
        yield return new WaitForSeconds(reviveTime);
        reviveText.text = "1";
        yield return new WaitForSeconds(reviveTime);               

        ObstaclesModel.BASIC_SPEED = new Vector3(-3.2f, 0f, 0f);
        App.Instance.controller.obstacle.accelerate = true;
        reviveText.text = "Go";

        while (reviveText.transform.localScale.x > 0f)
        {
            reviveText.transform.localScale -= Vector3.one * 0.05f;
            yield return new WaitForEndOfFrame();
        }

        reviveText.gameObject.SetActive(false);
    }

    /// <summary>
    /// Continue game after pause
    /// </summary>
    private void OnPausePlayPressed()
    {
        StartCoroutine(HideHUD(pauseAnimation, pause.pauseHud));
    }

    /// <summary>
    /// Hide HUD with animation
    /// </summary>
    /// <param name="TRIGER"></param>
    /// <param name="hud"></param>
    /// <returns></returns>
    IEnumerator HideHUD(int TRIGER, GameObject hud)
    {
        HUDAnimator.SetTrigger(TRIGER);
        float start = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup < start + HUDAnimator.GetCurrentAnimatorStateInfo(0).length * 0.8f)
        {
            yield return null;
        }

        gameplay.pauseButton.gameObject.SetActive(true);
        gameplay.scoreGameObject.SetActive(true);
        hud.SetActive(false);
        Time.timeScale = BonusController.timeScale;
    }

    /// <summary>
    /// Reload scene
    /// </summary>
    private void OnRepeatPressed()
    {
        // Ends a revive countdown that is still running.
        StopAllCoroutines();
        reviveText.gameObject.SetActive(false);
        if (pause.pauseHud.activeSelf)
        {
            PauseButtonsInteractable(false);
            StartCoroutine(HideHUD(pauseAnimation, pause.pauseHud));         
        }
        if (gameover.gameOverHud.activeSelf)
        {
            MenuButtonsInteractable(false);
            StartCoroutine(HideHUD(gameOverAnimation, gameover.gameOverHud));
        }

        Time.timeScale = 1f;
        gameplay.pauseButton.gameObject.SetActive(true);
        gameplay.scoreGameObject.SetActive(true);
        stats.Meters = 0;
        App.Instance.controller.bunny.Clear();
        App.Instance.controller.bonus.OnDeath();
        App.Instance.controller.game.Restart();
        restarted = false;
    }

    /// <summary>
    /// Shows Google play leadreboards;
    /// </summary>
    public void ShowLeaderboards()
    {
        MPlugin.SocialServicesClient.ShowLeaderboardUI("YOUR_LEADERBOARD_ID");
    }

    /// <summary>
    /// Back to main menu scene
    /// </summary>
    public void OnHomePressed(bool pause)
    {
        StartCoroutine(ToMenu(pause));
    }

    IEnumerator ToMenu(bool pauseHud)
    {
        startCircle.gameObject.SetActive(true);
        startCircle.gameObject.transform.position = pauseHud ? App.Instance.view.ui.pause.pauseHome.transform.position : App.Instance.view.ui.gameOver.home.transform.position;

        if (pause.pauseHud.activeSelf)
        {
            PauseButtonsInteractable(false);
        }
        if (gameover.gameOverHud.activeSelf)
        {
            MenuButtonsInteractable(false);
        }

        HUDAnimator.SetTrigger(toMenuAnimation);

        while (startCircle.transform.localScale.x < 35f)
        {
            startCircle.transform.localScale += Vector3.one * 2f;
            yield return new WaitForEndOfFrame();
        }

        Time.timeScale = 1f;

        App.Instance.controller.bonus.OnDeath();
        SceneManager.LoadScene("MainMenu");
    }

    IEnumerator StartGamePlay()
    {
        startCircle.gameObject.SetActive(true);

        while (startCircle.transform.localScale.x > 0f)
        {
            startCircle.transform.localScale -= Vector3.one * 2f;
            yield return new WaitForEndOfFrame();
        }
        App.Instance.controller.tutorial.CheckTutorial();
        startCircle.gameObject.SetActive(false);       
    }

    private void OnFacebookPressed()
    {
        Debug.Log("GamePlayHUDController: To be implemented");
    }

    /// <summary>
    /// Callled when player is Dead;
    /// Shows Score;
    /// Saves highscore;
    /// </summary>
    private void OnPlayerDeath()
    {
        gameOver = false;
        
        Time.timeScale = 0f;

        gameplay.pauseButton.gameObject.SetActive(false);
        gameplay.scoreGameObject.SetActive(false);       
        gameover.gameOverHud.SetActive(true);
        HUDAnimator.SetTrigger(ANIMATOR_GAMEOVER);
        MenuButtonsInteractable(true);

        achievements.CheckMeters((int)stats.Meters);
        achievements.IncrementCarrots(CarrotsHandler.carrots);
        events.CarrotsGatheredEvent(CarrotsHandler.carrots);
        achievements.HandleLeaderboards(((int)stats.Meters));
        achievements.CheckHighScores((int)stats.Meters);

        achievements.CheckEaters(EaterHandler.eaters);

        CarrotsHandler.carrots = 0;
        EaterHandler.eaters = 0;

        if (stats.HighScore())
        {
            gameover.gameOverHud.transform.GetChild(0).GetComponent<Image>().color = hudModel.highScoreBackground;
            gameover.scoreText.text = string.Format("{0} \n{1} m", LocalizationManager.instance.GetLocalizedValue("bestScore"), ((int)stats.Meters));
        }
        else
        {
            gameover.gameOverHud.transform.GetChild(0).GetComponent<Image>().color = hudModel.normalBackground;
            gameover.scoreText.text = string.Format("{0}m", ((int)stats.Meters));
        }
        gameover.carrots.text = stats.Carrots.ToString();

        //need to revive
        Transform bunny = App.Instance.view.bunny.transform;        


        dif = 6f;


        RaycastHit2D hit = Physics2D.Raycast(new Vector2(bunny.position.x - dif, Camera.main.orthographicSize * Camera.main.aspect), Vector2.down,
          Mathf.Infinity, shadowLayer);
        while (!hit)
        {
            hit = Physics2D.Raycast(new Vector2(bunny.position.x - dif, Camera.main.orthographicSize * Camera.main.aspect), Vector2.down,
           Mathf.Infinity, shadowLayer);
            dif -= 0.5f;
        }
        hitPosition =  new Vector2(hit.transform.GetComponentInParent<SpriteRenderer>().bounds.center.x, hit.point.y);

      

        UpdateReviveButton();

        // Saving Game via Multyplatform Engine. This method should be called when you need to save a game. 
        MPlugin.Instance.Save();
    }

    /// <summary>
    /// Adds callbacks for buttons;
    /// </summary>
    private void AddListeners()
    {      
        gameplay.pauseButton.onClick.AddListener(OnPauseButtonPressed);
        pause.pausePlay.onClick.AddListener(OnPausePlayPressed);
        pause.pauseRepeat.onClick.AddListener(OnRepeatPressed);
        gameover.repeat.onClick.AddListener(OnRepeatPressed);
        gameover.facebook.onClick.AddListener(OnFacebookPressed);
    }

    /// <summary>
    /// Inulockes GameVoer Buttons;
    /// </summary>
    /// <param name="state"></param>
    private void MenuButtonsInteractable(bool state)
    {
        gameover.repeat.interactable = state;
        gameover.home.interactable = state;
        gameover.facebook.interactable = state;
        gameover.leaderboards.interactable = state;
    }
    /// <summary>
    /// Inlocks pause buttons;
    /// </summary>
    /// <param name="state"></param>
    private void PauseButtonsInteractable(bool state)
    {
        pause.pauseHome.interactable = state;
        pause.pausePlay.interactable = state;
        pause.pauseRepeat.interactable = state;

    }
    /// <summary>
    /// Checks if a rewarded ad is ready to revive the game;
    /// </summary>
    public void UpdateReviveButton()
    {
        if (gameover.gameOverHud.activeSelf)
        {
            bool active = !restarted && Ads.Instance.IsRewardedAdReady();
            ReviveInteractable(active);
        }
    }


    /// <summary>
    /// Handles pause event when quiting app
    /// </summary>
    /// <param name="isPause"></param>
    private void OnApplicationPause(bool isPause)
    {
#if !UNITY_EDITOR
        if (isPause && !App.Instance.controller.game.isWatchingAd)
            OnPauseButtonPressed();
#endif
    }

    /// <summary>
    /// Sets interactable state for revive button;
    /// </summary>
    /// <param name="interactable"></param>
    private void ReviveInteractable(bool interactable)
    {
        if (!gameover.repeat.interactable) return;

        gameover.reviev.interactable = interactable;        
        Color color = COLOR_ACTIVE;
        if (!interactable)
        {
            color = stats.HighScore() ? COLOR_INACTIVE_HIGHSCORE : COLOR_INACTIVE;
        }
        gameover.revievText.color = color;
        reviveImage.color = color;
    }
}
