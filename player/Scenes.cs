// The game's scenes and prefabs, built in code as the Unity editor would have saved them.
using System.Collections.Generic;
using DalvoNo.Misc;
using TapjoyUnity.Internal;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static SceneKit;

public static class Scenes
{
    private static readonly Color Gold = Rgb(1f, 0.82f, 0.04f);
    private static readonly Color Grey = Rgb(0.5f, 0.5f, 0.5f);
    private static readonly Color Dark = Rgb(0.16f, 0.17f, 0.24f);
    private static readonly Color[] BallColors = { Rgb(0.3f, 0.8f, 1f), Rgb(1f, 0.55f, 0.2f), Rgb(0.75f, 0.35f, 1f) };

    /// <summary>Registers scene 0 "Preload", scene 1 "Game" (level system) and scene 2 "Collect button" (temp score).</summary>
    public static void Register()
    {
        EngineHost.RegisterScene(0, "Preload", BuildPreload);
        EngineHost.RegisterScene(1, "Game", () => BuildGame(false));
        EngineHost.RegisterScene(2, "Collect button", () => BuildGame(true));
    }

    private static Camera MakeCamera()
    {
        GameObject go = Obj("Main Camera", null);
        go.transform.position = new Vector3(0f, 0f, -10f);
        Camera cam = go.AddComponent<Camera>();
        cam.orthographic = true;
        cam.orthographicSize = 8f;
        cam.backgroundColor = Color.black;
        return cam;
    }

    private static Upgrade TapUpgrade()
    {
        return new Upgrade
        {
            Id = "tap", Name = L("Tap", "Tapoter"), Icon = Art("TapIcon"), BaseCost = 10, CostMultiplier = 1.15f,
            BaseValue = 1, ValueMultiplier = 1, TutorialTexts = new[] { "Upgrade your tap!" }, TutorialLevels = new[] { 0 }
        };
    }

    private static Upgrade BallUpgrade(int i)
    {
        string[] en = { "Basic ball", "Fast ball", "Heavy ball" };
        string[] fr = { "Balle simple", "Balle rapide", "Balle lourde" };
        double[] cost = { 15, 250, 4000 };
        float[] costMultiplier = { 1.16f, 1.18f, 1.2f };
        double[] value = { 1, 6, 50 };
        double[] valueMultiplier = { 1, 3, 25 };
        return new Upgrade
        {
            Id = "ball" + (i + 1), Name = L(en[i], fr[i]), BaseCost = cost[i], CostMultiplier = costMultiplier[i],
            BaseValue = value[i], ValueMultiplier = valueMultiplier[i], FirstLevelFree = i == 0,
            TutorialTexts = new[] { i == 0 ? "Unlock your first ball for free!" : "New ball available!" },
            TutorialLevels = new[] { -1 }
        };
    }

    private static Ball MakeBall(string name, Transform parent, float x, float y, int i, Sprite sprite)
    {
        GameObject go = Obj(name, parent, x, y);
        go.transform.localScale = Vector3.one * 0.35f;
        SpriteRenderer sr = go.AddComponent<SpriteRenderer>();
        sr.sprite = sprite;
        sr.color = BallColors[i];
        go.AddComponent<CircleCollider2D>().radius = 0.5f;
        go.AddComponent<Rigidbody2D>().gravityScale = 0f;
        Ball ball = go.AddComponent<Ball>();
        ball.Upgrade = BallUpgrade(i);
        ball.Speed = new[] { 5f, 7f, 6f }[i];
        return ball;
    }

