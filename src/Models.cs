using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ObstaclesModel
{
    /// <summary>
    /// Scroll speed of the world; negative x moves left. A field, so callers can change .x.
    /// </summary>
    public static Vector3 BASIC_SPEED = new Vector3(-3.2f, 0, 0);

    public List<Color> boxColors, backgroundColors;
    public List<GameObject> startingPatterns, patterns;
    public GameObject floor, checkpoint, testPattern, patternTextPrefab;
    /// <summary>
    /// Distances in meters, in rising order.
    /// </summary>
    public int[] checkPoints;
}

[Serializable]
public class BonusModel
{
    public static bool immortal;
    public float speedMultilpier = 1f;
    /// <summary>
    /// Index 0 is the Immortal bonus that a revive grants.
    /// </summary>
    public List<Bonus> bonuses;

    [Serializable]
    public class Bonus
    {
        public string name;
        public float duration;
        /// <summary>
        /// Localization key.
        /// </summary>
        public string description;
    }
}

[Serializable]
public class BunnyModel
{
    public GameObject prefab;
    public List<Sprite> shadows;

    [Serializable]
    public class SkinModel
    {
        public List<Sprite> running, drop, dead, slideDown;
    }
}

[Serializable]
public class GamePlayHUDModel
{
    public Color highScoreBackground, normalBackground;
}
