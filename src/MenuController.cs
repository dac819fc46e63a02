/*
 * Drives the main menu scene. On enable it either plays the splash path or, when the splash is
 * off, shrinks the green circle to reveal the menu. Each side panel opens by setting its Animator
 * bool, and only when no panel bool is already set. BackButton clears those bools. Start hashes
 * the bool names and sizes the panels to the camera aspect, and Play grows the circle before
 * loading the gameplay scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Controlls scene animations;
/// </summary>
public class MenuController : MonoBehaviour
{
    /// <summary>
    /// Popup reached through OpenCarrotsPopup, which also locks the menu buttons listed below.
    /// </summary>
    [SerializeField] GameObject carrotsPopup;
    [SerializeField] Button scoresButton, shopButton,settingsButton,infoButton, playButton, bonusesButton;

    /// <summary>
    /// Logo of the game
    /// </summary>
    public GameObject title;

    /// <summary>
    /// Panel for score view
    /// </summary>
    public RectTransform scores;
    /// <summary>
    /// Panel for shop view
    /// </summary>
    public RectTransform shop;
    /// <summary>
    /// Panel for settings view
    /// </summary>
    public RectTransform settings;
    /// <summary>
    /// Panel for credits view
    /// </summary>
    public RectTransform info;
    public RectTransform bonuses;
    /// <summary>
    /// Panel with a splash screen
    /// </summary>
    public GameObject splashScreen;

    /// <summary>
    /// Green cicle on a home screen
    /// </summary>
    public GameObject circle;
    public Animator menuAnimator;
    /// <summary>
    /// Play button
    /// </summary>
    public GameObject PlayButton;

    private const string ANIMATION_PLAY = "Start";
    private const string ANIMATION_GAMEPLAY = "FromGameplay";
    private const string ANIMATION_SHOP = "Shop";
    private const string ANIMATION_SETTINGS = "Settings";
    private const string ANIMATION_INFO = "Info";
    private const string ANIMATION_SCORE = "Score";
    private const string ANIMATION_BONUSES = "Bonuses";

    private int gameplayAnimation;
    private int shopAnimation;
    private int scoreAnimation;
    private int infoAnimation;
    private int settingsAnimation;
    private int bonusesAnimation;

    /// <summary>
    ///  shoul splash be played on start;
    /// </summary>
    public static bool showSplash= true;

    /// <summary>
    /// Found in Awake so they are ready before ScreensInit calls Init on them.
    /// </summary>
    BunnyShopController bunnyShopController;
    CarrotShopController carrotShopController;

    /// <summary>
    /// Scene name loaded by PlayCoroutine once the circle has fully grown.
    /// </summary>
    string GAMEPLAY = "Gameplay";

    /// <summary>
    ///  this way it will available only in this scene
    /// </summary>
    private enum State
    {
        Main,
        ShowScores,
        Scores,
        HideScores,
        ShowShop,
        Shop,
        HideShop,
        ShowSettings,
        Settings,
        HideSettings,
        ShowInfo,
        Info,
        HideInfo
    }


    /// <summary>
    /// The splash branch hides the circle, fires the "HideSplash" trigger on this object's own
    /// Animator and parks the title low at y = -203. The other branch runs the shrinking circle
    /// intro, puts the title at y = 300 and reparents it.
    /// </summary>
    private void OnEnable()
    {
        
        if (showSplash)
        {
            circle.gameObject.SetActive(false);
            GetComponent<Animator>().SetTrigger("HideSplash");
            title.transform.localPosition = new Vector3(title.transform.localPosition.x,
            -203f, title.transform.localPosition.z);
        }
        else
        {
            StartCoroutine(PlayCoroutine(false));
            title.transform.localPosition = new Vector3(title.transform.localPosition.x, 
               300f, title.transform.localPosition.z);
            ChangeTitleParent();
        }
    }

    /// <summary>
    /// Runs before OnEnable and Start, so both shop controllers are already looked up by the time
    /// anything else here needs them.
    /// </summary>
    private void Awake()
    {
        bunnyShopController = FindObjectOfType<BunnyShopController>();
        carrotShopController = FindObjectOfType<CarrotShopController>();
    }

    /// <summary>
    /// The panel code relies on these hashes, so no panel method works until Start has run.
    /// </summary>
    void Start()
    {

        bonusesAnimation = Animator.StringToHash(ANIMATION_BONUSES);
        infoAnimation = Animator.StringToHash(ANIMATION_INFO);
        shopAnimation = Animator.StringToHash(ANIMATION_SHOP);
        scoreAnimation = Animator.StringToHash(ANIMATION_SCORE);
        settingsAnimation = Animator.StringToHash(ANIMATION_SETTINGS);
        // Keeps the device screen on while the menu is open.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
      
        splashScreen.SetActive(showSplash);
        // Runs after the splash screen's active state is set and uses the main camera's aspect at
        // this moment.
        SetScreensWidth();
        // The circle animations step once per frame, so this rate sets how long they take.
        Application.targetFrameRate = 60;
    }
    
    /// <summary>
    /// Opens the shop panel. Like the other panel methods it does nothing while any panel bool is
    /// still true, so only one panel is open at a time.
    /// </summary>
    public void Shop()
    {
        if (CheckAnyTrigger())
        {
            menuAnimator.SetBool(shopAnimation, true);
            GetComponent<SettingsController>().ButtonSound();
        }
    }

    public void Info()
    {
        if (CheckAnyTrigger())
        {
            menuAnimator.SetBool(infoAnimation, true);
            GetComponent<SettingsController>().ButtonSound();
        }
    }


    public void Bonuses()
    { 
        if (CheckAnyTrigger())
        {                   
            menuAnimator.SetBool(bonusesAnimation, true);
            GetComponent<SettingsController>().ButtonSound();
            // Refreshes the bonuses panel's contents each time it is opened.
            GetComponent<BonusesController>().UpdateView();
        }
    }

    public void Score()
    {
        if (CheckAnyTrigger())
        {
            
            menuAnimator.SetBool(scoreAnimation, true);          
            CheckAnyTrigger();
            GetComponent<SettingsController>().ButtonSound();
            // Refreshes the score display each time the panel opens.
            GetComponent<ScoresController>().UpdateDisplay();
        }
    }

    public void Settings()
    {
        if(CheckAnyTrigger())
        {
            menuAnimator.SetBool(settingsAnimation, true);
            CheckAnyTrigger();
            GetComponent<SettingsController>().ButtonSound();
            GetComponent<SettingsController>().UpdateAdsButton();
        }
    }

    /// <summary>
    /// Initialises the scores screen and both shops, then refreshes the localized text last.
    /// </summary>
    public void ScreensInit()
    {
        GetComponent<ScoresController>().Init();
        bunnyShopController.Init();
        carrotShopController.Init();
        LocalizationManager.instance.UpdateText();
    }

    /// <summary>
    /// SetScreens width according to aspect ratio
    /// </summary>
    /// <returns></returns>
    private void SetScreensWidth()
    {
        // Each panel keeps its current height and gets a width of height times aspect. For
        // example, a height of 1080 at an aspect of 16/9 gives a width of 1920.
        float AR = Camera.main.aspect; // width/height
        scores.sizeDelta = new Vector2(scores.rect.height * AR, scores.rect.height);
        shop.sizeDelta = new Vector2(shop.rect.height * AR, shop.rect.height);
        settings.sizeDelta = new Vector2(settings.rect.height * AR, settings.rect.height);
        bonuses.sizeDelta = new Vector2(info.rect.height * AR, info.rect.height);
        info.sizeDelta = new Vector2(info.rect.height * AR, info.rect.height);
        // Shifts the info panel right by exactly its own width.
        info.anchoredPosition = new Vector2(info.rect.height * AR, 0f);
    }

    /// <summary>
    /// Starts Coroutinre PlayCoroutine on Play
    /// </summary>
    /// <returns></returns>
    public void Play()
    {
        GetComponent<SettingsController>().ButtonSound();    
        StartCoroutine(PlayCoroutine(true));
    }
   


    /// <summary>
    /// PlayCorourtine
    /// </summary>
    /// <param name="big">If true true than scale</param>
    /// <returns></returns>
    private IEnumerator PlayCoroutine(bool big)
    {
        // The Play button stays locked for the whole animation. On the big path it is never
        // unlocked here, because the scene is replaced.
        PlayButton.GetComponent<Button>().interactable = false;
        circle.gameObject.SetActive(true);
        
        if (big)
        {
            // The circle grows by 2 each frame until it reaches 40, so it covers the screen before
            // the scene load.
            while (circle.transform.localScale.x <40f)
            {
                circle.transform.localScale += Vector3.one * 2f;
                yield return new WaitForEndOfFrame();
            }

            SceneManager.LoadScene(GAMEPLAY);
        }
        else
        {
         
            // Starts at 40 and shrinks by 1.5 per frame. 40 - 26 * 1.5 = 1.0, which fails the > 1
            // test, so the loop runs 26 frames, or about 0.43 s at 60 fps.
            circle.transform.localScale = new Vector3(40f, 40f, 40f);
            while (circle.transform.localScale.x > 1f)
            {
                circle.transform.localScale -= Vector3.one * 1.5f;
                yield return new WaitForEndOfFrame();
            }
            circle.gameObject.SetActive(false);
            PlayButton.GetComponent<Button>().interactable = true;
        }

    }



    /// <summary>
    /// Sets Title parent to skip panel animation;
    /// </summary>
    public void ChangeTitleParent()
    {
        // SetParent keeps the title's world position by default, so only its parent changes, not
        // where it appears.
        title.transform.SetParent(transform.GetChild(0));
    }
    /// <summary>
    ///  Closes the opened panel
    /// </summary>
    public void BackButton()
    {
        // Clears whichever panel bool is set, which reopens the gate that CheckAnyTrigger guards.
        // The button sound plays even if no panel was open.
        if (menuAnimator.GetBool(shopAnimation))
        {
            menuAnimator.SetBool(shopAnimation, false);
        }
        if (menuAnimator.GetBool(scoreAnimation))
        {
            menuAnimator.SetBool(scoreAnimation, false);
        }
        if (menuAnimator.GetBool(infoAnimation))
        {
            menuAnimator.SetBool(infoAnimation, false);
        }
        if (menuAnimator.GetBool(settingsAnimation))
        {
            menuAnimator.SetBool(settingsAnimation, false);
        }
        if (menuAnimator.GetBool(bonusesAnimation))
        {
            menuAnimator.SetBool(bonusesAnimation, false);
        }
        GetComponent<SettingsController>().ButtonSound();
    }

    /// <summary>
    /// Checks if all boolean values are false
    /// </summary>
    /// <returns></returns>
    private bool CheckAnyTrigger()
    {
        // Returns true only when all five panel bools are false. For example, with the shop open
        // it returns false, and every panel-opening method becomes a no-op.
        return !(menuAnimator.GetBool(settingsAnimation) || menuAnimator.GetBool(shopAnimation) 
           || menuAnimator.GetBool(bonusesAnimation) || menuAnimator.GetBool(infoAnimation) 
           || menuAnimator.GetBool(scoreAnimation));
    }


    /// <summary>
    /// Shows Googleplay achievements
    /// </summary>
    public void ShowAchievements()
    {  
        MPlugin.SocialServicesClient.ShowAchievementUI();       
    }

    /// <summary>
    /// Locks available buttons
    /// </summary>
    private void TurnOffButtons()
    {
        scoresButton.interactable = false;
        shopButton.interactable = false;
        settingsButton.interactable = false;
        infoButton.interactable = false;
        playButton.interactable = false;
        bonusesButton.interactable = false;
    }

    /// <summary>
    /// Unlocks available buttons
    /// </summary>
    public void TurnOnButtons()
    {
        scoresButton.interactable = true;
        shopButton.interactable = true;
        settingsButton.interactable = true;
        infoButton.interactable = true;
        playButton.interactable = true;
        bonusesButton.interactable = true;
    }

    /// <summary>
    /// Opens "Get more carrots menu"
    /// </summary>
    public void OpenCarrotsPopup()
    {
         // Nothing in this class calls TurnOnButtons, so the buttons stay locked until some
         // outside caller runs it.
         TurnOffButtons();
         carrotsPopup.GetComponent<CarrotsPopupController>().OpenCarrotsPopup();
    }


}
