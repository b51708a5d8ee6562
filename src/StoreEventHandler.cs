/*
 * Handles the store screen, where reward videos and in-app purchases both change the "life" pref.
 * Start resets LevelManager's static level and block speed, then registers reward and inAppReward
 * as callbacks by method name, so renaming either one breaks them without a compile error.
 */
using UnityEngine;

public class StoreEventHandler : MonoBehaviour
{
    public Loading loadingWindow;
	public  GameObject storeDialog;
	public  GameObject rewardAnim;
	public  int amountOfReward;
	public  UISprite seeAdsSprite;
	public  InAppEraser nonInAppUIEraser;
	public  Quiter quiter;
	private bool isSawAd = false;

	// Use this for initialization
	void Start () {
        LevelManager.currentLevel = 1;
        LevelManager.blockMoveSpeed = 0.6f;
        ADSManager.Instance.onReward = new EventDelegate (this, "reward");
        IapManager.Instance.android[0].OnPurchaseSuccess = new EventDelegate (this, "inAppReward");
		IapManager.Instance.ios[0].OnPurchaseSuccess = new EventDelegate (this, "inAppReward");
	}

	public void restore(){
        loadingWindow.showWindow(2);
    }
 
	public void goToStore(){
		Debug.Log (PrefManager.instance.getIntValue ("life"));
		// After inAppReward stores -1 here, the store dialog no longer opens and the noMatch sound
		// plays instead.
		if (PrefManager.instance.getIntValue ("life") >= 0) {
			storeDialog.SetActive (true);
		} else {
			SoundManager.instance.playEffect("noMatch");
		}
	}

	public void showAds(){
		// isSawAd allows one reward video per instance; later taps only play noMatch.
		if (!isSawAd) {
			ADSManager.Instance.ShowRewardVideo ();
			isSawAd = true;
		} else {
			SoundManager.instance.playEffect("noMatch");
		}
	}

	public void reward(){
		rewardAnim.SetActive (true);
		// A negative life skips the increase, so only nonnegative values gain amountOfReward.
		if (PrefManager.instance.getIntValue ("life") >= 0) {
			PrefManager.instance.setIntValue ("life", PrefManager.instance.getIntValue ("life") + amountOfReward);
			nonInAppUIEraser.showNonInAppUI ();
		}

		SoundManager.instance.playEffect ("reward");
		seeAdsSprite.color = new Color32 (129, 129, 129, 36);
		quiter.quit ();
	}

	public void inApp(){
		IapManager.Instance.buy (0);
	}

	public void inAppReward(){
		PrefManager.instance.setIntValue ("life", -1);
		nonInAppUIEraser.eraseNonInAppUI ();
	}
}
