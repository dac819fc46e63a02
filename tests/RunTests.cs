/*
 * Drives the gameplay scene through Sim, which restarts the program with fresh statics and a
 * seeded random, types commands such as wait, swipe, click, key, down, up and screen, and returns
 * what was printed, failing if it contains "Exception". Tests read the bunny, the obstacle
 * controller and the model through App.Instance. They write private fields by reflection to pin
 * which pattern spawns next or to push the colour counter. A test first calls Sim.Play or
 * StartWith, optionally pins patterns, then steps time and asserts on states, positions, frame
 * names or screen text. Every helper reads the current App.Instance, so it is only valid after a
 * start.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using static BunnyController.State;

/// <summary>Jobs 13-18, 27, 29, 30: a run, its controls, landing, checkpoints, shadows, skin frames.</summary>
public class RunTests
{
    private static BunnyController B => App.Instance.controller.bunny;
    private static ObstacleController O => App.Instance.controller.obstacle;
    private static Transform Bunny => App.Instance.view.bunny.transform;
    /// <summary>
    /// Sim.Field walks base types, so this still finds jumpCount if it is declared on a base class
    /// of the controller.
    /// </summary>
    private static int Jumps => Sim.Field<int>(B, "jumpCount");
    /// <summary>
    /// Reads the name of the sprite shown by the SpriteRenderer on the BunnyAnimatorHandler object,
    /// which tests match against names such as "run_1" or "dead_3".
    /// </summary>
    private static string Frame => Bunny.GetComponentInChildren<BunnyAnimatorHandler>().GetComponent<SpriteRenderer>().sprite.name;
    private static float Meters => App.Instance.model.game.Meters;
    private static PatternHandler[] Patterns => App.Instance.view.gamePlay.GetComponentsInChildren<PatternHandler>();
    /// <summary>
    /// Takes the transform as the grid centre, so x = 10 with a grid width of 4 gives a left edge
    /// of 8.
    /// </summary>
    private static float Left(PatternHandler p) => p.transform.position.x - p.gridWorldSize.x / 2;
    private static int ColorIndex => Sim.Field<int>(O, "currentColorIndex");

    /// <summary>
    /// Looks only on the runtime type and only at non-public fields, unlike Sim.Field; a name it
    /// cannot find leaves GetField null and SetValue throws.
    /// </summary>
    private static void Set(object o, string name, object value) =>
        o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic).SetValue(o, value);

    /// <summary>
    /// Checks before each step of about one frame at 60 per second, so a condition that already
    /// holds costs no time; the default 5 s allows up to 300 steps and 0.5 s allows 30.
    /// </summary>
    private static void Until(Func<bool> done, float seconds = 5)
    {
        for (int i = 0; i < seconds * 60 && !done(); i++)
            Sim.Run("wait 0.0167");
        Assert.True(done());
    }

    /// <summary>
    /// The first start makes a new data folder to edit and save, and the second restarts on that
    /// folder so the edited save is what the game loads.
    /// </summary>
    private static void StartWith(Action<SaveData> save)
    {
        Sim.Start("Gameplay");
        save(MPlugin.Instance.SaveData);
        MPlugin.Instance.Save();
        Sim.Start("Gameplay", true);
    }

    /// <summary>
    /// First throws if no pattern in the model has that name.
    /// </summary>
    private static GameObject Pattern(string name) => App.Instance.model.obstacles.patterns.First(p => p.name == name);

    /// <summary>Gameplay, tutorial closed, the commands before run; the next pattern is next, then only Flat.</summary>
    private static void Play(string next = "Flat", params string[] before)
    {
        Sim.Play();
        Sim.Run(before);
        Only(next);
    }

    private static void Only(string next)
    {
        // All three writes are needed: the flag switches the controller to test spawning, and the
        // model's test pattern supplies Flat after the pending pattern.
        Set(O, "testPattern", true);
        App.Instance.model.obstacles.testPattern = Pattern("Flat");
        Set(O, "patternToSpawn", Pattern(next));
    }

    /// <summary>Jump and double jump onto the two-box stack.</summary>
    private static void OntoTheStack(params string[] before)
    {
        Play("Stack", before);
        // Waits until the stack has scrolled past x = -0.5, then swipes twice 0.1 s apart for a
        // jump and a double jump.
        Until(() => Patterns.Any(p => p.name == "Stack" && p.transform.position.x < -0.5f));
        Sim.Run("swipe 300 600", "wait 0.1", "swipe 300 600");
        // Run with y above 0 means the bunny stands on the boxes and not on the floor.
        Until(() => B.CurrentState == Run && Bunny.position.y > 0, 2);
    }

    [Fact]
    public void ARunStartsWithFloorPatternMarkersWalletAndTutorial()
    {
        StartWith(d => (d.HighScores[0], d.Carrots) = (30, 7));
        string screen = Sim.Run("wait 0.1", "screen");
        Assert.Contains("Text Carrots: 7", screen);
        Assert.Contains("TextMesh Checkpoint: 50 m", screen);
        Assert.Contains("TextMesh CheckpointText: Best score!", screen);
        // The doubled backslash matches a literal backslash-n in the printed text.
        Assert.Contains("TextMesh Checkpoint: highscore! \\n 30 m", screen);
        Assert.InRange(App.Instance.view.circle.transform.localScale.x, 1f, 39f);
        Assert.NotNull(GameObject.FindGameObjectWithTag("Floor"));
        PatternHandler start = Assert.Single(Patterns, p => p.name == "Start");
        Assert.InRange(Left(start) + Meters, -8.99f, -8.79f);
        foreach (CheckpointHandler marker in UnityEngine.Object.FindObjectsOfType<CheckpointHandler>())
            Assert.InRange(marker.transform.position.x + 4 + Meters - (marker.checkpoint ? 50 : 30), -0.1f, 0.1f);
        screen = Sim.Run("wait 0.4", "screen");
        Assert.False(App.Instance.view.circle.activeSelf);
        Assert.Contains("Button TutorialClose: interactable", screen);
        // A time scale of 0 means the game stays paused while the tutorial is open.
        Assert.Equal(0f, Time.timeScale);
    }

    [Fact]
    public void TheRunCountsMetersAndLaysOutSpawnedPatterns()
    {
        Play("Eater");
        // The count includes the Start pattern, so 2 means Eater has spawned and 3 means the
        // forced Spikes pattern has.
        Until(() => Patterns.Length == 2);
        Set(O, "patternToSpawn", Pattern("Spikes"));
        Until(() => Patterns.Length == 3);
        string screen = Sim.Run("wait 0.1", "screen");
        Assert.Contains($"Text Meters: {(int)Meters} m", screen);
        Assert.Equal(-2.4f, Patterns[1].GetComponentInChildren<EaterHandler>().transform.position.y, 1);
        Transform spikes = Patterns[2].GetComponentInChildren<SpikesHandler>().transform;
        // The spikes' right edge lies at most 0.1 left of their parent collider's left edge.
        Assert.InRange(spikes.parent.GetComponent<Collider2D>().bounds.min.x - spikes.GetComponent<Collider2D>().bounds.max.x, 0f, 0.1f);
        Assert.All(Patterns[2].GetComponentsInChildren<SpriteRenderer>().Where(r => r.CompareTag("Box")), r => Assert.Equal(ObstacleController.CurrentBoxColor, r.color));
    }

    [Fact]
    public void SwipesJumpDoubleJumpDropAndSlide()
    {
        Sim.Play();
        // Swipes with a 40 unit span do not jump, while a swipe from 300 to 600 does.
        Assert.DoesNotContain("Sound: jump", Sim.Run("wait 1", "swipe 300 340", "swipe 600 560"));
        Assert.Equal(Run, B.CurrentState);
        Assert.Contains("Sound: jump", Sim.Run("swipe 300 600"));
        Assert.Equal((JumpUp, 1), (B.CurrentState, Jumps));
        Assert.Contains("Sound: jump", Sim.Run("wait 0.2", "swipe 300 600"));
        // Without the power-up, a third swipe in the air neither jumps nor plays the sound.
        Assert.DoesNotContain("Sound: jump", Sim.Run("wait 0.2", "swipe 300 600"));
        Assert.Equal(2, Jumps);
        Sim.Run("swipe 600 300");
        Assert.Equal(Drop, B.CurrentState);
        Until(() => B.CurrentState == Run);
        // The same downward swipe that drops in the air starts a slide on the ground.
        Sim.Run("swipe 600 300");
        Assert.Equal(SlideUp, B.CurrentState);
        Until(() => B.CurrentState == Run, 0.5f);
    }

    [Fact]
    public void ButtonsJumpDoubleJumpSlideWhileHeldAndDropInTheAir()
    {
        Sim.Start("Gameplay");
        // ButtonMode is clicked before the tutorial is closed so the run uses the on-screen
        // buttons.
        string screen = Sim.Run("wait 0.5", "click ButtonMode", "click TutorialClose", "wait 1", "screen");
        Assert.Contains("Button Jump: interactable", screen);
        Assert.Contains("Sound: jump", Sim.Run("click Jump", "wait 0.2", "click Jump"));
        Assert.Equal((JumpUp, 2), (B.CurrentState, Jumps));
        Assert.DoesNotContain("Sound: jump", Sim.Run("wait 0.2", "click Jump"));
        // Holding Slide in the air drops first, turns into SlideDown on landing and stays there
        // while held.
        Sim.Run("down Slide");
        Assert.Equal(Drop, B.CurrentState);
        Until(() => B.CurrentState == SlideDown);
        Sim.Run("wait 1");
        Assert.Equal(SlideDown, B.CurrentState);
        Sim.Run("up Slide");
        Assert.Equal(SlideUp, B.CurrentState);
        Until(() => B.CurrentState == Run, 0.5f);
    }

    [Fact]
    public void KeysJumpSlideDropAndScaleTime()
    {
        Sim.Play();
        Sim.Run("wait 1", "key UpArrow", "wait 0.2", "key UpArrow");
        Assert.Equal((JumpUp, 2), (B.CurrentState, Jumps));
        Sim.Run("key DownArrow");
        Assert.Equal(Drop, B.CurrentState);
        Until(() => B.CurrentState == Run);
        Sim.Run("key DownArrow");
        Assert.Equal(SlideDown, B.CurrentState);
        Sim.Run("key UpArrow");
        Assert.Equal(JumpUp, B.CurrentState);
        // Each keypad step is 0.1, so 1 + 0.1 - 0.1 - 0.1 gives 0.9.
        Sim.Run("key KeypadPlus", "key KeypadMinus", "key KeypadMinus");
        Assert.Equal(0.9f, Time.timeScale, 3);
        Sim.Run("key Keypad0");
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void TheBunnyLandsOnBoxesWalksOffWithOneJumpUsedAndDropsWithDust()
    {
        OntoTheStack();
        Sim.Run("wait 0.05");
        Assert.InRange(Bunny.position.y, 0.34f, 0.37f);
        // Walking off the end of the stack falls into JumpDown with one of the two jumps already
        // counted.
        Until(() => B.CurrentState != Run, 1);
        Assert.Equal((JumpDown, 1), (B.CurrentState, Jumps));
        Sim.Run("swipe 600 300");
        Until(() => B.CurrentState == Run);
        GameObject dust = Engine.Objects.Single(g => g.name == "Dust" && g.activeInHierarchy);
        Assert.Equal(Bunny.position.y - 0.4f, dust.transform.position.y, 1);
        Sim.Run("wait 0.4");
        // Unity's bool conversion makes the destroyed Dust object compare false.
        Assert.False(dust);
        Assert.InRange(Bunny.position.x, -4.1f, -3.8f);
    }

    [Fact]
    public void AfterPauseAndRepeatOnlyTheNewSkinTouchesTheBoxes()
    {
        OntoTheStack("click Pause", "click PauseRepeat");
        Until(() => B.CurrentState != Run, 1);
        Assert.Equal((JumpDown, 1), (B.CurrentState, Jumps));
    }

    [Fact]
    public void CheckpointsPassAndTheHighScoreMarkerGoes()
    {
        StartWith(d => d.HighScores[0] = 20);
        Sim.Run("wait 0.5", "click TutorialClose");
        Only("Flat");
        // Twelve seconds carry the bunny past both 50 m and the best of 20 m, so the next
        // checkpoint reads 100 m.
        string screen = Sim.Run("wait 12", "screen");
        Assert.Contains("TextMesh Checkpoint: 100 m", screen);
        Assert.DoesNotContain("Best score!", screen);
        Assert.InRange(GameObject.FindGameObjectWithTag("Checkpoint").transform.position.x + 4 + Meters, 99.9f, 100.1f);
    }

    [Fact]
    public void TheShadowsFollowTheBoxesBelow()
    {
        Sim.Play();
        Assert.Equal(-2.8f, Sim.Get<Transform>("HighShadow").position.y, 2);
        OntoTheStack();
        Sim.Run("wait 0.02");
        int part = Shader.PropertyToID("_Part");
        // On the stack the low shadow rises to 0.3 under the bunny while the high shadow stays at
        // -2.8, and both show a nonzero _Part.
        foreach ((string name, float y) in new[] { ("LowShadow", 0.3f), ("HighShadow", -2.8f) })
        {
            var shadow = Sim.Get<SpriteRenderer>(name);
            Assert.Equal(y, shadow.transform.position.y, 2);
            Assert.True(shadow.material.GetFloat(part) > 0);
        }
    }

    [Fact]
    public void TheEquippedSkinShowsItsRunJumpDropSlideAndDeathFrames()
    {
        StartWith(d => d.bunnyIndex = 11);
        Sim.Run("wait 0.5", "click TutorialClose");
        Set(O, "patternToSpawn", Pattern("Gap"));
        // The query is lazy, so the 48 waits, about 0.8 s, run when Count enumerates it on the
        // next line.
        var frames = Enumerable.Range(0, 48).Select(i => { Sim.Run("wait 0.0167"); return Frame; }).Distinct();
        Assert.Equal(8, frames.Count(f => f.StartsWith("run_")));
        // Each pair sends a command and expects the frame name to start with the given prefix.
        foreach ((string command, string frame) in new[] { ("swipe 300 600", "run_1"), ("wait 0.2", "run_2"), ("swipe 600 300", "drop_0"),
                     ("wait 0.1", "drop_1"), ("wait 0.5", "run_"), ("key DownArrow", "run_5"), ("wait 0.1", "run_6") })
        {
            Sim.Run(command);
            Assert.StartsWith(frame, Frame);
        }
        // The forced Gap pattern ends the run, which shows dead_0 first and dead_3 half a second
        // later.
        Until(() => B.IsDead);
        Assert.Equal("dead_0", Frame);
        Sim.Run("wait 0.5");
        Assert.Equal("dead_3", Frame);
    }

    [Fact]
    public void PatternsSpawnEndToEndOnceTheLastIsOnScreenAndGoFarLeft()
    {
        Play();
        var seen = Patterns.ToDictionary(p => p, Left);
        int spawned = 0, destroyed = 0;
        // 900 steps of about 1/60 s each cover roughly 15 seconds.
        for (int i = 0; i < 900; i++)
        {
            PatternHandler last = Patterns.Last();
            Sim.Run("wait 0.0167");
            float right = Left(last) + last.gridWorldSize.x;
            // A new last pattern means one spawned during this step, so the old last's right edge
            // must be near 9 and the new one must abut it within 0.2.
            if (Patterns.Last() != last)
            {
                spawned++;
                Assert.InRange(right, 8.8f, 9.1f);
                Assert.InRange(Left(Patterns.Last()) - right, -0.2f, 0.2f);
            }
            // The colour index is 0 before 4 spawns, 1 from 4 and 2 from 8.
            Assert.Equal(spawned >= 8 ? 2 : spawned >= 4 ? 1 : 0, ColorIndex);
            // Destroyed patterns compare false; ToList is needed because entries are removed from
            // seen in this loop.
            foreach (PatternHandler gone in seen.Keys.Where(p => !p).ToList())
            {
                destroyed++;
                Assert.InRange(seen[gone], -62.5f, -62f);
                seen.Remove(gone);
            }
            foreach (PatternHandler p in Patterns)
                seen[p] = Left(p);
        }
        Assert.Equal(2, destroyed);
    }

    [Fact]
    public void SpeedGrowsToItsMaximumAndMetersFollowTheScroll()
    {
        Sim.Play();
        // Sim.Start resets BASIC_SPEED, so it starts between -4 and -3.3 and holds near -5.5 from
        // 3 seconds on.
        Assert.InRange(ObstaclesModel.BASIC_SPEED.x, -4f, -3.3f);
        Transform start = Patterns[0].transform;
        float x = start.position.x, meters = Meters;
        Sim.Run("wait 3");
        Assert.Equal(x - start.position.x, Meters - meters, 2);
        Assert.InRange(ObstaclesModel.BASIC_SPEED.x, -5.52f, -5.5f);
        Sim.Run("wait 2");
        Assert.InRange(ObstaclesModel.BASIC_SPEED.x, -5.52f, -5.5f);
    }

    [Fact]
    public void TheColourIndexWrapsToTheFirstColour()
    {
        Play();
        Set(O, "currentColorIndex", 3);
        foreach (int index in new[] { 4, 0 })
        {
            // Zeroing changeColor makes the next spawn change colour, so 3 goes to 4 and then
            // wraps to 0.
            Set(O, "changeColor", 0);
            int count = Patterns.Length;
            Until(() => Patterns.Length > count);
            Assert.Equal(index, ColorIndex);
        }
        Sim.Run("wait 0.05");
        Assert.All(Patterns.Last().GetComponentsInChildren<SpriteRenderer>().Where(r => r.CompareTag("Box")), r => Assert.Equal(App.Instance.model.obstacles.boxColors[0], r.color));
    }

    [Fact]
    public void AThirdJumpNeedsTheTripleJumpPowerUp()
    {
        Sim.Play();
        B.trippleJump = true;
        Sim.Run("wait 1", "swipe 300 600", "wait 0.15", "swipe 300 600", "wait 0.15", "swipe 300 600");
        Assert.Equal(3, Jumps);
        Assert.DoesNotContain("Sound: jump", Sim.Run("wait 0.15", "swipe 300 600"));
        Assert.Equal(3, Jumps);
    }

    [Fact]
    public void ADropNeedsTheAirAndSlideUpEndedKeepsAJump()
    {
        Sim.Play();
        B.Drop();
        Assert.Equal(Run, B.CurrentState);
        Sim.Run("swipe 300 600");
        // Ending a slide while airborne keeps the jump state.
        B.SlideUpEnded();
        Assert.Equal(JumpUp, B.CurrentState);
    }

    [Fact]
    public void CorrectPositionNudgesOnlyAGroundedBunnyBackIntoItsBand()
    {
        Sim.Play();
        // A grounded bunny at -4.5 or -3.5 is pulled back into a band near -4 within half a
        // second.
        foreach ((float from, float min, float max) in new[] { (-4.5f, -4.11f, -4.05f), (-3.5f, -3.84f, -3.79f) })
        {
            Bunny.position = new Vector3(from, Bunny.position.y, 0);
            Sim.Run("wait 0.5");
            Assert.InRange(Bunny.position.x, min, max);
        }
        Sim.Run("swipe 300 600");
        Bunny.position = new Vector3(-4.5f, Bunny.position.y, 0);
        Sim.Run("wait 0.2");
        // In the air the bunny's x is left untouched.
        Assert.Equal(-4.5f, Bunny.position.x, 3);
    }

    [Fact]
    public void EachPassedCheckpointPlacesTheNextAndNoneFollowsTheLast()
    {
        // The marker sequence must be the same with speedMultilpier at 1 and at 2.
        foreach (float scoreBonus in new[] { 1f, 2f })
        {
            Play();
            App.Instance.model.bonus.speedMultilpier = scoreBonus;
            GameObject marker = GameObject.FindGameObjectWithTag("Checkpoint");
            foreach (int next in new[] { 100, 250, 500, 1000, 0 })
            {
                // Moving the marker to x = -9.5 passes it; 0 ends the list, since after 1000 m the
                // marker is destroyed and none replaces it.
                marker.transform.position = new Vector3(-9.5f, marker.transform.position.y);
                Sim.Run("wait 0.05");
                if (next == 0)
                    break;
                Assert.Equal(next + " m", marker.GetComponentInChildren<TextMesh>().text);
                Assert.InRange(marker.transform.position.x + 4 + Meters - next, -0.1f, 0.1f);
            }
            Assert.False(marker);
            Assert.Null(GameObject.FindGameObjectWithTag("Checkpoint"));
        }
    }

    [Fact]
    public void NoHighScoreMarkerForABestOfTenMeters()
    {
        StartWith(d => d.HighScores[0] = 10);
        Sim.Run("wait 0.1");
        // With a best of 10 m only one CheckpointHandler exists, so no high-score marker is made.
        Assert.Single(UnityEngine.Object.FindObjectsOfType<CheckpointHandler>());
    }
}
