/*
 * Button handlers for the character picker: they read the centered index from ScrollViewManager,
 * store the choice through PrefManager, and load the lobby scene directly.
 */
using UnityEngine;

public class CharacterChangeEventHandler : MonoBehaviour
{
    public ScrollViewManager scrollViewManager;
    public Loading loading;

    public float loadingTime = 2f;

    public void goHome() {
		Application.LoadLevel (GlobalConstants.SCENE_LOBBY);
    }

    public void restoreCharacter(){
        loading.showWindow (loadingTime);
    }

    public void selectCharacter()
    {
		// A character whose unlock pref is not TRUE (FALSE, or NULL for an unknown index) is
		// ignored, so nothing is saved and the scene stays.
		if (PrefManager.instance.getIntValue (PrefManager.CHARACTER_PREF_NAME 
		                                      + scrollViewManager.getCenteredObjIndex()).Equals (PrefManager.TRUE)) {
			PrefManager.instance.setIntValue (PrefManager.CURRENT_CHARACTER_PREF_NAME, scrollViewManager.getCenteredObjIndex());
			goHome ();
		} 
    }
}
