/// <summary>
/// Files scores and reports achievements and the leaderboard to the social service.
/// </summary>
public class AchievementsController
{
    public static AchievementsController Instance { get; } = new AchievementsController();

    private static readonly string[] PLAYS = { GPGSIds.achievement_funny_bunny, GPGSIds.achievement_never_ending_funny, GPGSIds.achievement_funny_all_night };
    private static readonly string[] CARROTS = { GPGSIds.achievement_100_carrots, GPGSIds.achievement_500_carrots, GPGSIds.achievement_1000_carrots };
    private static readonly string[] EATERS = { GPGSIds.achievement_kill_10_eaters, GPGSIds.achievement_kill_20_eaters };

    public void HandlePlays()
    {
        Increment(PLAYS, 1);
    }

    public void CheckMeters(int meters)
    {
        if (meters >= 200)
            MPlugin.SocialServicesClient.UnlockAchievement(GPGSIds.achievement_200_meters);
        if (meters >= 500)
            MPlugin.SocialServicesClient.UnlockAchievement(GPGSIds.achievement_500_meters);
        if (meters >= 1000)
            MPlugin.SocialServicesClient.UnlockAchievement(GPGSIds.achievement_1000_meters);
    }

    public void IncrementCarrots(int carrots)
    {
        Increment(CARROTS, carrots);
    }

    public void CheckEaters(int eaters)
    {
        Increment(EATERS, eaters);
    }

    public void HandleLeaderboards(int score)
    {
        MPlugin.SocialServicesClient.SubmitScore(GPGSIds.leaderboard_highscore, score);
    }

    /// <summary>
    /// Files score into the best four, best first; a score that beats none of them is dropped.
    /// </summary>
    public void CheckHighScores(int score)
    {
        int[] scores = MPlugin.Instance.SaveData.HighScores;
        for (int i = 0; i < scores.Length; i++)
        {
            if (score > scores[i])
            {
                int lower = scores[i];
                scores[i] = score;
                score = lower;
            }
        }
    }

    private void Increment(string[] ids, int steps)
    {
        if (steps <= 0)
            return;
        foreach (string id in ids)
            MPlugin.SocialServicesClient.IncrementAchievement(id, steps);
    }
}
