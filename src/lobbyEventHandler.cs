/*
 * Drives the lobby screen: on Start it randomly shows a rate or Facebook button, starts the
 * background music and, when StaticData.playTime is 4 and the saved didRate flag is still false,
 * opens the rate dialog two seconds later. Button handlers load the game or character scenes, send
 * the player to the store when life is 0, open the page matching the shown sprite, and reveal a
 * hidden dialog after hiddenCount clicks.
 */
using UnityEngine;

public class lobbyEventHandler : MonoBehaviour {
	public string androidUrl = "market://details?id=com.example.nameHere";
	public string iosUrl = "itms-apps://itunes.com/apps/nameHere";

	public UISprite rateOrFacebook;
	public string rateSpriteName;
	public string facebookSpriteName;

	public EventDelegate onFacebook;
	public EventDelegate onRate;
	
	public GameObject hiddenDialog;
	public int hiddenCount = 10;
	public DialogManager rateDialog;
	
	void Start() {
		randomSetRateOrFacebookSprite ();
		SoundManager.instance.playBgm ();
		if(StaticData.playTime.Equals(4)) {
			if(PrefManager.instance.getIntValue("didRate").Equals(PrefManager.FALSE)) {
				Invoke ("showRateDialog", 2f);
			}
		}
	}

	void showRateDialog() {
		rateDialog.show ();
		// The flag is saved as soon as the dialog shows, so it appears at most once whatever the
		// player chooses.
		PrefManager.instance.setIntValue ("didRate", PrefManager.TRUE);
	}

	void randomSetRateOrFacebookSprite() {
		// Random.Range(0, 2) yields 0 or 1, giving each sprite an even chance.
		if(Random.Range (0, 2).Equals (0)) {
			rateOrFacebook.spriteName = rateSpriteName;
			if(this.onRate != null) {
				this.onRate.Execute();
			}
		}
		else {
			rateOrFacebook.spriteName = facebookSpriteName;
			if(this.onFacebook != null) {
				this.onFacebook.Execute();
			}
		}
		rateOrFacebook.MakePixelPerfect ();
	}

	public void goInGameScene() {
		if(PrefManager.instance.getIntValue ("life").Equals(0)) {
			GetComponent<StoreEventHandler>().goToStore();
		}
		else {
			SoundManager.instance.stopBgm();
			Application.LoadLevel ("InGame");
		}
	}

	public void goCharacterChange() {
		Application.LoadLevel ("changeCharacter");
	}
	
	public void goRateOrFacebook() {
		// The target is read back from the sprite name, so the button opens the page that matches
		// what it currently shows.
		if(rateOrFacebook.spriteName.Equals(facebookSpriteName)){
			Application.OpenURL("https://www.facebook.com/examplestudio");
		}
		else {
			Application.OpenURL(androidUrl);
		}
	}

	public void clickHidden() {
		this.hiddenCount--;
		// With the default 10, the tenth click opens the dialog, and each later click opens it
		// again because the count keeps falling below 0.
		if(this.hiddenCount <= 0) {
			this.showHiddenDialog ();
		}
	}

	void showHiddenDialog() {
		this.hiddenDialog.SetActive (true);
	}
}
