using System.Collections.Generic;
using System.Linq;
using Assets.Scripts;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Make;

/// <summary>
/// The Gameplay scene and its prefabs, as the scene and prefab files hold them. The screen spans x
/// -8.9..8.9 and y -5..5; ground rows stand on y GROUND, the bunny runs on them at x -4, the floor
/// lies below them, and falling into the floor's trapdoor strip kills.
/// </summary>
public static class GameplayScene
{
    private const float BOX = 1.55f;
    /// <summary>
    /// Height of the ground rows' spawners: boxes centred 0.4 higher, the solid row top at -3.245.
    /// </summary>
    private const float GROUND = -4f;

    private static GameObject boxBottom, boxTop, spikes, eater;
    private static Sprite carrotShadow;
    private static Transform pattern, spawners;
    private static float left;

    public static void Build()
    {
        App app = Obj("App").AddComponent<App>();
        Obj("Localization").AddComponent<LocalizationManager>();
        GameObject camera = Obj("Main Camera");
        camera.transform.localPosition = new Vector3(0f, 0f, -10f);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        TouchController touch = camera.AddComponent<TouchController>();
        Transform gamePlay = Obj("GamePlay").transform;

        // The bunny's body; the skin (prefab below) is put under it by BunnyController.Init.
        GameObject bunny = Obj("Bunny", null, -4f, -2.7f);
        Rigidbody2D body = bunny.AddComponent<Rigidbody2D>();
        body.gravityScale = 4f;
        body.constraints = RigidbodyConstraints2D.FreezeRotation;
        Sound(bunny, "jump");
        bunny.AddComponent<BunnyCollisionHandler>();
        BunnyShadowsHandler shadows = Obj("BunnyShadows", bunny.transform).AddComponent<BunnyShadowsHandler>();
        Set(shadows, "shadow", new Sprite("shadow", 1f, 0.3f));
        Set(shadows, "lowShadow", Draw(Obj("LowShadow", shadows.transform), "shadow", 1f, 0.3f));
        Set(shadows, "highShadow", Draw(Obj("HighShadow", shadows.transform), "shadow", 1f, 0.3f));

        // BunnyController is not on the body: the body's trigger messages reach it through
        // BunnyCollisionHandler only.
        GameObject controllers = Obj("Controllers");
        controllers.AddComponent<Animator>();
        BunnyController bunnyController = controllers.AddComponent<BunnyController>();
        ObstacleController obstacle = controllers.AddComponent<ObstacleController>();
        // BonusController first: its OnDeath undoes a power-up before the game-over screen stops time.
        BonusController bonus = controllers.AddComponent<BonusController>();
        GameController game = controllers.AddComponent<GameController>();
        GamePlayHUDController hud = controllers.AddComponent<GamePlayHUDController>();
        TutorialController tutorial = controllers.AddComponent<TutorialController>();
        DustController dust = controllers.AddComponent<DustController>();
        MusicController music = controllers.AddComponent<MusicController>();
        controllers.AddComponent<FunnyEvents>();
        music.audioSource = Sound(Obj("Sounds"), "button");
        music.musicSource = Sound(Obj("GameMusic"), "game_music");
        music.gameOverSound = new AudioClip("game_over");
        music.deathSound = new AudioClip("death");
        music.buttonSond = new AudioClip("button");

        Transform canvas = Obj("Canvas").transform;
        Animator uiAnimator = Obj("UIAnimator", canvas).AddComponent<Animator>();
        foreach (string clip in new[] { "Pause", "GameOver", "ToMenu", "Tutorial" })
            uiAnimator.AddClip(clip, 0.5f);

        Transform hudView = Obj("HUD", canvas).transform;
        var gamePlayHud = new GamePlay
        {
            pauseButton = Btn("Pause", hudView),
            scoreGameObject = Obj("Score", hudView),
            carrotText = Label("Carrots", hudView, "0"),
            jumpButton = Btn("Jump", hudView),
            slideButton = Btn("Slide", hudView),
        };
        gamePlayHud.scoreText = Label("Meters", gamePlayHud.scoreGameObject.transform, "0 m");
        gamePlayHud.slideButton.gameObject.AddComponent<EventTrigger>();
        gamePlayHud.jumpButton.gameObject.SetActive(false);
        gamePlayHud.slideButton.gameObject.SetActive(false);

        Transform pauseView = Ui<Image>("PauseMenu", canvas).transform;
        var pause = new PauseMenu
        {
            pauseHud = pauseView.gameObject,
            pausePlay = Btn("Resume", pauseView),
            pauseRepeat = Btn("PauseRepeat", pauseView),
            pauseHome = Btn("PauseHome", pauseView, () => hud.OnHomePressed(true)),
        };
        pauseView.gameObject.SetActive(false);

        Transform gameOverView = Obj("GameOver", canvas).transform;
        Ui<Image>("GameOverBack", gameOverView);
        var gameOver = new GameOverMenu
        {
            gameOverHud = gameOverView.gameObject,
            scoreText = Label("FinalScore", gameOverView),
            carrots = Label("FinalCarrots", gameOverView),
            reviev = Btn("Revive", gameOverView, game.Ressurect),
            repeat = Btn("Repeat", gameOverView),
            home = Btn("Home", gameOverView, () => hud.OnHomePressed(false)),
            facebook = Btn("Facebook", gameOverView),
            leaderboards = Btn("Leaderboard", gameOverView, hud.ShowLeaderboards),
        };
        gameOver.revievText = Label("ReviveLabel", gameOver.reviev.transform, "Revive");
        gameOverView.gameObject.SetActive(false);
        game.buttons = new List<Button> { gameOver.reviev, gameOver.repeat, gameOver.home, gameOver.facebook, gameOver.leaderboards };
        foreach (Button button in game.buttons.Concat(new[] { gamePlayHud.pauseButton, pause.pausePlay, pause.pauseRepeat, pause.pauseHome }))
            button.onClick.AddListener(music.ButtonSound);

        Text countdown = Label("Countdown", canvas);
        countdown.gameObject.SetActive(false);

        GameObject powerUp = Obj("PowerUp", canvas);
        powerUp.AddComponent<Animator>().AddClip("UI", 0.3f);
        Slider timer = Ui<Slider>("Timer", powerUp.transform);
        Ui<Image>("Fill", Obj("FillArea", timer.transform).transform);
        timer.gameObject.SetActive(false);
        Text description = Label("PowerUpText", canvas);
        Animator descriptionAnimator = description.gameObject.AddComponent<Animator>();
        descriptionAnimator.entry = "IdleState";
        descriptionAnimator.AddClip("IdleState", 0.1f);
        descriptionAnimator.AddClip("Show", 0.5f);

        Transform tutorialView = Ui<Image>("Tutorial", canvas).transform;
        Label("TutorialText", tutorialView, "Swipe up to jump, swipe down to slide");
        app.view.ui.tutorial = new App.Tutorial
        {
            tutorialHUD = tutorialView.gameObject,
            endTutorial = Btn("TutorialClose", tutorialView),
            skipTutorial = Btn("TutorialSkip", tutorialView),
            swipingButton = Btn("SwipeMode", tutorialView),
            bcontButton = Btn("ButtonMode", tutorialView),
        };
        tutorialView.gameObject.SetActive(false);

        GameObject circle = Ui<Image>("StartCircle", canvas).gameObject;
        circle.transform.localScale = Vector3.one * 40f;

        app.controller.bunny = bunnyController;
        app.controller.obstacle = obstacle;
        app.controller.gamePlayHUD = hud;
        app.controller.game = game;
        app.controller.touch = touch;
        app.controller.dust = dust;
        app.controller.music = music;
        app.controller.tutorial = tutorial;
        app.controller.bonus = bonus;
        app.view.bunny = bunny;
        app.view.gamePlay = gamePlay;
        app.view.circle = circle;
        app.view.UIAnimator = uiAnimator.gameObject;
        app.view.ui.pause = pause;
        app.view.ui.gameOver = gameOver;
        app.view.ui.gamePlayHud = gamePlayHud;
        app.view.ui.ReviveText = countdown;
        app.view.ui.bonuses = new App.Bonuses { bonus = powerUp, timer = timer, description = description };

        dust.dust = Dust();
        app.model.bunny = new BunnyModel { prefab = Skin(), shadows = new List<Sprite> { new Sprite("shadow_low"), new Sprite("shadow_high") } };
        app.model.game = new GameStatsModel();
        app.model.gamePlayHUD = new GamePlayHUDModel { highScoreBackground = Rgb(0xFFD54F), normalBackground = Rgb(0x4FC3F7) };
        app.model.bonus = new BonusModel
        {
            bonuses = new List<BonusModel.Bonus>
            {
                Bonus(BonusController.IMMORTAL, 5f, "bonusImmortal"),
                Bonus(BonusController.SMALLER, 8f, "bonusSmaller"),
                Bonus(BonusController.CARROTS, 0f, "bonusCarrots"),
                Bonus(BonusController.HIGHJUMP, 8f, "bonusHighJump"),
                Bonus(BonusController.TRIPLEJUMP, 8f, "bonusTripleJump"),
                Bonus(BonusController.SLOW, 5f, "bonusSlow"),
                Bonus(BonusController.SPEED, 5f, "bonusSpeed"),
                Bonus(BonusController.SCORE, 8f, "bonusScore"),
            }
        };

        boxBottom = Box("BoxBottom", "box");
        boxTop = Box("BoxTop", "box_top");
        spikes = Spikes();
        eater = Eater();
        carrotShadow = new Sprite("carrot_shadow", 0.5f, 0.15f);
        GameObject flat = Flat();
        app.model.obstacles = new ObstaclesModel
        {
            boxColors = new[] { 0xE57373, 0xFFB74D, 0x81C784, 0x64B5F6, 0xBA68C8 }.Select(Rgb).ToList(),
            backgroundColors = new[] { 0xFFEBEE, 0xFFF3E0, 0xE8F5E9, 0xE3F2FD, 0xF3E5F5 }.Select(Rgb).ToList(),
            startingPatterns = new List<GameObject> { Start() },
            // Easiest first: the further the run, the more of the list is picked from.
            patterns = new List<GameObject> { flat, Gap(), Gift(), EaterRow(), SpikedBox(), Stack(), Platform() },
            testPattern = flat,
            floor = Floor(),
            checkpoint = Checkpoint(),
            patternTextPrefab = PatternText(),
            checkPoints = new[] { 50, 100, 250, 500, 1000 },
        };
    }

