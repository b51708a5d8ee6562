/*
 * Shows or hides the assigned baloon object by toggling its active state.
 */
using UnityEngine;

public class FacebookBaloonMaker : MonoBehaviour {
	public GameObject baloon;

	public void removeBaloon(){
		baloon.SetActive (false);
	}

	public void makeBaloon(){
		baloon.SetActive (true);
	}
}