    private static void BuildPreload()
    {
        ClickSound = new AudioClip { name = "Click" };
        MakeCamera();

        GameObject preload = Obj("Preload", null);
        Set(preload.AddComponent<Preload>(), "preloadDuration", 2f);
        preload.AddComponent<DontDestroyOnLoad>();
        preload.AddComponent<FPSManager>();
        preload.AddComponent<FPSDisplayer>();
        preload.AddComponent<TapjoyUnityInit>();

        GameObject ads = Obj("AdManager", null);
        AdManager adManager = ads.AddComponent<AdManager>();
        adManager.debug = false;
        adManager.sandbox = true;
        adManager.androidBannerAdUnit = "3f2c9a1e7b5d4e08a6c1f0b2d9e47a15";
        adManager.androidInterstitialAdUnit = "8d41b7e2c0a94f6b9e3d5a7c1b2f0e64";
        adManager.androidRewardedVideoAdUnit = "c7a05e93d2b14f8aa16e4c0b9d3f72e8";
        adManager.androidBannerAdUnitSandbox = "5e1b0c7d93a24f6e8c2d4a1b7f09e3c6";
        adManager.androidInterstitialAdUnitSandbox = "a47d2e90c1b3485f96e0d7c2b5a1f83e";
        adManager.androidRewardedVideoAdUnitSandbox = "e02f6b4c8d7a4193b5c1e9d0a3f72b58";
        ads.AddComponent<DontDestroyOnLoad>();

        GameObject tenjinGo = Obj("TenjinManager", null);
        TenjinManager tenjin = Set(tenjinGo.AddComponent<TenjinManager>(), "API_KEY", "YOUR_TENJIN_API_KEY", "debug", false);
        tenjinGo.AddComponent<DontDestroyOnLoad>();

        // The developer menu (kept by SceneSelector itself).
        GameObject dev = Ui("DeveloperMenu", null, 540f, 960f, 1080f, 1920f);
        SceneSelector selector = dev.AddComponent<SceneSelector>();
        DebugUI debugUi = dev.AddComponent<DebugUI>();
        Button toggle = Btn("Toggle", dev.transform, 480f, 900f, 110f, 110f, "Dev");
        GameObject menu = Ui("Menu", dev.transform, 0f, 450f, 1040f, 760f);
        menu.AddComponent<Image>().color = new Color(0f, 0f, 0f, 0.8f);
        Button reset = Btn("Reset", menu.transform, -360f, 300f, 320f, 110f, "Reset data");
        GameObject sceneButtons = Ui("Scenes", menu.transform, 180f, 300f, 640f, 110f);
        Button adUnit = Btn("AdUnit", menu.transform, -360f, 160f, 320f, 110f, "AdUnit", null, () => selector.ToggleAdUnitBtn());
        Button debugAd = Btn("DebugAd", menu.transform, 0f, 160f, 320f, 110f, "Debug", null, () => selector.ToggleDebugBtn());
        Btn("NoAds", menu.transform, 360f, 160f, 320f, 110f, "No ads", null, () => selector.NoAds());
        Btn("AddBall", menu.transform, -360f, 20f, 320f, 110f, "Add ball", null, () => selector.AddBall());
        Btn("AddMoney", menu.transform, 0f, 20f, 320f, 110f, "Add money", null, () => selector.AddMoney());
        Btn("ShowNote", menu.transform, 360f, 20f, 320f, 110f, "Show note", null, () => selector.ShowNote());
        Btn("ShowIDFA", menu.transform, -360f, -120f, 320f, 110f, "Show IDFA", null, () => selector.ShowIDFA());
        Btn("TenjinEvent", menu.transform, 0f, -120f, 320f, 110f, "Tenjin event", null, () => tenjin.SendEventTest());
        Btn("TenjinTransaction", menu.transform, 360f, -120f, 320f, 110f, "Tenjin transaction", null, () => tenjin.SendTransactionTest());
        Btn("ResetPrefs", menu.transform, 0f, -260f, 320f, 110f, "Reset prefs & quit", null, () => debugUi.ResetPlayerPrefs());
        Text debugText = Label("DebugText", dev.transform, 0f, -350f, 1040f, 700f, "");
        DebugText log = debugText.gameObject.AddComponent<DebugText>();
        Btn("Clear", debugText.transform, 420f, 300f, 180f, 90f, "Clear", null, () => log.ClearLog());

        Button sceneButtonPrefab = Btn("SceneButton", null, 0f, 0f, 120f, 100f, "0");
        EngineHost.Prefab(sceneButtonPrefab.gameObject);
        Ball ballPrefab = MakeBall("Ball", null, 0f, 0f, 0, Art("Ball"));
        EngineHost.Prefab(ballPrefab.gameObject);

        Set(selector, "adManager", adManager, "ballPrefab", ballPrefab, "toggleBtn", toggle, "menu", menu, "resetBtn", reset,
            "sceneBtnContainer", sceneButtons.GetComponent<RectTransform>(), "sceneBtnPrefab", sceneButtonPrefab,
            "adUnitBtn", adUnit, "debugAdBtn", debugAd, "adDebugTextObj", debugText.gameObject);
    }

