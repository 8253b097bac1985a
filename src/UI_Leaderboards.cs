/*
 * Connects the game to Google Play Games through Unity's Social API. It posts scores to one
 * leaderboard, unlocks achievements when a score reaches a threshold, reads back the player's own
 * best score and opens the leaderboard screen. Awake activates the Play Games platform and builds
 * the achievement table. The public calls need a signed-in local user, and PrepareToUse and Show
 * start sign-in when needed. PostScore checks achievements against the same score before reporting
 * it, so the achievement list's sent flags are the state shared between calls.
 */
using System.Collections.Generic;
using GooglePlayGames;

using UnityEngine;
using UnityEngine.SocialPlatforms;

public class UI_Leaderboards : MonoBehaviour
{
    //=========================================================================

    private List<TAchievement> m_tAchievements   = null;

    private string              m_sLeaderboard      = string.Empty;

    //=========================================================================

    private string GetLeaderboardId()
    {
        // The leaderboard id is read from settings on every call and is not cached.
        return Settings.Instance.GetSetting(EStringSetting.AndroidLeaderboardId);
    }

    /// <summary>
    ///  PrepareToUse - Will Authenticate so all functions are avaliable.
    /// </summary>
    public void PrepareToUse()
    {
        // Signs in without posting a score or opening the leaderboard; on success the callback
        // still fetches the stored best score through GetScore.
        Authenticate(false, false, 0);
    }

    private void Awake()
    {
        PlayGamesPlatform.DebugLogEnabled = true;

        // Activate makes Play Games the platform behind Social, which the cast in Show relies on,
        // so it has to run before any Social call.
        PlayGamesPlatform.Activate();

        m_tAchievements = new List<TAchievement>();
        // Thresholds are compared with >=, so a score of 50 unlocks the first three entries in a
        // single CheckAchievements call.
        AddAchievement("ACHIEVEMENT_ID_1", 10);
        AddAchievement("ACHIEVEMENT_ID_2", 30);
        AddAchievement("ACHIEVEMENT_ID_3", 50);
        AddAchievement("ACHIEVEMENT_ID_4", 100);
        AddAchievement("ACHIEVEMENT_ID_5", 200);
    }

    private void AddAchievement(string m_sID, int m_iValue)
    {
        TAchievement tAchievement = new TAchievement();

        tAchievement.m_sAchievementID   = m_sID;
        tAchievement.m_iScoreNeeded     = m_iValue;
        tAchievement.m_bSent            = false;

        m_tAchievements.Add(tAchievement);

        Debug.Log("adding achivement " + m_sID);
        Debug.Log("achivement count  " + m_tAchievements.Count);
    }

    private void CheckAchievements(int i_iScore)
    {
        Debug.Log("checking achivements");

        for (int i = 0; i < m_tAchievements.Count; i++)
        {
            TAchievement tAchievement = m_tAchievements[i];

            Debug.Log("checking achivement " + tAchievement.m_sAchievementID);

            // Check achivements
            if (tAchievement.m_bSent == false && i_iScore >= tAchievement.m_iScoreNeeded)
            {
                Debug.Log("reporting achivement");

                // Unlock achivement
                if (Social.localUser.authenticated)
                {
                    // TAchievement is a struct, so the local variable is a copy; writing it back
                    // into the list is what keeps the sent flag. The flag is set before the unlock
                    // result arrives, so a report that fails is not retried in this session.
                    tAchievement.m_bSent = true;
                    m_tAchievements[i] = tAchievement;

                    Debug.Log("Social.ReportProgress");

                    // A progress of 100.0f reports full completion, which unlocks the achievement
                    // outright.
                    Social.ReportProgress(tAchievement.m_sAchievementID, 100.0f, (bool bSuccess) =>
                    {
                        // handle success or failure
                        if (bSuccess)
                        {
                            Debug.Log("Unlock achievement successful" + i_iScore);
                        }
                        else
                        {
                            Debug.Log("Unlock achievement failed");
                        }
                    });
                }
            }

        }
    }


    //=========================================================================

    private void Authenticate(bool i_bShow, bool i_bPost, int i_iScore)
    {
        // The follow-up steps run inside the callback, so posting and showing happen only once
        // sign-in has succeeded; the flags choose which of them run.
        Social.localUser.Authenticate((bool bSuccess) =>
        {
            if (bSuccess)
            {
                if (i_bPost)
                {
                    PostScore(i_iScore);
                }

                if (i_bShow)
                {
                    Show();
                }

                Debug.Log("Username: " + Social.localUser.userName);
                Debug.Log("User ID: " + Social.localUser.id);
                Debug.Log("Authentication successful");

                GetScore();
            }
            else
            {
                Debug.Log("Authentication failed");
            }
        });
    }
   
    public void PostScore(int i_iScore)
    {
        // Without sign-in the score is dropped rather than queued, and no achievements are
        // checked.
        if (Social.localUser.authenticated == false)
        {
            return;
        }

        CheckAchievements(i_iScore);

        Social.ReportScore(i_iScore, GetLeaderboardId(), (bool bSuccess) =>
        {
            if (bSuccess)
            {
                Debug.Log("Posting successful");
            }
            else
            {
                Debug.Log("Posting failed");
            }
        });
    }

    public void GetScore()
    {
        if (Social.localUser.authenticated)
        {
            // Loads the leaderboard entries and passes the value of the first entry whose user id
            // matches the signed-in player to the UI as the best score; if none matches, the UI is
            // left unchanged.
            Social.LoadScores(GetLeaderboardId(), scores =>
            {
                foreach (var score in scores)
                {
                    if (Social.localUser.id == score.userID)
                    {
                        UI_Controller.Instance.SetBestScore((int)score.value);
                        break;
                    }
                }
            });
        }
    }

    public void Show()
    {
        if (!Social.localUser.authenticated)
        {
            // Sign-in is started with the show flag set, so the leaderboard opens from the sign-in
            // callback instead of here.
            Authenticate(true, false, 0);
            return;
        }

        if (Social.localUser.authenticated)
        {
            ((PlayGamesPlatform)Social.Active).ShowLeaderboardUI();
        }
    }
    //=========================================================================

    private struct TAchievement
    {
        public string   m_sAchievementID;
        public int      m_iScoreNeeded;
        public bool     m_bSent;
    }
}
