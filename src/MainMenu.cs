/*
 * Holds the text colors and sound sources that the other menus read, and its update hooks do
 * nothing.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour {

	public Color normalTextColor;
	public Color highlightTextColor;
	public AudioSource clickSound;
	public AudioSource lockedSound;
	public AudioSource activationSound;
	public AudioSource unlockSound;

	void Start () {

	}

	void Update () {

	}
}
