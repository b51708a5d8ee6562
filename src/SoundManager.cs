/*
 * Plays background music and named effects on two separate AudioSources and applies the saved
 * on/off prefs as mute flags. Start assigns the clip and applies the mute state before it plays,
 * so music that is switched off starts silent. A muted source keeps playing, so unmuting resumes
 * at the current position, unlike stopBgm.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {
    private const int NULL = -1;

	public AudioSource bgmAudioSource;
	public AudioSource effectAudioSource;

	public AudioClip bgm;
    public EffectAudio[] effects;
    public bool playOnAwake = true;
	public string bgmPrefName = "bgmOn";
	public string effectPrefName = "effectOn";

	public static SoundManager instance { get; set;}
	void Awake(){
		if (instance == null) {
			instance = GetComponent<SoundManager>();
		}
	}

	void Start (){
		bgmAudioSource.clip = bgm;
		loadSoundStateAndApply ();
		if (playOnAwake) {
			playBgm ();
		}
	}

	private void loadSoundStateAndApply(){
		// Each pref governs its own source.
		if (PrefManager.instance.getIntValue (effectPrefName).Equals (PrefManager.TRUE)) {
			unmuteEffect ();
		} else {
			muteEffect();
		}
		if (PrefManager.instance.getIntValue (bgmPrefName).Equals (PrefManager.TRUE)) {
			unmuteBgm ();
		} else {
			muteBgm();
		}
	}

	public void playEffect(string name){
        // indexOf returns the first effect whose name matches; an unknown name plays nothing.
        int index = indexOf(name);
        if (index.Equals(SoundManager.NULL))
        {
            return;
        }
        effectAudioSource.PlayOneShot(effects[index].clip, effects[index].volume);
	}
    private int indexOf(string name)
    {
        for (int i = 0; i < effects.Length; i++)
        {
            if (effects[i].name.Equals(name))
            {
                return i;
            }
        }
        return SoundManager.NULL;
    }
	public void muteEffect(){
		effectAudioSource.mute = true;
	}
	public void unmuteEffect(){
		effectAudioSource.mute = false;
	}
	public void playBgm(){
		bgmAudioSource.Play ();
	}
	public void stopBgm(){
		bgmAudioSource.Stop ();
	}
	public void muteBgm(){

		bgmAudioSource.mute = true;
	}
	public void unmuteBgm(){
		bgmAudioSource.mute = false;
	}
}
