/*
 * Plays whole levels of the game without a screen and checks what a player would meet: the start
 * screen, steering, cannons and enemies, damage, bonuses, pausing and the end panels with their
 * saved counts. Each test starts a level through Play, giving saved PlayerPrefs as "key=value"
 * text, then drives it with Play.Do commands (waits, taps, drags, key presses and button clicks)
 * and reads back objects, texts and PlayerPrefs. Play.Start leaves the level on its waiting
 * screen, while Play.Begin returns the player's Transform and the tests act on the level straight
 * after it. When a command loads a scene, Play.Do is expected to return its name, as "scene 0".
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelTests
{
    /// <summary>
    /// Found anew on each use rather than kept, so it follows whichever level is running at that
    /// moment.
    /// </summary>
    static GamePlay Game { get { return Object.FindObjectOfType<GamePlay>(); } }

    /// <summary>
    /// Matches the name exactly, so instantiated copies must be asked for with their "(Clone)"
    /// suffix; hidden or deactivated objects are left out.
    /// </summary>
    static int Count(string name)
    {
        return Engine.objects.Count(o => o.name == name && o.activeInHierarchy);
    }

    /// <summary>
    /// Killed enemies drop nothing, so the tally counts only what a test does.
    /// </summary>
    static void NoBonuses()
    {
        Game.starPrefab = Game.speedPrefab = Game.lifePrefab = new GameObject("NoBonus");
    }

    [Fact]
    public void LevelWaitsDimmedAndFrozenUntilTheFirstTapStartsTheChosenVehicle()
    {
        Play.Start(1, "selected_vehicle=2", "Vehicle2Upgrade1=1", "Vehicle2Upgrade2=1");
        Transform player = GameObject.FindWithTag("Player").transform;
        Play.Do("wait 1");
        Assert.Equal("Aircraft2(Clone)", player.name);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(0.9f, Play.Get<Light>("Sun").intensity, 3);
        Assert.Equal(-8f, Camera.main.transform.position.z);
        Assert.False(Play.Get<CanvasGroup>("IngamePanel").blocksRaycasts);
        // Screen points count from the bottom left of a 480 by 800 screen, so (240, 799) taps the
        // middle of the top row, and this first tap is what starts play.
        Play.Do("tap 240 799", "wait 1");
        Assert.Equal(1f, Play.Get<Light>("Sun").intensity);
        Assert.Null(GameObject.Find("startText"));
        Assert.True(Play.Get<AudioSource>("GamePlay").isPlaying);
        Assert.Equal(-6f, Camera.main.transform.position.z, 1);
        Assert.Equal(-3.1f, player.position.z, 1);
        BaseController vehicle = player.GetComponent<BaseController>();
        // With upgrades 1 and 2 bought, the holder named CannonHolder2, index 2 of the five, is
        // the only one switched on.
        Assert.Equal("CannonHolder2", vehicle.getCannonHolder().name);
        Assert.True(vehicle.getCannonHolder().isActivated());
        Assert.Equal(new[] { false, false, true, false, false }, vehicle.cannonHolders.Select(h => h.gameObject.activeSelf));
    }

    [Theory]
    [InlineData(0, 6, true)]
    [InlineData(1, 7, true)]
    [InlineData(2, 8, false)]
    public void QualitySettingIsAppliedAndLowerOnesUseSimpleWater(int quality, int level, bool simpleWater)
    {
        // The inline data map a saved quality of 0, 1 and 2 to engine levels 6, 7 and 8.
        Play.Start(11, "quality=" + quality);
        Assert.Equal(level, QualitySettings.GetQualityLevel());
        Assert.Equal(simpleWater, Play.Find("WaterSimple").activeSelf);
        Assert.Equal(!simpleWater, Play.Find("Water").activeSelf);
    }

    [Fact]
    public void UpgradeUsedIsTheHighestBoughtForTheLevelsBand()
    {
        // Vehicle 1's upgrade 4 does not count at level 6; of vehicle 3's purchases, 1 and 3, the
        // higher one is used.
        Transform player = Play.Begin(6, "Vehicle3Upgrade1=1", "Vehicle3Upgrade3=1", "Vehicle1Upgrade4=1");
        Assert.Equal(3, player.GetComponent<BaseController>().upgrade);
    }

    [Fact]
    public void AircraftFollowsADragAndRolls()
    {
        Transform player = Play.Begin(1);
        // Euler angles read from 0 to 360, so a z between 330 and 345 is a roll of -30 to -15
        // degrees after the drag to the right.
        Play.Do("drag 240 300 340 300 1");
        Assert.True(player.position.x > 1);
        Assert.True(player.eulerAngles.z > 330 && player.eulerAngles.z < 345);
    }

    [Fact]
    public void LandVehicleSteersFromItsControlsAndAimsEachCannonAtATouchElsewhere()
    {
        Transform player = Play.Begin(13);
        Play.Do("drag " + Play.ScreenPoint(player.position) + " 400 200 1");
        Assert.True(player.position.x > 1);
        LandController boat = player.GetComponent<LandController>();
        // Having steered right to x above 1, the vehicle has the tap at the screen's middle column
        // on its left, and a left turn wraps to an eulerAngles.y above 180.
        Play.Do("tap 240 300", "wait 0.1");
        Assert.True(boat.cannonObjects[0].eulerAngles.y > 180);
    }

    [Fact]
    public void WaterCannonsTurnByVehicleTypeAndUpgrade()
    {
        Transform player = Play.Begin(11, "selected_vehicle=2", "Vehicle6Upgrade1=1");
        // (60, 400) is near the left edge, halfway up; with vehicle 6's upgrade 1 only the first
        // two of the four cannons turn that way.
        Play.Do("tap 60 400", "wait 0.1");
        Assert.Equal(new[] { true, true, false, false }, player.GetComponent<LandController>().cannonObjects.Select(c => c.eulerAngles.y > 180));
        player = Play.Begin(11, "Vehicle5Upgrade3=1");
        Play.Do("tap 60 400", "wait 0.1");
        Transform[] cannons = player.GetComponent<LandController>().cannonObjects;
        Assert.True(cannons[1].eulerAngles.y > 180);
        // With vehicle 5's upgrade 3, cannon 1 turns left and cannon 0 ends more than half a
        // degree further round, so the two do not point the same way.
        Assert.True(cannons[0].eulerAngles.y - cannons[1].eulerAngles.y > 0.5f);
    }

    [Fact]
    public void LandVehicleBehindTheCameraIsDestroyed()
    {
        Transform player = Play.Begin(6);
        // One unit back the vehicle still shows; three more put it far enough behind the camera to
        // be destroyed, and that loss opens the game-over panel.
        player.position -= Vector3.forward;
        Play.Do("wait 0.1");
        Assert.True(player.GetComponent<Renderer>().enabled);
        player.position -= Vector3.forward * 3;
        Play.Do("wait 2");
        Assert.False(player.GetComponent<Renderer>().enabled);
        Assert.True(GameObject.Find("GameOverPanel").activeSelf);
    }

    [Fact]
    public void CannonsFireVolleysAndKilledEnemiesAreCountedWithTheirStars()
    {
        Transform player = Play.Begin(6, "Stars=1");
        NoBonuses();
        Play.Do("wait 1.2");
        Assert.Equal(2, Count("Bullet(Clone)"));
        player.GetComponent<BaseController>().getCannonHolder().FireAll();
        Assert.Equal(3, Count("Bullet(Clone)"));
        GameObject turret = GameObject.Find("Turret");
        // Six units ahead of the player the turret is in the bullets' path and dies within two
        // seconds, leaving one explosion.
        turret.transform.position = player.position + Vector3.forward * 6;
        Play.Do("wait 2");
        Assert.False(turret.activeSelf);
        Assert.Equal(1, Count("Explosion(Clone)"));
        Game.ShowGameOver(true);
        Play.Do("wait 15");
        // From Stars=1, the single kill earns 10, so 11 is saved; 50 are shown as lost and 1 enemy
        // as killed.
        Assert.Equal("10 50 1", Play.Text("GOEarnStarsCount") + " " + Play.Text("GOLostStarsCount") + " " + Play.Text("GOEnemiesCount"));
        Assert.Equal(11, PlayerPrefs.GetInt("Stars"));
    }

    [Fact]
    public void EnemiesWakeWhenSeenAndTurretsFireAtAVisiblePlayerBeyondMinFireDistance()
    {
        Transform player = Play.Begin(6);
        StaticEnemy turret = Object.FindObjectOfType<StaticEnemy>();
        Assert.False(turret.isActivated);
        Play.Do("wait 3");
        Assert.True(turret.isActivated);
        Assert.True(turret.cannonHolder.isActivated());
        Play.Do("wait 2");
        Assert.True(Count("EnemyBullet(Clone)") > 0);
        // At 1.7 units to the side the player is inside the turret's minimum fire distance, so its
        // cannons stop; moved to (4, 0, 6) from the player, the turret fires again.
        turret.transform.position = player.position + Vector3.right * 1.7f;
        Play.Do("wait 0.1");
        Assert.False(turret.cannonHolder.isActivated());
        turret.transform.position = player.position + new Vector3(4, 0, 6);
        Play.Do("wait 0.1");
        Assert.True(turret.cannonHolder.isActivated());
        // The 1 by 3 by 1 wall at (2, 0, 3) stands halfway along the line from the player to the
        // turret at (4, 0, 6), so the turret loses sight of the player and stops.
        GameObject wall = new GameObject("Wall");
        wall.AddComponent<BoxCollider>().size = new Vector3(1, 3, 1);
        wall.transform.position = player.position + new Vector3(2, 0, 3);
        Play.Do("wait 0.1");
        Assert.False(turret.cannonHolder.isActivated());
    }

    [Fact]
    public void LandEnemyFollowsItsPathAndStopsForGoodOnceMissed()
    {
        Transform player = Play.Begin(1);
        MultiCannonLandEnemy enemy = Object.FindObjectOfType<MultiCannonLandEnemy>();
        // Placed at (-3, 0, 10) the enemy comes into view, wakes and moves along its path past z
        // 11.5 within a second.
        enemy.transform.position = new Vector3(-3, 0, 10);
        Play.Do("wait 1");
        Assert.True(enemy.isActivated);
        Assert.True(enemy.cannonHolder.isActivated());
        Assert.True(enemy.transform.position.z > 11.5f);
        // At z -8 it is behind the camera and switches off; brought back ten units ahead of the
        // player it stays off, so a missed enemy never returns.
        enemy.transform.position = new Vector3(1, 0, -8);
        Play.Do("wait 0.1");
        Assert.False(enemy.isActivated);
        Assert.False(enemy.cannonHolder.isActivated());
        enemy.transform.position = player.position + Vector3.forward * 10;
        Play.Do("wait 1");
        Assert.False(enemy.isActivated);
    }

    [Fact]
    public void FlyingGroupWakesTogetherAndSharesItsPathUntilTheLastOneGoes()
    {
        Transform player = Play.Begin(1);
        NoBonuses();
        // Moving the camera 36 units forward brings the flying group into view without moving the
        // player there.
        Camera.main.transform.position += Vector3.forward * 36;
        Play.Do("wait 0.5");
        SimpleFlyEnemy[] group = GameObject.Find("FlyGroup").GetComponentsInChildren<SimpleFlyEnemy>();
        Assert.True(group.All(e => e.isActivated));
        Assert.True(group[0].transform.position.z < 50);
        // Each Hurt(3) is expected to remove one member; the shared path stays while another
        // member still follows it and is gone once the second falls.
        group[0].Hurt(3);
        Assert.True(GameObject.Find("FlyGroupPath") != null);
        Assert.True(group[1].GetComponent<FluffyUnderware.Curvy.FollowSpline>().isStarted);
        group[1].Hurt(3);
        Assert.Null(GameObject.Find("FlyGroupPath"));
    }

    [Fact]
    public void FlyingEnemiesFireOrDropBombsAndHideOffScreenAtTheirPathsEnd()
    {
        Transform player = Play.Begin(6);
        // A life of 1000 keeps the player alive through the 32 seconds of shots and bombs.
        player.GetComponent<BaseController>().life = 1000;
        FlyEnemy shooter = Object.FindObjectOfType<FlyEnemy>();
        // The shooter goes to the left and the bomber to the right, both 4 up and 15 ahead, where
        // each can see the player.
        shooter.transform.position = new Vector3(-4, 4, 15);
        GameObject.Find("FlyEnemyBomb").transform.position = new Vector3(4, 4, 15);
        Play.Do("wait 2");
        Assert.True(shooter.cannonHolder.isActivated());
        Assert.True(Count("Bomb(Clone)") > 0);
        // Thirty more seconds take the shooter to its path's end, where it hides and the path
        // object is removed.
        Play.Do("wait 30");
        Assert.False(shooter.gameObject.activeSelf);
        Assert.Null(GameObject.Find("FlyEnemyPath"));
    }

    [Fact]
    public void BulletsAndBombsCostLifeOnTheBarAndZeroLifeEndsTheGame()
    {
        Transform player = Play.Begin(6);
        // An enemy bullet two units ahead, sent back toward the player, and a bomb half a unit
        // above both strike within half a second.
        Play.Spawn("EnemyBullet", player.position + Vector3.forward * 2).GetComponent<BaseBullet>().Move(-Vector3.forward);
        Play.Spawn("Bomb", player.position + Vector3.up * 0.5f);
        Play.Do("wait 0.5");
        // Together they cost 3 of the maximum 20 life, so the bar fills 17/20; Hurt(17) then takes
        // the rest, emptying the bar and hiding and disarming the vehicle.
        Assert.Equal(17 / 20f, Play.Get<Image>("LifeBar").fillAmount, 3);
        Assert.Equal(1, Count("Sparkles(Clone)"));
        player.GetComponent<BaseController>().Hurt(17);
        Assert.Equal(0f, Play.Get<Image>("LifeBar").fillAmount);
        Assert.False(player.GetComponent<Renderer>().enabled);
        Assert.False(player.GetComponent<BaseController>().getCannonHolder().isActivated());
        Play.Do("wait 1.6");
        Assert.True(GameObject.Find("GameOverPanel").activeSelf);
    }

    [Fact]
    public void TouchingAnEnemyDestroysALandVehicleButAnAircraftOnlyByAFlyingOne()
    {
        Transform player = Play.Begin(1);
        // At level 1 a turret on the aircraft leaves the game running, but the flying GroupEnemy1
        // in the same place ends it; at level 6 the turret alone destroys the land vehicle.
        GameObject.Find("Turret").transform.position = player.position;
        Play.Do("wait 0.1");
        Assert.True(Game.isPlaying());
        GameObject.Find("GroupEnemy1").transform.position = player.position;
        Play.Do("wait 0.1");
        Assert.False(Game.isPlaying());
        player = Play.Begin(6);
        GameObject.Find("Turret").transform.position = player.position;
        Play.Do("wait 0.1");
        Assert.False(player.GetComponent<Renderer>().enabled);
    }

    [Fact]
    public void BonusesAddStarsFireRateAndLifeOnContactOrTap()
    {
        Transform player = Play.Begin(6);
        BaseController vehicle = player.GetComponent<BaseController>();
        // From 20, Hurt(10) leaves 10, and the life bonus spawned six ahead and then tapped brings
        // it to 16.
        vehicle.Hurt(10);
        Play.Spawn("LifeBonus", player.position + new Vector3(0, 0, 6));
        Play.Do("wait 0.05", "tap " + Play.ScreenPoint(player.position + new Vector3(0, 0, 6)));
        Assert.Equal(16f, vehicle.life, 3);
        Play.Spawn("SpeedBonus", player.position);
        Play.Spawn("StarBonus", player.position);
        Play.Do("wait 0.1");
        // The speed and star bonuses are spawned on the player and taken by contact; the speed one
        // sets the first cannon's fire rate to 0.45.
        Assert.Equal(0.45f, vehicle.getCannonHolder().cannons[0].fireRate, 3);
        Game.ShowGameOver(true);
        Play.Do("wait 15");
        // The star bonus counts as 5 earned, alongside one life and one speed bonus.
        Assert.Equal("5 1 1", Play.Text("GOEarnStarsCount") + " " + Play.Text("GOLifeCount") + " " + Play.Text("GOSpeedCount"));
        // Past the level end the cannons are off, and a speed bonus taken there keeps them off.
        player.position = new Vector3(player.position.x, player.position.y, 68);
        Play.Do("wait 3.1");
        Play.Spawn("SpeedBonus", player.position);
        Play.Do("wait 1");
        Assert.Equal(0, Count("Bullet(Clone)"));
    }

    [Fact]
    public void LifeBonusIsCappedAtTheMaximum()
    {
        Transform player = Play.Begin(6);
        BaseController vehicle = player.GetComponent<BaseController>();
        // Hurt(2) leaves 18, and the life bonus would pass the maximum, so life stops at 20 and
        // the bar is full.
        vehicle.Hurt(2);
        vehicle.IncreaseLife();
        Assert.Equal(20f, vehicle.life);
        Assert.Equal(1f, Play.Get<Image>("LifeBar").fillAmount);
    }

    [Fact]
    public void StarBonusLeftBehindTheCameraCountsFiveLost()
    {
        Play.Begin(1);
        NoBonuses();
        // With every enemy switched off, no kill can add to the star counts.
        foreach (BaseEnemy enemy in Object.FindObjectsOfType<BaseEnemy>())
            enemy.gameObject.SetActive(false);
        // At (6, 4, -12) the bonus is behind the camera, so it goes within 1.1 seconds and counts
        // as 5 lost and none earned.
        Play.Spawn("StarBonus", new Vector3(6, 4, -12));
        Play.Do("wait 1.1");
        Assert.Null(GameObject.Find("StarBonus(Clone)"));
        Game.ShowGameOver(true);
        Play.Do("wait 15");
        Assert.Equal("0 5", Play.Text("GOEarnStarsCount") + " " + Play.Text("GOLostStarsCount"));
    }

    [Fact]
    public void EscapeOrThePauseButtonPausesAndExitLeadsToTheMenu()
    {
        Play.Start(1);
        // Before the first tap Escape does nothing; after it, Escape opens the pause panel,
        // freezes time, pauses the music and dims the sun as on the waiting screen.
        Play.Do("key escape");
        Assert.False(Play.Find("PausePanel").activeSelf);
        Play.Do("tap 240 799", "key escape");
        Assert.True(GameObject.Find("PausePanel").activeSelf);
        Assert.Equal(0, Time.timeScale);
        Assert.False(Play.Get<AudioSource>("GamePlay").isPlaying);
        Assert.Equal(0.9f, Play.Get<Light>("Sun").intensity, 3);
        Play.Do("click ResumeButton");
        Assert.Equal(1, Time.timeScale);
        Assert.True(Play.Get<AudioSource>("GamePlay").isPlaying);
        // Showing an interstitial ad freezes time as well, and Resume undoes it.
        Play.Get<GoogleMobileAdsDemoScript>("Admob").ShowInterstitial();
        Assert.Equal(0, Time.timeScale);
        Play.Do("click ResumeButton", "click PauseButton");
        Assert.False(Play.Get<CanvasGroup>("IngamePanel").blocksRaycasts);
        // Exit leads to the menu, scene 0, after the 1.5-second wait.
        Assert.Equal("scene 0", Play.Do("click ExitButton", "wait 1.5"));
    }

    [Fact]
    public void ReachingTheLevelEndWinsAndSavesProgressOnlyUpward()
    {
        // Winning level 3 with completed=2 raises it to 3, and the one kill's 10 stars take Stars
        // from 100 to 110 and stars_earned from 7 to 17.
        Transform player = Play.Begin(3, "completed=2", "Stars=100", "stars_earned=7");
        NoBonuses();
        GameObject.Find("Turret").GetComponent<BaseEnemy>().Hurt(3);
        player.position = new Vector3(0, 4, 68);
        Play.Do("wait 15");
        Assert.True(GameObject.Find("LevelCompletedPanel").activeSelf);
        Assert.Equal("3 110 17", PlayerPrefs.GetInt("completed") + " " + PlayerPrefs.GetInt("Stars") + " " + PlayerPrefs.GetInt("stars_earned"));
        Assert.Equal("10 50 1", Play.Text("GOEarnStarsCount") + " " + Play.Text("GOLostStarsCount") + " " + Play.Text("GOEnemiesCount"));
        Assert.Equal("scene 4", Play.Do("click NextButton", "wait 1.5"));

        // Winning level 2 when completed is already 9 leaves it at 9, and Restart loads level 2
        // again.
        player = Play.Begin(2, "completed=9");
        player.position = new Vector3(0, 4, 68);
        Play.Do("wait 15", "click RestartButton", "wait 1.5");
        Assert.Equal(9, PlayerPrefs.GetInt("completed"));
        Assert.Equal(2, Application.loadedLevel);
    }

    [Fact]
    public void NextAfterTheLastLevelLeadsToTheMenu()
    {
        // Level 15 is the last, so Next carries the label "menu" and leads to scene 0.
        Transform player = Play.Begin(15);
        player.position = new Vector3(0, 0, 68);
        Play.Do("wait 15");
        Assert.Equal("menu", Play.Text("NextButtonLabel"));
        Assert.Equal("scene 0", Play.Do("click NextButton", "wait 1.5"));
    }

    [Fact]
    public void ALossMovesEarnedStarsToLostAndOffersTryAgainOrTheMenu()
    {
        Transform player = Play.Begin(1, "Stars=100");
        NoBonuses();
        // The kill earns 10, but dying by Hurt(20) moves them to lost, 50 + 10 = 60 with 0 earned,
        // while Stars stays at 100 and completed stays at 0.
        GameObject.Find("Turret").GetComponent<BaseEnemy>().Hurt(3);
        player.GetComponent<BaseController>().Hurt(20);
        Play.Do("wait 15");
        Assert.Equal("0 60 1", Play.Text("GOEarnStarsCount") + " " + Play.Text("GOLostStarsCount") + " " + Play.Text("GOEnemiesCount"));
        Assert.Equal(100, PlayerPrefs.GetInt("Stars"));
        Assert.Equal(0, PlayerPrefs.GetInt("completed"));
        // Try again reloads scene 1; in that new game a tap starts play, death follows, and after
        // five seconds Back2MenuButton leads to scene 0.
        Assert.Equal("scene 1", Play.Do("click TryAgainButton", "wait 1.5"));
        Play.Do("tap 240 799");
        GameObject.FindWithTag("Player").GetComponent<BaseController>().Hurt(20);
        Assert.Equal("scene 0", Play.Do("wait 5", "click Back2MenuButton", "wait 1.5"));
    }
}
