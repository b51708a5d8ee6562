/*
 * Shows the stored life plus one, then after 0.7 seconds shows the stored value, starts the label
 * animation and plays a sound, so the player sees the drop by one.
 */
using UnityEngine;

public class LifeLabel : MonoBehaviour {
	public GameObject animLabel;
	public UILabel lifeLabel;
	int currLife;
	// Use this for initialization
	void Start () {
		currLife = PrefManager.instance.getIntValue ("life");
		lifeLabel.text = (currLife + 1).ToString ();
		Invoke ("minusLife", 0.7f);
	}
	
	void minusLife(){
		lifeLabel.text = currLife.ToString ();
		animLabel.SetActive (true);
		SoundManager.instance.playEffect ("matchPopong");
	}
}
