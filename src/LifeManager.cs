/*
 * Moves the life slider by LevelManager's fixed steps; the first instance to wake becomes
 * instance.
 */
using UnityEngine;

public class LifeManager : MonoBehaviour {
	public UISlider lifeBar;
	public EventDelegate onLifeIsZero;
	public float zero = 0;

	public static LifeManager instance { get; set;}
	void Awake(){
		if (instance == null) {
			instance = GetComponent<LifeManager>();
		}
	}

	public void increaseLife(){
		lifeBar.value += LevelManager.lifeIncreaseAmount;
	}

	public void decreaseLife(){
		lifeBar.value -= LevelManager.lifeDecreaseAmount;
		// onLifeIsZero runs only when the value after a decrease equals zero exactly.
		if (lifeBar.value.Equals (zero)) {
			onLifeIsZero.Execute ();
		}
	}
}