    /// <summary>The game scene; collect = scene 2 (temp score and collect button, blocks on the timer).</summary>
    private static void BuildGame(bool collect)
    {
        ClickSound = new AudioClip { name = "Click" };
        Sprite ballSprite = Art("Ball");
        Sprite blockSprite = Art("Block");
        GameManager gm = null;
        BoosterManager boosterManager = null;
        Booster ballsBooster = null;
        Booster tapBooster = null;
        InAppManager inApp = null;
        BallSpriteManager ballLook = null;
        BlockSpriteManager blockLook = null;
        ColorsManager colors = null;
        CollectButton collectComp = null;

        MakeCamera();
        Obj("ForcePreload", null).AddComponent<ForcePreload>();
        Set(Obj("TranslationManager", null).AddComponent<TranslationManager>(), "language", SystemLanguage.English, "autoDetectLanguage", true);

        // World: walls, block zone, blocks and balls.
        GameObject bordersGo = Obj("Borders", null);
        Borders borders = bordersGo.AddComponent<Borders>();
        borders.offset = 192;
        borders.gameHeight = 1080;
        BoxCollider2D Wall(string name, bool trigger)
        {
            BoxCollider2D c = Obj(name, bordersGo.transform).AddComponent<BoxCollider2D>();
            c.isTrigger = trigger;
            return c;
        }
        BoxCollider2D zone = Wall("BlockZone", true);
        Set(borders, "topCollider", Wall("Top", false), "botCollider", Wall("Bottom", false), "leftCollider", Wall("Left", false),
            "rightCollider", Wall("Right", false), "blockZone", zone);

        GameObject floatGo = Obj("FloatText", null);
        TextMeshPro floatTmp = floatGo.AddComponent<TextMeshPro>();
        floatTmp.fontSize = 6f;
        floatTmp.color = Gold;
        FloatText floatText = Set(floatGo.AddComponent<FloatText>(), "text", floatTmp, "duration", 1f, "speed", 1f);
        EngineHost.Prefab(floatGo);

        GameObject blockGo = Obj("Block", null);
        Block block = blockGo.AddComponent<Block>();
        blockGo.AddComponent<BoxCollider2D>().size = Vector2.one;
        Obj("Sprite", blockGo.transform).AddComponent<SpriteRenderer>().sprite = blockSprite;
        block.Text = Obj("Life", blockGo.transform).AddComponent<TextMesh>();
        block.Text.fontSize = 60;
        block.Text.color = Color.black;
        ParticleSystem Particles(string name)
        {
            GameObject go = Obj(name, blockGo.transform);
            go.AddComponent<TempObject>().Duration = 1f;
            return go.AddComponent<ParticleSystem>();
        }
        block.HitParticles = Particles("HitParticles");
        block.DeathParticles = Particles("DeathParticles");
        block.ColorGradient = new Gradient();
        block.ColorGradient.SetKeys(
            new[] { new GradientColorKey(Rgb(1f, 0.3f, 0.3f), 0f), new GradientColorKey(Rgb(1f, 0.8f, 0.2f), 0.5f), new GradientColorKey(Rgb(0.3f, 0.75f, 1f), 1f) },
            new[] { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) });
        block.Tutorial = true;
        Set(block, "floatTextPrefab", floatText, "showFloatText", true);
        EngineHost.Prefab(blockGo);

        BlockSpawner spawner = Set(Obj("BlockSpawner", null).AddComponent<BlockSpawner>(), "BlockPrefab", block,
            "BlockSpawnInterval", 1.5f, "BlockSize", 0.8f, "BlockSizeInterval", 0.5f, "BlockZone", zone);
        LevelSystem levelSystem = Set(Obj("LevelSystem", null).AddComponent<LevelSystem>(), "blockSpawner", spawner,
            "baseLife", 40f, "lifeMultiplier", 1.3f, "minBlocksCount", 4, "maxBlocksCount", 8, "ShowFSAfterLevelComplete", true);

        GameObject balls = Obj("Balls", null);
        BallSetupHelper helper = balls.AddComponent<BallSetupHelper>();
        helper.BaseCost = 15f;
        helper.CostMultiplier = 16f;
        helper.BallOffset = 1;
        helper.LevelOffset = 1;
        helper.BasePower = 1f;
        helper.PowerMultiplier = 7f;
        Tap tap = Obj("Tap", balls.transform).AddComponent<Tap>();
        tap.Upgrade = TapUpgrade();
        MakeBall("Ball1", balls.transform, -2f, 0f, 0, ballSprite);
        MakeBall("Ball2", balls.transform, 0f, 2f, 1, ballSprite);
        MakeBall("Ball3", balls.transform, 2f, 0f, 2, ballSprite);

