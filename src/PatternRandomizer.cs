using System.Collections.Generic;
using UnityEngine;

public static class PatternRandomizer
{
    /// <summary>
    /// Picks among the first 2 + count / 2 patterns, so later spawns reach further into the list.
    /// </summary>
    public static GameObject GetRandomPattern(int count)
    {
        List<GameObject> patterns = App.Instance.model.obstacles.patterns;
        return patterns[Random.Range(0, Mathf.Min(patterns.Count, 2 + count / 2))];
    }
}
