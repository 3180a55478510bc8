// The example's scenes, built in code in their plainest working form: the objects, components,
// names, tags and layers that the scripts look up or are given, with blank placeholder sprites.
// Scene 0 is the menu; scenes 1 to 15 are the levels, which share one layout.
using System;
using System.Linq;
using FluffyUnderware.Curvy;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Every scene is built from code alone. Register maps each scene number to a builder, and the
/// builders make the objects from scratch each time they are called. Helpers return the component
/// the caller goes on to configure.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Fills Engine.scenes with parameterless builders keyed by scene number. Nothing is built
    /// here; a builder runs only when its scene is loaded.
    /// </summary>
    public static void Register()
    {
        Engine.scenes[0] = Menu;
        for (int i = 1; i <= 15; i++)
        {
            // Copies the loop counter because a C# for-loop variable is shared by every iteration.
            // Without the copy, each lambda would read i after the loop ends, which is 16.
            // Level(16) would then give group 3, which is past the end of the three-name vehicle
            // array.
            int level = i;
            Engine.scenes[i] = () => Level(level);
        }
    }

    /// <summary>
    /// localPosition is set after SetParent, so x, y and z are relative to the parent. With a null
    /// parent the object sits at the root.
    /// </summary>
    static GameObject New(string name, GameObject parent, float x = 0, float y = 0, float z = 0)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent?.transform);
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    /// <summary>
    /// Objects made here carry a RectTransform, so Commands.Show leaves out their world and screen
    /// position. No position is set on them.
    /// </summary>
    static GameObject Ui(string name, GameObject parent)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent?.transform);
        return go;
    }

    /// <summary>
    /// Every panel gets an Animation because BaseMenu plays "show_panel" and "hide_panel" through
    /// GetComponent&lt;Animation&gt;(). takesTaps becomes blocksRaycasts, which Commands.TakesTaps
    /// checks on every ancestor. A false panel therefore hides all its buttons from clicks.
    /// </summary>
    static CanvasGroup Panel(string name, GameObject parent, bool takesTaps, bool active = true)
    {
        GameObject go = Ui(name, parent);
        go.AddComponent<Animation>();
        CanvasGroup panel = go.AddComponent<CanvasGroup>();
        panel.blocksRaycasts = takesTaps;
        go.SetActive(active);
        return panel;
    }

    static Text Label(string name, GameObject parent, string text = "")
    {
        Text label = Ui(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// The sprite takes the object's name, so Show prints, for example, sprite=ClickEffect.
    /// </summary>
    static Image Picture(string name, GameObject parent)
    {
        Image image = Ui(name, parent).AddComponent<Image>();
        image.sprite = new Sprite(name);
        return image;
    }

    /// <summary>
    /// The button's GameObject name is what a player types after "click". Its text goes on a child
    /// named name + "Label".
    /// </summary>
    static Button Click(string name, GameObject parent, UnityAction onClick, string text = "")
    {
        Button button = Picture(name, parent).gameObject.AddComponent<Button>();
        button.onClick.AddListener(onClick);
        Label(name + "Label", button.gameObject, text);
        return button;
    }

    /// <summary>
    /// Names each button name + value and passes the value's index. For example, Choices(settings,
    /// "Quality", {"Low","Medium","High"}, f) makes QualityLow, QualityMedium and QualityHigh, and
    /// clicking QualityMedium calls f(1).
    /// </summary>
    static Button[] Choices(GameObject panel, string name, string[] values, Action<int> onClick)
    {
        return values.Select((value, i) => Click(name + value, panel, () => onClick(i), value)).ToArray();
    }

    /// <summary>
    /// Numbering starts at 1, so Sprites("logo", 3) gives logo1, logo2 and logo3.
    /// </summary>
    static Sprite[] Sprites(string name, int count)
    {
        return Enumerable.Range(1, count).Select(i => new Sprite(name + i)).ToArray();
    }

    static AudioSource Sound(string name, GameObject parent)
    {
        return New(name, parent).AddComponent<AudioSource>();
    }

    /// <summary>
    /// A notice never takes taps at first; BaseMenu.ShowNotificationPanel turns blocksRaycasts on
    /// while it shows.
    /// </summary>
    static CanvasGroup Notice(string name, GameObject parent, string text)
    {
        CanvasGroup panel = Panel(name, parent, false);
        Label(name + "Text", panel.gameObject, text);
        return panel;
    }

    /// <summary>
    /// The panel is deactivated only after its Image and LoadingMenu are added, so it is returned
    /// inactive.
    /// </summary>
    static CanvasGroup Loading()
    {
        CanvasGroup panel = Panel("LoadingPanel", null, false);
        panel.gameObject.AddComponent<Image>();
        panel.gameObject.AddComponent<LoadingMenu>().logos = Sprites("logo", 3);
        panel.gameObject.SetActive(false);
        return panel;
    }

    /// <summary>
    /// The camera is tagged MainCamera so Camera.main finds it. Show needs Camera.main to print
    /// screen positions.
    /// </summary>
    static void Menu()
    {
        GameObject camera = New("MenuCamera", null, 0, 5, -10);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<MoveCam>();
        New("Clouds", null, 0, 10, 30).AddComponent<MoveForward>().speed = 1;

        GameObject main = New("MainMenu", null);
        MainMenu menu = main.AddComponent<MainMenu>();
        main.AddComponent<AudioSource>();
        menu.normalTextColor = Color.white;
        menu.highlightTextColor = Color.red;
        menu.clickSound = Sound("ClickSound", main);
        menu.lockedSound = Sound("LockedSound", main);
        menu.activationSound = Sound("ActivationSound", main);
        menu.unlockSound = Sound("UnlockSound", main);
        CanvasGroup loading = Loading();

        // LevelsPanel is the only menu panel built taking taps. The settings, vehicles and upgrade
        // panels start with blocksRaycasts false, so their buttons stay out of Reachable until a
        // script turns taps on.
        GameObject levels = Panel("LevelsPanel", null, true).gameObject;
        LevelsMenu levelsMenu = levels.AddComponent<LevelsMenu>();
        Image effect = Picture("ClickEffect", levels);
        effect.enabled = false;
        for (int i = 1; i <= 15; i++)
        {
            // levelButton is declared before the listener and assigned after AddComponent. The
            // lambda reads it at click time, when it is set. It is declared inside the loop body,
            // so each of the 15 buttons gets its own variable.
            LevelButton levelButton = null;
            Button button = Click("Level" + i, levels, () => levelButton.OnClick(), i.ToString());
            button.spriteState = new SpriteState { pressedSprite = new Sprite("level_pressed") };
            levelButton = button.gameObject.AddComponent<LevelButton>();
            levelButton.level = i;
            // The unlocked look reuses the button's own placeholder sprite, named "Level" + i.
            levelButton.unlockedImage = button.image.sprite;
            levelButton.lockedImage = new Sprite("level_locked");
            levelButton.lockedPressedImage = new Sprite("level_locked_pressed");
            // All 15 level buttons share this one ClickEffect object, which starts with its Image
            // disabled.
            levelButton.effect = effect.gameObject;
        }
        Click("PlayButton", levels, levelsMenu.PlayButtonClickEvent, "play");
        Click("SettingsButton", levels, levelsMenu.SettingsButtonClickEvent, "settings");

        GameObject settings = Panel("SettingsPanel", null, false).gameObject;
        SettingsMenu settingsMenu = settings.AddComponent<SettingsMenu>();
        levelsMenu.settingsPanel = settings.GetComponent<CanvasGroup>();
        settingsMenu.normalButtonSprite = new Sprite("button");
        settingsMenu.selectedButtonSprite = new Sprite("button_selected");
        settingsMenu.normalTextColor = Color.white;
        settingsMenu.highlightTextColor = Color.red;
        settingsMenu.qualityButtons = Choices(settings, "Quality", new[] { "Low", "Medium", "High" }, settingsMenu.SetQualityButtonEvent);
        settingsMenu.soundButtons = Choices(settings, "Sound", new[] { "Off", "On" }, settingsMenu.SetSoundButtonEvent);
        settingsMenu.musicButtons = Choices(settings, "Music", new[] { "Off", "On" }, settingsMenu.SetMusicButtonEvent);
        Click("WebsiteButton", settings, settingsMenu.WebsiteButtonEvent);
        Click("RemoveAdsButton", settings, settingsMenu.RemoveAdsButtonEvent);
        Click("RestorePurchasesButton", settings, settingsMenu.RestorePurchasesButtonEvent);
        Click("SettingsBackButton", settings, settingsMenu.BackButtonClickEvent);

        GameObject vehicles = Panel("VehiclesPanel", null, false).gameObject;
        VehiclesMenu vehiclesMenu = vehicles.AddComponent<VehiclesMenu>();
        levelsMenu.vehiclesPanel = vehicles.GetComponent<CanvasGroup>();
        // The five labels are named LevelLabel0 to LevelLabel4.
        vehiclesMenu.levelLabels = Enumerable.Range(0, 5).Select(i => Label("LevelLabel" + i, vehicles)).ToArray();
        vehiclesMenu.starsLabel = Label("VehiclesStarsLabel", vehicles);
        vehiclesMenu.vehicle1Button = Click("Vehicle1Button", vehicles, () => vehiclesMenu.SelectVehicleButtonClickEvent(1));
        vehiclesMenu.vehicle1UpgradeImages = Enumerable.Range(1, 4).Select(i => Picture("Vehicle1Upgrade" + i, vehicles)).ToArray();
        vehiclesMenu.vehicle2Button = Click("Vehicle2Button", vehicles, () => vehiclesMenu.SelectVehicleButtonClickEvent(2));
        vehiclesMenu.vehicle2UpgradeImages = Enumerable.Range(1, 4).Select(i => Picture("Vehicle2Upgrade" + i, vehicles)).ToArray();
        vehiclesMenu.vehicleNormalSprites = Sprites("vehicle", 6);
        vehiclesMenu.vehiclePressedSprites = Sprites("vehicle_pressed", 6);
        vehiclesMenu.vehicleDisabledSprites = Sprites("vehicle_disabled", 3);
        vehiclesMenu.upgradeSprites = Sprites("upgrade_marker", 2);
        Click("UpgradeV1Button", vehicles, vehiclesMenu.UpgradeVehicle1ButtonClickEvent);
        vehiclesMenu.upgradeV2Button = Click("UpgradeV2Button", vehicles, vehiclesMenu.UpgradeVehicle2ButtonClickEvent);
        vehiclesMenu.upgrateButtonSprites = Sprites("upgrade_button", 4);
        vehiclesMenu.loadingPanel = loading;
        // A panel named NoStarsNotificationPanel exists under both VehiclesPanel and UpgradePanel.
        // "show VehiclesPanel/NoStarsNotificationPanel" picks out one of them.
        Notice("NoStarsNotificationPanel", vehicles, "not enough stars");
        Click("StartButton", vehicles, vehiclesMenu.StartButtonClickEvent, "start");
        Click("VehiclesBackButton", vehicles, vehiclesMenu.BackButtonClickEvent);

        GameObject upgrade = Panel("UpgradePanel", null, false).gameObject;
        UpgradeMenu upgradeMenu = upgrade.AddComponent<UpgradeMenu>();
        upgradeMenu.upgradeAirNormalImages = Sprites("air_upgrade", 4);
        upgradeMenu.upgradeLand1NormalImages = Sprites("land1_upgrade", 4);
        upgradeMenu.upgradeLand2NormalImages = Sprites("land2_upgrade", 4);
        upgradeMenu.upgradeAirPressedlImages = Sprites("air_upgrade_pressed", 4);
        upgradeMenu.upgradeLand1PressedImages = Sprites("land1_upgrade_pressed", 4);
        upgradeMenu.upgradeLand2PressedImages = Sprites("land2_upgrade_pressed", 4);
        upgradeMenu.starsImages = Sprites("stars", 2);
        upgradeMenu.starsLabel = Label("UpgradeStarsLabel", upgrade);
        upgradeMenu.vehicleImage = Picture("VehicleImage", upgrade);
        upgradeMenu.normalTextColor = Color.white;
        upgradeMenu.highlightTextColor = Color.red;
        // Range gives i from 1 to 4, so the buttons are Upgrade1 to Upgrade4 and each passes its
        // own number. Each one nests CostImage and then Cost, for example
        // "Upgrade2/CostImage/Cost".
        upgradeMenu.upgradeButtons = Enumerable.Range(1, 4).Select(i =>
        {
            Button button = Click("Upgrade" + i, upgrade, () => upgradeMenu.PurchaseUpgradeButtonClickEvent(i), "upgrade " + i);
            Label("Cost", Picture("CostImage", button.gameObject).gameObject);
            return button;
        }).ToArray();
        Notice("NoStarsNotificationPanel", upgrade, "not enough stars");
        Notice("NoPreviousUpgradeNotificationPanel", upgrade, "buy the previous upgrade first");
        // A foreach variable is fresh in each iteration, so StarPack1 to StarPack3 each pass their
        // own pack number.
        foreach (int pack in new[] { 1, 2, 3 })
            Click("StarPack" + pack, upgrade, () => upgradeMenu.PurchaseStarsButtonClickEvent(pack));
        Click("DisableAdsButton", upgrade, upgradeMenu.DisableAdsButtonClickEvent);
        Click("UpgradeBackButton", upgrade, upgradeMenu.BackButtonClickEvent);
    }

    /// <summary>
    /// A renderer of the given size and a collider: a box, or a sphere that is a trigger.
    /// </summary>
    static GameObject Solid(GameObject go, string layer, float size, bool trigger = false)
    {
        go.layer = LayerMask.NameToLayer(layer);
        go.AddComponent<MeshRenderer>().size = Vector3.one * size;
        if (trigger)
        {
            SphereCollider sphere = go.AddComponent<SphereCollider>();
            sphere.radius = size / 2;
            sphere.isTrigger = true;
        }
        else
            go.AddComponent<BoxCollider>().size = Vector3.one * size;
        return go;
    }

    static GameObject Bullet(string name, GameObject parent, bool enemy)
    {
        // Bullets are triggers because BaseBullet acts in OnTriggerEnter. Gravity is off so the
        // velocity set by Move stays constant. Player bullets get speed 15 and enemy bullets speed
        // 8.
        GameObject go = Solid(New(name, parent), "Ignore Raycast", 0.4f, true);
        go.AddComponent<Rigidbody>().useGravity = false;
        BaseBullet bullet = go.AddComponent<BaseBullet>();
        bullet.isEnemyBullet = enemy;
        bullet.speed = enemy ? 8 : 15;
        return go;
    }

    static GameObject Pickup(string name, GameObject parent, Bonus.BonusType type)
    {
        // The pickup carries both the tag and the layer named Bonus.
        GameObject go = Solid(New(name, parent), "Bonus", 1, true);
        go.tag = "Bonus";
        go.AddComponent<Bonus>().type = type;
        go.AddComponent<LensFlare>();
        go.AddComponent<AudioSource>();
        return go;
    }

    /// <summary>
    /// cannons and flashes are set to empty arrays rather than left unset. Enemy holders get
    /// fireRate 2.5 and player holders 0.5.
    /// </summary>
    static CannonHolder Holder(string name, GameObject parent, Transform[] positions, GameObject bullet, int power, bool enemy)
    {
        GameObject go = New(name, parent);
        Cannon cannon = go.AddComponent<Cannon>();
        cannon.isEnemyCannon = enemy;
        cannon.bulletPositions = positions;
        cannon.cannons = new GameObject[0];
        cannon.flashes = new ParticleSystem[0];
        cannon.bulletPrefab = bullet;
        cannon.power = power;
        cannon.fireRate = enemy ? 2.5f : 0.5f;
        go.AddComponent<AudioSource>();
        CannonHolder holder = go.AddComponent<CannonHolder>();
        holder.cannons = new[] { cannon };
        return holder;
    }

    /// <summary>
    /// A player's vehicle: an aircraft (group 0) or a land or water vehicle, with its cannons and
    /// one cannon holder for each upgrade 0 to 4.
    /// </summary>
    static GameObject Vehicle(string name, int group, LandController.VehicleType type, int cannonCount, GameObject prefabs, GameObject bullet)
    {
        // The aircraft starts at height 4, the same height the flyers and their paths use. Land
        // and water vehicles start at 0.
        GameObject v = Solid(New(name, prefabs, 0, group == 0 ? 4 : 0, 0), "Player", 1.2f);
        v.tag = "Player";
        v.AddComponent<Rigidbody>().useGravity = false;
        v.AddComponent<AudioSource>();
        // Spreads the cannons 0.4 apart, centred on x = 0. With 4 cannons, (i − 1.5) × 0.4 gives
        // −0.6, −0.2, 0.2 and 0.6. A single cannon sits at 0.
        Transform[] cannons = Enumerable.Range(0, cannonCount).Select(i => New("Cannon" + i, v, (i - (cannonCount - 1) / 2f) * 0.4f, 0.5f).transform).ToArray();
        // Each muzzle is 0.8 ahead of its cannon on z. These muzzles, not the cannons, are where
        // the holders fire from.
        Transform[] muzzles = cannons.Select(c => New("Muzzle", c.gameObject, 0, 0, 0.8f).transform).ToArray();
        BaseController controller;
        if (group == 0)
            controller = v.AddComponent<AirController>();
        else
        {
            LandController land = v.AddComponent<LandController>();
            land.vehicleType = type;
            land.cannonObjects = cannons;
            land.rotateWheels = type == LandController.VehicleType.Land;
            land.frontLeftWheel = New("FrontLeftWheel", v, -0.6f, 0, 0.5f).transform;
            land.frontRightWheel = New("FrontRightWheel", v, 0.6f, 0, 0.5f).transform;
            // Only land and water vehicles get the Controls child, a trigger box 3×2×3 that
            // carries the Controls tag and layer.
            GameObject controls = New("Controls", v);
            controls.tag = "Controls";
            controls.layer = LayerMask.NameToLayer("Controls");
            BoxCollider area = controls.AddComponent<BoxCollider>();
            area.size = new Vector3(3, 2, 3);
            area.isTrigger = true;
            controller = land;
        }
        controller.life = 20;
        // Looks up Sparkles and Explosion under prefabs, so Level must create both before calling
        // Vehicle. Otherwise Find returns null and .gameObject throws.
        controller.sparklesPrefab = prefabs.transform.Find("Sparkles").gameObject;
        controller.explosionPrefab = prefabs.transform.Find("Explosion").gameObject;
        // Builds five holders, CannonHolder0 to CannonHolder4, with power 1 to 5. All of them
        // share the same muzzles and bullet prefab.
        controller.cannonHolders = Enumerable.Range(0, 5).Select(k => Holder("CannonHolder" + k, v, muzzles, bullet, k + 1, false)).ToArray();
        return v;
    }

    /// <summary>
    /// The collider sits two levels down, on Model/Body, with the Enemy layer. BaseBullet reaches
    /// the BaseEnemy on the top object through GetComponentInParent.
    /// </summary>
    static T Enemy<T>(string name, GameObject parent, float x, float y, float z, GameObject explosion) where T : BaseEnemy
    {
        GameObject go = New(name, parent, x, y, z);
        GameObject body = Solid(New("Body", New("Model", go)), "Enemy", 1.5f);
        T enemy = go.AddComponent<T>();
        enemy.mainRenderer = body.GetComponent<Renderer>();
        enemy.explosionPrefab = explosion;
        return enemy;
    }

    /// <summary>
    /// xz holds x, z pairs at the shared height y, made into children Point0, Point1 and so on. For
    /// example, Path(n, 0, −3, 36, 1, 28, 1, −10) places (−3,0,36), (1,0,28) and (1,0,−10). An odd
    /// count throws IndexOutOfRangeException on xz[i + 1].
    /// </summary>
    static CurvySpline Path(string name, float y, params float[] xz)
    {
        CurvySpline path = New(name, null).AddComponent<CurvySpline>();
        for (int i = 0; i < xz.Length; i += 2)
            New("Point" + i / 2, path.gameObject, xz[i], y, xz[i + 1]);
        return path;
    }

    static T Flyer<T>(string name, GameObject parent, float x, float z, CurvySpline path, GameObject explosion) where T : SimpleFlyEnemy
    {
        // Every flyer starts at height 4 and follows its spline at speed 4.
        T enemy = Enemy<T>(name, parent, x, 4, z, explosion);
        enemy.jetParticles = new ParticleSystem[0];
        FollowSpline follow = enemy.gameObject.AddComponent<FollowSpline>();
        follow.Spline = path;
        follow.Speed = 4;
        return enemy;
    }

    /// <summary>
    /// Where an enemy's bullets start: on an end point that pitches, on a gun that turns.
    /// </summary>
    static Transform Muzzle(string name, GameObject parent, float x = 0)
    {
        // Nests nameGun, then nameEndPoint, then name. Callers take muzzle.parent as the end point
        // and muzzle.parent.parent as the gun, so this exact depth is required.
        return New(name, New(name + "EndPoint", New(name + "Gun", parent, x, 0.8f)), 0, 0, 1).transform;
    }

    /// <summary>
    /// Children are built while the panel is active, and the panel is deactivated at the end. Both
    /// buttons are named after, and labelled with, the strings left and right.
    /// </summary>
    static CanvasGroup Result(string name, string header, string left, UnityAction onLeft, string right, UnityAction onRight)
    {
        GameObject panel = Panel(name, null, false).gameObject;
        Picture("Background", panel);
        Label("GOHeader", panel, header);
        foreach (string icon in "GOStarIconL GOStarIconR1 GOStarIconR2 GOEnemyIconL GOEnemyIconR GOLifeIconL GOLifeIconR GOSpeedIconL GOSpeedIconR".Split(' '))
            Picture(icon, panel);
        // Each word yields two labels; "Enemies", for example, gives GOEnemiesLabel and
        // GOEnemiesCount, the count starting at "0".
        foreach (string line in "EarnStars LostStars Enemies Life Speed".Split(' '))
        {
            Label("GO" + line + "Label", panel, line);
            Label("GO" + line + "Count", panel, "0");
        }
        Click(left, panel, onLeft, left);
        Click(right, panel, onRight, right);
        panel.SetActive(false);
        return panel.GetComponent<CanvasGroup>();
    }

    static void Level(int level)
    {
        // Integer division groups the levels in fives: levels 1–5 give 0 (Aircraft), 6–10 give 1
        // (Tank) and 11–15 give 2 (Boat).
        int group = (level - 1) / 5;
        GameObject camera = New("Main Camera", null, 0, 14, -8);
        camera.tag = "MainCamera";
        camera.transform.localRotation = Quaternion.Euler(55, 0, 0);
        camera.AddComponent<Camera>();
        camera.AddComponent<GameCamera>().speed = 100;
        New("Sun", null, 0, 20).AddComponent<Light>();
        New("FillLight", null, 0, 20).AddComponent<Light>().intensity = 0.5f;

        // Prefabs is inactive, so every template under it is inactive in the hierarchy. An
        // Instantiate copy is named with "(Clone)" appended, which Commands.Find matches under the
        // template's name while preferring an active object.
        GameObject prefabs = New("Prefabs", null);
        prefabs.SetActive(false);
        GameObject explosion = New("Explosion", prefabs);
        explosion.AddComponent<ParticleSystem>();
        New("Sparkles", prefabs).AddComponent<ParticleSystem>();
        GameObject bullet = Bullet("Bullet", prefabs, false), enemyBullet = Bullet("EnemyBullet", prefabs, true);
        GameObject bomb = Solid(New("Bomb", prefabs), "Ignore Raycast", 0.5f, true);
        bomb.tag = "Bomb";
        bomb.transform.localRotation = Quaternion.Euler(60, 180, 0);
        bomb.AddComponent<Bomb>();
        bomb.AddComponent<MoveForward>().speed = 4;

        GameObject play = New("GamePlay", null);
        GamePlay gamePlay = play.AddComponent<GamePlay>();
        play.AddComponent<AudioSource>();
        string vehicle = new[] { "Aircraft", "Tank", "Boat" }[group];
        // The two types matter only for groups 1 and 2; an aircraft gets an AirController and
        // never reads its type.
        LandController.VehicleType[] types = group == 2
            ? new[] { LandController.VehicleType.Water2Cannons, LandController.VehicleType.Water4Cannons }
            : new[] { LandController.VehicleType.Land, LandController.VehicleType.Land };
        // Cannon counts are 2 and 4 for the boats, matching Water2Cannons and Water4Cannons, and 1
        // and 2 otherwise. The vehicles are named, for example, Tank1 and Tank2.
        gamePlay.playerVehicles = new[] { 1, 2 }.Select(i => Vehicle(vehicle + i, group, types[i - 1], group == 2 ? i * 2 : i, prefabs, bullet)).ToArray();
        gamePlay.starPrefab = Pickup("StarBonus", prefabs, Bonus.BonusType.Star);
        gamePlay.speedPrefab = Pickup("SpeedBonus", prefabs, Bonus.BonusType.Speed);
        gamePlay.lifePrefab = Pickup("LifeBonus", prefabs, Bonus.BonusType.Life);
        gamePlay.scoreCounterSound = Sound("ScoreCounterSound", play);
        gamePlay.scorecounterEndSound = Sound("ScoreCounterEndSound", play);
        gamePlay.clickSound = Sound("ClickSound", play);
        New("Water", null);
        New("Ripple_water", null);
        gamePlay.waterSimple = New("WaterSimple", null);
        gamePlay.waterSimple.SetActive(false);
        Label("startText", null, "tap to start");
        New("Admob", null).AddComponent<GoogleMobileAdsDemoScript>();

        // IngamePanel is active but does not take taps, so PauseButton is outside Reachable until
        // something sets blocksRaycasts. PausePanel starts inactive.
        gamePlay.ingamePanel = Panel("IngamePanel", null, false);
        Click("PauseButton", gamePlay.ingamePanel.gameObject, gamePlay.PauseButtonEvent, "pause");
        Picture("LifeBar", gamePlay.ingamePanel.gameObject).gameObject.AddComponent<LifeBar>();
        gamePlay.pausePanel = Panel("PausePanel", null, false, false);
        Click("ResumeButton", gamePlay.pausePanel.gameObject, gamePlay.ResumeButtonEvent, "resume");
        Click("ExitButton", gamePlay.pausePanel.gameObject, gamePlay.ExitButtonEvent, "exit");
        gamePlay.gameOverPanel = Result("GameOverPanel", "game over", "Back2MenuButton", gamePlay.BackToMenuButtonEvent, "TryAgainButton", gamePlay.TryAgainButtonEvent);
        gamePlay.levelCompletedPanel = Result("LevelCompletedPanel", "level completed", "RestartButton", gamePlay.RestartButtonEvent, "NextButton", gamePlay.NextLevelButtonEvent);
        gamePlay.backgroundEnd = Panel("BackgroundEnd", null, false, false);
        gamePlay.backgroundLoading = Panel("BackgroundLoading", null, false, false);
        gamePlay.loadingPanel = Loading();

        GameObject enemies = New("Enemies", null);
        StaticEnemy turret = Enemy<StaticEnemy>("Turret", enemies, 3, 0, 25, explosion);
        Transform muzzle = Muzzle("Cannon", turret.gameObject);
        // Enemy holders fire enemyBullet at power 1, so each hit on the player costs 1 of the
        // vehicle's life of 20.
        turret.cannonHolder = Holder("Cannons", turret.gameObject, new[] { muzzle }, enemyBullet, 1, true);
        turret.cannonEndPoint = muzzle.parent;
        turret.cannonObject = muzzle.parent.parent;

        MultiCannonLandEnemy tank = Enemy<MultiCannonLandEnemy>("LandEnemy", enemies, -3, 0, 42, explosion);
        Transform[] muzzles = { Muzzle("Cannon", tank.gameObject, -0.4f), Muzzle("Cannon2", tank.gameObject, 0.4f) };
        tank.cannonHolder = Holder("Cannons", tank.gameObject, muzzles, enemyBullet, 1, true);
        // The tank has two gun chains offset ±0.4 on x, each split into end point and gun as in
        // Muzzle. Both feed one holder.
        tank.cannonEndPoint = muzzles[0].parent;
        tank.cannonObject = muzzles[0].parent.parent;
        tank.cannonEndPoint2 = muzzles[1].parent;
        tank.cannonObject2 = muzzles[1].parent.parent;
        tank.rippleEffects = new ParticleSystem[0];
        // The tank follows a ground-level path from z 36 to z −10 without changing height.
        tank.gameObject.AddComponent<FollowSpline>().Spline = Path("LandEnemyPath", 0, -3, 36, 1, 28, 1, -10);

        // Both group enemies share one path and start 2 apart on z, under a parent that carries
        // EnemyGroupCounter.
        GameObject flyGroup = New("FlyGroup", enemies);
        flyGroup.AddComponent<EnemyGroupCounter>();
        CurvySpline groupPath = Path("FlyGroupPath", 4, 0, 35, 0, 10, 0, -30);
        Flyer<SimpleFlyEnemy>("GroupEnemy1", flyGroup, -2, 50, groupPath, explosion).gameObject.AddComponent<EnableEnemyGroup>();
        Flyer<SimpleFlyEnemy>("GroupEnemy2", flyGroup, 2, 52, groupPath, explosion).gameObject.AddComponent<EnableEnemyGroup>();
        // Each lone flyer has its own path, offset to one side on x, running from ahead of the
        // player to z −30.
        FlyEnemy shooter = Flyer<FlyEnemy>("FlyEnemy", enemies, -4, 56, Path("FlyEnemyPath", 4, -4, 40, 0.5f, 15, 0.5f, -30), explosion);
        shooter.cannonHolder = Holder("Cannons", shooter.gameObject, new[] { Muzzle("Cannon", shooter.gameObject) }, enemyBullet, 1, true);
        FlyEnemyBomb bomber = Flyer<FlyEnemyBomb>("FlyEnemyBomb", enemies, 4, 62, Path("FlyEnemyBombPath", 4, 4, 45, -0.5f, 20, -0.5f, -30), explosion);
        bomber.bombPrefab = bomb;

        // The level end is a wide trigger, 40×20×2, at z 70. That is beyond every enemy's start
        // (the farthest is at z 62), and it carries the LevelEnd tag.
        GameObject end = New("LevelEnd", null, 0, 0, 70);
        end.tag = "LevelEnd";
        end.layer = LayerMask.NameToLayer("Ignore Raycast");
        BoxCollider endArea = end.AddComponent<BoxCollider>();
        endArea.size = new Vector3(40, 20, 2);
        endArea.isTrigger = true;
    }
}
