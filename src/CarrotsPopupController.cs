/*
 * Popup with a close button and a 20000-carrot purchase button, wired up in Start. Opening shows
 * it at zero scale and, after a 0.9 s wait, grows it to 1.2, then bounces it through 0.9 and 1.1
 * to rest at 1.05. Closing shrinks it from 1.05 to zero with easing, deactivates it, and turns the
 * menu buttons back on.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class CarrotsPopupController : MonoBehaviour
{
    #region Fields
    [SerializeField]
    private Button closePopupButton;

    [SerializeField]
    private Button purchase20000CarrotsButton;
    #endregion

    #region Methods
    #region Ullity methods
    // Use this for initialization
    private void Start()
    {
        closePopupButton.onClick.AddListener(CloseCarrotsPopup);
        purchase20000CarrotsButton.onClick.AddListener(() => 
        {
            Purchaser.Instance.Buy20000Carrots();
            // Saves straight after the purchase call.
            MPlugin.Instance.Save();
        });
    }
    #endregion

    public void OpenCarrotsPopup()
    {
        gameObject.SetActive(true);
        // Zero scale keeps the popup invisible during the wait before it grows.
        gameObject.transform.localScale = Vector3.zero;
        StartCoroutine(OpenCarrotsPopupAnim());
    }

    public void CloseCarrotsPopup()
    {
        StartCoroutine(CloseCarrotsPopupAnim());
    }

    private IEnumerator OpenCarrotsPopupAnim()
    {
        yield return new WaitForSeconds(.9f);
        float progress = 0;
        float duration = .2f;
        float durationBetween = .1f;
        var startScale = Vector3.zero;
        var middleScale1 = new Vector3(1.2f, 1.2f, 1.2f);
        Vector3[] scales = new[]
        {
            new Vector3(1.2f, 1.2f, 1.2f),
            new Vector3(.9f, .9f, .9f),
            new Vector3(1.1f, 1.1f, 1.1f),
            new Vector3(1.05f, 1.05f, 1.05f)
        };

        gameObject.transform.localScale = Vector3.zero;
        gameObject.SetActive(true);

        while (progress < 1)
        {
            // At 60 fps each frame adds about 0.083, so this takes about 12 frames. Lerp clamps a
            // progress above 1, so the last frame does not overshoot.
            progress += Time.deltaTime / duration;

            var scale = Vector3.Lerp(startScale, middleScale1, progress);
            gameObject.transform.localScale = scale;

            yield return null;
        }

        progress = 0;

        // Snaps to the exact scale and resets progress before each stage.
        gameObject.transform.localScale = middleScale1;

        // Runs three 0.1 s stages, 1.2 to 0.9, 0.9 to 1.1 and 1.1 to 1.05, so the popup rests at
        // the scale the close animation starts from.
        for (int i = 0; i < scales.Length - 1; i++)
        {
            while (progress < 1)
            {
                progress += Time.deltaTime / durationBetween;

                var scale = Vector3.Lerp(scales[i], scales[i + 1], progress);
                gameObject.transform.localScale = scale;

                yield return null;
            }

            progress = 0;
            
            gameObject.transform.localScale = scales[i + 1];
        }
    }

    private IEnumerator CloseCarrotsPopupAnim()
    {
        float progress = 0;
        float duration = .25f;
        var startScale = new Vector3(1.05f, 1.05f, 1.05f);
        var endScale = Vector3.zero;

        while (progress < 1)
        {
            progress += Time.deltaTime / duration;

            // Progress is passed through Easing.easeOutQuad before it is used as the Lerp factor.
            var scale = Vector3.Lerp(startScale, endScale, Easing.easeOutQuad(0f, 1f, progress));
            gameObject.transform.localScale = scale;

            yield return null;
        }

        gameObject.transform.localScale = endScale;
        gameObject.SetActive(false);

        // The menu buttons are turned back on only after the popup is hidden.
        FindObjectOfType<MenuController>().TurnOnButtons();
    }
    #endregion
}