        // The upgrade panel prefab.
        GameObject up = Ui("UpgradeUI", null, 0f, 0f, 1000f, 160f);
        up.AddComponent<Image>().color = Dark;
        UpgradeUI upgradeUi = up.AddComponent<UpgradeUI>();
        Image icon = Img("Icon", up.transform, -420f, 0f, 120f, 120f);
        Image upgradeIcon = Img("UpgradeIcon", up.transform, -350f, -50f, 50f, 50f, Art("UpgradeIcon"));
        Text upName = Label("Name", up.transform, -120f, 40f, 380f, 60f, "");
        Text upLevel = Label("Level", up.transform, -120f, -10f, 380f, 40f, "");
        Text upValue = Label("Value", up.transform, -120f, -55f, 380f, 40f, "");
        GameObject buy = Ui("BuyButton", up.transform, 320f, 0f, 300f, 120f);
        buy.AddComponent<Image>().color = Gold;
        Button buyButton = buy.AddComponent<Button>();
        ButtonEvents events = Set(buy.AddComponent<ButtonEvents>(), "rect", buy.GetComponent<RectTransform>(), "callbackSound", new AudioClip { name = "Buy" });
        TextMeshProUGUI cost = Ui("Text", buy.transform, 30f, 0f, 220f, 100f).AddComponent<TextMeshProUGUI>();
        Image arrowImage = Img("Arrow", buy.transform, -110f, 0f, 60f, 60f);
        UpgradeArrow arrow = Set(arrowImage.gameObject.AddComponent<UpgradeArrow>(), "Image", arrowImage,
            "upgradeColorActive", Rgb(0.2f, 0.85f, 0.3f), "upgradeColorInactive", Grey,
            "iconNormal", Art("ArrowUp"), "iconLocked", Art("Lock"), "iconUnlock", Art("Unlock"));
        GameObject tutorial = Ui("Tutorial", up.transform, 320f, 110f, 380f, 80f);
        tutorial.AddComponent<Image>();
        Text tutorialText = Label("Text", tutorial.transform, 0f, 0f, 360f, 70f, "");
        tutorial.SetActive(false);
        Set(upgradeUi, "NameText", upName, "LevelText", upLevel, "BuyButtonText", cost, "BuyButton", buyButton, "ButtonEvents", events,
            "Icon", icon, "UpgradeIcon", upgradeIcon, "UpgradeArrow", arrow, "CurrentValueText", upValue, "Tutorial", tutorial,
            "TutorialText", tutorialText, "standardCostBtnText", "{0}", "NewUpgrade", true, "lvlString", L("Lvl {0}", "Niv. {0}"));
        EngineHost.Prefab(up);

        // UI canvas: top bar, game screen, bottom bar with the tabs, overlays.
        GameObject canvas = Ui("Canvas", null, 540f, 960f, 1080f, 1920f);
        GameResizer resizer = canvas.AddComponent<GameResizer>();
        GameObject top = Ui("TopBar", canvas.transform, 0f, 864f, 1080f, 192f);
        top.AddComponent<Image>().color = Dark;
        GameUIManager gui = top.AddComponent<GameUIManager>();
        gui.ScoreText = Label("Score", top.transform, -270f, 40f, 500f, 90f, "0");
        gui.RewardText = Label("Reward", top.transform, -270f, -50f, 500f, 60f, "");
        gui.LevelText = Label("Level", top.transform, 270f, 60f, 360f, 60f, "Level 1");
        Image bar = Img("ProgressBar", top.transform, 270f, 10f, 360f, 30f);
        bar.color = Grey;
        gui.ProgressBar = Img("Fill", bar.transform, 0f, 0f, 360f, 30f);
        gui.ProgressBar.color = Gold;
        gui.ProgressBar.fillAmount = 0f;
        gui.doubleColor = Gold;
        Set(gui, "lvlString", L("Level {0}", "Niveau {0}"));
        Image soundIcon = Img("Sound", top.transform, 490f, 60f, 70f, 70f);
        if (collect)
        {
            gui.TempScoreText = Label("TempScore", top.transform, 0f, -50f, 300f, 60f, "0");
            gui.CollectButton = Btn("CollectButton", top.transform, 300f, -50f, 300f, 80f, null, L("Collect", "Récupérer"), () => gm.CollectTempScore());
            gui.CollectButton.onClick.AddListener(() => collectComp.Disable());
            collectComp = Set(gui.CollectButton.gameObject.AddComponent<CollectButton>(), "button", gui.CollectButton, "delay", 5f);
        }
        GameObject screen = Ui("GameScreen", canvas.transform, 0f, 228f, 1080f, 1080f);
        gui.TapZone = screen.AddComponent<TapZone>();

        GameObject bottom = Ui("BottomBar", canvas.transform, 0f, -636f, 1080f, 648f);
        bottom.AddComponent<Image>().color = Dark;
        TabsManager tabs = bottom.AddComponent<TabsManager>();
        GameObject tabButtons = Ui("TabButtons", bottom.transform, 0f, 264f, 1080f, 120f);
        Button upgradesButton = Btn("UpgradesButton", tabButtons.transform, -360f, 0f, 350f, 110f, null, L("Upgrades", "Améliorations"));
        Button boosterButton = Btn("BoosterButton", tabButtons.transform, 0f, 0f, 350f, 110f, null, L("Boosters", "Boosts"));
        Button settingsButton = Btn("SettingsButton", tabButtons.transform, 360f, 0f, 350f, 110f, null, L("Settings", "Réglages"));
        GameObject tabRoot = Ui("Tabs", bottom.transform, 0f, -60f, 1080f, 528f);
        GameObject upgradesTab = Ui("Upgrades", tabRoot.transform, 0f, 0f, 1080f, 528f);
        Transform content = Ui("Content", upgradesTab.transform, 0f, 0f, 1040f, 528f).transform;
        GameObject boosterTab = Ui("Booster", tabRoot.transform, 0f, 0f, 1080f, 528f);
        GameObject settingsTab = Ui("Settings", tabRoot.transform, 0f, 0f, 1080f, 528f);
        Set(tabs, "tabButtons", new[] { upgradesButton, boosterButton, settingsButton }, "tabs", new[] { upgradesTab, boosterTab, settingsTab },
            "inactiveButtonColor", Dark, "inactiveTextColor", Rgb(0.7f, 0.7f, 0.7f), "activeButtonColor", Gold, "activeTextColor", Color.black);
        Set(boosterButton.gameObject.AddComponent<BoosterTutorial>(), "boosterButton", boosterButton.GetComponent<Image>(),
            "boosterText", boosterButton.GetComponentInChildren<Text>(), "tutorialPosition", boosterButton.gameObject,
            "textColor", Color.white, "buttonColor", Rgb(1f, 0.45f, 0.1f), "buttonImage", Art("TabGlow"),
            "levelSystem", levelSystem, "tabsManager", tabs);

