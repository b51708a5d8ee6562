using UnityEngine;

public class Loading : MonoBehaviour {
	public GameObject window;

	/// <summary>
	/// Shows the loading window and hides it after the given seconds.
	/// </summary>
	public void showWindow(float seconds) {
		window.SetActive(true);
		Invoke("hideWindow", seconds);
	}

	void hideWindow() {
		window.SetActive(false);
	}
}
