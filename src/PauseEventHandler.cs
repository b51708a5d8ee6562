/*
 * Pause menu handlers. Each sound toggle treats the prefs as the source of truth: it reads the
 * current pref, flips SoundManager's mute, swaps the button sprite and writes the opposite value
 * back. bgmPrefName and effectPrefName default to the same keys as SoundManager's, and they must
 * stay equal for the buttons and SoundManager's startup state to agree.
 */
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
	/// Both buttons show the state kept in prefs.
	/// </summary>
	private void loadAndApplyToggleState(){
		// A missing key reads as NULL, so only an exact TRUE shows the on sprite.
		if(PrefManager.instance.getIntValue(effectPrefName).Equals(PrefManager.TRUE)){
			setSprite (effect, SOUND_ON);
		}else{
			setSprite (effect, SOUND_OFF);
		}
		if(PrefManager.instance.getIntValue(bgmPrefName).Equals(PrefManager.TRUE)){
			setSprite (bgm, SOUND_ON);
		}else{
			setSprite (bgm, SOUND_OFF);
		}
	}

	/// <summary>
	/// All four states get the same sprite, so the button looks the same whether it is hovered,
	/// pressed or disabled.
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
			setSprite(bgm, SOUND_OFF);
			PrefManager.instance.setIntValue (bgmPrefName, PrefManager.FALSE);
		} else {
			SoundManager.instance.unmuteBgm();
			setSprite(bgm, SOUND_ON);
			PrefManager.instance.setIntValue (bgmPrefName, PrefManager.TRUE);
		}
	}

	public void toggleEffect(){
		if (PrefManager.instance.getIntValue (effectPrefName).Equals (PrefManager.TRUE)) {
			SoundManager.instance.muteEffect();
			setSprite (effect, SOUND_OFF);
			PrefManager.instance.setIntValue (effectPrefName, PrefManager.FALSE);
		} else {
			SoundManager.instance.unmuteEffect();
			setSprite (effect, SOUND_ON);
			PrefManager.instance.setIntValue (effectPrefName, PrefManager.TRUE);
		}
	}

	public void showTutorial(){
		WindowManager.instance.hideAll();
		WindowManager.instance.show(WindowManager.TUTORIAL);
	}

	public void goLobby()
	{
		// Time.timeScale is global and carries into the next scene, so it is set back to normal
		// before leaving.
		Time.timeScale = 1f;
		Application.LoadLevel (GlobalConstants.SCENE_LOBBY);
	}
}
