using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 19-22: carrots, their report, power-ups, hazards. HttpClient.DefaultProxy is read once a
/// process, so http_proxy is set before any test runs, to a loopback port where the stand-in
/// server runs only while a test needs it (no server there: the error path).
/// </summary>
public class HazardTests
{
    private static readonly int port = FreePort();

    [ModuleInitializer]
    internal static void PointTheReportsAtLoopback()
    {
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + port);
        Environment.SetEnvironmentVariable("no_proxy", null);
    }

    private static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int free = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return free;
    }

    private static Process StoreServer()
    {
        string dir = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, "stubs/store_server.py"))) dir = Path.GetDirectoryName(dir);
        Process server = Process.Start("python3", $"{dir}/stubs/store_server.py {port}");
        for (int i = 0; i < 100; i++)
            try { new TcpClient("127.0.0.1", port).Dispose(); return server; }
            catch (SocketException) { System.Threading.Thread.Sleep(50); }
        throw new TimeoutException("store server");
    }

    /// <summary>Gameplay, tutorial closed, the patterns after the start pattern all of one kind.</summary>
    private static string Play(string pattern)
    {
        Sim.Start("Gameplay");
        var model = App.Instance.model.obstacles;
        model.patterns = model.patterns.Where(p => p.name == pattern).ToList();
        return Sim.Run("wait 0.5", "click TutorialClose");
    }

    /// <summary>The G key and pick-ups start this power-up.</summary>
    private static void Only(string bonus)
    {
        var model = App.Instance.model.bonus;
        model.bonuses = Enumerable.Repeat(model.bonuses.First(b => b.name == bonus), 8).ToList();
    }

    private static string Until(Func<bool> done, float seconds = 15f)
    {
        string log = "";
        for (float t = 0; t < seconds && !done(); t += 0.1f) log += Sim.Run("wait 0.1");
        return log;
    }

    private static BunnyController Bunny => App.Instance.controller.bunny;
    private static Vector3 BunnyAt => App.Instance.view.bunny.transform.position;
    private static BonusModel.Bonus Current => Sim.Field<BonusModel.Bonus>(App.Instance.controller.bonus, "model");
    private static int Count(string log, string what) => Regex.Matches(log, Regex.Escape(what)).Count;

    [Fact]
    public void CarrotsAreGatheredWithTheirSoundAndCastShadowsOnBoxesAndFloor()
    {
        Play("Gap");
        string log = Sim.Run("wait 1.5");
        var shadows = UnityEngine.Object.FindObjectsOfType<CarrotsHandler>().Select(c => (c.transform.position, shadow: Sim.Field<GameObject>(c, "shadow").transform.position)).ToList();
        Assert.Equal(6, shadows.Count);
        Assert.All(shadows, s => Assert.Equal(s.position.x, s.shadow.x, 2));
        Assert.Contains(shadows, s => Math.Abs(s.shadow.y + 3.02f) < 0.01f);
        Assert.Contains(shadows, s => s.shadow.y < -4f);
        log += Sim.Run("wait 1.5", "screen");
        Assert.Equal(3, Count(log, "Sound: carrot"));
        Assert.Contains("Text Carrots: 3", log);
        Assert.Equal(3, MPlugin.Instance.SaveData.Carrots);
        Assert.Equal(3, MPlugin.Instance.SaveData.totalCarrots);
    }

    [Fact]
    public void ACarrotTouchedTwiceCountsOnceAndSoundsOnlyWithSoundOn()
    {
        foreach (bool mute in new[] { false, true })
        {
            Sim.Play();
            SettingsController.audioMute = mute;
            CarrotsHandler carrot = UnityEngine.Object.FindObjectsOfType<CarrotsHandler>().First();
            Collider2D skin = App.Instance.view.bunny.GetComponentsInChildren<Collider2D>().First(c => c.CompareTag("Player"));
            MethodInfo touch = typeof(CarrotsHandler).GetMethod("OnTriggerEnter2D", BindingFlags.NonPublic | BindingFlags.Instance);
            touch.Invoke(carrot, new object[] { skin });
            string log = Sim.Run("wait 0.02");
            touch.Invoke(carrot, new object[] { skin });
            log += Sim.Run("wait 0.3");
            Assert.False(carrot);
            Assert.Equal(mute ? 0 : 1, Count(log, "Sound: carrot"));
            Assert.Equal(1, CarrotsHandler.carrots);
            Assert.Equal(1, MPlugin.Instance.SaveData.Carrots);
            Assert.Equal(1, MPlugin.Instance.SaveData.totalCarrots);
        }
    }

    [Fact]
    public void GameOverAndTheCarrotsPowerUpReportOnceToTheService()
    {
        using Process server = StoreServer();
        try
        {
            Play("Gap");
            string user = MPlugin.Instance.UserName;
            string log = Until(() => App.Instance.view.ui.gameOver.gameOverHud.activeSelf);
            Assert.Contains($"{{err:false,data:{{\"user\": \"{user}\", \"amount\": 3,", log);

            Play("Flat");
            Only(BonusController.CARROTS);
            log = Sim.Run("key G", "wait 1", "screen");
            int amount = MPlugin.Instance.SaveData.Carrots;
            Assert.Equal(1, Count(log, "{err:false"));
            Assert.Contains($"\"amount\": {amount},", log);
            Assert.Contains($"Text PowerUpText: +{amount} carrots!", log);
            Assert.Equal(amount, MPlugin.Instance.SaveData.totalCarrots);
            Assert.True(BonusController.shouldSpawnBonus);
        }
        finally { server.Kill(); }
    }

    [Fact]
    public void AReportOfZeroIsNotSentAndWithNoServiceTheErrorIsLogged()
    {
        Sim.Play();
        var events = UnityEngine.Object.FindObjectOfType<Assets.Scripts.FunnyEvents>();
        events.CarrotsGatheredEvent(0);
        Assert.Equal("", Sim.Run("wait 0.1"));
        events.CarrotsGatheredEvent(2);
        string log = Sim.Run("wait 0.1");
        Assert.Contains("{err:\"", log);
        Assert.DoesNotContain("err:false", log);
    }

    [Fact]
    public void APickUpStartsAPowerUpThatEndsWithItsTimer()
    {
        Play("Gift");
        Until(() => Current != null);
        string screen = Sim.Run("screen");
        Assert.Contains("Text PowerUpText: " + LocalizationManager.instance.GetLocalizedValue(Current.description), screen);
        Assert.True(App.Instance.view.ui.bonuses.timer.gameObject.activeSelf);
        Assert.False(BonusController.shouldSpawnBonus);
        Until(() => BonusController.shouldSpawnBonus, 12f);
        Assert.False(Sim.Field<bool>(App.Instance.controller.bonus, "bonusActive"));
        Sim.Run("wait 0.5");
        Assert.False(App.Instance.view.ui.bonuses.timer.gameObject.activeSelf);
    }

    [Fact]
    public void EachPowerUpIsUndoneByItsTimerByDeathAndByTheNextPowerUp()
    {
        var applied = new (string name, Func<bool> on)[]
        {
            (BonusController.IMMORTAL, () => BonusModel.immortal),
            (BonusController.SMALLER, () => App.Instance.view.bunny.transform.localScale.x < 0.5f),
            (BonusController.HIGHJUMP, () => Bunny.jumpMultiplier > 1f),
            (BonusController.TRIPLEJUMP, () => Bunny.trippleJump),
            (BonusController.SLOW, () => BonusController.timeScale < 1f && Time.timeScale < 1f),
            (BonusController.SPEED, () => ObstaclesModel.BASIC_SPEED.x < -5.6f),
            (BonusController.SCORE, () => App.Instance.model.bonus.speedMultilpier > 1f),
        };
        foreach (var (name, on) in applied)
        {
            Play("Flat");
            Only(name);
            Sim.Run("key G", "wait 0.6");
            Assert.True(on(), name);
            Sim.Run("wait 11");
            Assert.False(on(), name + " after its timer");

            Play("Gap");
            Only(name);
            Sim.Run("wait 2", "key G", "wait 0.6");
            Assert.True(on(), name);
            Until(() => App.Instance.view.ui.gameOver.gameOverHud.activeSelf);
            Assert.False(on(), name + " after death");
        }
        Play("Flat");
        var all = App.Instance.model.bonus.bonuses;
        Only(BonusController.IMMORTAL);
        Sim.Run("key G", "wait 1");
        App.Instance.model.bonus.bonuses = all;
        Only(BonusController.SMALLER);
        Sim.Run("key G", "wait 1");
        Assert.False(BonusModel.immortal);
        Assert.Equal(BonusController.SMALLER, Current.name);
    }

    [Fact]
    public void OnePickUpAtATimeAndAMissedOneMakesRoomForTheNext()
    {
        Play("Gift");
        Only(BonusController.TRIPLEJUMP);
        Func<int> placed = () => UnityEngine.Object.FindObjectsOfType<BonusHandler>().Count(h => Sim.Field<bool>(h, "placed"));
        Sim.Run("wait 4.5", "key UpArrow");
        Until(() => BonusController.shouldSpawnBonus, 3f);
        Assert.Null(Current);
        for (int i = 0; i < 80 && Current == null; i++)
        {
            Sim.Run("wait 0.1");
            Assert.InRange(placed(), 0, 1);
        }
        Assert.NotNull(Current);
        Sim.Run("wait 3");
        Assert.Equal(0, placed());
        Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<BonusHandler>(), h => Math.Abs(h.transform.position.x) < 9f && h.transform.position.x > BunnyAt.x);
    }

    [Fact]
    public void LeavingARunForTheMenuEndsItsPowerUpAndTheNextRunGetsPickUps()
    {
        Play("Gift");
        Only(BonusController.IMMORTAL);
        Until(() => Current != null);
        Assert.True(BonusModel.immortal);
        Sim.Run("click Pause", "click PauseHome", "wait 6", "click PopupClose", "wait 2", "click Play", "wait 2");
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<BonusController>());
        Assert.False(BonusModel.immortal);
        Assert.True(BonusController.shouldSpawnBonus);
        Sim.Run("wait 1");
    }

    [Fact]
    public void SpikesAndEatersKillARunningBunny()
    {
        foreach (string hazard in new[] { "Spikes", "Eater" })
        {
            Play(hazard);
            string log = Until(() => Bunny.IsDead);
            Assert.Contains("Sound: death", log);
            Assert.Equal(-4f, BunnyAt.x, 1);
            Assert.Equal(-2.74f, BunnyAt.y, 1);
        }
    }

    [Fact]
    public void ImmortalPassesSpikesAndEatersButIsPushedOffTheLeftEdge()
    {
        Play("Eater");
        Only(BonusController.IMMORTAL);
        Sim.Run("wait 2", "key G", "wait 3.3");
        Assert.False(Bunny.IsDead);
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<EaterHandler>(), e => e.transform.position.x < -5f);
        Assert.Equal(0, EaterHandler.eaters);

        Play("Spikes");
        Only(BonusController.IMMORTAL);
        Sim.Run("wait 2", "key G");
        Until(() => Bunny.IsDead);
        Assert.True(BonusModel.immortal);
        Assert.InRange(BunnyAt.x, -8.5f, -7.5f);
    }

    [Fact]
    public void ComingDownOnAnEaterKillsItAndBounces()
    {
        Play("Eater");
        Sim.Run("wait 4.4", "key UpArrow");
        Until(() => EaterHandler.eaters > 0 || Bunny.IsDead, 2f);
        Assert.False(Bunny.IsDead);
        Assert.Equal(1, EaterHandler.eaters);
        Assert.Equal(BunnyController.State.JumpUp, Bunny.CurrentState);
        Assert.InRange(App.Instance.view.bunny.GetComponent<Rigidbody2D>().velocity.y, 5f, 7.5f);
    }

    [Fact]
    public void FallingToTheFloorKillsEvenWhenImmortal()
    {
        Play("Gap");
        Only(BonusController.IMMORTAL);
        Sim.Run("wait 2", "key G");
        Until(() => Bunny.IsDead);
        Assert.True(BonusModel.immortal);
        Assert.InRange(BunnyAt.y, -4.5f, -3.5f);
    }
}
