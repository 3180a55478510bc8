/*
 * Shows the two vehicles of the five-level group that holds the chosen level, along with their
 * upgrade markers and the star balance from player preferences. Levels 1 to 5 use vehicles 1 and
 * 2, levels 6 to 10 use vehicles 3 and 4, and levels 11 to 15 use vehicles 5 and 6. The odd id has
 * no purchase step, while the even one must be bought with stars before it can be selected or
 * upgraded. Init must run before the buttons are used, since it sets the sprites, the remembered
 * normal sprites and the selected level. Upgrade clicks pass the vehicle id to UpgradeMenu and
 * swap panels, and Start loads a scene two seconds after showing the loading panel.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class VehiclesMenu : BaseMenu {

	public Text[] levelLabels;
	public Text starsLabel;
	public Button vehicle1Button;
	public Image[] vehicle1UpgradeImages;
	public Button vehicle2Button;
	public Image[] vehicle2UpgradeImages;

	public Sprite[] vehicleNormalSprites;
	public Sprite[] vehiclePressedSprites;
	public Sprite[] vehicleDisabledSprites;
	public Sprite[] upgradeSprites;

	public Button upgradeV2Button;
	public Sprite[] upgrateButtonSprites;

	public CanvasGroup loadingPanel;

	private CanvasGroup levelsPanel;
	private CanvasGroup upgradePanel;
	private CanvasGroup noStarsNotificationPanel;
	private MainMenu mainMenu;

	private Sprite normalSpriteV1, normalSpriteV2;

	/// <summary>
	/// Price of the second vehicle in each level group, in the order 1 to 5, 6 to 10, 11 to 15.
	/// </summary>
	private int[] vehiclePrices = new int[3] {5000, 7000, 9000};

	private int selected_level = 1;

	void Awake () {

		levelsPanel = GameObject.Find("LevelsPanel").GetComponent<CanvasGroup>();
		upgradePanel = GameObject.Find("UpgradePanel").GetComponent<CanvasGroup>();
		noStarsNotificationPanel = transform.Find("NoStarsNotificationPanel").GetComponent<CanvasGroup>();
		mainMenu = FindObjectOfType<MainMenu>();

	}

	public void Init (int level) {

		FillLevelLabels (level);
		starsLabel.text = PlayerPrefs.GetInt("Stars", 0).ToString();
		ShowVehicles (level);

		selected_level = level;

	}

	/// <summary>
	/// Puts the given level in the first label and the other four levels of its group in the
	/// remaining labels, in order. Example: level 7 gives 7, 6, 8, 9, 10.
	/// </summary>
	private void FillLevelLabels (int level) {

		int[] list = null;

		if (levelInRange (level, 1, 5)) {
			list = new int[]{1, 2, 3, 4, 5};
		} else if (levelInRange (level, 6, 10)) {
			list = new int[]{6, 7, 8, 9, 10};
		} else if (levelInRange (level, 11, 15)) {
			list = new int[]{11, 12, 13, 14, 15};
		}

		levelLabels[0].text = level.ToString();

		int counter = 1;
		for (int i = 0; i < list.Length; i++) {
			if (list[i] != level) {
				levelLabels[counter].text = list[i].ToString();
				counter++;
			}
		}

	}

	private bool levelInRange (int level, int l, int r) {
		return level >= l && level <= r;
	}

	/// <summary>
	/// Each branch sets the first button's normal and pressed sprites, then the second button's,
	/// which also gets a disabled sprite. The second button stays non-interactable, and its upgrade
	/// button shows a price, until its Vehicle2, Vehicle4 or Vehicle6 flag is set.
	/// </summary>
	private void ShowVehicles (int level) {

		if (levelInRange (level, 1, 5)) {

			vehicle1Button.image.sprite = vehicleNormalSprites[0];

			SpriteState spriteState = new SpriteState();
			spriteState.pressedSprite = vehiclePressedSprites[0];
			vehicle1Button.spriteState = spriteState;

			ShowUpgrades (vehicle1UpgradeImages, 1);

			vehicle2Button.image.sprite = vehicleNormalSprites[1];

			spriteState = new SpriteState();
			spriteState.pressedSprite = vehiclePressedSprites[1];
			spriteState.disabledSprite = vehicleDisabledSprites[0];
			vehicle2Button.spriteState = spriteState;

			if (PlayerPrefs.GetInt("Vehicle2", 0) == 0) {
				vehicle2Button.interactable = false;
				LockUpgradeButton (vehiclePrices[0]);
			}
			else
				UnlockVehicle ();
			
			ShowUpgrades (vehicle2UpgradeImages, 2);

		} else if (levelInRange (level, 6, 10)) {

			vehicle1Button.image.sprite = vehicleNormalSprites[2];

			SpriteState spriteState = new SpriteState();
			spriteState.pressedSprite = vehiclePressedSprites[2];
			vehicle1Button.spriteState = spriteState;

			ShowUpgrades (vehicle1UpgradeImages, 3);

			vehicle2Button.image.sprite = vehicleNormalSprites[3];

			spriteState = new SpriteState();
			spriteState.pressedSprite = vehiclePressedSprites[3];
			spriteState.disabledSprite = vehicleDisabledSprites[1];
			vehicle2Button.spriteState = spriteState;

			if (PlayerPrefs.GetInt("Vehicle4", 0) == 0) {
				vehicle2Button.interactable = false;
				LockUpgradeButton (vehiclePrices[1]);
			}
			else
				UnlockVehicle ();
			
			ShowUpgrades (vehicle2UpgradeImages, 4);

		} else if (levelInRange (level, 11, 15)) {

			vehicle1Button.image.sprite = vehicleNormalSprites[4];

			SpriteState spriteState = new SpriteState();
			spriteState.pressedSprite = vehiclePressedSprites[4];
			vehicle1Button.spriteState = spriteState;

			ShowUpgrades (vehicle1UpgradeImages, 5);

			vehicle2Button.image.sprite = vehicleNormalSprites[5];

			spriteState = new SpriteState();
			spriteState.pressedSprite = vehiclePressedSprites[5];
			spriteState.disabledSprite = vehicleDisabledSprites[2];
			vehicle2Button.spriteState = spriteState;

			if (PlayerPrefs.GetInt("Vehicle6", 0) == 0) {
				vehicle2Button.interactable = false;
				LockUpgradeButton (vehiclePrices[2]);
			}
			else
				UnlockVehicle ();
			
			ShowUpgrades (vehicle2UpgradeImages, 6);

		}

		// The normal sprites are saved before the first button is drawn pressed, so
		// SelectVehicleButtonClickEvent can restore them later.
		normalSpriteV1 = vehicle1Button.image.sprite;
		normalSpriteV2 = vehicle2Button.image.sprite;

		vehicle1Button.image.sprite = vehicle1Button.spriteState.pressedSprite;

		// Each Init resets the saved selection to the first vehicle.
		PlayerPrefs.SetInt ("selected_vehicle", 1);

	}

	/// <summary>
	/// Upgrade n of a vehicle shows upgradeSprites[1] when its Vehicle{id}Upgrade{n} key is
	/// nonzero, and upgradeSprites[0] otherwise.
	/// </summary>
	private void ShowUpgrades (Image[] upgradeImages, int vehicle_id) {

		for (int i = 0; i < upgradeImages.Length; i++) {
			if (PlayerPrefs.GetInt ("Vehicle" + vehicle_id + "Upgrade" + (i + 1), 0) == 0)
				upgradeImages [i].sprite = upgradeSprites[0];
			else
				upgradeImages [i].sprite = upgradeSprites [1];
		}

	}

	public void ShowUpgrades (int vehicle_id) {

		Image[] images = null;

		// Odd ids are the first vehicle of a group and even ids the second. Example: id 4 redraws
		// vehicle2UpgradeImages.
		if (vehicle_id % 2 != 0)
			images = vehicle1UpgradeImages;
		else
			images = vehicle2UpgradeImages;

		for (int i = 0; i < images.Length; i++) {
			if (PlayerPrefs.GetInt ("Vehicle" + vehicle_id + "Upgrade" + (i + 1), 0) == 0)
				images [i].sprite = upgradeSprites[0];
			else
				images [i].sprite = upgradeSprites [1];
		}

	}

	public void UpdateStarsLabel () {
		starsLabel.text = PlayerPrefs.GetInt("Stars", 0).ToString();
	}

	/// <summary>
	/// Sprites 2 and 3 draw the locked state with the price text shown, while UnlockVehicle uses
	/// sprites 0 and 1 and hides the text.
	/// </summary>
	private void LockUpgradeButton (int price) {
		upgradeV2Button.image.sprite = upgrateButtonSprites[2];
		SpriteState spriteState = new SpriteState();
		spriteState.pressedSprite = upgrateButtonSprites[3];
		upgradeV2Button.spriteState = spriteState;
		upgradeV2Button.GetComponentInChildren<Text>().text = price.ToString();
		upgradeV2Button.GetComponentInChildren<Text>().enabled = true;
	}

	private void UnlockVehicle () {
		vehicle2Button.interactable = true;
		upgradeV2Button.image.sprite = upgrateButtonSprites[0];
		SpriteState spriteState = new SpriteState();
		spriteState.pressedSprite = upgrateButtonSprites[1];
		upgradeV2Button.spriteState = spriteState;
		upgradeV2Button.GetComponentInChildren<Text>().enabled = false;
	}

	public void UpgradeVehicle1ButtonClickEvent () {

		// Clicks are ignored while a tween is running on this panel.
		if (LeanTween.isTweening (gameObject))
			return;

		if (PlayerPrefs.GetInt ("sound", 1) == 1)
			mainMenu.clickSound.Play();

		int id = getVehicleID (selected_level, true);

		// vehicleNormalSprites is ordered by vehicle id, so id 3 uses element 2.
		upgradePanel.GetComponent<UpgradeMenu>().Init(id, vehicleNormalSprites[id - 1]);
		AnimateSwitchMenu (false);

	}

	public void UpgradeVehicle2ButtonClickEvent () {

		if (LeanTween.isTweening (gameObject))
			return;

		int id = getVehicleID (selected_level, false);

		// An unbought second vehicle is purchased instead of opened. The expression id / 2 - 1
		// maps ids 2, 4 and 6 to price indexes 0, 1 and 2.
		if (PlayerPrefs.GetInt ("Vehicle" + id, 0) == 0)
			PurchaseVehicle ("Vehicle" + id, vehiclePrices[id / 2 - 1]);
		else {
			
			if (PlayerPrefs.GetInt ("sound", 1) == 1)
				mainMenu.clickSound.Play();

			upgradePanel.GetComponent<UpgradeMenu>().Init(id, vehicleNormalSprites[id - 1]);
			AnimateSwitchMenu (true);
		}

	}

	public void SelectVehicleButtonClickEvent (int buttonID) {

		// Clicking the vehicle that is already selected does nothing, so no sound plays.
		if (PlayerPrefs.GetInt ("selected_vehicle", 1) == buttonID)
			return;
		
		PlayerPrefs.SetInt ("selected_vehicle", buttonID);

		if (buttonID == 1) {
			vehicle1Button.image.sprite = vehicle1Button.spriteState.pressedSprite;
			// The second button's sprite is restored only when that button is active and enabled.
			if (vehicle2Button.isActiveAndEnabled)
				vehicle2Button.image.sprite = normalSpriteV2;
		} else if (buttonID == 2) {
			vehicle2Button.image.sprite = vehicle2Button.spriteState.pressedSprite;
			vehicle1Button.image.sprite = normalSpriteV1;
		}

		if (PlayerPrefs.GetInt ("sound", 1) == 1)
			mainMenu.clickSound.Play();

	}

	/// <summary>
	/// Example: level 8 gives 4 for the second vehicle and 3 for the first. Any level outside 1 to
	/// 10 gives 6 or 5.
	/// </summary>
	private int getVehicleID (int level, bool isFirst) {

		int extra = 0;

		if (isFirst)
			extra = 1;

		if (levelInRange (level, 1, 5))
			return 2 - extra;
		if (levelInRange (level, 6, 10))
			return 4 - extra;

		return 6 - extra;
	}

	/// <summary>
	/// Hides this panel and blocks its input, while the upgrade panel is shown and starts taking
	/// input.
	/// </summary>
	private void AnimateSwitchMenu (bool moveDown) {

		GetComponent<Animation>().Play("hide_panel");
		GetComponent<CanvasGroup>().blocksRaycasts = false;

		upgradePanel.GetComponent<Animation>().Play("show_panel");
		upgradePanel.blocksRaycasts = true;

	}

	private void PurchaseVehicle (string vehicle, int price) {

		// The price is deducted and the vehicle flag saved only when the balance covers it.
		// Example: buying the 5000 vehicle with 6000 stars leaves 1000.
		if (PlayerPrefs.GetInt("Stars", 0) >= price) {
			PlayerPrefs.SetInt("Stars", PlayerPrefs.GetInt("Stars", 0) - price);
			PlayerPrefs.SetInt (vehicle, 1);

			UpdateStarsLabel ();
			UnlockVehicle ();

			if (PlayerPrefs.GetInt("sound", 1) == 1)
				mainMenu.activationSound.Play();
		}
		else {

			ShowNotificationPanel (noStarsNotificationPanel);

			if (PlayerPrefs.GetInt ("sound", 1) == 1)
				mainMenu.lockedSound.Play();
		}

	}

	public void BackButtonClickEvent () {

		if (PlayerPrefs.GetInt("sound", 1) == 1)
			mainMenu.clickSound.Play();

		GetComponent<Animation>().Play("hide_panel");
		GetComponent<CanvasGroup>().blocksRaycasts = false;

		levelsPanel.GetComponent<Animation>().Play("show_panel");
		levelsPanel.blocksRaycasts = true;

	}

	public void StartButtonClickEvent () {
		StartCoroutine (StartGame());
	}

	/// <summary>
	/// Loads the scene whose build index is the saved selected_level. The two-second wait gives the
	/// loading panel's show animation time to play first.
	/// </summary>
	private IEnumerator StartGame () {
		
		GetComponent<Animation>().Play ("hide_panel");
		GetComponent<CanvasGroup>().blocksRaycasts = false;

		loadingPanel.gameObject.SetActive (true);

		loadingPanel.GetComponent<LoadingMenu>().InitLogo (PlayerPrefs.GetInt ("selected_level", 1));
		loadingPanel.GetComponent<Animation> ().Play ("show_panel");

		yield return new WaitForSeconds (2f);

		Application.LoadLevel (PlayerPrefs.GetInt ("selected_level", 1));

	}

}
