/*
 * Loads the music, sound and control flags from PlayerPrefs into static fields, shows each one as
 * an on/off sprite and toggles it with a shrink, swap and grow animation. Each toggle flips its
 * flag, starts ChangeControllState and saves the flag at once. While an animation runs,
 * animationPlaying makes the other toggles do nothing. The class also switches language and locks
 * the ads button once ad removal is owned.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SettingsController : MonoBehaviour
{
    public Button audioButton;
    public Button adsButton;
    public Button musicButton;
    public Button restoreButton;
    public Text languageName;
    public Sprite musicOn;
    public Sprite musicOff;
    public Sprite audioOn;
    public Sprite audioOff;
    public Sprite swipeOn;
    public Sprite swipeOff;
    public Button controllsButton;
    public AudioSource musicSource;
    public AudioSource audioSource;

    /// <summary>
    /// Static, so they can be read without an instance. Start loads them.
    /// </summary>
    public static bool audioMute;
    public static bool musicMute = false;
    public static bool buttonsControlls;

    private Image controllsImage;
    private Image audio;
    private Image music;

    private bool animationPlaying = false;
    private float animationSpeed = 6;

    private string musicPrefs = "Music";
    private string audioPrefs = "Audio";
    private string controllsPrefs = "Controlls";


    void Start()
    {
        // A key never saved reads as 0, so on first run nothing is muted and buttonsControlls is
        // false.
        musicMute = GetBool(musicPrefs);
        audioMute = GetBool(audioPrefs);
        buttonsControlls = GetBool(controllsPrefs);
        audio = audioButton.GetComponentInChildren<Image>();
        music = musicButton.GetComponentInChildren<Image>();
        controllsImage = controllsButton.GetComponentInChildren<Image>();
        audio.sprite = audioMute ? audioOff : audioOn;
        music.sprite = musicMute ? musicOff : musicOn;
        // buttonsControlls true shows swipeOff, and false shows swipeOn.
        controllsImage.sprite = buttonsControlls ? swipeOff : swipeOn;
        controllsButton.onClick.AddListener(ChangeControlls);
        // Only the music source is muted here. audioMute is checked on each play in ButtonSound.
        musicSource.mute = musicMute;
        languageName.text = LocalizationManager.instance.GetCurrentLanguage();
        restoreButton.onClick.AddListener(Purchaser.Instance.RestorePurchases);
        restoreButton.gameObject.SetActive(false);
        adsButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,550);
    }

    public void ChangeControlls()
    {
        if(!animationPlaying)
        {
            buttonsControlls = !buttonsControlls;
            StartCoroutine(ChangeControllState(controllsImage.gameObject, controllsImage, buttonsControlls, swipeOn, swipeOff));
            SetBool(controllsPrefs, buttonsControlls);
        }
    }

    public void AudioSound()
    {
        if (!animationPlaying)
        {
            audioMute = !audioMute;
            StartCoroutine(ChangeControllState(audioButton.gameObject, audio, audioMute, audioOn, audioOff));
            SetBool(audioPrefs, audioMute);
        }
    }

    public void MusicSound()
    {
        if (!animationPlaying)
        {
            musicMute = !musicMute;
            StartCoroutine(ChangeControllState(musicButton.gameObject, music, musicMute, musicOn, musicOff, musicSource));
            SetBool(musicPrefs, musicMute);
        }
    }

    public void ButtonSound()
    {
        if(!audioMute)
        {
            audioSource.Play();
        }
    }
    /// <summary>
    /// Shrinks obj until its x scale reaches 0, swaps the sprite, then grows it back to 1. At
    /// animationSpeed 6 each half takes about a sixth of a second.
    /// </summary>
    IEnumerator ChangeControllState(GameObject obj, Image image, bool change, Sprite on, Sprite off, AudioSource source = null)
    {
        animationPlaying = true;
        while (obj.transform.localScale.x > 0)
        {
            obj.transform.localScale -= (Vector3.one * Time.deltaTime * animationSpeed);
            yield return new WaitForEndOfFrame();
        }

        // change is the new flag value, so true shows the off sprite.
        image.sprite = change ? off : on;
        if(source != null)
        {
            // Reads musicMute and not change, so any source passed in follows the music flag.
            source.mute = musicMute;
        }
	while (obj.transform.localScale.x < 1)
        {
            obj.transform.localScale += (Vector3.one * Time.deltaTime * animationSpeed);
            yield return new WaitForEndOfFrame();
        }
        animationPlaying = false;
    }


    public void SetBool(string key, bool state)
    {
        PlayerPrefs.SetInt(key, state ? 1 : 0);
    }

    public bool GetBool(string key)
    {
        // Any stored value other than 1 reads as false.
        return PlayerPrefs.GetInt(key) == 1;
    }

    public void UpdateAdsButton()
    {
        // Nothing here turns the button or its Shadow back on if noAds becomes false.
        adsButton.interactable = !MPlugin.Instance.SaveData.noAds;
        if(MPlugin.Instance.SaveData.noAds)
        {
            adsButton.GetComponent<Shadow>().enabled = false;
        }
    }

    public void ChangeLanguage(int i)
    {
        // The click sound plays first, while audioMute is still checked against the current
        // setting.
        ButtonSound();
        LocalizationManager.instance.ChangeLanguage(i);
        languageName.text = LocalizationManager.instance.GetCurrentLanguage();
    }
}
