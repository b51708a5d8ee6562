/*
 * Hides the baloon and sync objects and can show them again. On Awake it hides them when the
 * stored life value is below zero.
 */
using UnityEngine;
public class InAppEraser : MonoBehaviour {
	public GameObject baloon;
	public GameObject sync;

	void Awake(){
		if (PrefManager.instance.getIntValue ("life") < 0) {
			eraseNonInAppUI ();
		}
	}

	public void eraseNonInAppUI(){
		baloon.SetActive (false);
		sync.SetActive (false);
	}

	public void showNonInAppUI(){
		baloon.SetActive (true);
		sync.SetActive (true);
	}
}
