// Stand-ins for the share plug-in (UniShare), the rolling-number labels (QbRollingNumbers,
// QbRollingNumberFloat) and the ad service (ADSManager; no ad network here: a reward video counts
// as watched, an interstitial is printed, and every third call is an interstitial's timing).
using UnityEngine;

public class UniShare : MonoBehaviour
{
    public void TakeScreenshotAndShare()
    {
        Host.output.WriteLine("share: screenshot");
    }
}

public class QbRollingNumbers : UILabel
{
    public void MoveToTime(float time, long value)
    {
        text = value.ToString();
    }
}

public class QbRollingNumberFloat : UILabel
{
    public void MoveToTime(float time, float value)
    {
        text = value.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
    }
}

public class ADSManager
{
    int timingCalls;

    public static ADSManager Instance { get; internal set; } = new ADSManager();

    public EventDelegate onReward;

    public void ShowRewardVideo()
    {
        onReward?.Execute();
    }

    public void ShowInterstitial()
    {
        Host.output.WriteLine("ad: interstitial");
    }

    public bool isAdmobShowTiming()
    {
        return ++timingCalls % 3 == 0;
    }
}
