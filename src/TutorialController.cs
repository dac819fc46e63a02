/*
 * Shows a paused tutorial overlay until it has been closed five times, counting closes in
 * PlayerPrefs under "Tutorial". CheckTutorial freezes time, triggers the HUD animation and wires
 * the end, skip and control-switch buttons. EndTutorial raises the count, retriggers the
 * animation, resumes time and hides the HUD after a delay. The control choice is stored as a 0/1
 * int under "Controlls" and mirrored in a static flag. Each switch tells the bunny to change
 * scheme and refreshes which button can be pressed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TutorialController : MonoBehaviour {
    private const string TUTORIAL = "Tutorial";
    private const string CONTROLLS = "Controlls";
    private const int TUTORIAL_SHOW_TIMES = 5;

    private static bool buttonsControlls = false;

    private Animator hudAnimator;

    private readonly int TUTORIAL_ANIMATION = Animator.StringToHash(TUTORIAL);

    [HideInInspector]
    public bool TUTORIAL_ON;

    public void CheckTutorial () {
        // A missing key reads as 0, so a fresh install shows the tutorial; once EndTutorial has
        // run five times the count reaches 5 and this check fails.
        if (PlayerPrefs.GetInt(TUTORIAL) < TUTORIAL_SHOW_TIMES) {
            buttonsControlls = GetBool(CONTROLLS);

            TUTORIAL_ON = true;
            // A timeScale of 0 freezes time-scaled motion until EndTutorial sets it back to 1.
            Time.timeScale = 0;

            hudAnimator = App.Instance.view.UIAnimator.GetComponent<Animator>();
            hudAnimator.SetTrigger(TUTORIAL_ANIMATION);

            App.Instance.view.ui.tutorial.tutorialHUD.SetActive(true);
            App.Instance.view.ui.tutorial.endTutorial.onClick.AddListener(EndTutorial);
            App.Instance.view.ui.tutorial.skipTutorial.onClick.AddListener(EndTutorial);

            App.Instance.view.ui.tutorial.swipingButton.onClick.AddListener(ChangeControlls);
            App.Instance.view.ui.tutorial.bcontButton.onClick.AddListener(ChangeControlls);

            UpdateControllButtons();
        }
    }
    private void ChangeControlls () {
        buttonsControlls = !buttonsControlls;
        SetBool(CONTROLLS, buttonsControlls);

        App.Instance.controller.bunny.ControllChange();
        UpdateControllButtons();
    }
    private void UpdateControllButtons () {
        bool controllers = GetBool(CONTROLLS);
        // True disables bcontButton and enables swipingButton; false does the reverse, so exactly
        // one of the two can be pressed.
        if (controllers) {
            App.Instance.view.ui.tutorial.bcontButton.interactable = false;
            App.Instance.view.ui.tutorial.swipingButton.interactable = true;
        } else {
            App.Instance.view.ui.tutorial.swipingButton.interactable = false;
            App.Instance.view.ui.tutorial.bcontButton.interactable = true;
        }
    }
    private void EndTutorial () {
        PlayerPrefs.SetInt(TUTORIAL, PlayerPrefs.GetInt(TUTORIAL) + 1);

        hudAnimator.SetTrigger(TUTORIAL_ANIMATION);

        Time.timeScale = 1;
        TUTORIAL_ON = false;

        StartCoroutine(WaitForEndOfAnimation());
    }

    private IEnumerator WaitForEndOfAnimation () {
        // timeScale was restored to 1 just before this wait, so the scaled wait actually elapses,
        // giving the animation twice its current state's length before the HUD is deactivated.
        yield return new WaitForSeconds(hudAnimator.GetCurrentAnimatorStateInfo(0).length * 2);
        App.Instance.view.ui.tutorial.tutorialHUD.SetActive(false);
    }

    public void SetBool (string key, bool state) {
        PlayerPrefs.SetInt(key, state ? 1 : 0);
    }

    public bool GetBool (string key) {
        // Any stored value other than 1, including the 0 a missing key reads as, returns false.
        return PlayerPrefs.GetInt(key) == 1;
    }
}
