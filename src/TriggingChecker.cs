/*
 * On a 2D trigger entry, runs the onEnter delegates of each entry whose tag matches the collider,
 * moves the anim object to the collider and shows it, then 1.4 seconds later calls removeAll on
 * popongAnim.
 */
using UnityEngine;

public class TriggingChecker : MonoBehaviour {
	[System.Serializable]
	public struct enterObject {
		public string tag;
		public EventDelegate[] onEnter;
	}

	public enterObject[] enterObjects;
	public GameObject anim;
	public PoPongBreaker popongAnim;

	void OnTriggerEnter2D(Collider2D other) {
		if(!this.enterObjects.Length.Equals(0)) {
			for(int i=0; i<this.enterObjects.Length;i++) {
				if(other.CompareTag(this.enterObjects[i].tag)) {
					for(int j=0;j<this.enterObjects[i].onEnter.Length; j++) {
						this.enterObjects[i].onEnter[j].Execute();
						// These steps sit inside the delegate loop, so they repeat once per
						// delegate, and an entry with no delegates shows no anim.
						anim.transform.position = other.transform.position;
						anim.SetActive(true);
						Invoke ("playDelayedAnim", 1.4f);
					}
				}
			}
		}
	}

	void playDelayedAnim () {
		popongAnim.removeAll();
	}
}
