// Stand-in for the save-and-social plugin: SaveData is kept as save.json in the data folder, and the
// sign-in service (SocialServicesClient, not rebuilt) only logs each call.
using System;
using System.IO;
using System.Text.Json;
using UnityEngine;

public class MPlugin
{
    private static readonly JsonSerializerOptions JSON = new JsonSerializerOptions { IncludeFields = true };
    private static MPlugin instance;

    /// <summary>
    /// True once the plugin has started, that is after the first use of Instance.
    /// </summary>
    public static bool initialized;

    public static SocialServicesClient SocialServicesClient = new SocialServicesClient();

    public SaveData SaveData;

    public static MPlugin Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new MPlugin();
                initialized = true;
            }
            return instance;
        }
    }

    private MPlugin()
    {
        string path = SavePath;
        SaveData = File.Exists(path) ? JsonSerializer.Deserialize<SaveData>(File.ReadAllText(path), JSON) : null;
        if (SaveData == null)
            SaveData = new SaveData();
    }

    private static string SavePath
    {
        get { return Path.Combine(Application.persistentDataPath, "save.json"); }
    }

    public string UserName
    {
        get { return Environment.UserName; }
    }

    public void Save()
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(SavePath, JsonSerializer.Serialize(SaveData, JSON));
    }
}

public class SocialServicesClient
{
    public void ShowLeaderboardUI(string id)
    {
        Debug.Log("Social: leaderboard " + id);
    }

    public void ShowAchievementUI()
    {
        Debug.Log("Social: achievements");
    }

    public void UnlockAchievement(string id)
    {
        Debug.Log("Social: unlock " + id);
    }

    public void IncrementAchievement(string id, int steps)
    {
        Debug.Log(string.Format("Social: increment {0} by {1}", id, steps));
    }

    public void SubmitScore(string id, long score)
    {
        Debug.Log(string.Format("Social: score {0} to {1}", score, id));
    }
}
