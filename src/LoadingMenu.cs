using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Loading panel; shows the logo of the level's group of five.
/// </summary>
public class LoadingMenu : MonoBehaviour {

	public Sprite[] logos;

	public void InitLogo (int level) {

		// One logo a group: levels 1-5, 6-10 and 11-15.
		GetComponent<Image>().sprite = logos[(level - 1) / 5];

	}
}
