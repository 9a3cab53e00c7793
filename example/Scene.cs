/*
 * Builds the game's object hierarchy in code. System objects go at the root, template objects
 * under an inactive Prefabs holder, and a viewport's ScrollRect content holds five screens placed
 * on a slot grid. Each screen is then filled with its widgets, and button, toggle, slider and
 * navigation events are wired to the game scripts' methods. Build runs inside Simulator.LoadScene,
 * and Awake and OnEnable run only once everything is built, so within Build a field may be set in
 * any order. Every helper returns the new component, so making an object and storing it in a field
 * is a single line.
 */
using AssemblyCSharp;
using DigitalRubyShared;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds in code what the game's scene held: the objects, their components, the inspector values
/// and the button wiring. It does Unity's part only; the game's scripts do the rest.
/// </summary>
public static class Scene
{
    /// <summary>
    /// The viewport's size in portrait layout; Commands.CurrentScreen uses it to find the
    /// viewport's centre.
    /// </summary>
    public const float Width = 1080, Height = 1920;

    /// <summary>
    /// SetParent with worldPositionStays false makes x and y local to the parent. The cast means
    /// every object made here must carry a RectTransform. The default size is 100x100.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, float width = 100, float height = 100)
    {
        var g = new GameObject(name);
        g.transform.SetParent(parent, false);
        g.transform.localPosition = new Vector3(x, y);
        ((RectTransform)g.transform).sizeDelta = new Vector2(width, height);
        return g;
    }

    /// <summary>
    /// Takes no size, so callers that need one cast the transform afterwards, as at 253, 265 and
    /// 340.
    /// </summary>
    static T Make<T>(string name, Transform parent = null, float x = 0, float y = 0) where T : Component
    {
        return Make(name, parent, x, y).AddComponent<T>();
    }

    /// <summary>
    /// Listeners are added in the order given, so a click runs them in that order.
    /// </summary>
    static Button MakeButton(string name, Transform parent, params UnityAction[] onClick)
    {
        var button = Make<Button>(name, parent);
        button.gameObject.AddComponent<Image>();
        foreach (var action in onClick) button.onClick.AddListener(action);
        return button;
    }

    static Text MakeText(string name, Transform parent, string text = "")
    {
        var t = Make<Text>(name, parent);
        t.text = text;
        return t;
    }

    /// <summary>
    /// A hidden group is invisible and neither interactable nor blocking raycasts, so a panel made
    /// with it starts closed and lets clicks through.
    /// </summary>
    static CanvasGroup Hide(CanvasGroup group)
    {
        group.alpha = 0;
        group.interactable = group.blocksRaycasts = false;
        return group;
    }

    /// <summary>
    /// The RawImage goes on the same object as the widget. Every widget gets the same two Material
    /// instances made in Build.
    /// </summary>
    static TriangleWidget AddWidget(GameObject g, Material up, Material down)
    {
        var widget = g.AddComponent<TriangleWidget>();
        widget.TheImage = g.AddComponent<RawImage>();
        widget.MaskUp = up;
        widget.MaskDown = down;
        return widget;
    }

    static GlowManager MakeGlow(string name, Transform parent)
    {
        var glow = Make<GlowManager>(name, parent);
        glow.GlowableImages = new[] { glow.gameObject.AddComponent<Image>() };
        glow.GlowColor = new Color(1, 1, 0.6f);
        return glow;
    }

    /// <summary>
    /// The slot gives the screen's place on the grid, and the four flags give the directions a
    /// swipe may move from it.
    /// </summary>
    static GenericScreen MakeScreen(string name, Transform space, int slotX, int slotY, bool left, bool up, bool right, bool down)
    {
        var screen = Make<GenericScreen>(name, space);
        screen.screenSlotX = slotX;
        screen.screenSlotY = slotY;
        screen.canMoveLeft = left;
        screen.canMoveUp = up;
        screen.canMoveRight = right;
        screen.canMoveDown = down;
        return screen;
    }

