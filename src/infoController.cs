/*
 * Picks the button sprite when the object wakes: the iOS one on iPhone players and the Android one
 * everywhere else. Its three handlers each open a fixed web page through Application.OpenURL.
 */
using UnityEngine;
using UnityEngine.UI;

public class infoController : MonoBehaviour
{
    public Sprite androidButton;
    public Sprite iOSButton;
    public Image button;

    private string ixletecURL = "http://studio.example/";
    private string caffeineURL = "http://www.publisher.example/";
    private string animalsHelpURL = "http://www.game-site.example/";

    void Awake()
    {
        button.sprite = Application.platform == RuntimePlatform.IPhonePlayer ? iOSButton : androidButton;
    }

    public void LogoPressed()
    {
        Application.OpenURL(ixletecURL);
    }

    public void CaffeinePressed()
    {
        Application.OpenURL(caffeineURL);
    }

    public void HelpInfoPressed()
    {
        Application.OpenURL(animalsHelpURL);
    }
}
