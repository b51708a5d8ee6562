/*
 * Drives the character carousel. When UICenterOnChild centers a child, scaleUp enlarges it, starts
 * its tween, and fills the name, type and select button from CharacterData and the unlock prefs.
 * Indexes line up by position: characterSprites[i], the "character" + i pref and
 * CharacterData.instance.infos[i] all describe the same character.
 */
using UnityEngine;

public class ScrollViewManager : MonoBehaviour {
    private const string CHARACTER_SPRITE = "CharacterSprite";
    private const string QUESTION = "???";
    public UICenterOnChild uiCenterOnChild;
    public UILabel chracterName;
    public UILabel chracterType;
    public UIButton selectButton;
    public UISprite[] characterSprites;
    public float scaleUpSize = 1.3f;
    private GameObject previousCenteredObj;

	void Start () {
        uiCenterOnChild.onCenter = scaleUp;
		refreshFromPref ();
	}
	
	public void refreshFromPref(){
		// Unlocked characters are tinted white and locked ones black.
		for(int i =0; i< characterSprites.Length; i++){
			if(PrefManager.instance.getIntValue (PrefManager.CHARACTER_PREF_NAME + i).Equals 
			   (PrefManager.TRUE)){
				characterSprites[i].color = Color.white;
			}else{
				characterSprites[i].color = Color.black;
			}
		}
	}

    void scaleUp(GameObject centeredObj)
    {
        // The previously centered child is set back to scale one and its tween is stopped, so only
        // one child is enlarged at a time.
        if (previousCenteredObj != null)
        {
            previousCenteredObj.GetComponentInChildren<TweenPosition>().enabled = false;
            previousCenteredObj.transform.localScale = Vector2.one;
        }

        centeredObj.transform.localScale = new Vector2(scaleUpSize, scaleUpSize);
        centeredObj.GetComponentInChildren<TweenPosition>().enabled = true;
		if (PrefManager.instance.getIntValue (PrefManager.CHARACTER_PREF_NAME + getCenteredObjIndex ()).Equals (PrefManager.TRUE)) {

			chracterName.text = CharacterData.instance.infos [getCenteredObjIndex ()].characterName;
			selectButton.gameObject.SetActive (true);
		} else {
			chracterName.text = QUESTION;
			selectButton.gameObject.SetActive(false);
		}
        setChracterTypeLabel(CharacterData.instance.infos[getCenteredObjIndex()].type);
        previousCenteredObj = centeredObj;
    }

    private void setChracterTypeLabel(CharacterType type)
    {
		// A type with no case leaves the label's text and color as they were.
		switch (type)
        {
            case CharacterType.NORMAL:
                chracterType.text = "NORMAL";
                chracterType.color = CharacterData.instance.normal;
                break;
            case CharacterType.UNIQUE:
				chracterType.text = "UNIQUE";
				chracterType.color = CharacterData.instance.unique;
				break;
			case CharacterType.LEGEND:
				chracterType.text = "LEGEND";
				chracterType.color = CharacterData.instance.legend;
				break;
		}
	}

    public int getCenteredObjIndex()
    {
        // Compares the centered child's transform with each sprite's parent, so every sprite must
        // sit directly under a carousel child; when nothing matches, the result is -1.
        int centeredObjId = uiCenterOnChild.centeredObject.transform.GetInstanceID();
        for (int i = 0; i < characterSprites.Length; i++)
        {
            if (characterSprites[i].transform.parent.transform.GetInstanceID().Equals(centeredObjId))
            {
                return i;
            }
        }
        return -1;
    }
}
