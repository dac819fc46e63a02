/*
 * Runs the launch splash. Awake may play a fullscreen movie, then caches the Hide trigger hash,
 * the Animator and the run sprites. HideSplash waits for Unity's own splash to finish, plays the
 * hide animation, then tells MenuController to hide its splash and open the carrots popup.
 * RunAnimation shows one cached sprite.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class SplashScreenController : MonoBehaviour {
    private List<Sprite> bunnySplash;

    public Image renderer;
    private Animator animator;
    
    private const string SPLASH_HIDE = "Hide";
    private int animator_hide;
    private void Awake () {
        if (!MPlugin.initialized)
            Handheld.PlayFullScreenMovie("splash_movie.mp4", Color.black, FullScreenMovieControlMode.Hidden, FullScreenMovieScalingMode.AspectFit);

        animator_hide = Animator.StringToHash(SPLASH_HIDE);
        animator = GetComponent<Animator>();

        bunnySplash = Resources.LoadAll<Sprite>("bunnies/funny/run").ToList();
    }
    
    public void HideSplash () {
        StartCoroutine(HideSplashCoroutine());
    }
    private IEnumerator HideSplashCoroutine () {
        while (Application.isShowingSplashScreen) {
            yield return new WaitForEndOfFrame();
        }
        animator.SetTrigger(animator_hide);
        // The state length is read right after SetTrigger, so it measures whatever state layer 0
        // is in at that moment; one extra second is added on top.
        yield return new WaitForSeconds(animator.GetCurrentAnimatorStateInfo(0).length + 1);

        GameObject.FindObjectOfType<MenuController>().GetComponent<Animator>().SetTrigger("HideSplash");
        GameObject.FindObjectOfType<MenuController>().OpenCarrotsPopup();
        MenuController.showSplash = false;
    }

    public void RunAnimation (int i) {
        // i must be a valid index into the sprites Resources.LoadAll returned in Awake, or the
        // list indexer throws.
        renderer.sprite = bunnySplash[i];
    }
}
