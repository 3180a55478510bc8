using UnityEngine;

/// <summary>
/// Levels panel: opens the settings, and leads the selected level to its vehicles panel.
/// </summary>
public class LevelsMenu : MonoBehaviour {

	public CanvasGroup settingsPanel;
	public CanvasGroup vehiclesPanel;

	private MainMenu mainMenu;

	void Awake () {
		mainMenu = FindObjectOfType<MainMenu>();
	}

	public void SettingsButtonClickEvent () {

		if (PlayerPrefs.GetInt("sound", 1) == 1)
			mainMenu.clickSound.Play();

		ShowPanel (settingsPanel);

	}

	public void PlayButtonClickEvent () {

		// With no level selected nothing opens.
		foreach (LevelButton lb in FindObjectsOfType<LevelButton>()) {
			if (lb.isSelected) {

				if (PlayerPrefs.GetInt("sound", 1) == 1)
					mainMenu.clickSound.Play();

				PlayerPrefs.SetInt("selected_level", lb.level);
				vehiclesPanel.GetComponent<VehiclesMenu>().Init(lb.level);
				ShowPanel (vehiclesPanel);

			}
		}

	}

	private void ShowPanel (CanvasGroup panel) {

		GetComponent<Animation>().Play("hide_panel");
		GetComponent<CanvasGroup>().blocksRaycasts = false;

		panel.GetComponent<Animation>().Play("show_panel");
		panel.blocksRaycasts = true;

	}
}
