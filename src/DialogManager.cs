/*
 * Shows or hides its own game object, pausing GameManager while it is open if one exists;
 * isShowing makes hide do nothing unless show ran first.
 */
using UnityEngine;

public class DialogManager : MonoBehaviour {
	private bool isShowing = false;
	public void show(){
		isShowing = true;
		gameObject.SetActive (true);
		if (GameManager.instance != null) {
			GameManager.instance.pauseGame (true);
		}
	}

	public void hide(){
		if (isShowing) {
			if (GameManager.instance != null) {
				GameManager.instance.restoreGame ();
			}
			gameObject.SetActive (false);
			isShowing = false;      
        }
	}
}
