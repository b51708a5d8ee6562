/*
 * Button handlers: continueGame goes through showRewardVideo, and endGame hands over to
 * GameManager.
 */
using UnityEngine;

public class OneMoreChanceEventHandler : MonoBehaviour {
	public void continueGame(){
		showRewardVideo ();
	}
	public void showRewardVideo(){
	}
	public void endGame(){
		GameManager.instance.endGame ();
	}
}