        // Booster tab: one row per booster, its button watches a rewarded video for that booster.
        BoosterBtn BoosterRow(string name, float y, LocalizedString title, UnityAction watch)
        {
            GameObject row = Ui(name, boosterTab.transform, 0f, y, 1000f, 200f);
            Label("Title", row.transform, -250f, 50f, 480f, 60f, null, title);
            Text desc = Label("Description", row.transform, -250f, -30f, 480f, 60f, "");
            Button b = Btn("Button", row.transform, 300f, 0f, 340f, 140f, "Boost", null, watch);
            Image videoIcon = Img("Icon", b.transform, -130f, 0f, 60f, 60f, Art("VideoIcon"));
            return Set(row.AddComponent<BoosterBtn>(), "descText", desc, "btn", b, "btnImage", b.GetComponent<Image>(),
                "btnText", b.GetComponentInChildren<Text>(), "btnIcon", videoIcon, "iconActiveColor", Color.white,
                "iconInactiveColor", Grey, "descInactiveColor", Rgb(0.75f, 0.75f, 0.75f),
                "extendString", L("Extend", "Prolonger"), "boostString", L("Boost", "Booster"), "unavailableString", L("No video", "Pas de vidéo"));
        }
        BoosterBtn ballsBoosterUi = BoosterRow("BallsBooster", 120f, L("Balls power x2", "Puissance des balles x2"), () => boosterManager.WatchRV(ballsBooster));
        BoosterBtn tapBoosterUi = BoosterRow("TapBooster", -120f, L("Tap power x2", "Puissance du tap x2"), () => boosterManager.WatchRV(tapBooster));

        // Settings tab.
        Transform st = settingsTab.transform;
        Button soundButton = Btn("Sound", st, -360f, 190f, 330f, 110f, "Mute sound");
        Image soundButtonIcon = Img("Icon", soundButton.transform, -130f, 0f, 60f, 60f);
        Button noAds = Btn("NoAds", st, 0f, 190f, 330f, 110f, "Remove ads", null, () => inApp.BuyNoAds());
        Image noAdsIcon = Img("Icon", noAds.transform, -130f, 0f, 60f, 60f, Art("NoAdsIcon"));
        Text price = Label("Price", st, 0f, 110f, 330f, 50f, "");
        Button restore = Btn("Restore", st, 360f, 190f, 330f, 110f, "Restore", null, () => inApp.RestorePurchases());
        Image restoreIcon = Img("Icon", restore.transform, -130f, 0f, 60f, 60f, Art("RestoreIcon"));
        restore.gameObject.AddComponent<RestorePurchaseAndroid>();
        Image Preview(Button b)
        {
            return Img("Preview", b.transform, 120f, 0f, 70f, 70f);
        }
        CheckboxImage Check(Button b)
        {
            GameObject check = Img("Check", b.transform, 120f, 0f, 70f, 70f).gameObject;
            return Set(check.AddComponent<CheckboxImage>(), "spriteIfTrue", Art("CheckOn"), "spriteIfFalse", Art("CheckOff"));
        }
        Image ballPreview = Preview(Btn("BallSprite", st, -360f, 50f, 330f, 110f, null, L("Ball skin", "Apparence des balles"), () => ballLook.OpenEditorForSpriteChange()));
        Image ballColorPreview = Preview(Btn("BallColor", st, 0f, 50f, 330f, 110f, null, L("Ball colour", "Couleur des balles"), () => ballLook.OpenEditorForColorChange()));
        Image blockPreview = Preview(Btn("BlockSprite", st, 360f, 50f, 330f, 110f, null, L("Block skin", "Apparence des blocs"), () => blockLook.OpenEditorForSpriteChange()));
        CheckboxImage textCheck = Check(Btn("BlockText", st, -360f, -90f, 330f, 110f, null, L("Block life", "Vie des blocs"), () => blockLook.ToggleText()));
        CheckboxImage colorCheck = Check(Btn("BlockColor", st, 0f, -90f, 330f, 110f, null, L("Block colours", "Couleurs des blocs"), () => blockLook.ToggleUseColor()));
        Image backgroundPreview = Preview(Btn("Background", st, 360f, -90f, 330f, 110f, null, L("Background", "Arrière-plan"), () => colors.OpenEditorForBackgroundColorChange()));
        GameObject backgroundColors = Ui("BackgroundColors", st, 0f, -210f, 1000f, 100f);
        Button colorButtonPrefab = Btn("ColorButton", null, 0f, 0f, 90f, 90f, null);
        EngineHost.Prefab(colorButtonPrefab.gameObject);
        Set(backgroundColors.AddComponent<BackgroundColors>(), "btnPrefab", colorButtonPrefab, "container", backgroundColors.GetComponent<RectTransform>(),
            "colors", new[] { Color.black, Rgb(0.1f, 0.12f, 0.3f), Rgb(0.25f, 0.05f, 0.2f), Rgb(0.05f, 0.2f, 0.1f), Rgb(0.3f, 0.3f, 0.3f) });

