/*
 * Runs a single active mission drawn from a configured list, tracks its progress in save data,
 * shows progress or completion text and pays coins for finished missions and for watched reward
 * videos. Awake gives every mission entry a hash id and an unlock key. The active entry is saved
 * only as that hash, with -1 meaning none, and each lookup finds it again by scanning all
 * missions. Progress is stored per mission key through IncrementMission and SetMission, which
 * refresh the text when the key belongs to the active mission. Collecting a reward unlocks that
 * entry and draws a new mission at once, while video rewards are capped per game by a counter that
 * ResetVideosWatched clears.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class UI_MissionManager : UI_BaseManager
{
    //=========================================================================

    [System.Serializable]
    public class TMissionData
    {
        /// <summary>
        /// The progress value that completes this entry; it is compared with &gt;= in
        /// IsMissionReady and SetText.
        /// </summary>
        public int m_iTarget;
        public int m_iReward;
        /// <summary>
        /// Upper and lower bounds on saved progress for this entry to be offered; a value of zero
        /// or less turns that bound off (see IsValidMission).
        /// </summary>
        public int m_iMax;
        public int m_iMin;

        /// <summary>
        /// Called from Awake; until then UnlockString is null and HashId is 0.
        /// </summary>
        public void SetHash(int i_iHash)
        {
            // For example, hash 12345 gives "_Mission_12345_". Entries with identical configured
            // values get the same hash and so share one unlock state.
            UnlockString    = string.Format("_Mission_{0}_", i_iHash);
            HashId          = i_iHash;
        }

        public string UnlockString
        {
            get;
            private set;
        }

        public int HashId
        {
            get;
            private set;
        }
    }

    [System.Serializable]
    public class TMission
    {
        /// <summary>
        /// The save slot for this mission's progress counter; lookups by key return the first
        /// mission in the list that has it.
        /// </summary>
        public ESaveDataKeyMission  m_eKey;

        public TMissionData[]       m_tMissionData;
        public GameObject           m_tProgressObject;

        public string               m_sCompleteText;
        public string               m_sProgressText;
        /// <summary>
        /// When true, progress events for this key are dropped unless this mission is the active
        /// one.
        /// </summary>
        public bool                 m_bOnlyWhenActive;
        public bool                 m_bShowProgress;
        /// <summary>
        /// Repeating missions always qualify, pick a random entry without checking unlocks or
        /// bounds, and reset their counter to 0 when drawn.
        /// </summary>
        public bool                 m_bRepeat;
    }

    //=========================================================================

    public List<TMission>   m_tMissions;

    /// <summary>
    /// Every mission-specific progress visual; SetText hides all of them before showing the active
    /// mission's visual.
    /// </summary>
    public GameObject[]     m_tProgressObjects;
    public GameObject       m_tDefaultProgressObject;

    public GameObject       m_tMissionProgress;
    public GameObject       m_tMissionComplete;

    public GameObject       m_tAvailableVideosObject;
    public GameObject       m_tNoVideosObject;

    public Text             m_tProgressText;
    public Text             m_tCompleteText;

    /// <summary>
    /// Passed through to UI_Controller.AddCoins with each coin reward.
    /// </summary>
    public int              m_iCoins;

    /// <summary>
    /// The starting point of the coin animation for a pending video reward; it is cleared after
    /// each ad result.
    /// </summary>
    private RectTransform   m_tSource;

    /// <summary>
    /// Counts every ad result, finished or not, toward the per-game limit that CheckVideoButton
    /// checks.
    /// </summary>
    private int             m_iVideosWatched;
    private int             m_iVideoReward;

    //=========================================================================

    public override void DoOnEnable()
    {
        TMissionData    tMissionData;
        TMission        tMission;

        // A saved hash that matches an entry keeps the current mission across enables; only a
        // missing or unmatched hash draws a new one.
        if (GetActiveMissionData(out tMissionData, out tMission))
        {
            SetText(tMissionData, tMission);
        }
        else
        {
            CreateNewMission();
        }

        CheckVideoButton();

        base.DoOnEnable();
    }

    private void Awake()
    {
        foreach (TMission tMission in m_tMissions)
        {
            foreach (TMissionData tMissionData in tMission.m_tMissionData)
            {
                // The key joins the mission key with all four numbers, for example target 5,
                // reward 100, max 0 and min 0 give "<key>-5-100-0-0". Changing any configured
                // number changes the hash, so an active mission or unlock saved under the old
                // values no longer matches.
                string key = string.Format("{0}-{1}-{2}-{3}-{4}",
                    tMission.m_eKey,
                    tMissionData.m_iTarget,
                    tMissionData.m_iReward,
                    tMissionData.m_iMax,
                    tMissionData.m_iMin
                );

                // Animator.StringToHash returns the same int for the same string, so the hash
                // saved as the active mission matches again after a restart.
                int hash = Animator.StringToHash(key);

                tMissionData.SetHash(hash);
            }
        }
    }

    //=========================================================================

    public void CollectVideoReward(RectTransform i_tSource)
    {
        // A null source keeps any previous source; HandleShowResult clears it after each result.
        if (i_tSource != null)
        {
            m_tSource = i_tSource;
        }

        int iMax = Settings.Instance.GetSetting(EIntSetting.MissionMaxVideoReward);
        int iMin = Settings.Instance.GetSetting(EIntSetting.MissionMinVideoReward);

        // Integer Random.Range excludes its upper bound, hence the + 1: min 10 and max 20 give a
        // reward from 10 to 20 inclusive.
        m_iVideoReward = Random.Range(iMin, iMax + 1);

        // The outcome comes back through HandleShowResult; the analytics event below records the
        // rolled reward without knowing that outcome.
        UI_Controller.Instance.ShowRewardAd(HandleShowResult);

        TAnalyticEvent tEvent = AnalyticsManager.Instance.BeginEvent("Video Reward");
        AnalyticsManager.Instance.AddCommonInfo(tEvent);

        tEvent.AddParameter("Rwrd", m_iVideoReward);

        tEvent.LogEvent();
    }

    private void HandleShowResult(EShowResult i_tResult)
    {
        switch (i_tResult)
        {
            case EShowResult.Finished:

                // With a source, the coins are granted through the animated UI path; without one,
                // they go straight into the saved coin count.
                if (m_tSource != null)
                {
                    UI_Controller.Instance.AddCoins(m_tSource.position, m_iVideoReward, m_iCoins, true);
                }
                else
                {
                    SaveData.Instance.IncrementInt(ESaveDataKeyInt.Coins, m_iVideoReward);
                }
                
                break;

            case EShowResult.Skipped:

                break;

            case EShowResult.Failed:

                break;

        }

        // Skipped and failed ads also count toward the per-game limit.
        m_iVideosWatched++;

        CheckVideoButton();

        m_tSource = null;
    }

    private void CheckVideoButton()
    {
        int iMax = Settings.Instance.GetSetting(EIntSetting.MissionMaxVideosPerGame);

        // For example, with a limit of 3 the third result hides the video offer and shows the
        // no-videos object.
        if (m_iVideosWatched >= iMax)
        {
            m_tAvailableVideosObject.SetActive(false);
            m_tNoVideosObject.SetActive(true);
        }
        else
        {
            m_tAvailableVideosObject.SetActive(true);
            m_tNoVideosObject.SetActive(false);
        }
    }

    //=========================================================================

    private void GatherMissions(ref List<TMission> i_tMissions)
    {
        // A non-repeating mission qualifies only while at least one of its entries passes
        // IsValidMission for the current saved progress; repeating missions always qualify.
        for (int i = 0; i < m_tMissions.Count; i++)
        {
            TMission tMission = m_tMissions[i];

            if (!tMission.m_bRepeat)
            {
                int iCurrent = SaveData.Instance.GetMission(tMission.m_eKey);
                bool valid = false;

                foreach (TMissionData tMissionData in tMission.m_tMissionData)
                {
                    if (IsValidMission(tMissionData, iCurrent))
                    {
                        valid = true;
                        break;
                    }
                }

                if (valid)
                {
                    i_tMissions.Add(tMission);
                }
            }
            else
            {
                i_tMissions.Add(tMission);
            }
        }
    }

    private void CreateNewMission()
    {
        // The active hash is cleared first, so if no mission qualifies or the draw fails, no
        // mission stays active and GetActiveMissionData returns false.
        SaveData.Instance.SetInt(ESaveDataKeyInt.Mission, -1);

        List<TMission> tMissions = new List<TMission>();

        GatherMissions(ref tMissions);

        NewMission(ref tMissions);
    }

    private void NewMission(ref List<TMission> i_tMissions)
    {
        // With no candidates, nothing is shown or saved and the active hash stays at -1.
        if (i_tMissions.Count > 0)
        {
            // Each qualifying mission is equally likely, however many entries it has.
            int iIndex = Random.Range(0, i_tMissions.Count);

            TMission    tMission        = i_tMissions[iIndex];
            TMissionData tMissionData   = null;

            if (!tMission.m_bRepeat)
            {
                int iCurrent = SaveData.Instance.GetMission(tMission.m_eKey);
                int iSmallest = int.MaxValue;

                for (int i = 0; i < tMission.m_tMissionData.Length; i++)
                {
                    TMissionData missionData = tMission.m_tMissionData[i];

                    if (!IsValidMission(missionData, iCurrent))
                    {
                        continue;
                    }

                    // Strict < keeps the earliest entry among equal targets, so valid entries are
                    // offered from the smallest target upward as each one is unlocked.
                    if (missionData.m_iTarget < iSmallest)
                    {
                        iSmallest = missionData.m_iTarget;
                        tMissionData = missionData;
                    }
                }
            }
            else
            {
                int iMissionDataIndex = Random.Range(0, tMission.m_tMissionData.Length);

                tMissionData = tMission.m_tMissionData[iMissionDataIndex];

                // Drawing a repeating mission restarts its counter, so the target is measured from
                // 0.
                SaveData.Instance.SetMission(tMission.m_eKey, 0);
            }
            
            // For a non-repeating mission this happens only if no entry is valid, a case that
            // GatherMissions has already filtered out.
            if (tMissionData == null)
            {
                Debug.LogError("Invalid mission data for mission!");

                return;
            }

            // Only the hash is stored; GetActiveMissionData rebuilds the mission from it by
            // scanning.
            SaveData.Instance.SetInt(ESaveDataKeyInt.Mission, tMissionData.HashId);

            SetText(tMissionData, tMission);
        }
    }

    private bool IsValidMission(TMissionData i_tMissionData, int i_iCurrent)
    {  
        // Already unlocked?
        if (SaveData.Instance.IsUnlocked(i_tMissionData.UnlockString))
        {
            // An entry whose reward was collected is never offered again as a non-repeating
            // mission.
            return false;
        }

        // Min / Max?
        if (i_tMissionData.m_iMax > 0)
        {
            // The bounds test saved progress: with max 10 and min 5, progress of 3 or 11 is
            // rejected and 5 to 10 is accepted, and a bound of 0 is ignored.
            if (i_iCurrent > i_tMissionData.m_iMax)
            {
                return false;
            }
        }

        if (i_tMissionData.m_iMin > 0)
        {
            if (i_iCurrent < i_tMissionData.m_iMin)
            {
                return false;
            }
        }

        return true;
    }

    public void IncrementMission(ESaveDataKeyMission i_eKey, int i_iAmount)
    {
        TMissionData    tMissionData;
        TMission        tMission;

        if (GetActiveMissionData(out tMissionData, out tMission))
        {
            // Only the active mission's text is refreshed here; other keys still count below
            // unless they are limited to when active.
            if (tMission.m_eKey == i_eKey)
            {
                SaveData.Instance.IncrementMission(i_eKey, i_iAmount);
                
                SetText(tMissionData, tMission);

                return;
            }
        }

        // Reached when there is no active mission or when it has another key.
        tMission = GetMission(i_eKey);

        if (tMission != null && tMission.m_bOnlyWhenActive == false)
        {
            SaveData.Instance.IncrementMission(i_eKey, i_iAmount);
        }
    }

    public void SetMission(ESaveDataKeyMission i_eKey, int i_iAmount)
    {
        TMissionData    tMissionData;
        TMission        tMission;

        if (GetActiveMissionData(out tMissionData, out tMission))
        {
            if (tMission.m_eKey == i_eKey)
            {
                // Follows the same routing as IncrementMission, but replaces the saved value
                // instead of adding to it.
                SaveData.Instance.SetMission(i_eKey, i_iAmount);

                SetText(tMissionData, tMission);

                return;
            }
        }

        tMission = GetMission(i_eKey);

        if (tMission != null && tMission.m_bOnlyWhenActive == false)
        {
            SaveData.Instance.SetMission(i_eKey, i_iAmount);
        }
    }
    
    public void CollectMissionReward(RectTransform i_tSource)
    {
        TMissionData    tMissionData;
        TMission        tMission;

        if (GetActiveMissionData(out tMissionData, out tMission))
        {
            // i_tSource is dereferenced for the animation start, so a non-null source is required
            // here.
            UI_Controller.Instance.AddCoins(i_tSource.position, tMissionData.m_iReward, m_iCoins, true);
            // Unlocking makes IsValidMission reject this entry, so a non-repeating mission moves
            // on to its next entry.
            SaveData.Instance.Unlock(tMissionData.UnlockString);

            TAnalyticEvent tEvent = AnalyticsManager.Instance.BeginEvent("Mission Reward");
            AnalyticsManager.Instance.AddCommonInfo(tEvent);

            tEvent.AddParameter("Mssn", tMission.m_eKey.ToString());
            tEvent.AddParameter("Trgt", tMissionData.m_iTarget);
            tEvent.AddParameter("Rwrd", tMissionData.m_iReward);

            tEvent.LogEvent();
        }

        // A new mission is drawn even when nothing was active.
        CreateNewMission();
    }

    public bool IsMissionReady()
    {
        TMissionData    tMissionData;
        TMission        tMission;

        if (GetActiveMissionData(out tMissionData, out tMission))
        {
            if (SaveData.Instance.GetMission(tMission.m_eKey) >= tMissionData.m_iTarget)
            {
                return true;
            }
        }

        return false;
    }

    //=========================================================================

    private void SetText(TMissionData i_tMissionData, TMission i_tMission)
    {
        // For example, progress 3 of target 10, with progress text "races" and show-progress on,
        // gives "3 / 10 races"; once progress reaches 10 the complete view shows "10 / 10" plus
        // the complete text, never a value above the target.
        int iCurrent    = SaveData.Instance.GetMission(i_tMission.m_eKey);
        int iTarget     = i_tMissionData.m_iTarget;

        if (iCurrent < iTarget)
        {
            // All mission visuals are turned off first, so only one stays active after a mission
            // change.
            foreach (GameObject obj in m_tProgressObjects)
            {
                obj.SetActive(false);
            }

            if (i_tMission.m_tProgressObject != null)
            {
                i_tMission.m_tProgressObject.SetActive(true);
            }
            else
            {
                m_tDefaultProgressObject.SetActive(true);
            }
            
            if (i_tMission.m_bShowProgress)
            {
                m_tProgressText.text = string.Format("{0} / {1} {2}", iCurrent, iTarget, i_tMission.m_sProgressText);
            }
            else
            {
                m_tProgressText.text = i_tMission.m_sProgressText;
            }

            m_tMissionComplete.SetActive(false);
            m_tMissionProgress.SetActive(true);
        }
        else
        {
            if (i_tMission.m_bShowProgress)
            {
                m_tCompleteText.text = string.Format("{0} / {1} {2}", iTarget, iTarget, i_tMission.m_sCompleteText);
            }
            else
            {
                m_tCompleteText.text = i_tMission.m_sCompleteText;
            }

            m_tMissionProgress.SetActive(false);
            m_tMissionComplete.SetActive(true);
        }
    }

    //=========================================================================

    #region Get Data

    private bool GetActiveMissionData(out TMissionData o_tMissionData, out TMission o_tMission)
    {
        // -1 is the no-mission marker written by CreateNewMission; a hash that matches no entry,
        // such as one saved before the configuration changed, also returns false.
        int iHashId = SaveData.Instance.GetInt(ESaveDataKeyInt.Mission);

        if (iHashId != -1)
        {
            foreach (TMission mission in m_tMissions)
            {
                foreach (TMissionData missionData in mission.m_tMissionData)
                {
                    if (missionData.HashId == iHashId)
                    {
                        o_tMissionData  = missionData;
                        o_tMission      = mission;

                        return true;
                    }
                }
            }
        }

        o_tMissionData  = null;
        o_tMission      = null;

        return false;
    }

    /// <summary>
    /// Single-output forms of the same scan; each returns null when no entry matches.
    /// </summary>
    private TMissionData GetActiveMissionData()
    {
        int iHashId = SaveData.Instance.GetInt(ESaveDataKeyInt.Mission);

        if (iHashId != -1)
        {
            foreach (TMission tMission in m_tMissions)
            {
                foreach (TMissionData tMissionData in tMission.m_tMissionData)
                {
                    if (tMissionData.HashId == iHashId)
                    {
                        return tMissionData;
                    }
                }
            }
        }

        return null;
    }

    private TMission GetActiveMission()
    {
        int iHashId = SaveData.Instance.GetInt(ESaveDataKeyInt.Mission);

        if (iHashId != -1)
        {
            foreach (TMission tMission in m_tMissions)
            {
                foreach (TMissionData tMissionData in tMission.m_tMissionData)
                {
                    if (tMissionData.HashId == iHashId)
                    {
                        return tMission;
                    }
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the first mission with the key, or null if the key is not configured.
    /// </summary>
    private TMission GetMission(ESaveDataKeyMission i_eKey)
    {
        foreach (TMission tMission in m_tMissions)
        {
            if (tMission.m_eKey == i_eKey)
            {
                return tMission;
            }
        }

        return null;
    }

    #endregion

    //=========================================================================

    public void ResetVideosWatched()
    {
        // Refreshing the button at once makes the video offer visible again if it had reached the
        // limit.
        m_iVideosWatched = 0;
        CheckVideoButton();
    }

    #region Debug

    public void DebugNewMission()
    {
        // Discards the current mission and draws a new one without paying a reward.
        CreateNewMission();
    }

    #endregion

    //=========================================================================
}
