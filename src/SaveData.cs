using System;

/// <summary>
/// What the save plugin keeps between starts.
/// </summary>
[Serializable]
public class SaveData
{
    public int bunnyIndex;
    public bool noAds;
    /// <summary>
    /// The best four scores, best first.
    /// </summary>
    public int[] HighScores = new int[4];
    /// <summary>
    /// All carrots ever gathered.
    /// </summary>
    public int totalCarrots;
    /// <summary>
    /// The wallet that the skin shop spends.
    /// </summary>
    public int Carrots;
    /// <summary>
    /// One a skin; the first skin is always owned.
    /// </summary>
    public bool[] skinOwned = new bool[12] { true, false, false, false, false, false, false, false, false, false, false, false };
}