        // Overlays.
        GameObject popup = Ui("PassiveIncomePopup", canvas.transform, 0f, 0f, 900f, 700f);
        popup.AddComponent<Image>().color = Dark;
        PassiveGenerationUI passiveUi = popup.AddComponent<PassiveGenerationUI>();
        passiveUi.HeaderText = Label("Header", popup.transform, 0f, 220f, 800f, 150f, null, L("While you were away, your balls earned:", "Pendant votre absence, vos balles ont gagné :"));
        passiveUi.RewardText = Label("Reward", popup.transform, 0f, 50f, 800f, 120f, "0");
        passiveUi.CollectBtn = Btn("Collect", popup.transform, -220f, -220f, 380f, 130f, null, L("Collect", "Récupérer"));
        passiveUi.DoubleCollectBtn = Btn("DoubleCollect", popup.transform, 220f, -220f, 380f, 130f, "Collect x2");
        Set(passiveUi, "unavailableString", L("Video unavailable", "Vidéo indisponible"), "doubleCollectString", L("Collect x2", "Récupérer x2"));

        GameObject editor = Ui("ColorEditor", canvas.transform, 0f, 0f, 1000f, 1300f);
        editor.AddComponent<Image>().color = Dark;
        Set(editor.AddComponent<ResetPositionAtAwake>(), "isActiveByDefault", true);
        ColorEditor colorEditor = editor.AddComponent<ColorEditor>();
        Label("Title", editor.transform, 0f, 590f, 900f, 80f, null, L("Choose a colour", "Choisissez une couleur"));
        GameObject presets = Ui("Presets", editor.transform, 0f, 400f, 900f, 260f);
        GameObject pickerGo = Ui("ColorPicker", editor.transform, 0f, -80f, 900f, 640f);
        ColorPicker picker = pickerGo.AddComponent<ColorPicker>();
        Image colorPreview = Img("Preview", pickerGo.transform, 0f, 240f, 200f, 120f);
        ColorPickerComp Channel(string name, float y, Color tint)
        {
            GameObject go = Ui(name, pickerGo.transform, 0f, y, 860f, 90f);
            Image swatch = go.AddComponent<Image>();
            swatch.color = tint;
            ColorPickerComp comp = go.AddComponent<ColorPickerComp>();
            Slider slider = Ui("Slider", go.transform, 60f, 0f, 700f, 60f).AddComponent<Slider>();
            slider.minValue = 0f;
            slider.maxValue = 1f;
            slider.onValueChanged.AddListener(comp.UpdateValue);
            return Set(comp, "color", swatch, "slider", slider);
        }
        Set(picker, "colorPreview", colorPreview, "redComp", Channel("Red", 110f, Color.red), "greenComp", Channel("Green", 0f, Color.green),
            "blueComp", Channel("Blue", -110f, Color.blue), "alphaComp", Channel("Alpha", -220f, Color.white));
        Btn("Apply", editor.transform, 220f, -560f, 380f, 120f, null, L("Apply", "Appliquer"), () => colorEditor.ApplyChanges());
        Btn("Cancel", editor.transform, -220f, -560f, 380f, 120f, null, L("Cancel", "Annuler"), () => colorEditor.CancelChanges());
        GameObject colorBtnGo = Ui("ColorEditorBtn", null, 0f, 0f, 100f, 100f);
        Image colorBtnImage = colorBtnGo.AddComponent<Image>();
        Button colorBtn = colorBtnGo.AddComponent<Button>();
        colorBtnGo.AddComponent<ButtonClickSound>().ClickSound = ClickSound;
        ColorEditorBtn colorEditorBtn = Set(colorBtnGo.AddComponent<ColorEditorBtn>(), "button", colorBtn, "image", colorBtnImage);
        EngineHost.Prefab(colorBtnGo);
        Set(colorEditor, "prefab", colorEditorBtn, "container", presets.transform, "colorPicker", picker, "presetColors", new[]
        {
            Color.white, Rgb(1f, 0.3f, 0.3f), Rgb(1f, 0.6f, 0.2f), Gold, Rgb(0.3f, 0.9f, 0.4f), Rgb(0.3f, 0.75f, 1f), Rgb(0.6f, 0.4f, 1f), Rgb(1f, 0.45f, 0.8f)
        });