    /// <summary>Loads the scene: Awake and OnEnable run once everything is built.</summary>
    public static void Load()
    {
        // Build is handed over as a delegate, so the building itself runs inside the Simulator's
        // scene load.
        Simulator.LoadScene(Build);
    }

    static void Build()
    {
        // system objects
        var common = Make<CommonGameState>("CommonGameState");
        // The system objects have no parent, so they sit under no screen and show lists them on
        // every screen.
        Make<RestApiHelper>("RestApiHelper");
        var username = Make<UsernameHelper>("UsernameHelper");
        Make<MainThread>("MainThread");
        Make<SkinResource>("SkinResource");
        var sound = Make<SoundPlayer>("SoundPlayer");
        var soundSource = sound.gameObject.AddComponent<AudioSource>();
        var music = Make<BackgroundMusicLooper>("BackgroundMusicLooper");
        var musicSource = music.gameObject.AddComponent<AudioSource>();
        // Music's source comes first and sound's second. The volume slider at 299 reaches
        // CommonGameState through SetVolume.
        common.AudioSources = new[] { musicSource, soundSource };
        Make<DebuggingHelper>("DebuggingHelper");
        var ads = Make<Ads>("Ads");
        Make<FingersScript>("FingersScript");
        Make<LoadAssets>("LoadAssets");

        // prefabs, under an inactive object so that only their copies run
        var prefabs = Make("Prefabs");
        // Deactivating the holder keeps the tile, controller, collection tile and marquee dot from
        // running, while their fields are still filled in here.
        prefabs.SetActive(false);
        // Both materials are shared by every TriangleWidget made in this scene.
        var maskUp = new Material { name = "MaskUp" };
        var maskDown = new Material { name = "MaskDown" };

        var tile = Make<InGameTriangleTile>("Tile", prefabs.transform);
        AddWidget(tile.gameObject, maskUp, maskDown);
        // A triangle of side 2 centred at mid-height. The base runs from -1 to 1, and the apex
        // sits 1.73 above it, since the distance from (-1, -0.865) to (0, 0.865) is the square
        // root of 1 + 3, which is 2.
        tile.gameObject.AddComponent<PolygonCollider2D>().points = new[] { new Vector2(-1, -0.865f), new Vector2(1, -0.865f), new Vector2(0, 0.865f) };

        var controller = Make<GameController>("GameController", prefabs.transform);
        ((RectTransform)controller.transform).sizeDelta = new Vector2(1000, 1400);
        // The controller template points at the tile template, and both game containers share this
        // one controller template at 334 and 335.
        controller.TilePrefab = tile;

        var collectionTile = Make<CollectionTile>("CollectionTile", prefabs.transform);
        collectionTile.TriangleWidget = AddWidget(collectionTile.gameObject, maskUp, maskDown);
        // Clicking a collection tile copy calls that copy's OnButtonClick.
        collectionTile.gameObject.AddComponent<Button>().onClick.AddListener(collectionTile.OnButtonClick);

        var marqueeDot = Make<Animator>("MarqueeDot", prefabs.transform);

        // the screens
        var viewport = Make("ScreenViewport", null, 0, 0, Width, Height);
        // The scroll view covers the whole viewport, and its content is the virtual space that
        // holds all five screens.
        var scroll = Make<ScrollRect>("ScreenScrollView", viewport.transform);
        ((RectTransform)scroll.transform).sizeDelta = new Vector2(Width, Height);
        var space = Make("ScreenVirtualSpace", scroll.transform);
        scroll.content = (RectTransform)space.transform;

        // Home is the centre slot and can move all four ways. Each other screen sits one slot away
        // and may move only back toward Home: Duel above, Robot below, Collection left and Shop
        // right.
        var home = MakeScreen("Home", space.transform, 0, 0, true, true, true, true);
        var duel = MakeScreen("Duel", space.transform, 0, 1, false, false, false, true);
        var robot = MakeScreen("Robot", space.transform, 0, -1, false, true, false, false);
        var collection = MakeScreen("Collection", space.transform, -1, 0, false, false, true, false);
        var shop = MakeScreen("Shop", space.transform, 1, 0, true, false, false, false);

        var navigator = viewport.AddComponent<ScreenNavigator>();
        // This object is also the default surface for the swipe command.
        navigator.SwipeSurface = scroll.gameObject;
        navigator.Screens = new[] { home, duel, robot, collection, shop };
        // An empty array is set rather than leaving the field null.
        navigator.DirectNavigationOnly = new GenericScreen[0];
        navigator.NavDragCoefficient = 0.75f;
        navigator.SpringConstant = 0.05f;
        navigator.SnapDistance = 5;

        // home: navigation, settings, daily pack, decor
        MakeButton("DuelButton", home.transform, () => navigator.AutoNavigateTo(duel));
        // Each navigation button calls AutoNavigateTo on the screen it names.
        MakeButton("RobotButton", home.transform, () => navigator.AutoNavigateTo(robot));
        MakeButton("CollectionButton", home.transform, () => navigator.AutoNavigateTo(collection));
        MakeButton("ShopButton", home.transform, () => navigator.AutoNavigateTo(shop));

        var settings = Make<SettingsHandler>("Settings", home.transform);
        settings.SettingsText = MakeText("VersionText", settings.transform);
        settings.background = Make<Animator>("SettingsBackground", settings.transform);
        var settingsPanel = Hide(Make<CanvasGroup>("SettingsPanel", settings.transform));
        // Purchasing lives on the shop screen but is made here, because the restore button at 294
        // needs its method.
        var purchasing = Make<Purchasing>("Purchasing", shop.transform);
        settings.RestorePurchaseButton = MakeButton("SettingsRestoreButton", settingsPanel.transform, purchasing.RestorePurchase);
        // One click runs SetButtonStatuses, then ToggleVisibility, then shows the panel.
        MakeButton("SettingsButton", home.transform, settings.SetButtonStatuses, settings.ToggleVisibility, () => settings.MakeSubPanelVisible(settingsPanel));
        // Closing runs ToggleVisibility first, then hides the panel.
        MakeButton("SettingsCloseButton", settingsPanel.transform, settings.ToggleVisibility, () => settings.MakeSubPanelInvisible(settingsPanel));
        var volume = Make<Slider>("VolumeSlider", settingsPanel.transform);
        // The VolumeSlider script sits on the slider's own object and points back at it.
        volume.gameObject.AddComponent<VolumeSlider>().SliderElement = volume;
        // Every value change passes the new value to CommonGameState, so "slide VolumeSlider 0.5"
        // ends in SetVolume(0.5).
        volume.onValueChanged.AddListener(common.SetVolume);
        MakeButton("CopyNameButton", settingsPanel.transform, username.CopyUsername);

        var daily = Make<DailyPackScript>("DailyPack", home.transform);
        daily.handler = settings;
        daily.rewardPanel = Hide(Make<CanvasGroup>("RewardPanel", home.transform));
        // The rewards controller lives on the reward panel itself, and RewardsGroup is that same
        // hidden group.
        var rewards = daily.rewardPanel.gameObject.AddComponent<RewardsDisplayController>();
        rewards.RewardsGroup = daily.rewardPanel;
        MakeText("RewardText", rewards.transform, "DAILY PACK!");
        // Closing the reward hides the rewards, then hides the settings background.
        MakeButton("RewardCloseButton", rewards.transform, rewards.HideRewards, settings.HideBackground);
        Make<UsernameDisplay>("UsernameDisplay", home.transform).UserNameHelper = username;

        // The layer is parented to the viewport rather than to a screen, so show lists it on every
        // screen. It is registered with the navigator at 313.
        var layer = Make<BackgroundLayer>("BackgroundLayer", viewport.transform);
        layer.paralaxRatio = 0.5f;
        navigator.BackgroundLayers = new[] { layer };
        var bounce = Make<Bounce>("Bouncer", home.transform, 0, -600);
        // Each frame the stub Rigidbody2D adds gravity times gravityScale, so this body speeds up
        // by 9.81 × 100 = 981 units per second every second, downward.
        bounce.gameObject.AddComponent<Rigidbody2D>().gravityScale = 100;
        bounce.Bouncing = true;
        bounce.BounceVelocity = 600;
        bounce.BounceRatio = 0.6f;
        bounce.NewBounceCount = 3;
        var floater = Make<FloatMotion>("Floater", home.transform, 0, 400);
        floater.Floating = true;
        floater.FloatDistance = new Vector2(40, 20);
        floater.FloatSpeed = 2;
        Make<RotateInPlace>("Spinner", home.transform, 300, 700).RotationSpeed = 45;
        var bit = Make<BackgroundBitRunner>("BitRunner", layer.transform);
        // Zero gravity keeps the runner from falling while its rigidbody turns.
        bit.gameObject.AddComponent<Rigidbody2D>().gravityScale = 0;
        bit.torque = 90;
        var gradient = Make<GradientControlScript>("Gradient", layer.transform);
        gradient.gradientAnimator = gradient.gameObject.AddComponent<Animator>();
        gradient.SFX = gradient.gameObject.AddComponent<AudioSource>();
        // The backdrop gets the viewport as the object to match.
        Make<MatchSize>("Backdrop", layer.transform).MatchingObject = viewport;

        // the two game screens
        MakeGame("Duel", duel, controller, false, ads, maskUp, maskDown);
        // The same builder makes both game screens; only the robot flag and the name prefix
        // differ.
        MakeGame("Robot", robot, controller, true, ads, maskUp, maskDown);

        // collection
        var populator = Make<CollectionScreenPopulator>("CollectionScreenPopulator", collection.transform);
        var list = Make<SubordinateScrollRect>("SkinScrollView", collection.transform);
        ((RectTransform)list.transform).sizeDelta = new Vector2(1000, 1600);
        // The skin list scrolls only vertically.
        list.horizontal = false;
        populator.SkinScrollView = list.gameObject;
        populator.CollectionScreenContent = Make("CollectionContent", list.transform);
        // The list scrolls the same object the populator fills, and 347 also sets Skins to it.
        list.content = (RectTransform)populator.CollectionScreenContent.transform;
        populator.CollectionTilePrefab = collectionTile;
        populator.TileScale = 0.01f;
        populator.Skins = populator.CollectionScreenContent;

        var preview = Make<PreviewScreen>("Preview", collection.transform);
        // The preview starts hidden under a CanvasGroup.
        Hide(preview.gameObject.AddComponent<CanvasGroup>());
        preview.SkinName = MakeText("PreviewName", preview.transform).gameObject;
        preview.FamilyName = MakeText("PreviewFamily", preview.transform);
        preview.PreviewWidget = AddWidget(Make("PreviewWidget", preview.transform), maskUp, maskDown);
        preview.FavoriteText = MakeText("FavoriteText", preview.transform, "FAVORITE");
        preview.FavoriteToggler = Make<Toggle>("FavoriteToggle", preview.transform);
        // The toggle's new value is ignored, and each change calls FavoriteToggle.
        preview.FavoriteToggler.onValueChanged.AddListener(on => preview.FavoriteToggle());
        preview.LevelDisplay = Make<Slider>("PreviewLevel", preview.transform);
        // The level slider's range is 0 to 4.
        preview.LevelDisplay.maxValue = 4;
        preview.GlowHightlight = MakeRarityGlow("PreviewGlow", preview.transform);
        populator.TrianglePreview = preview;

        // Moving onto the collection screen fills the view, and moving away hides it.
        collection.OnNavigatedTo.AddListener(populator.ShowCollectionView);
        collection.OnNavigateAway.AddListener(populator.HideCollectionView);

        // shop
        var idle = shop.gameObject.AddComponent<ShopMenuIdleAnimator>();
        var carousel = Make<CarouselController>("Carousel", shop.transform);
        // Panel 0 holds the 2- and 7-pack buttons, panel 1 the premium button and the thanks
        // shelf, and panel 2 the 15- and 40-pack buttons.
        carousel.panels = new CarouselPanel[3];
        for (int i = 0; i < 3; i++) carousel.panels[i] = Make<CarouselPanel>("CarouselPanel" + (i + 1), carousel.transform);
        carousel.PremiumButton = MakeButton("PremiumButton", carousel.panels[1].transform, purchasing.PurchasePremium);
        carousel.ThanksShelf = Make("ThanksShelf", carousel.panels[1].transform);
        MakeText("ThanksText", carousel.ThanksShelf.transform, "THANK YOU!");
        // The shelf is deactivated only after its text child is added, so the text starts hidden
        // with it.
        carousel.ThanksShelf.SetActive(false);
        MakeButton("Buy2PacksButton", carousel.panels[0].transform, purchasing.Purchase2Packs);
        MakeButton("Buy7PacksButton", carousel.panels[0].transform, purchasing.Purchase7Packs);
        MakeButton("Buy15PacksButton", carousel.panels[2].transform, purchasing.Purchase15Packs);
        MakeButton("Buy40PacksButton", carousel.panels[2].transform, purchasing.Purchase40Packs);
        MakeButton("RestoreButton", shop.transform, purchasing.RestorePurchase);
        MakeButton("BoardGameButton", shop.transform, purchasing.PurchaseBoardGame);
        MakeButton("LeftButton", shop.transform, carousel.MoveLeft);
        MakeButton("RightButton", shop.transform, carousel.MoveRight);

        var marquee = Make<ShopMarqueeControlScript>("Marquee", shop.transform, 0, -300);
        marquee.SourceCarousel = carousel;
        marquee.MarqueeDotPrefab = marqueeDot;

        var subMenu = Make<ShoppingSubMenuNavigator>("ShopSubMenu", shop.transform, 0, 500);
        var items = Make("ShopSubMenuItems", subMenu.transform);
        // The three items sit at x = -1500, 0 and 1500.
        for (int i = 0; i < 3; i++) MakeText("ShopSubMenuItem" + (i + 1), items.transform, "ITEM " + (i + 1)).transform.localPosition = new Vector3(-1500 + 1500 * i, 0);
        subMenu.SwipeSurface = Make("ShopSubMenuSurface", subMenu.transform);
        // This Animator becomes the idle animator's SubMenu at 397.
        var subMenuAnimator = subMenu.gameObject.AddComponent<Animator>();

        idle.LeftArrow = Make<Animator>("LeftArrow", shop.transform);
        idle.LeftBar = Make<Animator>("LeftBar", shop.transform);
        idle.RightArrow = Make<Animator>("RightArrow", shop.transform);
        idle.RightBar = Make<Animator>("RightBar", shop.transform);
        idle.SubMenu = subMenuAnimator;
        shop.OnNavigatedTo.AddListener(idle.StartIdleAnimation);
        // Leaving the shop stops the idle animation, and arriving starts it at 398.
        shop.OnNavigateAway.AddListener(() => idle.ShouldAnimate(false));

        var counter = Make<PackCounterScript>("PackCounter", shop.transform);
        counter.display = MakeText("PackCountText", counter.transform);
        counter.SFX = sound;
        var packAnimator = Make<Animator>("PackAnimator", counter.transform);
        // The open button passes the pack animator made just above.
        var openPack = MakeButton("OpenPackButton", counter.transform, () => counter.OpenPack(packAnimator));
        // The icon forwards to the open button, so openPack must exist before this line.
        MakeButton("PackIcon", counter.transform, () => counter.SimulateClick(openPack));

        var opened = Make<PackContentsDisplayHelper>("OpenedPack", shop.transform);
        // The opened-pack display starts hidden, and its Animator is handed to the pack counter.
        Hide(opened.gameObject.AddComponent<CanvasGroup>());
        counter.OpenedPackAnimator = opened.gameObject.AddComponent<Animator>();
        opened._displays = new PackTile[4];
        for (int i = 0; i < 4; i++)
        {
            // The four tiles sit at x = -450 + 300 × i, giving -450, -150, 150 and 450.
            var packTile = Make<PackTile>("PackTile" + (i + 1), opened.transform, -450 + 300 * i, 0);
            packTile.TriangleWidget = AddWidget(packTile.gameObject, maskUp, maskDown);
            packTile.Glow = MakeRarityGlow("PackTile" + (i + 1) + "Glow", packTile.transform);
            packTile.MessageTextBox = MakeText("PackTile" + (i + 1) + "Text", packTile.transform);
            opened._displays[i] = packTile;
        }
        MakeButton("HideOpenedPackButton", opened.transform, counter.HideOpenedPackDisplay).tag = "Ignore Disable";
    }

