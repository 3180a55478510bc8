/*
 * Shows and saves the quality, sound and music choices in player preferences, each stored as the
 * index of the highlighted button in its row. Start restores all three rows and starts the main
 * menu's music source when music is on. Each setter writes only when the value changes, then plays
 * the activation sound if sound is on. The purchase and restore callbacks set a no_ads flag, and
 * the back button hides this panel and shows the levels panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsMenu : MonoBehaviour {

	public Sprite normalButtonSprite;
	public Sprite selectedButtonSprite;
	public Button[] qualityButtons;
	public Button[] soundButtons;
	public Button[] musicButtons;
	public Color normalTextColor;
	public Color highlightTextColor;

	private CanvasGroup levelsPanel;
	private MainMenu mainMenu;

	void Start () {

		levelsPanel = FindObjectOfType<LevelsMenu>().GetComponent<CanvasGroup>();

		SetSelectedButton (qualityButtons, PlayerPrefs.GetInt("quality", 2));
		SetSelectedButton (soundButtons, PlayerPrefs.GetInt("sound", 1));
		SetSelectedButton (musicButtons, PlayerPrefs.GetInt("music", 1));

		mainMenu = FindObjectOfType<MainMenu>();

		if (PlayerPrefs.GetInt("music", 1) == 1)
			mainMenu.GetComponent<AudioSource>().Play();

	}

	void Update () {

	}

	/// <summary>
	/// Highlights the button whose index equals the stored value and resets all the others. A value
	/// outside the array leaves no button highlighted.
	/// </summary>
	private void SetSelectedButton (Button[] buttons, int selected) {
		for (int i = 0; i < buttons.Length; i++) {
			if (i == selected) {
				buttons[i].GetComponentInChildren<Text>().color = highlightTextColor;
				buttons[i].image.sprite = selectedButtonSprite;
			}
			else {
				buttons[i].GetComponentInChildren<Text>().color = normalTextColor;
				buttons[i].image.sprite = normalButtonSprite;
			}
		}
	}

	public void SetQualityButtonEvent (int quality) {

		if (PlayerPrefs.GetInt("quality", 2) != quality) {

			PlayerPrefs.SetInt("quality", quality);
			SetSelectedButton (qualityButtons, quality);

			if (PlayerPrefs.GetInt("sound", 1) == 1)
				mainMenu.activationSound.Play();
		}

	}

	public void SetSoundButtonEvent (int enabled) {

		if (PlayerPrefs.GetInt("sound", 1) != enabled) {

			PlayerPrefs.SetInt("sound", enabled);
			SetSelectedButton (soundButtons, enabled);

			// The value read here is the one just written, so turning sound off stays silent and
			// turning it on plays the confirmation.
			if (PlayerPrefs.GetInt("sound", 1) == 1)
				mainMenu.activationSound.Play();

		}
	}

	public void SetMusicButtonEvent (int enabled) {

		if (PlayerPrefs.GetInt ("music", 1) != enabled) {

			PlayerPrefs.SetInt ("music", enabled);
			SetSelectedButton (musicButtons, enabled);

			// Example: saving 0 pauses the main menu's music source rather than stopping it, and
			// saving 1 plays it again.
			if (enabled == 1)
				FindObjectOfType<MainMenu>().GetComponent<AudioSource>().Play();
			else
				FindObjectOfType<MainMenu>().GetComponent<AudioSource>().Pause();

			if (PlayerPrefs.GetInt("sound", 1) == 1)
				mainMenu.activationSound.Play();

		}

	}

	public void WebsiteButtonEvent () {
		Application.OpenURL("http://www.dorvivia.com");
	}

	public void RemoveAdsButtonEvent () {
		Store.Purchase ("no_ads", () => PlayerPrefs.SetInt("no_ads", 1));
	}

	public void RestorePurchasesButtonEvent () {
		Store.Restore (product => {
			if (product == "no_ads")
				PlayerPrefs.SetInt("no_ads", 1);
		});
	}

	public void BackButtonClickEvent () {

		if (PlayerPrefs.GetInt("sound", 1) == 1)
			mainMenu.clickSound.Play();

		GetComponent<Animation>().Play("hide_panel");
		GetComponent<CanvasGroup>().blocksRaycasts = false;

		levelsPanel.GetComponent<Animation>().Play("show_panel");
		levelsPanel.blocksRaycasts = true;

	}
}