        GameObject spriteEditorGo = Ui("SpriteEditor", canvas.transform, 0f, 0f, 1000f, 900f);
        spriteEditorGo.AddComponent<Image>().color = Dark;
        Set(spriteEditorGo.AddComponent<ResetPositionAtAwake>(), "isActiveByDefault", true);
        SpriteEditor spriteEditor = spriteEditorGo.AddComponent<SpriteEditor>();
        Label("Title", spriteEditorGo.transform, 0f, 390f, 900f, 80f, null, L("Choose a skin", "Choisissez une apparence"));
        GameObject sprites = Ui("Sprites", spriteEditorGo.transform, 0f, 50f, 900f, 500f);
        Btn("Close", spriteEditorGo.transform, 0f, -360f, 380f, 120f, null, L("Close", "Fermer"), () => spriteEditor.CloseEditor());
        GameObject spriteBtnGo = Ui("SpriteEditorBtn", null, 0f, 0f, 140f, 140f);
        Image spriteBtnImage = spriteBtnGo.AddComponent<Image>();
        Button spriteBtn = spriteBtnGo.AddComponent<Button>();
        spriteBtnGo.AddComponent<ButtonClickSound>().ClickSound = ClickSound;
        SpriteEditorBtn spriteEditorBtn = Set(spriteBtnGo.AddComponent<SpriteEditorBtn>(), "button", spriteBtn, "image", spriteBtnImage);
        EngineHost.Prefab(spriteBtnGo);
        Set(spriteEditor, "prefab", spriteEditorBtn, "container", sprites.transform,
            "sprites", new[] { Art("Star"), Art("Heart"), Art("Diamond"), Art("Smiley"), Art("Football") });

        GameObject note = Ui("RatingPopup", canvas.transform, 0f, 0f, 900f, 700f);
        note.AddComponent<Image>().color = Dark;
        note.AddComponent<CanvasGroup>();
        NotationManager notation = note.AddComponent<NotationManager>();
        Text noteTitle = Label("Title", note.transform, 0f, 220f, 800f, 150f, null, L("Do you enjoy Idle Balls? Rate us!", "Vous aimez Idle Balls ? Notez-nous !"));
        GameObject stars = Ui("Stars", note.transform, 0f, 0f, 800f, 150f);
        NoteStar[] noteStars = new NoteStar[5];
        for (int i = 0; i < noteStars.Length; i++)
        {
            Button b = Btn("Star" + (i + 1), stars.transform, -320f + 160f * i, 0f, 140f, 140f, null);
            b.GetComponent<Image>().sprite = Art("Star");
            noteStars[i] = Set(b.gameObject.AddComponent<NoteStar>(), "button", b, "image", b.GetComponent<Image>(), "starOn", Gold, "starOff", Grey);
        }
        GameObject badNote = Label("BadNote", note.transform, 0f, 0f, 800f, 200f, null,
            L("Thank you! We will work hard to make the game even better.", "Merci ! Nous allons travailler dur pour améliorer le jeu.")).gameObject;
        badNote.SetActive(false);
        Btn("Later", note.transform, 0f, -250f, 300f, 100f, null, L("Later", "Plus tard"), () => notation.HideMenu());
        Set(notation, "isEnabled", true, "noteStars", noteStars, "noteObjects", new[] { noteTitle.gameObject, stars }, "badNoteObjects", new[] { badNote });

        GameObject alert = Ui("NewVersionAlert", canvas.transform, 0f, 0f, 900f, 600f);
        alert.AddComponent<Image>().color = Dark;
        CanvasGroup alertGroup = alert.AddComponent<CanvasGroup>();
        NewVersionAlertUI alertUi = alert.AddComponent<NewVersionAlertUI>();
        Label("Title", alert.transform, 0f, 180f, 800f, 150f, null, L("A new version is here! Here is a gift:", "Une nouvelle version est là ! Voici un cadeau :"));
        Text alertScore = Label("Score", alert.transform, 0f, 20f, 800f, 100f, "0");
        Button ok = Btn("OK", alert.transform, 0f, -200f, 300f, 110f, null, L("OK", "OK"));
        Set(alertUi, "okButton", ok, "scoreText", alertScore, "canvasGroup", alertGroup);