    private static BonusModel.Bonus Bonus(string name, float duration, string description)
    {
        return new BonusModel.Bonus { name = name, duration = duration, description = description };
    }

    /// <summary>
    /// The skin: the "Player" collider and the clips whose events show the skin's frames.
    /// </summary>
    private static GameObject Skin()
    {
        GameObject skin = Prefab("Skin");
        skin.tag = "Player";
        skin.AddComponent<SpriteRenderer>();
        Collide(skin, 0.8f, 1f, false);
        Animator animator = skin.AddComponent<Animator>();
        skin.AddComponent<BunnyAnimatorHandler>();
        animator.entry = "run";
        animator.AddClip("run", 0.8f, true, null, null, Frames("RunAnimation", 8, 0.05f, 0.1f));
        animator.AddClip("inJump", 0.3f, false, null, null, Ev(0f, "JumpAnimation", 1), Ev(0.15f, "JumpAnimation", 2));
        animator.AddClip("inSlide", 0.2f, false, null, "slideUp", Frames("SlideAnimation", 2, 0f, 0.1f));
        animator.AddClip("slideUp", 0.2f, false, "run", null, Ev(0f, "SlideAnimation", 1), Ev(0.1f, "SlideAnimation", 0), Ev(0.2f, "SlideUpEnded"));
        animator.AddClip("inDrop", 0.2f, false, null, null, Frames("DropAnimation", 2, 0f, 0.1f));
        animator.AddClip("death", 0.8f, false, null, null, Frames("DeadAnimation", 4, 0f, 0.15f).Append(Ev(0.8f, "PlayerDeath")).ToArray());
        return skin;
    }

