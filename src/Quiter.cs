using UnityEngine;

public class Quiter : MonoBehaviour {
	public GameObject dialog;

	/// <summary>
	/// Closes the dialog it is set to.
	/// </summary>
	public void quit() {
		dialog.SetActive(false);
	}
}
