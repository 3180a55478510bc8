/*
 * Shows and sells the upgrades of one vehicle, which are paid in stars kept in player preferences.
 * VehiclesMenu calls Init with a vehicle id before showing this panel, and Init reads each
 * Vehicle{id}Upgrade{n} flag to draw its button as bought or not. Buying an upgrade needs the
 * previous one bought and enough stars; the purchase deducts the price, saves the flag and redraws
 * the button, and otherwise a notification panel appears. The back button refreshes the vehicles
 * panel before switching back.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradeMenu : BaseMenu {

	public Sprite[] upgradeAirNormalImages;
	public Sprite[] upgradeLand1NormalImages;
	public Sprite[] upgradeLand2NormalImages;
	public Sprite[] upgradeAirPressedlImages;
	public Sprite[] upgradeLand1PressedImages;
	public Sprite[] upgradeLand2PressedImages;
	public Sprite[] starsImages;
	public Text starsLabel;
	public Image vehicleImage;
	public Button[] upgradeButtons;
	public Color normalTextColor;
	public Color highlightTextColor;

	private CanvasGroup vehiclesPanel;
	private CanvasGroup noStarsNotificationPanel;
	private CanvasGroup noPreviousUpgradeNotificationPanel;

	private MainMenu mainMenu;

	private int vehicleID = 1;

	/// <summary>
	/// Stars in the packs for sale, by pack id 1 to 3.
	/// </summary>
	private int[] starPacks = new int[3] {1000, 5000, 10000};

	void Awake () {

		vehiclesPanel = FindObjectOfType<VehiclesMenu>().GetComponent<CanvasGroup>();
		noStarsNotificationPanel = transform.Find ("NoStarsNotificationPanel").GetComponent<CanvasGroup>();
		noPreviousUpgradeNotificationPanel = transform.Find ("NoPreviousUpgradeNotificationPanel").GetComponent<CanvasGroup>();

		mainMenu = FindObjectOfType<MainMenu>();

	}

	public void Init (int id, Sprite vehicleSprite) {

		vehicleID = id;
		vehicleImage.sprite = vehicleSprite;
		starsLabel.text = PlayerPrefs.GetInt("Stars", 0).ToString();

		for (int i = 0; i < upgradeButtons.Length; i++) {

			// Upgrade keys are one-based while button indexes are zero-based, so button 0 reads
			// the Upgrade1 key.
			if (PlayerPrefs.GetInt("Vehicle" + id + "Upgrade" + (i+1), 0) == 0)
				SetUpgradeActive (id, i, false);
			else
				SetUpgradeActive (id, i, true);

		}

	}

	private void SetUpgradeActive (int vehicle_id, int upgradeID, bool isActive) {

		// The vehicle id picks a sprite set: ids 1 and 2 use the air set, 3 and 5 one land set,
		// and 4 and 6 the other. Any other id keeps the current sprite.
		if (vehicle_id == 1 || vehicle_id == 2)
			upgradeButtons[upgradeID].image.sprite = isActive ? upgradeAirPressedlImages[upgradeID] : upgradeAirNormalImages[upgradeID];
		else if (vehicle_id == 3 || vehicle_id == 5)
			upgradeButtons[upgradeID].image.sprite = isActive ? upgradeLand1PressedImages[upgradeID] : upgradeLand1NormalImages[upgradeID];
		else if (vehicle_id == 4 || vehicle_id == 6)
			upgradeButtons[upgradeID].image.sprite = isActive ? upgradeLand2PressedImages[upgradeID] : upgradeLand2NormalImages[upgradeID];

		upgradeButtons[upgradeID].GetComponentInChildren<Text>().color = isActive ? highlightTextColor : normalTextColor;

		Image costImage = upgradeButtons[upgradeID].transform.Find ("CostImage").GetComponent<Image>();
		// starsImages element 1 marks an upgrade as bought, and element 0 marks it as not bought.
		costImage.sprite = isActive ? starsImages[1] : starsImages[0];
		costImage.GetComponentInChildren<Text>().color = isActive ? highlightTextColor : normalTextColor;

	}

	public void BackButtonClickEvent () {

		if (PlayerPrefs.GetInt("sound", 1) == 1)
			mainMenu.clickSound.Play();

		vehiclesPanel.GetComponent<VehiclesMenu>().UpdateStarsLabel();
		vehiclesPanel.GetComponent<VehiclesMenu>().ShowUpgrades(vehicleID);

		GetComponent<Animation>().Play("hide_panel");
		GetComponent<CanvasGroup>().blocksRaycasts = false;

		vehiclesPanel.GetComponent<Animation>().Play("show_panel");
		vehiclesPanel.blocksRaycasts = true;

	}

	public void PurchaseUpgradeButtonClickEvent (int upgradeID) {

		// Here upgradeID is one-based to match the saved keys, and an upgrade that is already
		// bought is ignored.
		if (PlayerPrefs.GetInt("Vehicle" + vehicleID + "Upgrade" + upgradeID, 0) == 1)
			return;

		// Example: upgrade 3 can be bought only once Vehicle{id}Upgrade2 is 1, while upgrade 1 has
		// no prerequisite.
		if (upgradeID == 1 || PlayerPrefs.GetInt ("Vehicle" + vehicleID + "Upgrade" + (upgradeID - 1), 0) == 1) {

			if (PlayerPrefs.GetInt ("Stars", 0) >= getUpgradePrice (upgradeID)) {

				PlayerPrefs.SetInt ("Stars", PlayerPrefs.GetInt("Stars", 0) - getUpgradePrice(upgradeID));
				starsLabel.text = PlayerPrefs.GetInt("Stars", 0).ToString();

				PlayerPrefs.SetInt ("Vehicle" + vehicleID + "Upgrade" + upgradeID, 1);
				// Converts back to the zero-based button index.
				SetUpgradeActive (vehicleID, upgradeID - 1, true);

				if (PlayerPrefs.GetInt ("sound", 1) == 1)
					mainMenu.unlockSound.Play ();
				
			} else {

				if (PlayerPrefs.GetInt("sound", 1) == 1)
					mainMenu.lockedSound.Play ();

				ShowNotificationPanel (noStarsNotificationPanel);
			}

		} else {
			if (PlayerPrefs.GetInt("sound", 1) == 1)
				mainMenu.lockedSound.Play ();

			ShowNotificationPanel (noPreviousUpgradeNotificationPanel);
		}

	}

	/// <summary>
	/// Upgrade 1 costs 1500, upgrade 2 costs 2000, upgrade 3 costs 3000, and any other id costs
	/// 5000.
	/// </summary>
	private int getUpgradePrice (int upgradeID) {

		if (upgradeID == 1)
			return 1500;
		if (upgradeID == 2)
			return 2000;
		if (upgradeID == 3)
			return 3000;

		return 5000;
	}

	public void PurchaseStarsButtonClickEvent (int pack_id) {
		// pack_id is one-based. Example: pack 2 buys stars_pack_2 and adds starPacks[1], which is
		// 5000 stars, when the purchase callback runs.
		Store.Purchase ("stars_pack_" + pack_id, () => AddStars (starPacks[pack_id - 1]));
	}
		
	public void AddStars (int amount) {

		PlayerPrefs.SetInt ("Stars", PlayerPrefs.GetInt ("Stars", 0) + amount);
		starsLabel.text = PlayerPrefs.GetInt("Stars", 0).ToString();

	}

	public void DisableAdsButtonClickEvent () {
		Store.Purchase ("no_ads", () => PlayerPrefs.SetInt("no_ads", 1));
	}
}
