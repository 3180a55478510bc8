using System.Collections;
using UnityEngine;

/// <summary>
/// Shared by the menu panels: a notification panel shows, takes taps, and hides again after a
/// short while.
/// </summary>
public class BaseMenu : MonoBehaviour {

	private float notificationTime = 2f;

	public void ShowNotificationPanel (CanvasGroup panel) {

		panel.GetComponent<Animation>().Play("show_panel");
		panel.blocksRaycasts = true;

		StartCoroutine (HideNotificationPanel (panel));

	}

	private IEnumerator HideNotificationPanel (CanvasGroup panel) {

		yield return new WaitForSeconds (notificationTime);

		panel.GetComponent<Animation>().Play("hide_panel");
		panel.blocksRaycasts = false;

	}
}
