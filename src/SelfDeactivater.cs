/*
 * Turns its own game object off afterTime seconds after each time the object is enabled, by
 * scheduling deactivate by name through Invoke.
 */
using UnityEngine;

public class SelfDeactivater : MonoBehaviour {
	const string DEACTIVATE = "deactivate";
	public float afterTime;
	GameObject thisGameObject;

	public bool startOnEnable = true;

	void Start () {
		thisGameObject = this.gameObject;
	}

	void OnEnable() {
		Invoke (DEACTIVATE, afterTime);
	}
	
	public void deactivate () {
		this.gameObject.SetActive (false);
	}
}
