using UnityEngine;
using System;

public class PauseEventHandler : MonoBehaviour {
	private const string SOUND_ON = "toggle_on";
	private const string SOUND_OFF = "toggle_off";

	public UIButton effect;
	public UIButton bgm;
	public string bgmPrefName = "bgmOn";
	public string effectPrefName = "effectOn";
	
	void Start () {
		loadAndApplyToggleState ();
	}

	/// <summary>
	/// Only the effect button is set from prefs here; the bgm button keeps its editor sprite.
	/// </summary>
	private void loadAndApplyToggleState(){
		if(PrefManager.instance.getIntValue(effectPrefName).Equals(PrefManager.TRUE)){
			setSprite (effect, SOUND_ON);
		}else{
			setSprite (effect, SOUND_OFF);
		}
	}

	/// <summary>
	/// Same sprite for every state, so the button's look does not change when touched.
	/// </summary>
	private void setSprite(UIButton btn, string spriteName){
		btn.normalSprite = spriteName;
		btn.hoverSprite = spriteName;
		btn.pressedSprite = spriteName;
		btn.disabledSprite = spriteName;
	}

	public void resume(){
		GameManager.instance.restartGame (true);
	}

	public void toggleBgm(){
		if (PrefManager.instance.getIntValue (bgmPrefName).Equals (PrefManager.TRUE)) {
			SoundManager.instance.muteBgm();
			// AudioListener.volume is global, so muting music here also silences effects.
			AudioListener.volume = 0f;
			setSprite(bgm, SOUND_OFF);
			PrefManager.instance.setIntValue (bgmPrefName, PrefManager.FALSE);
		} else {
			AudioListener.volume = 1f;
			SoundManager.instance.unmuteBgm();
			setSprite(bgm, SOUND_ON);
			PrefManager.instance.setIntValue (bgmPrefName, PrefManager.TRUE);
		}
	}

	public void toggleEffect(){
		if (PrefManager.instance.getIntValue (effectPrefName).Equals (PrefManager.TRUE)) {
			SoundManager.instance.muteEffect();
			// Muting effects this way also silences music through the global listener volume.
			AudioListener.volume = 0f;
			setSprite (effect, SOUND_OFF);
			PrefManager.instance.setIntValue (effectPrefName, PrefManager.FALSE);
		} else {
			AudioListener.volume = 1f;
			SoundManager.instance.unmuteEffect();
			setSprite (effect, SOUND_ON);
			PrefManager.instance.setIntValue (effectPrefName, PrefManager.TRUE);
		}
	}

	public void showTutorial(){
		WindowManager.instance.hideAll();
		WindowManager.instance.show(WindowId.TUTORIAL);
	}

	public void goLobby()
	{
		// timeScale persists across scene loads, so it is restored before leaving.
		Time.timeScale = 1f;
		Application.LoadLevel (GlobalConstants.SCENE_LOBBY);
	}
}
