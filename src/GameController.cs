/*
 * Sets up a play session in Start by initializing the bunny, obstacles and HUD, and Restart
 * re-initializes the bunny and restarts the obstacles. On death, PlayerDeath either invokes
 * OnPlayerDeath right away or first shows a skippable ad. That depends on the no-ads flag, whether
 * an ad is ready, the distance run and the games played since the last ad. Ressurect shows a
 * rewarded ad when one is ready and invokes Revive when it ends. Update refreshes the HUD revive
 * button every frame.
 */
using UnityEngine;


using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class GameController : MonoBehaviour
{
    /// <summary>
    /// An ad is shown at 100 meters or more, or once 7 games have passed. Example: a 50 m death in
    /// game 3 shows none, and game 7 shows one and resets the count.
    /// </summary>
    private const float METERS_TO_AD = 100;
    private const int GAMES_TO_AD = 7;

    public Action OnPlayerDeath;
    public Action Revive;
    public List<Button> buttons;
    public bool isWatchingAd = false;
    private int gamesCount = 0;
    private GamePlayHUDController hudController = null;

    private void Start ()
    {
        hudController = App.Instance.controller.gamePlayHUD;
        Input.multiTouchEnabled = false;
        Init();
    }

    private void OnRewardedAdFinish()
    {
        if (Revive != null)
        {
            Revive.Invoke();
            // isWatchingAd is cleared only when Revive has a subscriber.
            isWatchingAd = false;
        }
    }

    //Update is here to anable Revive button when user watched an Ad
    private void Update()
    {
        hudController.UpdateReviveButton();
    }

    public void Init()
    {
        App app = App.Instance;
        app.controller.bunny.Init(MPlugin.Instance.SaveData.bunnyIndex);
        app.controller.obstacle.Init();
        app.controller.gamePlayHUD.Init();
    }

    public void Restart()
    {
        App app = App.Instance;
        app.controller.bunny.Init(MPlugin.Instance.SaveData.bunnyIndex);
        app.controller.obstacle.Restart();
    }

    private void OnSkippableAdFinish()
    {
        if (OnPlayerDeath != null)
        {
            isWatchingAd = false;
            OnPlayerDeath.Invoke();

            // Re-enables the buttons that PlayerDeath disabled before showing the ad.
            foreach (Button button in buttons)
            {
                button.interactable = true;
            }
        }
    }

    public void Ressurect()
    {
        if (Ads.Instance.IsRewardedAdReady())
        {
            isWatchingAd = true;
            ShowRewardedAd();
        }
    }

    public void PlayerDeath()
    {
        App.Instance.controller.gamePlayHUD.gameOver = true;
            // Counted even when ads are off or none is ready.
            gamesCount++;
        if (MPlugin.Instance.SaveData.noAds)
        {
            if (OnPlayerDeath != null)
                OnPlayerDeath.Invoke();
            }
        else
        if (Ads.Instance.IsSkippableAdReady())
        {
            foreach (Button button in buttons)
            {
                button.interactable = false;
            }
            // Below both thresholds the death is reported at once, without an ad.
            if (App.Instance.model.game.Meters < METERS_TO_AD && gamesCount < GAMES_TO_AD)
            {
                OnPlayerDeath.Invoke();
            }
            else
            {
                gamesCount = 0;
                isWatchingAd = true;
                ShowSkippableAd();
            }
        }
        else
        if (OnPlayerDeath != null)
        {
            OnPlayerDeath.Invoke();
        }
    }

    private void ShowSkippableAd()
    {
        // The callbacks run after each ad ends, and they are what clear isWatchingAd.
        Ads.Instance.ShowAd(() => OnSkippableAdFinish());
    }

    private void ShowRewardedAd()
    {
        Ads.Instance.ShowRewardedAd(() => OnRewardedAdFinish());
    }
}
