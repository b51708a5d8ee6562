/*
 * Replays its tweens forward from their start each time the object is enabled when
 * playForwardOnEnable is set, firing onPlayForward first; playReverse runs them backward.
 */
using UnityEngine;

public class TweenReseter : MonoBehaviour {
	public UITweener[] tweens;
	public EventDelegate onPlayForward;

	public bool playForwardOnEnable = true;

	void OnEnable() {
		if(this.playForwardOnEnable) {
			this.playForward ();
		}
	}
	
	public void playForward() {
		if(this.onPlayForward != null) {
			this.onPlayForward.Execute();
		}
		for(int i=0; i<this.tweens.Length; i++) {
			this.tweens[i].PlayForward();
			// Rewinding right after PlayForward makes each tween start again from its beginning
			// rather than carry on from where it stopped.
			this.tweens[i].ResetToBeginning();
		}
	}

	public void playReverse() {
		for(int i=0; i<this.tweens.Length; i++) {
			this.tweens[i].PlayReverse();
		}
	}
}
