/*
 * Builds every scene in code and registers each builder with the engine, with the Menu first and
 * the 75 level scenes last. Each builder creates GameObjects through the small helpers at the end
 * of the class and sets the game scripts' fields directly, so each reference those scripts read,
 * such as popups, texts, templates and sprites, is an object made here. Art is a fresh named
 * Sprite, and a button's image is named after its lowercased object name. Every level has the same
 * layout except levels 5 and 10, which add a black enemy cell. Template objects sit under inactive
 * Prefabs roots.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CompleteProject;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;

/// <summary>
/// The game's scenes as the engine loads them: just the objects, names, tags, components and
/// fields that the scripts look up, blank placeholder art, and buttons wired to the scripts'
/// handlers as the inspector would have wired them.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// This one count drives both the registered level scenes and the number of level buttons on
    /// the select screen.
    /// </summary>
    public const int LevelCount = 75;

    /// <summary>In build order: Menu is scene 0.</summary>
    public static void Register()
    {
        // Registration order gives the build indices: Menu 0, NewSelectLevel 1, Features 2, then
        // Level N at N + 2.
        EngineHost.AddScene("Menu", Menu);
        EngineHost.AddScene("NewSelectLevel", NewSelectLevel);
        EngineHost.AddScene("Features", Features);
        for (int i = 1; i <= LevelCount; i++)
        {
            // A for loop has one variable for all its iterations. Without this copy, every level
            // lambda would read the value after the loop ends, 76.
            int level = i;
            EngineHost.AddScene("Scenes/Levels/Level" + level, () => Level(level));
        }
    }

    static void Menu()
    {
        // The menu scene holds a GameManager object carrying audio, ad and push components.
        var manager = Make("GameManager");
        manager.AddComponent<GameManager>();
        manager.AddComponent<AudioSource>();
        manager.AddComponent<GoogleAdmob>();
        manager.AddComponent<PushNotification>();
        MainCamera();

        var canvas = Make("Canvas");
        var ui = canvas.AddComponent<UIManager>();
        Button("NewGame", canvas, ui.NewGame, "New game");
        Button("Features", canvas, ui.Features, "Features");
        Button("Exit", canvas, ui.Exit, "Exit");
        // Both toggles get all four sprites; isMusic alone tells them apart. The button is made
        // with no listener and no label.
        foreach (bool isMusic in new[] { true, false })
        {
            var toggle = Button(isMusic ? "Music" : "Sounds", canvas, null).gameObject.AddComponent<TriggerMusic>();
            toggle.isMusic = isMusic;
            toggle.playMusic = Art("music-on");
            toggle.muteMusic = Art("music-off");
            toggle.playSounds = Art("sounds-on");
            toggle.muteSounds = Art("sounds-off");
        }
    }

    static void NewSelectLevel()
    {
        // The select screen's text slots are empty labels that the controls script is handed by
        // transform.
        var root = Make("NewLevelControls");
        var controls = root.AddComponent<NewLevelControls>();
        controls.selectedStar = Art("star");
        controls.unselectedStar = Art("star-empty");
        controls.vialText = Label("VialText", root, "").transform;
        controls.seasonsText = Label("SeasonText", root, "").transform;
        controls.starsText = Label("StarsText", root, "").transform;
        controls.starsNeedText = Label("StarsNeedText", root, "").transform;
        controls.grids = Make("grids", root).transform;
        // Buttons are named Level1 to Level75 and labelled with their number. Each has a
        // SelectImage child and three blank Image children tagged "Star".
        for (int i = 1; i <= LevelCount; i++)
        {
            var button = Button("Level" + i, controls.grids.gameObject, null, "" + i).gameObject;
            Make("SelectImage", button).AddComponent<Image>().sprite = Art("passed");
            for (int s = 1; s <= 3; s++)
            {
                var star = Make("Star" + s, button);
                star.tag = "Star";
                star.AddComponent<Image>();
            }
        }
        var seasons = Make("Seasons", root);
        // The five season pages are Season1 to Season5, and each one's sprite name is its
        // lowercased object name.
        controls.Seasons = Enumerable.Range(1, 5).Select(s => Make("Season" + s, seasons)).ToArray();
        foreach (var page in controls.Seasons) page.AddComponent<Image>().sprite = Art(page.name.ToLowerInvariant());
        controls.prevButton = Button("Prev", root, controls.PreviousSeason).gameObject;
        controls.nextButton = Button("Next", root, controls.NextSeasons).gameObject;
        // Build index 0 is the Menu scene.
        Button("Menu", root, () => controls.LevelToLoad(0), "Menu");

        var locked = Make("Lock", root);
        controls.lockSeasons = locked.transform;
        var lockPopup = Popup("LockPopup", locked);
        // The firstText and secondText objects each end up holding a translated label and a
        // StarText label. Transform.Find fetches the holder just made so the second label can go
        // under it.
        Translated("needStars", Make("firstText", lockPopup), "needStars");
        Label("StarText", lockPopup.transform.Find("firstText").gameObject, "");
        Translated("haveStars", Make("secondText", lockPopup), "haveStars");
        Label("StarText", lockPopup.transform.Find("secondText").gameObject, "");
        Translated("openSeason", lockPopup, "openSeason");
        Button("Unlock", lockPopup, controls.unlockSeason, "1000");

        controls.noVialsPopup = Popup("NoVialsPopup", root);
        Translated("needMoreFlasks", controls.noVialsPopup, "needMoreFlasks");
        Button("NotNow", controls.noVialsPopup, controls.CloseNoVialsPopup, "Not now");
        Button("ToStore", controls.noVialsPopup, controls.ToStore, "Go to store!");

        Button("Privacy", root, controls.openPrivacy, "Privacy");
        controls.privacyPopup = Popup("PrivacyPopup", root);
        Button("Open", controls.privacyPopup, controls.openPrivacyURL, "Privacy policy");
        Button("Close", controls.privacyPopup, controls.closePrivacy, "Close");

        controls.ratePopup = Popup("RatePopup", root);
        Translated("rateText1", controls.ratePopup, "rateText1");
        // Select is lazy; ToArray builds all five stars now. Each lambda gets its own s, so Star1
        // to Star5 call changeStars with 0 to 4.
        controls.ratingStars = Enumerable.Range(0, 5)
            .Select(s => Button("Star" + (s + 1), controls.ratePopup, () => controls.changeStars(s)).transform).ToArray();
        Button("Rate", controls.ratePopup, controls.goToMarket, "Rate");
        Button("Close", controls.ratePopup, controls.closeRatePopup, "Close");

        // The skin button template is made under a root deactivated first, so it never shows or
        // runs on its own.
        var prefabs = Make("Prefabs");
        prefabs.SetActive(false);
        var skinButton = Button("SkinButton", prefabs, null).gameObject;
        Make("Sprite", skinButton).AddComponent<Image>();
        Button("ButtonPrice", skinButton, null, "");
        Make("Selected", skinButton).AddComponent<Image>().sprite = Art("selected");

        var skinRoot = Make("SkinManager");
        var skinManager = skinRoot.AddComponent<SkinManager>();
        // One grid object is made under SkinManager for each entry in the Skins component's
        // propertyName.
        skinManager.skins = MakeSkins(skinRoot).transform;
        skinManager.grids = skinManager.skins.GetComponent<Skins>().propertyName.Select(group => Make(group, skinRoot).transform).ToArray();
        skinManager.SkinButtonPrefab = skinButton.transform;

        var popupsRoot = Make("LevelPopups");
        var popups = popupsRoot.AddComponent<LevelPopups>();
        // Purchaser shares an object with LevelPopups, and the shop's buy buttons call it
        // directly.
        var purchaser = popupsRoot.AddComponent<Purchaser>();
        Button("Gift", popupsRoot, popups.GiftIsOpen, "Gift");
        popups.popup = Popup("GiftPopup", popupsRoot);
        Translated("doublePrize", popups.popup, "doublePrize");
        // The watch-video button gets no listener here; only the helper component is added to it.
        Button("WatchVideo", popups.popup, null, "Watch video").gameObject.AddComponent<GoogleAdmobRewardButtonHelper>();
        Button("Close", popups.popup, popups.GiftIsClose, "Close");
        Button("Vials", popupsRoot, popups.VialIsOpen, "Flasks");
        popups.vialPopup = Popup("VialPopup", popupsRoot);
        Translated("buyInStoreText", popups.vialPopup, "buyInStoreText");
        Button("Close", popups.vialPopup, popups.VialIsClose, "Close");
        Button("Shop", popupsRoot, popups.ShopIsOpen, "Shop");
        popups.ShopPopup = Popup("ShopPopup", popupsRoot);
        Button("Buy500", popups.ShopPopup, purchaser.Buyflasks500, "500");
        Button("Buy1500", popups.ShopPopup, purchaser.Buyflasks1500, "1500");
        Button("Buy5000", popups.ShopPopup, purchaser.Buyflasks5000, "5000");
        Button("Buy10000", popups.ShopPopup, purchaser.Buyflasks10000, "10000");
        Button("Buy20000", popups.ShopPopup, purchaser.Buyflasks20000, "20000");
        Button("BuySale10000", popups.ShopPopup, purchaser.Buysaleflasks10000, "10000");
        Button("Restore", popups.ShopPopup, purchaser.RestorePurchases, "Restore");
        var money = Make("Money", popups.ShopPopup);
        money.AddComponent<UpdateDifferentValue>();
        Label("MoneyText", money, "");
        Button("Close", popups.ShopPopup, popups.ShopIsClose, "Close");

        var saleRoot = Make("SaleManager");
        var sale = saleRoot.AddComponent<SaleManager>();
        Button("Sale", saleRoot, sale.ShowSale, "Sale");
        sale.SalePopup = Popup("SalePopup", saleRoot);
        // The object is named HurryUp, while the translation key is lowercase hurryUp.
        Translated("HurryUp", sale.SalePopup, "hurryUp");
        Button("Close", sale.SalePopup, sale.CloseSale, "Close");

        VialCounter();
        var decoration = Make("Decoration");
        // The animator is present but starts disabled.
        decoration.AddComponent<Animator>().enabled = false;
        decoration.AddComponent<LevelAnimation>();
    }

    static void Features()
    {
        var preview = Make("IconPreview");
        // The preview gets three icon sprites, in this order.
        preview.AddComponent<IconPreview>().icons = new[] { Art("icon-speed"), Art("icon-mass"), Art("icon-shield") };

        var video = Make("VideoTutorial");
        // The video player gets a named 640x360 clip, and a RawImage sits beside it.
        video.AddComponent<VideoPlayer>().clip = new VideoClip("tutorial", 640, 360);
        video.AddComponent<RawImage>();
        video.AddComponent<VideoTutorial>();

        var canvas = Make("Canvas");
        // The calls are wrapped in lambdas, so GameManager.GM is read when a button is clicked,
        // not while the scene is built.
        Button("VirusMass", canvas, () => GameManager.GM.ActiveVirusMassAchieve(), "50");
        Button("DefendCircle", canvas, () => GameManager.GM.IncreaseDefendCircleAchieve(), "50");
        // Back loads build index 0, the Menu.
        Button("Back", canvas, () => SceneManager.LoadScene(0), "Back");
        VialCounter();
    }

    /// <summary>
    /// The level number is used only to pick whether the extra black enemy cell appears.
    /// </summary>
    static void Level(int level)
    {
        MainCamera();
        var background = Make("Background");
        // The background sprite is 10 by 10, and the same transform is given to the level script
        // as its resizable area.
        background.AddComponent<SpriteRenderer>().sprite = new Sprite("background", 10, 10);

        var prefabs = Make("Prefabs");
        prefabs.SetActive(false);
        var skins = MakeSkins(prefabs);

        // The germ template lives under the inactive Prefabs root and is handed to the level
        // script by transform.
        var germ = Make("Virus", prefabs);
        germ.AddComponent<Virus>().acceleration = 8;
        germ.AddComponent<SpriteRenderer>().sprite = Art("germ");
        germ.AddComponent<Rigidbody2D>().drag = 0.97f;
        germ.AddComponent<CircleCollider2D>().radius = 0.08f;
        germ.AddComponent<Animator>();

        var shield = Make("DefendCircle", prefabs);
        var defend = shield.AddComponent<DefendCircle>();
        defend.bossSprite = Art("shield-boss");
        // Shield power falls from 1 at time 0 to 0.4 at time 1.
        defend.powerOverTime = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 0.4f));
        shield.AddComponent<SpriteRenderer>().sprite = Art("shield");
        var shieldCollider = shield.AddComponent<CircleCollider2D>();
        shieldCollider.isTrigger = true;
        shieldCollider.radius = 1.6f;

        var damage = Make("DamageNumber", prefabs);
        damage.AddComponent<Text>();
        damage.AddComponent<DamageNumber>();

        var manager = Make("CurrentLevelManager");
        var script = manager.AddComponent<CurrentLevelManagerScript>();
        Make("canvasForEffect", manager);
        // The chance rises through 0.05, 0.3 and 0.6 at curve times 0, 0.5 and 1.
        script.AIShootProbability = new AnimationCurve(new Keyframe(0, 0.05f), new Keyframe(0.5f, 0.3f), new Keyframe(1, 0.6f));
        script.resizableArea = background.transform;
        script.virus = germ.transform;

        var guide = Make("GuidePanel");
        var guideText = Label("GuideText", guide, "");
        // The tag is how this label is told apart, since it is otherwise a plain empty Text.
        guideText.tag = "GuideText";

        // Each call takes a name, team, type, x, y, starting count and maximum count.
        var cells = new List<Bact>
        {
            Cell("PlayerCell", Team.Player, BactType.Regular, -1.4f, -3, 30, 100),
            Cell("PlayerDoctor", Team.Player, BactType.Doctor, 1.4f, -3, 20, 60),
            Cell("NeutralCell", Team.Neutral, BactType.Regular, -1.4f, 0.5f, 10, 60),
            Cell("EnemyCell", Team.PinkEnemy, BactType.Regular, 1.4f, 3, 10, 100),
        };
        // Levels 5 and 10 add a fifth cell above the pink enemy.
        if (level == 5 || level == 10) cells.Add(Cell("BlackEnemyCell", Team.BlackEnemy, BactType.Regular, -1.4f, 3.5f, 10, 100));
        foreach (Bact cell in cells)
        {
            // The sprite lists hold one entry per Team name, in the enum's declared order, such as
            // "cell-Player".
            cell.regularSprite = Enum.GetNames(typeof(Team)).Select(team => Art("cell-" + team)).ToList();
            cell.doctorSprite = Enum.GetNames(typeof(Team)).Select(team => Art("doctor-" + team)).ToList();
            // Every cell shares the same shield, damage number and skins templates.
            cell.defendCircle = shield.transform;
            cell.damageNumber = damage;
            cell.skins = skins.transform;
        }
        // Both rocks are trigger circles with mirrored x positions, and each one's sprite is named
        // after its object.
        Rock("SlowRock", 2.4f, -1.2f).AddComponent<RockSlow>();
        Rock("DieRock", -2.4f, -1.2f).AddComponent<RockDie>();

        var screens = Make("ScreenManager").AddComponent<ScreenManager>();

        // Popups made with a null parent are root objects.
        var pre = Popup("PreLevelPopup", null);
        script.PreLevelPopup = pre;
        script.PreLevel = Label("Title", pre, "").transform;
        var preLevel = pre.AddComponent<PreLevelPopup>();
        preLevel.descriptionText = Label("Description", pre, "").transform;
        // Each of Speed, Odds and Mass holds a Button child, which holds an Image child showing
        // the chosen-effect sprite.
        preLevel.effects = new[] { "Speed", "Odds", "Mass" }.Select(name =>
        {
            var effect = Make(name, pre);
            var toggle = Button("Button", effect, null);
            Make("Image", toggle.gameObject).AddComponent<Image>().sprite = Art("effect-chosen");
            return effect.transform;
        }).ToArray();
        var start = Button("Start", pre, preLevel.StartLevel, "Start level");
        // The Start button carries two listeners on one click: StartLevel, added first, then
        // PreLevelPopupIsClose.
        start.onClick.AddListener(script.PreLevelPopupIsClose);

        var win = Popup("WinPopup", null);
        script.WinPopup = win;
        script.WinLevel = Label("Title", win, "").transform;
        Translated("Awesome", win, "awesomeText");
        var animation = win.AddComponent<WinScreenAnimation>();
        // FirstPopup is made inline here and looked up again by name when the Vials label is
        // added.
        var progress = Make("Progress", Make("FirstPopup", win));
        // The fill curve runs linearly from 0 to 1.
        animation.circleFilledAnimation = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
        animation.selectedStar = Art("star");
        animation.unselectedStar = Art("star-empty");
        // Stars, Stars2 and Stars3 each get a blank Image and a disabled Animator.
        animation.stars = new[] { "Stars", "Stars2", "Stars3" }.Select(name =>
        {
            var star = Make(name, progress);
            star.AddComponent<Image>();
            star.AddComponent<Animator>().enabled = false;
            return star.transform;
        }).ToArray();
        var bar = Make("Bar", progress).AddComponent<Image>();
        bar.sprite = Art("bar");
        animation.LoadingBar = bar.transform;
        animation.SecondsText = Label("Seconds", progress, "").transform;
        animation.maxText = Label("Max", progress, "").transform;
        animation.minText = Label("Min", progress, "").transform;
        // The vials label starts as "+100" and has a disabled Animator.
        var vials = Label("Vials", win.transform.Find("FirstPopup").gameObject, "+100").gameObject;
        vials.AddComponent<Animator>().enabled = false;
        animation.vialCount = vials.transform;
        Button("Next", win, screens.NextLevel, "Next level");
        Button("Restart", win, screens.RestartLevel, "Restart");
        Button("Menu", win, screens.MenuScreen, "Menu");
        Button("Shop", win, screens.ShopFromGame, "Shop");

        var lose = Popup("LosePopup", null);
        script.LosePopup = lose;
        script.LoseLevel = Label("Title", lose, "").transform;
        Translated("Lost", lose, "lostText");
        Button("Restart", lose, screens.RestartLevel, "Play again!");
        Button("Menu", lose, screens.MenuScreen, "Menu");
        Button("Shop", lose, screens.ShopFromGame, "Shop");

        var pauseRoot = Make("PauseScreen");
        var pause = pauseRoot.AddComponent<PauseScreen>();
        Button("Pause", pauseRoot, pause.showPause, "Pause");
        pause.PausePopup = Popup("PausePopup", pauseRoot);
        Translated("Title", pause.PausePopup, "pause");
        Button("Resume", pause.PausePopup, pause.ResumeGame, "Resume");
        Button("Menu", pause.PausePopup, screens.MenuScreen, "Main menu");

        // The level script is given the counter's root object, not its Text child.
        script.VialText = VialCounter();
    }

    /// <summary>
    /// Each cell is tagged "Bact" and has a kinematic body and a collider of radius 1.2. Its
    /// SpriteRenderer starts with no sprite. Its Arrow, Aim, Selected and Text children are made in
    /// that order.
    /// </summary>
    static Bact Cell(string name, Team team, BactType type, float x, float y, float count, float max)
    {
        var go = Make(name);
        go.tag = "Bact";
        go.transform.position = new Vector3(x, y, 0);
        var bact = go.AddComponent<Bact>();
        bact.team = team;
        bact.bactType = type;
        bact.virusCount = count;
        bact.maxVirusCount = max;
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<Rigidbody2D>().isKinematic = true;
        go.AddComponent<CircleCollider2D>().radius = 1.2f;
        Make("Arrow", go).AddComponent<SpriteRenderer>().sprite = Art("arrow");
        Make("Aim", go).AddComponent<SpriteRenderer>().sprite = Art("aim");
        Make("Selected", go).AddComponent<SpriteRenderer>().sprite = Art("selected");
        Label("Text", go, "");
        return bact;
    }

    /// <summary>
    /// A rock is a trigger circle of radius 0.35 at the given world point, with no script; the
    /// caller adds one.
    /// </summary>
    static GameObject Rock(string name, float x, float y)
    {
        var rock = Make(name);
        rock.transform.position = new Vector3(x, y, 0);
        rock.AddComponent<SpriteRenderer>().sprite = Art(name);
        var collider = rock.AddComponent<CircleCollider2D>();
        collider.isTrigger = true;
        collider.radius = 0.35f;
        return rock;
    }

    /// <summary>
    /// Four groups of four entries each, with icons named group-index, such as "spriteForMoney-2".
    /// </summary>
    static Skins MakeSkins(GameObject parent)
    {
        var skins = Make("Skins", parent).AddComponent<Skins>();
        Func<string, List<SkinStuff>> group = name =>
            Enumerable.Range(0, 4).Select(i => new SkinStuff { icon = Art(name + "-" + i) }).ToList();
        skins.spriteForMoney = group("spriteForMoney");
        skins.spriteForRareMoney = group("spriteForRareMoney");
        skins.spriteForPush = group("spriteForPush");
        skins.spriteForPushWithKey = group("spriteForPushWithKey");
        return skins;
    }

    /// <summary>
    /// The camera sits at z = -10 with x and y at 0, which ToScreen takes as the screen centre. It
    /// carries three AudioSources.
    /// </summary>
    static void MainCamera()
    {
        var camera = Make("Main Camera");
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 0, -10);
        camera.AddComponent<Camera>();
        for (int i = 0; i < 3; i++) camera.AddComponent<AudioSource>();
    }

    /// <summary>
    /// The counter's text is an empty child named Text. The root object is returned.
    /// </summary>
    static GameObject VialCounter()
    {
        var counter = Make("VialCounter");
        counter.AddComponent<VialAnimation>();
        Label("Text", counter, "");
        return counter;
    }

    /// <summary>
    /// Passing false to SetParent keeps the new object's local transform as it is. With no parent,
    /// the object is a scene root.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        return go;
    }

    /// <summary>
    /// Each call makes a new Sprite, so two calls with one name give distinct objects.
    /// </summary>
    static Sprite Art(string name)
    {
        return new Sprite(name);
    }

    static Text Label(string name, GameObject parent, string text)
    {
        var label = Make(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// The label starts empty; only the key is set here.
    /// </summary>
    static void Translated(string name, GameObject parent, string key)
    {
        Label(name, parent, "").gameObject.AddComponent<I18nHelper>().key = key;
    }

    /// <summary>
    /// Every popup is an Image showing the shared "popup" sprite.
    /// </summary>
    static GameObject Popup(string name, GameObject parent)
    {
        var popup = Make(name, parent);
        popup.AddComponent<Image>().sprite = Art("popup");
        return popup;
    }

    /// <summary>
    /// The image sprite is the lowercased name, so "ToStore" shows "tostore". A null handler adds
    /// no listener. A Text child is added only when a label is given, which is what Show prints for
    /// the button.
    /// </summary>
    static Button Button(string name, GameObject parent, UnityAction onClick, string label = null)
    {
        var go = Make(name, parent);
        go.AddComponent<Image>().sprite = Art(name.ToLowerInvariant());
        var button = go.AddComponent<Button>();
        if (onClick != null) button.onClick.AddListener(onClick);
        if (label != null) Label("Text", go, label);
        return button;
    }
}
