/*
 * Restarts play by reloading the current scene by its index.
 */
using UnityEngine;

public class ContinueEventHandler : MonoBehaviour {
  	
	void Start () {
	}
	public void restartGame(){
		Application.LoadLevel (Application.loadedLevel);
	}
}
