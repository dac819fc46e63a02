using System;

/// <summary>
/// Meters of the current run and the carrot wallet; each change is announced to the HUD.
/// </summary>
[Serializable]
public class GameStatsModel
{
    public Action<float> OnMetersScoreChanged;
    public Action<int> OnCarrotsScoreChanged;

    private float meters;

    public float Meters
    {
        get { return meters; }
        set
        {
            meters = value;
            if (OnMetersScoreChanged != null)
                OnMetersScoreChanged(value);
        }
    }

    public int Carrots
    {
        get { return BunnyShopController.Carrots; }
        set
        {
            BunnyShopController.Carrots = value;
            if (OnCarrotsScoreChanged != null)
                OnCarrotsScoreChanged(value);
        }
    }

    /// <summary>
    /// True when this run's meters are at least the best saved score, which is filed first.
    /// </summary>
    public bool HighScore()
    {
        return (int)Meters > 0 && (int)Meters >= MPlugin.Instance.SaveData.HighScores[0];
    }
}