    private static GameObject Dust()
    {
        GameObject dust = Prefab("Dust");
        Draw(dust, "dust", 0.6f, 0.3f);
        Animator animator = dust.AddComponent<Animator>();
        animator.entry = "puff";
        animator.AddClip("puff", 0.3f);
        return dust;
    }

    /// <summary>
    /// The floor: ObstacleController puts it at y -5.1 and adds its trapdoor strip (y -5.3..-4.3)
    /// and the left-edge strip. Its own solid collider lies under the strip, y -6.6..-5.1, from the
    /// screen's left edge (x -9) on under the whole run ahead, so markers placed ahead are on it.
    /// </summary>
    private static GameObject Floor()
    {
        GameObject floor = Prefab("Floor");
        floor.tag = "Floor";
        Draw(floor, "floor", 18f, 1f);
        Collide(floor, 2200f, 1.5f, false, 1091f, -0.75f);
        return floor;
    }

    /// <summary>
    /// The distance marker. Its trigger rides at y -6, where only the floor's own collider is, so it
    /// leaves a Floor collider once a pass, just off the screen's left edge.
    /// </summary>
    private static GameObject Checkpoint()
    {
        GameObject checkpoint = Prefab("Checkpoint", 0f, -6f);
        checkpoint.tag = "Checkpoint";
        checkpoint.AddComponent<CheckpointHandler>();
        Rigidbody2D body = checkpoint.AddComponent<Rigidbody2D>();
        body.gravityScale = 0f;
        Collide(checkpoint, 0.5f, 0.5f, true);
        // The distance (ChangeText) on the marker itself; child 0 holds the best-score title.
        checkpoint.AddComponent<TextMesh>();
        Obj("CheckpointText", checkpoint.transform, 0f, 8f).AddComponent<TextMesh>();
        return checkpoint;
    }