        GameObject bubble = Ui("TutorialBubble", canvas.transform, 0f, 0f, 600f, 200f);
        bubble.AddComponent<Image>();
        Text bubbleText = Label("Text", bubble.transform, 0f, 0f, 560f, 180f, null, L("Hold the button to buy faster!", "Maintenez le bouton pour acheter plus vite !"));
        Set(bubble.AddComponent<TutorialBubble>(), "tutorialText", bubbleText);

        Set(resizer, "topBar", top.GetComponent<RectTransform>(), "bottomBar", bottom.GetComponent<RectTransform>(),
            "gameScreen", screen.GetComponent<RectTransform>(), "borders", borders, "offset", 192, "gameHeight", 1080);

        // Managers on always-active objects.
        GameObject look = Obj("Customization", null);
        ballLook = Set(look.AddComponent<BallSpriteManager>(), "image", ballPreview, "colorImage", ballColorPreview, "defaultSprite", ballSprite);
        blockLook = Set(look.AddComponent<BlockSpriteManager>(), "image", blockPreview, "showTextCheckbox", textCheck, "useColorCheckbox", colorCheck);
        colors = Set(look.AddComponent<ColorsManager>(), "backgroundColorImage", backgroundPreview);

        Set(soundIcon.gameObject.AddComponent<MuteButton>(), "btn", soundButton, "icon", soundIcon, "btnIcon", soundButtonIcon,
            "btnText", soundButton.GetComponentInChildren<Text>(), "mutedSprite", Art("SoundOff"), "unmutedSprite", Art("SoundOn"),
            "muteBtnSprite", Art("MuteButton"), "unmuteBtnSprite", Art("UnmuteButton"),
            "turnOffString", L("Mute sound", "Couper le son"), "turnOnString", L("Unmute sound", "Activer le son"));

        GameObject shop = Obj("Shop", null);
        InternetManager internet = shop.AddComponent<InternetManager>();
        inApp = Set(shop.AddComponent<InAppManager>(), "internetManager", internet);
        Set(shop.AddComponent<NoAdsButton>(), "internetManager", internet, "inAppManager", inApp, "button", noAds, "priceText", price,
            "btnText", noAds.GetComponentInChildren<Text>(), "btnIcon", noAdsIcon, "purchasedColor", Grey, "notPurchasedColor", Gold,
            "restoreButton", restore, "restoreBtnText", restore.GetComponentInChildren<Text>(), "restoreBtnIcon", restoreIcon,
            "buyString", L("Remove ads", "Supprimer les pubs"), "purchasedString", L("Ads removed", "Pubs supprimées"),
            "restoreString", L("Restore purchases", "Restaurer les achats"), "notConnectedString", L("Not connected", "Non connecté"));

        GameObject boosters = Obj("Boosters", null);
        boosterManager = boosters.AddComponent<BoosterManager>();
        Booster MakeBooster(string name, string id, string source, BoosterBtn ui, UnityAction start, UnityAction end)
        {
            Booster b = Obj(name, boosters.transform).AddComponent<Booster>();
            b.UI = ui;
            b.Id = id;
            b.Source = source;
            b.Duration = 30;
            b.MaxDuration = 120;
            b.SecondsMultiplier = 1;
            b.DurationUnit = "s";
            b.OnBoosterStart = new UnityEvent();
            b.OnBoosterStart.AddListener(start);
            b.OnBoosterEnd = new UnityEvent();
            b.OnBoosterEnd.AddListener(end);
            return Set(b, "timeString", L("Duration", "Durée"));
        }
        ballsBooster = MakeBooster("BallsX2", "balls_x2", "Booster balls x2", ballsBoosterUi, () => gm.AddPowerMultiplier(1), () => gm.RemovePowerMultiplier(1));
        tapBooster = MakeBooster("TapX2", "tap_x2", "Booster tap x2", tapBoosterUi, () => gm.AddTapMultiplier(1), () => gm.RemoveTapMultiplier(1));
        Set(boosterManager, "boosters", new List<Booster> { ballsBooster, tapBooster });

        Obj("PassiveGeneration", null).AddComponent<PassiveGeneration>().UI = passiveUi;

        gm = Obj("GameManager", null).AddComponent<GameManager>();
        gm.UpgradeUIPrefab = upgradeUi;
        gm.UpgradeParent = content;
        gm.BlockSpawner = spawner;
        gm.Tap = tap;
        gm.BallsGroup = balls;
        gm.LevelSystem = levelSystem;
        gm.UseLevelSystem = !collect;
        gm.AdsEnabled = true;
        gm.BannerEnabled = true;
        gm.FSEnabled = true;
        gm.UseNewReward = true;
        Set(gm, "useTempScore", collect, "boosterManager", boosterManager);
    }
}
