/*
 * Fills the result screen and connects its buttons to scenes, windows, social features and ad
 * services.
 */
using UnityEngine;

public class ResultEventHandler : MonoBehaviour
{
    private const string BEST_SCORE_PREFIX = "[FF5757FF]BEST [B7B7B7]";

    public QbRollingNumbers scoreRolling;
    public UILabel bestScore;
    public UniShare share;

    /// <summary>
    /// Saves the best score and the coin total held in memory, including coins added with
    /// addCoinWithoutSave. It then shows the best score, reports it to the leaderboard, and
    /// schedules an interstitial one second later when ADSManager says it is time.
    /// </summary>
    void Start()
    {
        scoreRolling.MoveToTime(0, ScoreManager.instance.getScore());
        ScoreManager.instance.saveData();
        bestScore.text = BEST_SCORE_PREFIX + ScoreManager.instance.getBestScore();
        CoinManager.instance.saveData ();
		SoundManager.instance.playEffect (GlobalConstants.SOUND_INTRO_RESULT);
		SocialPlatformManager.Instance.ReportLeaderBoardScore(ScoreManager.instance.getBestScore());

		if (ADSManager.Instance.isAdmobShowTiming ()) {
            // Invoke looks up showScreenAD by name, so renaming that method breaks the delayed ad
            // without a compile error.
            Invoke("showScreenAD", 1f);
		}
    }

    public void showCredit()
    {
        WindowManager.instance.show(WindowManager.CREDIT);
    }

    public void showAchievement()
    {
	    SocialPlatformManager.Instance.ShowAchivements ();
    }

    public void showInAppPurchase()
    {

    }

    public void showCoinRewardAd()
    {
		GameManager.instance.onCoinRewardVidioEnd ();
    }

    public void showGacha()
    {

    }

    public void showRank()
    {
	    SocialPlatformManager.Instance.ShowLeaderBoard ();
    }

    public void goHome()
    {
		Application.LoadLevel (GlobalConstants.SCENE_LOBBY);
    }

    public void shareResult()
    {
        share.TakeScreenshotAndShare();
    }
    private void showScreenAD()
    {
        ADSManager.Instance.ShowInterstitial();
    }
}
