/*
 * Runs one level from intro to result screen. Awake spawns the chosen vehicle, caches light
 * intensities and applies quality. Start freezes time with dimmed lights until the first touch,
 * when Update calls InitGame, which restores both and starts play. gameState gates input: Escape
 * toggles pause only while Playing or Paused. Pickups and enemies report counts through the Add
 * and Increase methods, which OnGameOver later saves and animates line by line. Every exit path
 * goes through LoadOtherLevel, which silences all cannons, shows the loading panel and loads a
 * scene 1.5 s later.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GamePlay : MonoBehaviour {
    public enum GameState { Intro, Playing, Paused, GameOver };
    
    /// <summary>
    /// Starts as Intro, the enum's first value and the field's default, so Update waits for a
    /// touch.
    /// </summary>
    private GameState gameState;

    public GameObject[] playerVehicles;
    
    private Transform         player;
    private GameCamera        gameCamera;
    private float             cameraAnimationSpeed = 10f;
    /// <summary>
    /// Zero-based: selected_vehicle is stored from 1, so the default of 1 picks playerVehicles[0].
    /// </summary>
    public  int               vehicleID;
 
    public GameObject         starPrefab;
    public GameObject         speedPrefab;
    public GameObject         lifePrefab;
    private int               earnedStars;
    private int               lostStars;
    private int               destroyedEnemies;
    private int               lifeBonus;
    private int               speedBonus;
 
    public CanvasGroup        pausePanel;
    public CanvasGroup        ingamePanel;
    public CanvasGroup        backgroundEnd;
    public CanvasGroup        gameOverPanel;
    public CanvasGroup        levelCompletedPanel;
    public CanvasGroup        backgroundLoading;
    public CanvasGroup        loadingPanel;
    private Light[]           lights;
    /// <summary>
    /// Original intensities captured in Awake; dimming subtracts 0.1 from these rather than from
    /// the current value, so repeated pauses never drift.
    /// </summary>
    private float[]           lightsIntens;
    
    public GameObject         waterSimple;

    private string            ANDROID_INTERSTITIAL_ID = "YOUR_ANDROID_INTERSTITIAL_ID";
    private string            IOS_INTERSTITIAL_ID = "YOUR_IOS_INTERSTITIAL_ID";

    private float             shortDelay = 0.3f;
    private float             longDelay = 0.5f;
    private float             appearSpeed = 0.6f;
    private float             slowCounterSpeed = 0.05f;
    private float             fastCounterSpeed = 0.01f;
    private float             scaleSpeed = 0.2f;
 
    public AudioSource        scoreCounterSound;
    public AudioSource        scorecounterEndSound;
    public AudioSource        clickSound;
 
    void Awake() {
        vehicleID = PlayerPrefs.GetInt("selected_vehicle", 1) - 1;
        player = Instantiate(playerVehicles[vehicleID]).transform;
        gameCamera = FindObjectOfType<GameCamera>();
        lights = FindObjectsOfType<Light>();
        lightsIntens = new float[lights.Length];
        for (int i = 0; i < lights.Length; i++)
            lightsIntens[i] = lights[i].intensity;
        // Setting 2 (default) selects quality level 8, 1 selects 7 and 0 selects 6; the two lower
        // settings also swap both water objects for waterSimple when it is assigned. Any other
        // value leaves quality untouched.
        int q = PlayerPrefs.GetInt("quality", 2);
        if (q == 2) {
            QualitySettings.SetQualityLevel(8);
        } else if (q == 1) {
            QualitySettings.SetQualityLevel(7);
            if (waterSimple != null) {
                GameObject.Find("Water").SetActive(false);
                GameObject.Find("Ripple_water").SetActive(false);
                waterSimple.SetActive(true);
            }
        } else if (q == 0) {
            QualitySettings.SetQualityLevel(6);
            if (waterSimple != null) {
                GameObject.Find("Water").SetActive(false);
                GameObject.Find("Ripple_water").SetActive(false);
                waterSimple.SetActive(true);
            }
        }
    }
 
    // Use this for initialization
    void Start () {
        for (int i = 0; i < lights.Length; i++) {
            lights[i].intensity = lightsIntens[i] - 0.1f;
        }
        // With time frozen, scaled timers, tweens and cannons wait; Update still reads touches, so
        // the first touch can start the level.
        Time.timeScale = 0;
    }
    
    void OnInterstitialOpen() {
        if (gameState == GameState.Playing)
            SetPaused(true);
    }
    
    /// <summary>
    /// Picks the upgrade key prefix from the scene index: scenes up to 5 use vehicleID+1, 6 to 10
    /// use vehicleID+3, later ones vehicleID+5. The loop returns the highest slot set to 1, not a
    /// count: for vehicleID 0 in scene 7, with only Vehicle3Upgrade2 and Vehicle3Upgrade4 set, it
    /// returns 4; with none set, 0.
    /// </summary>
    int getUpgrade() {
        int index = 1;
        int upgrade = 0;
        if (Application.loadedLevel <= 5) {
            index = vehicleID + 1;
        } else  if (Application.loadedLevel >= 6 && Application.loadedLevel <= 10) {
            index = vehicleID + 3;
        } else {
            index = vehicleID + 5;
        }
        
        for (int i = 0; i <= 4; i++) {
            if (PlayerPrefs.GetInt("Vehicle" + index.ToString() + "Upgrade" + (i + 1).ToString(), 0) == 1)
                upgrade = i + 1;
        }
        return upgrade;
    }
    
    Vector3 getPlayerInitialPosition() {
        float lowerBound = gameCamera.getLowerBound(player.position);
        // Keeps x and y and puts the player 2 units ahead of the camera's lower bound in z.
        return (new Vector3(player.position.x, player.position.y, lowerBound + 2));
    }
 
    private IEnumerator ShowIntroAndStart()
    {
        ingamePanel.alpha = 0;
        gameCamera.GetComponent<Camera>().cullingMask = ~(1 << LayerMask.NameToLayer("Enemy"));
        Vector3 cameraStartPos = gameCamera.transform.position;
        float cameraRotationX = gameCamera.transform.rotation.eulerAngles.x;
        gameCamera.transform.position = new Vector3(gameCamera.transform.position.x, 13f, -40);
        gameCamera.transform.rotation = Quaternion.Euler(45, 0, 0);
        LeanTween.move(gameCamera.gameObject, cameraStartPos, cameraAnimationSpeed);
        LeanTween.rotateX(gameCamera.gameObject, cameraRotationX, cameraAnimationSpeed);
        yield return new WaitForSeconds(cameraAnimationSpeed);
         
        player.GetComponent<BaseController>().InitVehicle(getUpgrade());
        gameCamera.Move();
        gameState = GameState.Playing;
        gameCamera.GetComponent<Camera>().cullingMask = -1;
        ingamePanel.GetComponent<Animation>().Play("show_panel");
        if (PlayerPrefs.GetInt("music", 1) == 1)
            this.GetComponent<AudioSource>().Play();
    }
    
    void InitGame() {
        Time.timeScale = 1;
        for (int i = 0; i < lights.Length; i++) {
            lights[i].intensity = lightsIntens[i];
        }
        player.position = getPlayerInitialPosition();
        player.GetComponent<BaseController>().InitVehicle(getUpgrade());
        gameCamera.Move();
        // Leaving Intro here stops Update calling InitGame again; a second call would find no
        // active startText, since GameObject.Find skips inactive objects.
        gameState = GameState.Playing;
        if (PlayerPrefs.GetInt("music", 1) == 1)
            this.GetComponent<AudioSource>().Play();
        GameObject.Find("startText").SetActive(false);
        ingamePanel.blocksRaycasts = true;
        ingamePanel.GetComponent<Animation>().Play("show_panel");
    }
 
    void Update() {
        if (gameState == GameState.Intro) { 
            foreach (Touch touch in Input.touches) {
                // Only the Began phase starts the game, once for fingers that touch down together;
                // the other two checks never change the result.
                if (touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled && touch.phase == TouchPhase.Began) {
                    // The break ensures one InitGame even when several fingers begin in the same
                    // frame.
                    InitGame();
                    break;
                }
            }
        }
        else if (Input.GetKeyDown(KeyCode.Escape)) {
            if (gameState == GameState.Playing) {
                SetPaused(true);
            } else if (gameState == GameState.Paused) {
                SetPaused(false);
            }
        }
    }
    
    public bool isPlaying() {
        return gameState == GameState.Playing;
    }
    
    public void AddEarnedStars(int value) {
        earnedStars += value;
    }
    
    public void AddLostStars(int value) {
        lostStars += value;
    }
    
    public void AddDestroyedEnemy() {
        destroyedEnemies ++;
    }
    
    public void IncreaseSpeedBonus() {
        speedBonus ++;
    }
    
    public void IncreaseLifeBonus() {
        lifeBonus ++;
    }
    
    public void ShowBonus (Vector3 enemyPosition) {
        // Random.Range with ints excludes its upper bound, so rand is 1 to 100: 10–12 spawns a
        // life (3%), 30–31 a speed bonus (2%), 50–55 a burst of stars (6%), anything else nothing.
        // Pickups spawn at the enemy's x and z but at the player's height, so the pickup's capsule
        // check lines up.
        int rand = Random.Range(1, 101);
        if (10 <= rand && rand <= 12) {
            Instantiate(lifePrefab, new Vector3(enemyPosition.x, player.position.y, enemyPosition.z), Quaternion.Euler(0, -180, 0));
        } else if (30 <= rand && rand <= 31) {
            Instantiate(speedPrefab, new Vector3(enemyPosition.x, player.position.y, enemyPosition.z), Quaternion.Euler(0, 180, 0));
        } else if (50 <= rand && rand <= 55) {
            // Between 3 and 6 stars, each given a gravity-free Rigidbody with drag 1 and a random
            // push of 30–100 sideways and 50–100 along z.
            int count = Random.Range(3, 7);
            for (int i = 0; i < count; i++) {
                GameObject star = Instantiate(starPrefab);
                star.transform.position = new Vector3(enemyPosition.x, player.position.y, enemyPosition.z);
                star.AddComponent<Rigidbody>().useGravity = false;
                star.GetComponent<Rigidbody>().drag = 1;
                star.GetComponent<Rigidbody>().freezeRotation = true;
                Vector3 direction = new Vector3(Random.Range(30f, 100f), 0, Random.Range(50f, 100f));
                // The sideways push is flipped for enemies right of the camera, so stars always
                // drift toward the camera's centre line.
                if (enemyPosition.x > gameCamera.transform.position.x)
                    direction.x = -direction.x;
                star.GetComponent<Rigidbody>().AddForce(direction);
            }
        }
    }
    
    public BaseController getPlayer() {
        return player.GetComponent<BaseController>();
    }
        
    void SetPaused(bool paused) {
        // Only Playing and Paused can toggle, so interstitial callbacks and pause buttons do
        // nothing during Intro or after game over.
        if (gameState != GameState.Playing && gameState != GameState.Paused)
            return;
        ingamePanel.alpha = paused == true ? 0 : 1;
        ingamePanel.blocksRaycasts = !paused;
        pausePanel.gameObject.SetActive(paused);
        pausePanel.alpha = paused == true ? 1 : 0;
        pausePanel.blocksRaycasts = paused;
        for (int i = 0; i < lights.Length; i++) {
            lights[i].intensity = paused == true ? lightsIntens[i] - 0.1f : lightsIntens[i];
        }
        gameState = paused == true ? GameState.Paused : GameState.Playing;
        // A timeScale of 0 also halts Cannon timers and any WaitForSeconds coroutine until resume.
        Time.timeScale = paused == true ? 0 : 1;
        // BGM
        if (PlayerPrefs.GetInt("music", 1) == 1) {
            if (paused == true)
                this.GetComponent<AudioSource>().Pause();
            else
                this.GetComponent<AudioSource>().Play();
        }
    }
    
    public void PauseButtonEvent() {
        if (PlayerPrefs.GetInt("sound", 1) == 1)
            clickSound.Play();
        SetPaused(true);
    }
    
    public void ResumeButtonEvent() {
        if (PlayerPrefs.GetInt("sound", 1) == 1)
            clickSound.Play();
        SetPaused(false);
    }

    public void ExitButtonEvent() {
        // Once loading or the result screen has begun, a late press cannot start a second load.
        if (gameState == GameState.GameOver)
            return;
        if (PlayerPrefs.GetInt("sound", 1) == 1)
            clickSound.Play();
        StartCoroutine(LoadOtherLevel(0, pausePanel));
    }

    /// <summary>
    /// Cannons on every static and flying enemy and on the player are deactivated first, so no
    /// volleys fire during the fade. timeScale is forced to 1 because the caller may be paused, and
    /// the 1.5 s WaitForSeconds uses scaled time and would never end at 0. Setting GameOver blocks
    /// pause and exit input meanwhile.
    /// </summary>
    private IEnumerator LoadOtherLevel(int level, CanvasGroup currentPanel) {
        foreach (StaticEnemy enemy in FindObjectsOfType<StaticEnemy>()) {
            enemy.cannonHolder.DeactivateCannons();
        }
        foreach (FlyEnemy enemy in FindObjectsOfType<FlyEnemy>()) {
            enemy.cannonHolder.DeactivateCannons();
        }
        player.GetComponent<BaseController>().getCannonHolder().DeactivateCannons();


        Time.timeScale = 1;
        gameState = GameState.GameOver;
        currentPanel.gameObject.SetActive(true);
        currentPanel.GetComponent<Animation>().Play("hide_panel");
        // The end-screen background is shown only with the result panels, so it is faded out only
        // when leaving one of them, matched by object name.
        if (currentPanel.name.Equals("GameOverPanel") || currentPanel.name.Equals("LevelCompletedPanel")) {
            backgroundEnd.GetComponent<Animation>().Play("hide_panel");
        }
        currentPanel.blocksRaycasts = false;

        loadingPanel.gameObject.SetActive(true);
        // The loading panel is given the index of the scene being left, not of the target.
        loadingPanel.GetComponent<LoadingMenu>().InitLogo(Application.loadedLevel);
        loadingPanel.GetComponent<Animation>().Play("show_panel");
        backgroundLoading.gameObject.SetActive(true);
        backgroundLoading.GetComponent<Animation>().Play("show_panel");

        yield return new WaitForSeconds(1.5f);
        Application.LoadLevel(level);
    }

    public void TryAgainButtonEvent() {
        // StopCoroutine by name works because OnGameOver was started by name; this halts the
        // result counting so its sounds and tweens do not run on into the load.
        StopCoroutine("OnGameOver");
        if (PlayerPrefs.GetInt("sound", 1) == 1)
            clickSound.Play();
        StartCoroutine(LoadOtherLevel(Application.loadedLevel, gameOverPanel));
    }
    
    public void BackToMenuButtonEvent() {
        StopCoroutine("OnGameOver");
        if (PlayerPrefs.GetInt("sound", 1) == 1)
            clickSound.Play();
        StartCoroutine(LoadOtherLevel(0, gameOverPanel));
    }
    
    public void RestartButtonEvent() {
        StopCoroutine("OnGameOver");
        if (PlayerPrefs.GetInt("sound", 1) == 1)
            clickSound.Play();
        StartCoroutine(LoadOtherLevel(Application.loadedLevel, levelCompletedPanel));
    }
    
    public void NextLevelButtonEvent() {
        StopCoroutine("OnGameOver");
        if (PlayerPrefs.GetInt("sound", 1) == 1)
            clickSound.Play();
        // Scenes 1 to 15 are levels; after scene 15 the next level is the menu, scene 0, matching
        // the "menu" label set in OnGameOver.
        if (Application.loadedLevel < 15)
            StartCoroutine(LoadOtherLevel(Application.loadedLevel + 1, levelCompletedPanel));
        else
            StartCoroutine(LoadOtherLevel(0, levelCompletedPanel));
    }

    /// <summary>
    /// The first call wins, so a loss reported after a win, or a second win, cannot restart the
    /// result screen or change saved progress.
    /// </summary>
    public void ShowGameOver(bool isWin) {
        if (gameState == GameState.GameOver)
            return;
        gameState = GameState.GameOver;
        StartCoroutine("OnGameOver", isWin);
        if (PlayerPrefs.GetInt("music", 1) == 1)
            StartCoroutine(StopMusicSmoothly());
    }
    
    IEnumerator OnGameOver(bool isWin) {
        if (isWin) {
            // On a win, completed keeps the highest scene index won, and earned stars are added to
            // both the spendable Stars total and the stars_earned running total.
            if (PlayerPrefs.GetInt("completed", 0) < Application.loadedLevel)
                PlayerPrefs.SetInt("completed", Application.loadedLevel);
            PlayerPrefs.SetInt("Stars", PlayerPrefs.GetInt("Stars", 0) + earnedStars);
            PlayerPrefs.SetInt("stars_earned", PlayerPrefs.GetInt("stars_earned", 0) + earnedStars);
        }
        ingamePanel.GetComponent<Animation>().Play("hide_panel");
        CanvasGroup panel;
        if (isWin)
            panel = levelCompletedPanel;
        else
            panel = gameOverPanel;
        panel.gameObject.SetActive(true);
        // Every child graphic except the background and header is made transparent, so the later
        // alpha tweens can fade each element in.
        foreach (Graphic g in panel.GetComponentsInChildren<Graphic>()) {
            if (g.gameObject.name.Equals("Background") || g.gameObject.name.Equals("GOHeader"))
                continue;
            Color c = g.color;
            c.a = 0;
            g.color = c;

        }
        int rand = (PlayerPrefs.GetInt("no_ads", 0) == 1) ? 0 : Random.Range(0, 3);

        GameObject.Find("Admob").GetComponent<GoogleMobileAdsDemoScript>().ShowInterstitial();
        yield return new WaitForSeconds(1.5f);
        panel.GetComponent<Animation>().Play("show_panel");
        backgroundEnd.gameObject.SetActive(true);
        backgroundEnd.GetComponent<Animation>().Play("show_panel");
        // Rewards of enemies still alive count as lost. On a loss, earned stars are lost too: with
        // 15 earned, 5 lost and 10 left on enemies, the panel shows 0 earned and 30 lost.
        foreach (BaseEnemy enemy in FindObjectsOfType<BaseEnemy>()) {
            lostStars += enemy.starsReward;
        }
        if (!isWin) {
            lostStars += earnedStars;
            earnedStars = 0;
        }
        // Waits 0.55 s, just past the panel's show animation, before sliding in the buttons.
        yield return new WaitForSeconds(longDelay + 0.05f);
        if (isWin) {
            RectTransform restartButton = panel.transform.Find("RestartButton").GetComponent<RectTransform>();
            RectTransform nextButton = panel.transform.Find("NextButton").GetComponent<RectTransform>();
            
            // Buttons start 300 px to the side, the left button from the left and the right one
            // from the right, and glide back to their layout positions.
            AppearAnimation(restartButton, 300, -1, appearSpeed, false, true);
            if (Application.loadedLevel == 15)
                nextButton.GetComponentInChildren<Text>().text = "menu";
            AppearAnimation(nextButton, 300, +1, appearSpeed, false, true);
        } else {
            RectTransform backButton = panel.transform.Find("Back2MenuButton").GetComponent<RectTransform>();
            RectTransform againButton = panel.transform.Find("TryAgainButton").GetComponent<RectTransform>();

            AppearAnimation(backButton, 300, -1, appearSpeed, false, true);
            AppearAnimation(againButton, 300, +1, appearSpeed, false, true);
        }
        panel.blocksRaycasts = true;
        GameObject.Find("Admob").GetComponent<GoogleMobileAdsDemoScript>().ShowInterstitial();

        // show stars, lives, speed, enemies
        yield return new WaitForSeconds(1);
        // Each yield return StartCoroutine waits for the previous line to finish, so stars,
        // enemies, lives and speed appear strictly one after another.
        yield return StartCoroutine(ShowIcon(panel, "GOStarIconL"));
        yield return StartCoroutine(ShowResultLine(panel, "GOEarnStarsLabel", "GOEarnStarsCount", "GOStarIconR1", earnedStars));
        yield return StartCoroutine(ShowResultLine(panel, "GOLostStarsLabel", "GOLostStarsCount", "GOStarIconR2", lostStars));
        yield return StartCoroutine(ShowIcon(panel, "GOEnemyIconL"));
        yield return StartCoroutine(ShowResultLine(panel, "GOEnemiesLabel", "GOEnemiesCount", "GOEnemyIconR", destroyedEnemies));
        yield return StartCoroutine(ShowIcon(panel, "GOLifeIconL"));
        yield return StartCoroutine(ShowResultLine(panel, "GOLifeLabel", "GOLifeCount", "GOLifeIconR", lifeBonus));
        yield return StartCoroutine(ShowIcon(panel, "GOSpeedIconL"));
        yield return StartCoroutine(ShowResultLine(panel, "GOSpeedLabel", "GOSpeedCount", "GOSpeedIconR", speedBonus));
    }

    /// <summary>
    /// Lowers the volume by 0.01 every 0.7 s of scaled time; from full volume that takes about 100
    /// steps, roughly 70 s, before Stop.
    /// </summary>
    private IEnumerator StopMusicSmoothly() {
        float musicVolume = this.GetComponent<AudioSource>().volume;
        while (musicVolume > 0) { 
            this.GetComponent<AudioSource>().volume = musicVolume;
            musicVolume -= 0.01f;
            yield return new WaitForSeconds(0.7f);
        }
        this.GetComponent<AudioSource>().Stop();
    }

    private IEnumerator ShowIcon(CanvasGroup panel, string iconName) {
        RectTransform icon = panel.transform.Find(iconName).GetComponent<RectTransform>();
        LeanTween.alpha(icon, 1, longDelay);
        // Returns right after starting the 0.5 s fade, so the next result line begins while the
        // icon is still fading in.
        yield return new WaitForSeconds(0);
    }
    
    /// <summary>
    /// Slides the label in from the left and the counter and icon from the right, waits 0.5 s, then
    /// counts up. A value of 10 or less steps by 1 every 0.05 s; a larger one steps by 20 every
    /// 0.01 s, so 45 shows 0, 20, 40 and then the exact 45 set after the loop. A value of 0 skips
    /// counting, sound and the icon pulse.
    /// </summary>
    private IEnumerator ShowResultLine(CanvasGroup panel, string labelName, string counterName, string iconName, int value) {
        RectTransform label = panel.transform.Find(labelName).GetComponent<RectTransform>();
        Text counter = panel.transform.Find(counterName).GetComponent<Text>();
        counter.text = "0";
        RectTransform icon = panel.transform.Find(iconName).GetComponent<RectTransform>();
        
        AppearAnimation(label, 350, -1, appearSpeed, true, false);
        AppearAnimation(counter.GetComponent<RectTransform>(), 350, +1, appearSpeed, true, false);
        AppearAnimation(icon, 350, +1, appearSpeed, false, false);
        yield return new WaitForSeconds(longDelay);
        
        int current = 0;
        int inc = 1;
        float speed = fastCounterSpeed;
        if (value <= 10) {
            speed = slowCounterSpeed;
        } else {
            inc = 20;
        }
        
        if (value > 0) {
            if (PlayerPrefs.GetInt("sound", 1) == 1)
                scoreCounterSound.Play();
            while (current < value) { 
                counter.text = current.ToString();
                current += inc;
                yield return new WaitForSeconds(speed);
            }
            counter.text = value.ToString();
            if (PlayerPrefs.GetInt("sound", 1) == 1) {
                scoreCounterSound.Stop();
                scorecounterEndSound.Play();
            }
            
            // The icon grows to 1.3 over 0.2 s, and the second tween, delayed by the same 0.2 s,
            // shrinks it back to normal.
            LeanTween.scale(icon, Vector3.one * 1.3f, scaleSpeed);
            LeanTween.scale(icon, Vector3.one, scaleSpeed).setDelay(scaleSpeed);
        }
        yield return new WaitForSeconds(longDelay);
    }
    
    /// <summary>
    /// Moves the element shiftX*sign away from its anchored position and tweens it back over time,
    /// so sign -1 enters from the left. Text elements fade in through their text alpha, other
    /// elements through their graphic alpha, and buttons also get a text alpha tween.
    /// </summary>
    private void AppearAnimation(RectTransform rTransform, float shiftX, int sign, float time, bool isText, bool isButton) {
        Vector2 currentPosition = rTransform.anchoredPosition;
        rTransform.anchoredPosition = new Vector2(rTransform.anchoredPosition.x + shiftX * sign, rTransform.anchoredPosition.y);
        LeanTween.move(rTransform, currentPosition, time);
        if (isText) {
            LeanTween.textAlpha(rTransform, 1, time);
        } else {
            LeanTween.alpha(rTransform, 1, time);
        }
        if (isButton) {
            LeanTween.textAlpha(rTransform.GetComponentInChildren<RectTransform>(), 1, time);
        }
    }
}