    /// <summary>
    /// The glow object carries both the GlowManager and this script, and the script's highlight
    /// points at that same GlowManager.
    /// </summary>
    static TrianglePreviewGlowChangeScript MakeRarityGlow(string name, Transform parent)
    {
        var glow = MakeGlow(name, parent);
        var script = glow.gameObject.AddComponent<TrianglePreviewGlowChangeScript>();
        script.highlight = glow;
        return script;
    }

    /// <summary>
    /// Object names get the screen's name as a prefix, so a command can pick one game's object, for
    /// example "tap DuelStartButton" or "tap RobotStartButton".
    /// </summary>
    static void MakeGame(string name, GenericScreen screen, GameController prefab, bool robot, Ads ads, Material maskUp, Material maskDown)
    {
        var container = Make<GameContainer>(name + "Container", screen.transform);
        container.GameControllerPrefab = prefab;
        container.Player2IsRobot = robot;
        // Player 1's widget sits 800 units below the container's centre and player 2's 800 above.
        container.Player1BorderWidget = AddWidget(Make(name + "Player1Widget", container.transform, 0, -800), maskUp, maskDown);
        container.Player2BorderWidget = AddWidget(Make(name + "Player2Widget", container.transform, 0, 800), maskUp, maskDown);
        container.Player1Glow = MakeGlow(name + "Player1Glow", container.transform);
        container.Player2Glow = MakeGlow(name + "Player2Glow", container.transform);

        // The start control is a PopupButton with its own OnClick, not a Button; Describe lists it
        // under its own case.
        var start = Make<PopupButton>(name + "StartButton", container.transform);
        start.gameObject.AddComponent<Image>();
        // The robot flag picks which start method the click runs.
        start.OnClick.AddListener(robot ? container.StartRobotGame : container.StartDuelGame);
        container.StartGameTutorialButton = start;

        container.GameOverScreen = Make(name + "GameOver", container.transform);
        MakeText(name + "GameOverText", container.GameOverScreen.transform, "GAME OVER");
        // Play again runs Reset, then ApplyTileSkins. In robot games ShowAd is added after them,
        // so the ad comes third.
        var again = MakeButton(name + "PlayAgainButton", container.GameOverScreen.transform, container.Reset, container.ApplyTileSkins);
        if (robot) again.onClick.AddListener(ads.ShowAd);

        // Each arrival on the screen resets the container, then applies the tile skins, in that
        // order.
        screen.OnNavigatedTo.AddListener(container.Reset);
        screen.OnNavigatedTo.AddListener(container.ApplyTileSkins);
    }
}
