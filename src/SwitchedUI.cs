/*
 * Can hold its tweeners disabled on Awake so they wait instead of playing at once, and its
 * switchUI asks the StoreEventHandler on the object tagged LobbyWindow to open the store.
 */
using UnityEngine;

public class SwitchedUI : MonoBehaviour {
	public UITweener[] anim;
	public bool playOnAwake = false;
	bool isFirstPlayingAnim;
	bool isOriginUIOnScreen = true;

	void Awake() {
		if(!playOnAwake) {
			for(int i=0; i<anim.Length; i++) anim[i].enabled = false;
			isFirstPlayingAnim = true;
		}
	}
	
	/// <summary>
	/// Throws if no object carries the LobbyWindow tag or it lacks a StoreEventHandler.
	/// </summary>
	public void switchUI() {
		GameObject.FindGameObjectWithTag ("LobbyWindow").GetComponent<StoreEventHandler> ().goToStore ();
	}
	
	void IfDisableThenEnableAnim() {
		for(int i=0; i<anim.Length;i++) {
			if(!playOnAwake) anim[i].enabled = true;
		}
	}
}
