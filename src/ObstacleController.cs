/*
 * Drives an endless scroller. It spawns obstacle patterns at the right edge of the view as the
 * scroll distance left in moved runs out, adds up meters, cycles the box colour and places
 * checkpoint and high-score markers. Init builds the floor, colliders and first screen of
 * patterns. Restart clears and rebuilds the field. Update spawns one pattern each time moved drops
 * to 0.1 or below, and FixedUpdate ramps the shared speed toward max_speed. patternToSpawn always
 * holds the next pattern, chosen by GetPattern after each spawn. Update reads the stats and
 * gamePlay fields that Init assigns.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ObstacleController : MonoBehaviour
{
    /// <summary>
    /// When true, GetPattern returns the model's testPattern instead of a randomized one.
    /// </summary>
    private readonly bool testPattern = false;

    private readonly bool showPatternName = false;

    /// <summary>
    /// Both colours index their lists with the same currentColorIndex, which wraps on
    /// boxColors.Count, so backgroundColors needs at least as many entries.
    /// </summary>
    public static Color CurrentBoxColor
    {
        get { return App.Instance.model.obstacles.boxColors[currentColorIndex]; }
    }

    public static Color CurrentBackgroundColor
    {
        get { return App.Instance.model.obstacles.backgroundColors[currentColorIndex]; }
    }

    private readonly Vector2 TRAPDOOR_OFFSET = new Vector2(15f, 0.3f);

    private readonly float FLOOR_OFFSET = -0.6f;

    /// <summary>
    /// Static so the colour properties can read it without an instance.
    /// </summary>
    private static int currentColorIndex = 0;

    private bool activeSpawner = true;

    private float floorPosition;

    /// <summary>
    /// World units left before the rightmost pattern's right edge reaches the view's right edge.
    /// BASIC_SPEED.x is negative, so Update lowers this every frame.
    /// </summary>
    private float moved;

    private ObstaclesModel obstaclesModel;

    private GameStatsModel stats;

    private GameObject patternToSpawn;

    private GameObject checkpoint;

    private GameObject highScore;

    private Transform gamePlay;

    private int checkPoint = 0;

    /// <summary>
    /// Negative like BASIC_SPEED.x. Acceleration stops once the speed reaches this value.
    /// </summary>
    public float max_speed = -5.5f;

    /// <summary>
    /// Added on each physics step, so going from -3.2 to -5.5 takes 2.3 / 0.02 = 115 steps.
    /// </summary>
    private float SPEED_ACCELERATION = -0.02f;

    public bool accelerate = true;

    /// <summary>
    /// The number of Update spawns between colour changes. Each change raises it by one, so from 3
    /// the first change comes on the 4th spawn, the next on the 8th, then on the 13th.
    /// </summary>
    private int changeColor = 0;

    private int patternsToChangeColor = 0;

    private int patternsCount = 0;

    private void FixedUpdate()
    {
        if (ObstaclesModel.BASIC_SPEED.x > max_speed && accelerate)
        {
            ObstaclesModel.BASIC_SPEED.x += SPEED_ACCELERATION;
        }
    }

    private void Update()
    {
        if (activeSpawner)
        {
            moved += ObstaclesModel.BASIC_SPEED.x * Time.deltaTime;
            // The speed is negative, so subtracting adds distance. The bonus multiplier scales
            // meters but not the scroll in moved.
            stats.Meters -= ObstaclesModel.BASIC_SPEED.x * Time.deltaTime * App.Instance.model.bonus.speedMultilpier;
            // Spawns only once the right edge of the last pattern is within 0.1 of the view's
            // right edge, which is aspect times orthographicSize from gamePlay's origin.
            if (moved > 0.1f)
            {
                return;
            }

            if (changeColor <= patternsToChangeColor)
            {
                currentColorIndex++;
                ++changeColor;
                if (currentColorIndex > obstaclesModel.boxColors.Count - 1)
                {
                    currentColorIndex = 0;
                }

                patternsToChangeColor = 0;
            }


            ++patternsToChangeColor;

            GameObject pattern = Instantiate(patternToSpawn);
            if (showPatternName)
            {
                AddPatternNameText(pattern);
            }

            pattern.transform.SetParent(gamePlay);
            moved = pattern.GetComponent<PatternHandler>().gridWorldSize.x;
            // The centre goes half a width past the right edge, so the new pattern's left edge
            // sits on the edge and moved becomes its full width.
            pattern.transform.localPosition = new Vector3(
                Camera.main.aspect * Camera.main.orthographicSize + moved / 2f,
                0,
                0);
            // Chooses the pattern for the next spawn ahead of time.
            GetPattern();
        }
    }

    /// <summary>
    /// Shifts every pattern left by translate and lowers moved by the same amount, so spawning
    /// stays in step with the shifted field.
    /// </summary>
    public void Revive(float translate)
    {
        App.Instance.controller.bunny.jumpMultiplier = 1;
        List<PatternHandler> patterns = gamePlay.GetComponentsInChildren<PatternHandler>().ToList();
        foreach (PatternHandler pattern in patterns)
        {
            float xdiff = pattern.gameObject.transform.position.x - translate;
            pattern.gameObject.transform.position = new Vector3(
                xdiff,
                pattern.gameObject.transform.position.y,
                pattern.gameObject.transform.position.z);
        }

        moved -= translate;
    }

    public void Restart()
    {
        // ClearGameplay also calls GetPattern, but that choice is replaced by the GetPattern below
        // after patternsCount is reset to 0.
        ClearGameplay();
        BonusController.shouldSpawnBonus = true;
        accelerate = true;
        patternsToChangeColor = 0;
        changeColor = 3;
        App.Instance.controller.bunny.jumpMultiplier = 1;
        currentColorIndex = 0;
        App.Instance.view.bunny.transform.localScale = Vector3.one;
        // BASIC_SPEED is static, so the speed reached in the last run would carry over without
        // this reset.
        ObstaclesModel.BASIC_SPEED = new Vector3(-3.2f, 0, 0);
        patternsCount = 0;
        // Set to -1 because the checkpoint found below already exists, so HandleCheckpoint
        // increments it to 0 before indexing; 0 when none is left, as in Init.
        checkPoint = -1;
        GetPattern();
        GameObject startPattern = Instantiate(
                                      obstaclesModel.startingPatterns[Random.Range(
                                          0,
                                          obstaclesModel.startingPatterns.Count)]);
        startPattern.transform.SetParent(gamePlay);
        // The starting pattern's left edge is put on the view's left edge. A pattern 30 wide in a
        // view 20 wide leaves moved at 10, so no filler is spawned.
        moved = startPattern.GetComponent<PatternHandler>().gridWorldSize.x
                - (Camera.main.aspect * Camera.main.orthographicSize * 2);
        startPattern.transform.localPosition = new Vector3(-(Camera.main.aspect * Camera.main.orthographicSize)
                                                           + startPattern.GetComponent<PatternHandler>().gridWorldSize.x
                                                           / 2f, 0, 0);

        // Fills the gap to the right edge. Each pattern's left edge goes at the right edge plus
        // moved, and then moved grows by its width. For example, moved -8 with a pattern 10 wide
        // gives 2, and the loop ends.
        while (moved < 0.1f)
        {
            GameObject pattern = Instantiate(patternToSpawn);
            pattern.transform.SetParent(gamePlay);
            pattern.transform.localPosition = new Vector3(
                Camera.main.aspect * Camera.main.orthographicSize + moved + pattern.GetComponent<PatternHandler>().gridWorldSize.x / 2f,
                0,
                0);
            moved += pattern.GetComponent<PatternHandler>().gridWorldSize.x;
            GetPattern();
        }
        checkpoint = GameObject.FindGameObjectWithTag("Checkpoint");
        if (checkpoint == null) checkPoint = 0;
        HandleCheckpoint();
        // SpawnHighScore reads the checkpoint marker's y, so it follows HandleCheckpoint.
        SpawnHighScore();
        AchievementsController.Instance.HandlePlays();
    }

    public void Init()
    {
        BonusController.shouldSpawnBonus = true;
        accelerate = true;
        patternsToChangeColor = 0;
        changeColor = 3;
        currentColorIndex = 0;
        ObstaclesModel.BASIC_SPEED = new Vector3(-3.2f, 0, 0);
        checkPoint = 0;
        moved = 0;
        gamePlay = App.Instance.view.gamePlay;
        obstaclesModel = App.Instance.model.obstacles;
        stats = App.Instance.model.game;
        // Puts the floor sprite's centre half its height above the view's bottom, then moves it by
        // FLOOR_OFFSET. With orthographicSize 5 and a sprite 2 high, the result is -0.6 - 5 + 1 =
        // -4.6.
        floorPosition = FLOOR_OFFSET - Camera.main.orthographicSize
                        + (obstaclesModel.floor.GetComponentInChildren<SpriteRenderer>().bounds.size.y / 2f);
        GameObject floorObject = Instantiate(obstaclesModel.floor);
        floorObject.transform.SetParent(gamePlay);
        floorObject.transform.localPosition = new Vector3(0, floorPosition, 0);

        SpawnObstacleDestroyer(Camera.main.gameObject);
        SpawnTrapdoorHandler(floorObject);
        spawnBunnyKiller(floorObject);
        SpawnUpperBounds();
        // Sets patternToSpawn before the fill loop's first pass.
        GetPattern();
        // The checkpoint field is still null here, so this creates the marker at checkPoint 0.
        HandleCheckpoint();
        GameObject startPattern = Instantiate(
                                      obstaclesModel.startingPatterns[Random.Range(
                                          0,
                                          obstaclesModel.startingPatterns.Count)]);
        startPattern.transform.SetParent(gamePlay);
        moved = startPattern.GetComponent<PatternHandler>().gridWorldSize.x
                - (Camera.main.aspect * Camera.main.orthographicSize * 2);
        startPattern.transform.localPosition = new Vector3(-(Camera.main.aspect * Camera.main.orthographicSize)
                                                           + startPattern.GetComponent<PatternHandler>().gridWorldSize.x
                                                           / 2f, 0, 0);
        SpawnHighScore();
        while (moved < 0.1f)
        {
            GameObject pattern = Instantiate(patternToSpawn);
            pattern.transform.SetParent(gamePlay);
            pattern.transform.localPosition = new Vector3(
                Camera.main.aspect * Camera.main.orthographicSize + moved + pattern.GetComponent<PatternHandler>().gridWorldSize.x / 2f,
                0,
                0);
            moved += pattern.GetComponent<PatternHandler>().gridWorldSize.x;
            GetPattern();
        }

        AchievementsController.Instance.HandlePlays();
    }

    private void GetPattern()
    {
        if (testPattern)
        {
            patternToSpawn = obstaclesModel.testPattern;
        }
        else
        {
            // The post-increment passes the count before raising it, so the randomizer sees 0, 1,
            // 2 and so on since the last reset.
            patternToSpawn = PatternRandomizer.GetRandomPattern(patternsCount++);
        }
    }

    /// <summary>
    /// Puts a 0.1-wide trigger, the full view height, on the camera at 7 half-view-widths left of
    /// its centre. The camera also gets a Rigidbody2D with gravity turned off so it does not fall.
    /// </summary>
    private void SpawnObstacleDestroyer(GameObject ColliderObject)
    {
        BoxCollider2D col = ColliderObject.AddComponent<BoxCollider2D>();
        ColliderObject.AddComponent<DestroyObstacles>();
        Vector2 offset = new Vector2(0, 0);
        offset.x = -Camera.main.aspect * Camera.main.orthographicSize * 7f;
        col.offset = offset;
        Vector2 size = new Vector2();
        size.y = Camera.main.orthographicSize * 2;
        size.x = 0.1f;
        col.size = size;
        col.isTrigger = true;

        Rigidbody2D body = ColliderObject.AddComponent<Rigidbody2D>();
        body.gravityScale = 0;
    }

    private void SpawnUpperBounds()
    {
    }
    
    private void SpawnTrapdoorHandler(GameObject TrapdoorHandler)
    {
        BoxCollider2D col = TrapdoorHandler.AddComponent<BoxCollider2D>();
        TrapdoorHandler.AddComponent<TrapdoorHandler>();
        col.offset = TRAPDOOR_OFFSET;
        // 8 × aspect × orthographicSize is four view widths, and the trigger is 1 unit tall.
        Vector2 size = new Vector2
                       {
                           y = 1,
                           x = Camera.main.orthographicSize * Camera.main.aspect * 8f
                       };
        col.size = size;
        col.isTrigger = true;
    }

    private void spawnBunnyKiller(GameObject bunnyKiller)
    {
        BoxCollider2D col = bunnyKiller.AddComponent<BoxCollider2D>();
        // Puts a 1-wide, full-height trigger on the floor object, orthographicSize above it and
        // 2·orthographicSize - 1 to its left. Its x uses orthographicSize, not aspect.
        Vector2 offset = new Vector2
                         {
                             y = Camera.main.orthographicSize,
                             x = -Camera.main.orthographicSize * 2 + 1f
                         };
        col.offset = offset;
        
        Vector2 size = new Vector2
                       {
                           y = Camera.main.orthographicSize * 2,
                           x = 1f
                       };
        col.size = size;
        col.isTrigger = true;
    }

    public void ClearGameplay()
    {
        List<PatternHandler> patterns = gamePlay.GetComponentsInChildren<PatternHandler>().ToList();
        foreach (PatternHandler pattern in patterns)
        {
            // Destroyed at once rather than at the end of the frame, so the new patterns that
            // Restart spawns go into an empty gamePlay.
            DestroyImmediate(pattern.gameObject);
        }

        // With moved at 0, the next Update spawns at once unless Restart sets moved first.
        moved = 0;
        GetPattern();
    }

    /// <summary>
    /// Moves the single checkpoint marker to the next distance in checkPoints, or creates it at the
    /// current index when none exists. Past the last entry, the marker is destroyed and not placed.
    /// </summary>
    public void HandleCheckpoint()
    {
        if (checkpoint == null)
        {
            checkpoint = Instantiate(obstaclesModel.checkpoint);
            checkpoint.transform.SetParent(gamePlay);
        }
        else
        {
            ++checkPoint;
            if (checkPoint >= obstaclesModel.checkPoints.Length)
            {
                Destroy(checkpoint);
                return;
            }
        }
        
        // Converts meters to x. With checkpoint 100, 40 meters run and the bunny at -2, x is 58,
        // which is 60 units ahead of the bunny.
        Vector2 position = new Vector2()
                        {
                            x = obstaclesModel.checkPoints[checkPoint] - stats.Meters
                                + App.Instance.view.bunny.transform.position.x,
                            y = checkpoint.transform.position.y
                        };
        checkpoint.transform.localPosition = position;
        checkpoint.GetComponent<CheckpointHandler>().ChangeText(obstaclesModel.checkPoints[checkPoint].ToString());
        checkpoint.GetComponent<CheckpointHandler>().checkpoint = true;
    }

    private void SpawnHighScore()
    {
        // Skipped while the best score is 10 or less.
        if (MPlugin.Instance.SaveData.HighScores[0] <= 10)
        {
            return;
        }

        if(highScore == null)
        {
            highScore = Instantiate(obstaclesModel.checkpoint);
            highScore.transform.SetParent(gamePlay);
            // Reuses the checkpoint prefab, flagged false so it acts only as a label.
            highScore.GetComponent<CheckpointHandler>().checkpoint = false;
        }
        highScore.GetComponent<CheckpointHandler>().ChangeText(string.Format("highscore! \n {0}", MPlugin.Instance.SaveData.HighScores[0]));

        // Uses the same meters-to-x rule as HandleCheckpoint, and takes y from the checkpoint
        // marker so both sit at one height.
        Vector2 position = new Vector2()
        {
            x = MPlugin.Instance.SaveData.HighScores[0] - stats.Meters + App.Instance.view.bunny.transform.position.x,
            y = checkpoint.transform.position.y
        };
        highScore.transform.localPosition = position;
    }

    void AddPatternNameText(GameObject pattern)
    {
        var textObject = Instantiate(App.Instance.model.obstacles.patternTextPrefab);
        textObject.transform.SetParent(pattern.transform);
        // Sets the world position, not the local one, so the text goes to the world origin rather
        // than to the pattern's origin.
        textObject.transform.position = Vector3.zero;
    }
}
