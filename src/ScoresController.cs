/*
 * Fills the score screen's texts with the top four saved distances and a localized total carrot
 * count, and opens a leaderboard. Init reads SaveData.HighScores indices 0 to 3, so that array
 * needs at least four entries. UpdateDisplay rewrites the carrot text.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoresController : MonoBehaviour {

    public Text HighScore;
    public Text SecondScore;
    public Text ThirdScore;
    public Text ForthScore;

    public Text TotalCarrots;

    private const string TOTAL_CARROTS_KEY = "totalCarrots";

    public void Init()
    {
        HighScore.text = string.Format("{0}m",MPlugin.Instance.SaveData.HighScores[0]);
        SecondScore.text = string.Format("2. {0}m", MPlugin.Instance.SaveData.HighScores[1]);
        ThirdScore.text = string.Format("3. {0}m", MPlugin.Instance.SaveData.HighScores[2]);
        ForthScore.text = string.Format("4. {0}m", MPlugin.Instance.SaveData.HighScores[3]);
    }

    public void UpdateDisplay()
    {
        // The localized value serves as the format string, so each translation must contain {0}
        // for the count.
        TotalCarrots.text = string.Format(LocalizationManager.instance.GetLocalizedValue(TOTAL_CARROTS_KEY), MPlugin.Instance.SaveData.totalCarrots);
    }

    void OnEnable()
    {
        // Subscribed in OnEnable and removed in OnDisable, so the display follows language changes
        // whenever it is enabled.
        LocalizationManager.instance.onLanguageChanged += UpdateDisplay;
    }

    void OnDisable()
    {
        LocalizationManager.instance.onLanguageChanged -= UpdateDisplay;
    }

    public void ShowLeaderboards()
    {
        MPlugin.SocialServicesClient.ShowLeaderboardUI("YOUR_LEADERBOARD_ID");
    }
}
