/*
 * Wraps ObscuredPrefs storage behind named int and long values. Awake gives each entry of prefs
 * its initValue only when the key is absent, and it stores FALSE under each missing "character" +
 * index key below numOfCharacter. Reads succeed only for names listed in prefs or character keys
 * below numOfCharacter. Any other name returns NULL (-1), even one written earlier through a
 * setter, because the setters accept any name.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class PrefManager : MonoBehaviour {
	public const int TRUE = 1;
	public const int FALSE = 0;
	public const int NULL = -1;

	public const string CHARACTER_PREF_NAME = "character";
	public const string CURRENT_CHARACTER_PREF_NAME = "currentCharacter";

	public Prefs[] prefs;
	public int numOfCharacter;

	public static PrefManager instance { get; set; }
	
	void Awake(){
		if (instance == null) {
			instance = GetComponent<PrefManager>();
		}
		initPrefs ();
    }

	private void initPrefs(){
		for(int i =0; i< prefs.Length; i++){
			if(!ObscuredPrefs.HasKey(prefs[i].name)){
				if(prefs[i].isLongType){
					ObscuredPrefs.SetLong(prefs[i].name, prefs[i].initValue);
				}else{
					ObscuredPrefs.SetInt(prefs[i].name, (int)prefs[i].initValue);
				}
			}
		}
		// This is rewritten on every Awake, so character0 stays unlocked whatever was stored; with
		// numOfCharacter 3 the loop then covers character1 and character2.
		ObscuredPrefs.SetInt(CHARACTER_PREF_NAME + 0, PrefManager.TRUE);
		for (int i = 1; i < numOfCharacter; i++){
			if(!ObscuredPrefs.HasKey(CHARACTER_PREF_NAME + i)){
				ObscuredPrefs.SetInt(CHARACTER_PREF_NAME + i, FALSE);
			}
		}
	}

	public int getIntValue(string name){
		for(int i = 0; i < prefs.Length; i++){
			if(prefs[i].name.Equals(name)){
				return ObscuredPrefs.GetInt(prefs[i].name);
			}
		}
		for(int i = 0; i < numOfCharacter; i++){
			if(name.Equals(CHARACTER_PREF_NAME + i)){
				return ObscuredPrefs.GetInt(CHARACTER_PREF_NAME + i);
			}
		}
		return PrefManager.NULL;
	}

	public long getLongValue(string name){
		for(int i = 0; i < prefs.Length; i++){
			if(prefs[i].name.Equals(name)){
				return ObscuredPrefs.GetLong(prefs[i].name);
			}
		}
		for(int i = 0; i < numOfCharacter; i++){
			if(name.Equals(CHARACTER_PREF_NAME + i)){
				return ObscuredPrefs.GetLong(CHARACTER_PREF_NAME + i);
			}
		}
		return PrefManager.NULL;
	}

	public void setIntValue(string name, int intValue){
		ObscuredPrefs.SetInt (name, intValue);
	}

	public void setLongValue(string name, long longValue){
		ObscuredPrefs.SetLong (name, longValue);
	}
}
