/*
 * Builds the main menu scene in code: a localization object, the camera, two audio sources, the
 * splash, the Menu object with its controllers and animator clips, five panels, a circle and the
 * carrots popup. All four menu controllers are added to Menu before any button is made, so each
 * button can be bound to a controller method and each controller field can be filled from the
 * objects built after it. The last block hands MenuController every panel, main button, the
 * animator and the popup. Shop wires one shop controller's picture, price label and arrows, and
 * ColorChanger gives a button its colour-cycling component. Animator clips carry events by
 * function name, such as ScreensInit, HideSplash and ChangeTitleParent, and each is sent to the
 * GameObject that owns that Animator.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Make;

/// <summary>
/// The MainMenu scene: splash, menu with its panels (shop, scores, settings, info, bonuses) and the
/// carrots popup, as the scene file holds them.
/// </summary>
public static class MainMenuScene
{
    /// <summary>
    /// SKINS and SKIN_PRICES are parallel arrays of 12 entries each, so index i of one pairs with
    /// index i of the other; for example "pika" at index 5 costs 750. Adding a skin means adding
    /// its price at the same position.
    /// </summary>
    private static readonly string[] SKINS = { "funny", "loszka", "clown", "ninja", "pixel", "pika", "dziad", "afro", "mice", "pork", "kurak", "jelly" };
    private static readonly int[] SKIN_PRICES = { 0, 100, 200, 300, 500, 750, 1000, 1500, 2000, 3000, 5000, 10000 };
    /// <summary>
    /// The same eight keys fill bonuses.keys and name the eight labels under the bonuses panel, in
    /// this order, so keys[i] and descriptions[i] always belong together.
    /// </summary>
    private static readonly string[] BONUS_KEYS = { "bonusImmortal", "bonusSmaller", "bonusCarrotsInfo", "bonusHighJump", "bonusTripleJump", "bonusSlow", "bonusSpeed", "bonusScore" };

    public static void Build()
    {
        Obj("Localization").AddComponent<LocalizationManager>();
        GameObject camera = Obj("Main Camera");
        // At z = -10 the camera sits in front of content placed at z = 0.
        camera.transform.localPosition = new Vector3(0f, 0f, -10f);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();

        // Both sources are handed to SettingsController further down, as musicSource and
        // audioSource.
        AudioSource music = Sound(Obj("MenuMusic"), "menu_music");
        AudioSource buttonSound = Sound(Obj("ButtonSound"), "button");

        // Splash: its clip shows the first skin's run frames twice, then hands over.
        GameObject splash = Ui<Image>("Splash", null).gameObject;
        SplashScreenController splashController = splash.AddComponent<SplashScreenController>();
        splashController.renderer = Ui<Image>("SplashBunny", splash.transform);
        Animator splashAnimator = splash.AddComponent<Animator>();
        splashAnimator.entry = "Splash";
        // The second run starts at 0.8 s, half of the 1.6 s length, and the HideSplash event sits
        // at 1.6 s, the clip's very end. That event is sent to the Splash object, where
        // SplashScreenController is the component added here.
        splashAnimator.AddClip("Splash", 1.6f, false, null, null,
            Frames("RunAnimation", 8, 0f, 0.1f).Concat(Frames("RunAnimation", 8, 0.8f, 0.1f)).Append(Ev(1.6f, "HideSplash")).ToArray());
        splashAnimator.AddClip("Hide", 0.5f);

        GameObject menu = Obj("Menu");
        // The controllers share the Menu GameObject, so the events of menuAnimator's clips reach
        // whichever of them has a method of that name.
        MenuController menuController = menu.AddComponent<MenuController>();
        SettingsController settings = menu.AddComponent<SettingsController>();
        ScoresController scores = menu.AddComponent<ScoresController>();
        BonusesController bonuses = menu.AddComponent<BonusesController>();
        Animator menuAnimator = menu.AddComponent<Animator>();
        // The entry clip sets the screens up; HideSplash raises the menu from behind the splash (it
        // is triggered before the Animator's first frame, so it sets the screens up too).
        menuAnimator.entry = "Menu";
        // ScreensInit sits at time 0, so it fires on the Animator's very first tick.
        menuAnimator.AddClip("Menu", 0.5f, false, null, null, Ev(0f, "ScreensInit"));
        // ChangeTitleParent fires at 1 s, the end of this clip.
        menuAnimator.AddClip("HideSplash", 1f, false, null, null, Ev(0f, "ScreensInit"), Ev(1f, "ChangeTitleParent"));
        // The clip name "Score" differs from the button name "Scores". Each panel clip names Back
        // as its exit, so when the bool of the same name turns false while that clip plays, Back
        // begins.
        foreach (string panel in new[] { "Shop", "Info", "Score", "Settings", "Bonuses" })
            menuAnimator.AddClip(panel, 0.5f, false, null, "Back");
        menuAnimator.AddClip("Back", 0.5f);

        Transform panels = Obj("Panels", menu.transform).transform;
        GameObject title = Ui<Image>("Title", menu.transform).gameObject;

        Transform main = Obj("MainPanel", panels).transform;
        // Each main button is bound to the menuController method that opens its panel. The
        // returned Button objects are kept for the member assignments at the end of Build.
        Button play = Btn("Play", main, menuController.Play);
        Button shopButton = Btn("Shop", main, menuController.Shop);
        Button scoresButton = Btn("Scores", main, menuController.Score);
        Button settingsButton = Btn("Settings", main, menuController.Settings);
        Button infoButton = Btn("Info", main, menuController.Info);
        Button bonusesButton = Btn("Bonuses", main, menuController.Bonuses);
        // Only Play gets the colour-cycling effect among the main buttons.
        ColorChanger(play.gameObject);

        // Shop: the skins and, below them, the carrot packs.
        RectTransform shop = Panel("ShopPanel", panels);
        // The skin shop and the pack shop are both children of ShopPanel and share the Shop wiring
        // below.
        BunnyShopController skins = Obj("SkinShop", shop).AddComponent<BunnyShopController>();
        Shop(skins, "Skin", SKINS.Select(s => new Sprite(s)), SKIN_PRICES);
        skins.getFor = Label("SkinReach", skins.transform);
        skins.carrotsNumber = Label("Wallet", skins.transform);
        CarrotShopController packs = Obj("PackShop", shop).AddComponent<CarrotShopController>();
        // Enumerable.Range(1, 4) gives 1 to 4, so the sprites are carrots_pack_1 to
        // carrots_pack_4, priced 1, 2, 3 and 5 in the same order.
        Shop(packs, "Pack", Enumerable.Range(1, 4).Select(i => new Sprite("carrots_pack_" + i)), new[] { 1, 2, 3, 5 });
        // The label's Text sits on the same object as the TextChangeAnimator that Shop added to
        // it, so GetComponent finds that Text. This call sets "1$", the first pack's price.
        packs.price.GetComponent<Text>().text = "1$";
        Btn("ShopBack", shop, menuController.BackButton);

        RectTransform scoresPanel = Panel("ScoresPanel", panels);
        scores.HighScore = Label("Best", scoresPanel);
        scores.SecondScore = Label("Second", scoresPanel);
        scores.ThirdScore = Label("Third", scoresPanel);
        scores.ForthScore = Label("Fourth", scoresPanel);
        scores.TotalCarrots = Label("TotalCarrots", scoresPanel);
        // Leaderboards is handled by ScoresController, while Achievements goes through
        // MenuController.
        Btn("Leaderboards", scoresPanel, scores.ShowLeaderboards);
        Btn("Achievements", scoresPanel, menuController.ShowAchievements);
        Btn("ScoresBack", scoresPanel, menuController.BackButton);

        RectTransform settingsPanel = Panel("SettingsPanel", panels);
        settings.audioButton = Btn("Sound", settingsPanel, settings.AudioSound);
        settings.musicButton = Btn("Music", settingsPanel, settings.MusicSound);
        // Controls, NoAds and Restore get no listener here and are only handed to
        // SettingsController as fields.
        settings.controllsButton = Btn("Controls", settingsPanel);
        settings.adsButton = Btn("NoAds", settingsPanel);
        settings.adsButton.gameObject.AddComponent<Shadow>();
        settings.restoreButton = Btn("Restore", settingsPanel);
        settings.languageName = Label("Language", settingsPanel);
        // The lambdas capture settings, and the argument is the language index: 0 for English and
        // 1 for Polski.
        Btn("English", settingsPanel, () => settings.ChangeLanguage(0));
        Btn("Polski", settingsPanel, () => settings.ChangeLanguage(1));
        Btn("SettingsBack", settingsPanel, menuController.BackButton);
        // Each toggle gets an on and an off sprite for SettingsController to choose between.
        settings.musicOn = new Sprite("music_on");
        settings.musicOff = new Sprite("music_off");
        settings.audioOn = new Sprite("audio_on");
        settings.audioOff = new Sprite("audio_off");
        settings.swipeOn = new Sprite("swipe_on");
        settings.swipeOff = new Sprite("swipe_off");
        settings.musicSource = music;
        settings.audioSource = buttonSound;

        RectTransform infoPanel = Panel("InfoPanel", panels);
        // The info controller lives on the panel itself and receives the two store sprites and the
        // Store button's Image.
        infoController info = infoPanel.gameObject.AddComponent<infoController>();
        info.androidButton = new Sprite("google_play");
        info.iOSButton = new Sprite("app_store");
        info.button = Btn("Store", infoPanel).GetComponent<Image>();
        Btn("Logo", infoPanel, info.LogoPressed);
        Btn("Caffeine", infoPanel, info.CaffeinePressed);
        Btn("HelpInfo", infoPanel, info.HelpInfoPressed);
        Btn("InfoBack", infoPanel, menuController.BackButton);

        RectTransform bonusesPanel = Panel("BonusesPanel", panels);
        bonuses.keys = BONUS_KEYS.ToList();
        // Because keys and descriptions are both built from BONUS_KEYS, both lists have 8 entries
        // in the same order.
        bonuses.descriptions = BONUS_KEYS.Select(key => Label(key, bonusesPanel)).ToList();
        Btn("BonusesBack", bonusesPanel, menuController.BackButton);

        GameObject circle = Ui<Image>("Circle", null).gameObject;
        // The circle starts at zero scale, so it is invisible until something scales it up;
        // MenuController receives it below.
        circle.transform.localScale = Vector3.zero;

        GameObject popup = Ui<Image>("CarrotsPopup", null).gameObject;
        CarrotsPopupController popupController = popup.AddComponent<CarrotsPopupController>();
        Label("PopupText", popup.transform, "20000 carrots");
        // The second argument names the member of popupController that receives the button.
        Set(popupController, "closePopupButton", Btn("PopupClose", popup.transform));
        Button buy = Btn("PopupBuy", popup.transform);
        ColorChanger(buy.gameObject);
        Set(popupController, "purchase20000CarrotsButton", buy);
        // The popup's children are built while it is still active, and only then is the whole
        // popup hidden.
        popup.SetActive(false);

        menuController.title = title;
        menuController.shop = shop;
        menuController.scores = scoresPanel;
        menuController.settings = settingsPanel;
        menuController.info = infoPanel;
        menuController.bonuses = bonusesPanel;
        menuController.splashScreen = splash;
        menuController.circle = circle;
        menuController.menuAnimator = menuAnimator;
        menuController.PlayButton = play.gameObject;
        // These six buttons and the popup are passed by member name through Set, while the fields
        // above are assigned directly.
        Set(menuController, "carrotsPopup", popup);
        Set(menuController, "scoresButton", scoresButton);
        Set(menuController, "shopButton", shopButton);
        Set(menuController, "settingsButton", settingsButton);
        Set(menuController, "infoButton", infoButton);
        Set(menuController, "playButton", play);
        Set(menuController, "bonusesButton", bonusesButton);
    }

    /// <summary>
    /// A shop's picture (tap or click buys, a sideways drag browses), its price label and arrows.
    /// </summary>
    private static void Shop(ShopController shop, string name, IEnumerable<Sprite> sprites, IEnumerable<int> prices)
    {
        // Both sequences are turned into lists so the controller can index them; sprites[i] and
        // prices[i] describe the same item.
        shop.sprites = sprites.ToList();
        shop.prices = prices.ToList();
        Button picture = Btn(name, shop.transform, shop.Buy);
        shop.image = picture.GetComponent<Image>();
        // Only pointer enter and pointer exit are hooked on the picture; the click itself calls
        // shop.Buy through the button.
        EventTrigger swipe = picture.gameObject.AddComponent<EventTrigger>();
        On(swipe, EventTriggerType.PointerEnter, shop.PointerEnter);
        On(swipe, EventTriggerType.PointerExit, shop.PointerExit);
        // TextChangeAnimator reads the Text on its own object, so it is added to the label that
        // holds the price.
        shop.price = Label(name + "Price", shop.transform).gameObject.AddComponent<TextChangeAnimator>();
        shop.leftArrow = Btn(name + "Prev", shop.transform, shop.Prev).gameObject;
        shop.rightArrow = Btn(name + "Next", shop.transform, shop.Next).gameObject;
    }

    private static void ColorChanger(GameObject button)
    {
        ButtonColorChanger changer = button.AddComponent<ButtonColorChanger>();
        changer.firstColor = Rgb(0xFFA726);
        changer.secondColor = Rgb(0xFFE082);
        changer.speed = 0.5f;
        // The image starts at firstColor, the colour the changer begins from.
        button.GetComponent<Image>().color = changer.firstColor;
    }
}
