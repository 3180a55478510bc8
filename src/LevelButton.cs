/*
 * Drives one level-select button by locking it when the saved count of completed levels is below
 * its level minus one. An unlocked button becomes selected on click, after any other selected
 * button is cleared. Selecting it sets the text to the menu's highlight color, shows the pressed
 * sprite and plays a grow-and-fade effect that resets afterward. Awake must run before
 * SetSelected, since Awake finds the menu whose colors SetSelected reads.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class LevelButton : MonoBehaviour {

	public int level;
	public Sprite unlockedImage;
	public Sprite lockedImage;
	public Sprite lockedPressedImage;
	public GameObject effect;

	private bool unlocked = true;
	private bool selected = false;

	private MainMenu menu;

	public bool isSelected {
		get { return selected; }
	}

	void Awake () {

		// Example: level 4 stays locked while the saved count is 0, 1 or 2, and level 1 is never
		// locked.
		if (level > 1 && PlayerPrefs.GetInt("completed", 0) < level - 1) {

			unlocked = false;

			// hide text
			GetComponentInChildren<Text>().enabled = false;

			// set image and sprite state
			Button button = GetComponent<Button>();
			button.image.sprite = lockedImage;
			SpriteState spriteState = new SpriteState();
			spriteState.pressedSprite = lockedPressedImage;
			button.spriteState = spriteState;

		}

		menu = FindObjectOfType<MainMenu>();

	}

	public void OnClick () {

		if (unlocked) {

			// Clicking the already selected button leaves everything as it is, so the effect does
			// not replay.
			if (selected)
				return;

			// deselect previous selection
			foreach (LevelButton lb in FindObjectsOfType<LevelButton>()) {
				if (lb.isSelected)
					lb.SetSelected(false);
			}

			SetSelected(true);

		}

	}

	public void SetSelected (bool _selected) {

		selected = _selected;

		Button button = GetComponent<Button>();

		if (selected) {
			
			// update text color
			GetComponentInChildren<Text>().color = menu.highlightTextColor;

			// update image
			button.image.sprite = button.spriteState.pressedSprite;

			// show click effect
			StartCoroutine (ShowClickEffect());
		}
		else {

			// update text color
			GetComponentInChildren<Text>().color = menu.normalTextColor;

			// update image
			button.image.sprite = unlockedImage;
		}

	}

	private IEnumerator ShowClickEffect () {

		// update position
		RectTransform rt = effect.GetComponent<RectTransform>();
		rt.anchoredPosition = GetComponent<RectTransform>().anchoredPosition;

		// enable image
		Image img = effect.GetComponent<Image>();
		img.enabled = true;

		// run animations
		LeanTween.scale (rt, Vector3.one * 2.5f, 0.6f);
		LeanTween.alpha (rt, 0f, 0.6f);

		// The wait runs slightly past the 0.6 second tweens, so scale and alpha are reset only
		// after both have finished.
		yield return new WaitForSeconds (0.65f);

		// revert changes
		rt.localScale = Vector3.one;
		img.enabled = false;
		Color c = img.color;
		c.a = 1f;
		img.color = c;

	}

}
