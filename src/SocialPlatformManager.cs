/*
 * Keeps one persistent instance that activates Google Play Games and signs in at Start. It reports
 * achievement progress and leaderboard scores and opens the platform's UIs. Every report checks
 * Social.localUser.authenticated and is skipped without retry when the user is not signed in. The
 * two UI methods start a sign-in instead.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class SocialPlatformManager : MonoBehaviour
{
    public Acheivement[] android;

    public Acheivement[] ios;

    public string androidLeaderBoardId;

    public string iosLeaderBoardId;


    public static SocialPlatformManager Instance { get; set; }

    static bool created = false;

    [Serializable]
    public struct Acheivement
    {
        public string platformAcheivementId;
        public int acheivementValue;
        public int groupId;
    }

    void Awake()
    {
        if (!created)
        {
            DontDestroyOnLoad(this.gameObject);
            created = true;
        }
        else
        {
            Destroy(this.gameObject);
            return;
        }

        Instance = GetComponent<SocialPlatformManager>();
    }

    void Start()
    {
        PlayGamesClientConfiguration config = new
            PlayGamesClientConfiguration.Builder()
            .Build();

        // Activating makes PlayGamesPlatform the active Social platform, so the Social calls below
        // go through Google Play Games.
        PlayGamesPlatform.Activate();




        if (!Social.localUser.authenticated)
        {
            Social.localUser.Authenticate(
                (bool success) => {
                    if (success)
                    {
                        Debug.Log("GPGS Login yesyes");
                    }
                    else
                    {
                        Debug.Log("GPGS Login nonono");
                    }
                });
        }
    }

    /// <summary>
    /// Reports 100% for every android achievement in the group whose threshold is at or below the
    /// value. For example, with thresholds 10, 50 and 100 and a value of 60, the first two are
    /// reported. Thresholds already met are reported again on each call.
    /// </summary>
    public void checkIfLowerThanCurrentAcheivementValueThenReport( int groupId, int currentAcheivementValue)
    {
        for (int i = 0; i < android.Length; i++)
        {
            if (android[i].groupId.Equals(groupId) && android[i].acheivementValue <= currentAcheivementValue)
            {
                ReportAchievementProgress(android[i].platformAcheivementId,100f);
            }
        }
    }
    private void HandleAuthenticated(bool success)
    {

        if (success)
        {
            Debug.Log("**** Handle Authenticated Success" + success);
        }
        else
        {
            Debug.Log("**** Handle Authenticated FAILED" + success);
        }
    }

    public void ReportLeaderBoardScore(long score)
    {
        if (Social.localUser.authenticated)
        {
            // Always uses androidLeaderBoardId; a score sent while not signed in is dropped, not
            // queued.
            PlayGamesPlatform.Instance.ReportScore(score, androidLeaderBoardId, (bool success) => {
                if (success)
                {
                    Debug.Log("****GoogleplayService Leaderboard Report Success****");
                }
                else
                {
                    Debug.Log("****GoogleplayService Leaderboard Report Failed****");
                }
            });
        }
    }

    public void ReportAchievementProgress(string achievementId ,double progress)
    {
        if (Social.localUser.authenticated)
        {
            // The callback is empty, so success or failure is ignored.
            PlayGamesPlatform.Instance.ReportProgress(achievementId,progress, (bool success) => {
            });
        }
    }

    private void HandleAchivementReported(bool success)
    {
        if (success)
        {
            Debug.Log("**** HandleAchivementReported Success" + success);
        }
        else
        {
            Debug.Log("**** HandleAchivementReported FAILED" + success);
        }
    }

    private void HandleProgressReported(bool success)
    {

    }

    public void ShowAchivements()
    {
        if (Social.localUser.authenticated)
        {
            Social.ShowAchievementsUI();
        }
        else
        {
            // Only signs in, and HandleAuthenticated just logs the result. The UI opens on a later
            // call once the user is signed in.
            Social.localUser.Authenticate(HandleAuthenticated);
        }
    }

    public void ShowLeaderBoard()
    {
        if (Social.localUser.authenticated)
        {
            PlayGamesPlatform.Instance.ShowLeaderboardUI(androidLeaderBoardId);
        }
        else
        {
            Social.localUser.Authenticate(HandleAuthenticated);
        }
    }
}