    private static GameObject PatternText()
    {
        GameObject text = Prefab("PatternName");
        text.AddComponent<TextMesh>();
        return text;
    }

    /// <summary>
    /// A box: its trigger (tag Box) reaches 0.42 above the row's solid top, so a bunny standing on a
    /// row touches it; the child on the Shadows layer is what shadows and revives look for.
    /// </summary>
    private static GameObject Box(string name, string sprite)
    {
        GameObject box = Prefab(name);
        box.tag = "Box";
        Draw(box, sprite, BOX, BOX);
        Collide(box, BOX, BOX, true);
        GameObject shadow = Obj("BoxShadow", box.transform);
        shadow.layer = LayerMask.NameToLayer("Shadows");
        Collide(shadow, BOX, BOX, true);
        return box;
    }

    /// <summary>
    /// BoxSpawner puts spikes at (-1.8, -0.4) from the box (vertical) at y scale 0.9; the trigger's
    /// offset sets them against the box's left face (rotation plays no part in the collider).
    /// </summary>
    private static GameObject Spikes()
    {
        GameObject go = Prefab("Spikes");
        Draw(go, "spikes", 0.3f, 1.4f);
        Collide(go, 0.3f, 1.45f, true, 0.85f, 0.44f);
        return go;
    }

    private static GameObject Eater()
    {
        GameObject go = Prefab("Eater");
        Draw(go, "eater", 1f, 1f);
        go.AddComponent<EaterHandler>();
        Collide(go, 0.9f, 0.9f, true);
        return go;
    }

    // Patterns: cols boxes wide; each row, stack, carrot and pick-up is placed by box column.

    private static GameObject Start()
    {
        GameObject start = Pattern("Start", 16);
        Row(0, 16);
        Carrots(9, 3, 0f);
        return start;
    }

    private static GameObject Flat()
    {
        GameObject flat = Pattern("Flat", 8);
        Row(0, 8);
        Carrots(2, 4, 0f);
        return flat;
    }

    private static GameObject Gap()
    {
        GameObject gap = Pattern("Gap", 9);
        Row(0, 4);
        Row(5, 4);
        Carrot(3.5f, 1f);
        Carrot(4f, 1.5f);
        Carrot(4.5f, 1f);
        return gap;
    }

    private static GameObject Gift()
    {
        GameObject gift = Pattern("Gift", 8);
        Row(0, 8);
        GameObject pickUp = Obj("Gift", pattern, X(4f), GROUND + 1.7f);
        Draw(pickUp, "gift", 0.8f, 0.8f);
        pickUp.AddComponent<BonusHandler>();
        Collide(pickUp, 0.8f, 0.8f, true);
        return gift;
    }

    private static GameObject EaterRow()
    {
        GameObject row = Pattern("Eater", 8);
        Row(0, 2);
        Row(2, 6, 0, false, true);
        Carrots(4, 2, 2f);
        return row;
    }

    private static GameObject SpikedBox()
    {
        GameObject spiked = Pattern("Spikes", 8);
        Row(0, 8);
        Stack(5, 1, 1);
        Carrot(5f, BOX + 0.3f);
        return spiked;
    }

    private static GameObject Stack()
    {
        GameObject stack = Pattern("Stack", 8);
        Row(0, 8);
        Stack(4, 2, 0);
        Carrots(4, 2, 2 * BOX + 0.3f);
        return stack;
    }

    private static GameObject Platform()
    {
        GameObject platform = Pattern("Platform", 10);
        Row(0, 10);
        Row(4, 4, 2, true);
        Carrots(4, 4, 2 * BOX + 0.3f);
        return platform;
    }

    private static GameObject Pattern(string name, int cols)
    {
        GameObject root = Prefab(name);
        root.AddComponent<PatternHandler>().gridWorldSize = new Vector2(cols * BOX, 10f);
        pattern = root.transform;
        spawners = Obj("Spawners", pattern).transform;
        spawners.gameObject.AddComponent<SpawnersControl>();
        left = -cols * BOX / 2f;
        return root;
    }

    /// <summary>
    /// Centre x of box column col of the pattern being built.
    /// </summary>
    private static float X(float col)
    {
        return left + BOX * (col + 0.5f);
    }

    /// <summary>
    /// A row of boxes from column col, level rows of boxes above the ground.
    /// </summary>
    private static void Row(int col, int boxes, int level = 0, bool top = false, bool withEater = false)
    {
        Spawner(X(col) - 0.22f, GROUND + level * BOX, top ? BoxSpawner.Position.HorizontalTop : BoxSpawner.Position.HorizontalBottom, boxes, withEater, 0);
    }

    /// <summary>
    /// A stack standing on the ground row; its lowest spiked boxes have spikes on their left face.
    /// </summary>
    private static void Stack(int col, int boxes, int spiked)
    {
        Spawner(X(col) - 0.2f, GROUND + BOX, BoxSpawner.Position.VerticalBottom, boxes, false, spiked);
    }

    private static void Spawner(float x, float y, BoxSpawner.Position position, int boxes, bool withEater, int spiked)
    {
        GameObject go = Obj("Spawner", spawners, x, y);
        BoxSpawner spawner = go.AddComponent<BoxSpawner>();
        spawner.position = position;
        spawner.nrOfBoxes = boxes;
        spawner.spawnEater = withEater;
        spawner.spikesVertical = spiked > 0;
        spawner.nrOfSpikes = spiked;
        spawner.eater = eater;
        spawner.boxPrefabBottom = boxBottom;
        spawner.boxPrefabTop = boxTop;
        spawner.spikesPrefab = spikes;
        // BoxSpawner adds the row's solid collider here, lined up with the boxes.
        Obj("RowCollider", go.transform, 0.22f, 0f).AddComponent<BoxColliderHandler>();
    }

    private static void Carrots(int col, int count, float height)
    {
        for (int i = 0; i < count; i++)
            Carrot(col + i, height);
    }

    /// <summary>
    /// A carrot in its holder (it destroys its parent when taken), height above the bunny's middle
    /// on the ground row.
    /// </summary>
    private static void Carrot(float col, float height)
    {
        GameObject carrot = Obj("Carrot", Obj("CarrotHolder", pattern, X(col), GROUND + 1.3f + height).transform);
        Draw(carrot, "carrot", 0.5f, 0.8f);
        Collide(carrot, 0.5f, 0.8f, true);
        carrot.layer = LayerMask.NameToLayer("Ignore Raycast");
        Sound(carrot, "carrot");
        carrot.AddComponent<CarrotsHandler>().carrotShadow = carrotShadow;
    }
}
