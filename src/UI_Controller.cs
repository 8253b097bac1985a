/*
 * Central hub for the game's UI. It maps screen types to screen objects and passes calls on to
 * optional managers assigned in the inspector. Awake builds the screen-type lookup and publishes
 * the static Instance, so other objects should reach it only after Awake has run. Most public
 * methods first check that their manager is assigned, and if it is not they do nothing or return
 * false, null or zero. StartGame logs analytics and counts games unless the run is an extra
 * chance. ShowGameOver picks one game-over screen in a fixed priority, resets per-run state and
 * restarts the game.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UI_Controller : MonoBehaviour
{
    /// <summary>
    /// Screens whose per-frame state is cleared in LateUpdate; kept separate from m_tScreens, which
    /// feeds the type lookup.
    /// </summary>
    public UI_ActivateBaseScreen[] m_tCanvasScreens;
    /// <summary>
    /// Inspector list of screen/type pairs copied into m_tScreenTypes in Awake. If a type appears
    /// twice, the later entry wins.
    /// </summary>
    public TScreen[] m_tScreens;
    public UI_ScreenManager m_tScreenManager;
    public UI_CharacterStoreManager m_tCharacterStoreManager;
    public UI_TutorialManager m_tTutorialManager;
    public UI_ScoreManager m_tScoreManager;
    public UI_ExtraChanceManager m_tExtraChanceManager;
    public UI_TrialOfferManager m_tTrialOfferManager;
    public UI_MissionManager m_tMissionManager;
    public UI_CoinCounterManager m_tCoinCounterManager;
    public UI_PauseManager m_tPauseManager;
    public UI_Leaderboards m_tLeaderboards;
    public UI_Particles m_tParticles;
    /// <summary>
    /// Particle count used by the one-argument PlayParticles overload.
    /// </summary>
    public int m_iNumParticles;
    public bool m_bShowAdOnLaunch = false;
    public Canvas m_tCanvas;

    /// <summary>
    /// Assigned in Awake with a private setter. If several controllers exist, the one whose Awake
    /// runs last is kept.
    /// </summary>
    public static UI_Controller Instance
    {
        get;
        private set;
    }

    /// <summary>
    /// Serializable so the pairs can be edited in the inspector array m_tScreens.
    /// </summary>
    [Serializable]
    public struct TScreen
    {
        public UI_ActivateScreens m_tScreen;
        public EScreenType m_eType;
    }

    /// <summary>
    /// Lookup used by SwitchScreens, ShowScreens and HideScreens. It is filled only in Awake, so
    /// entries added to m_tScreens later are not seen.
    /// </summary>
    Dictionary<EScreenType, UI_ActivateScreens> m_tScreenTypes;

    void Awake()
    {
        // Sized to the array length; assignment by indexer rather than Add means duplicate types
        // overwrite instead of throwing.
        m_tScreenTypes = new Dictionary<EScreenType, UI_ActivateScreens>(m_tScreens.Length);

        foreach (TScreen s in m_tScreens)
        {
            m_tScreenTypes[s.m_eType] = s.m_tScreen;
        }

        // Published after the lookup is filled, so any caller that finds Instance also finds a
        // complete screen table.
        Instance = this;
    }

    void Start()
    {
        // Forces an interstitial at launch, bypassing whatever pacing the advert manager normally
        // applies to the force flag.
        if (m_bShowAdOnLaunch)
            ShowInterstitialAd(true);

        PrepareLeaderboardsToUse();

        // A registration kept from an earlier run, so the notifications toggle can undo it.
        PushNotificationManager.Instance.SetRegistered(SaveData.Instance.GetBool(ESaveDataKeyBool.Notifications));
    }
    /// <summary>
    /// Runs after every Update in the frame, so each screen's per-frame state is cleared only once
    /// all scripts have used it.
    /// </summary>
    void LateUpdate()
    {
        foreach (var item in m_tCanvasScreens)
        {
            item.ResetThisFrame();            
        }
    }

    /// <summary>
    /// Unity calls this when the application is paused or resumed; the flag is passed to the pause
    /// manager unchanged.
    /// </summary>
    void OnApplicationPause(bool i_bPaused)
    {
        if (HasValidPauseManager())
        {
            m_tPauseManager.ApplicationPause(i_bPaused);
        }
    }

    /// <summary>
    /// Unity's overloaded null comparison also treats a destroyed component as null, so these
    /// checks cover destroyed managers as well as unassigned ones.
    /// </summary>
    public bool HasValidScreenManager()
    {
        return m_tScreenManager != null;
    }

    public bool HasValidCharacterStoreManager()
    {
        return m_tCharacterStoreManager != null;
    }

    public bool HasValidTutorialManager()
    {
        return m_tTutorialManager != null;
    }

    public bool HasValidScoreManager()
    {
        return m_tScoreManager != null;
    }

    public bool HasValidExtraChanceManager()
    {
        return m_tExtraChanceManager != null;
    }

    public bool HasValidTrailOfferManager()
    {
        return m_tTrialOfferManager != null;
    }

    public bool HasValidMissionManager()
    {
        return m_tMissionManager != null;
    }

    public bool HasValidCoinCounterManager()
    {
        return m_tCoinCounterManager != null;
    }

    public bool HasValidPauseManager()
    {
        return m_tPauseManager != null;
    }

    public bool HasValidLeaderboards()
    {
        return m_tLeaderboards != null;
    }

    public bool HasValidParticles()
    {
        return m_tParticles != null;
    }

    /// <summary>
    /// Tries game-over screens in priority order: offer, test drive, gatcha, then the plain screen.
    /// A later candidate is checked only while no switch has succeeded, so a missing screen mapping
    /// falls through to the next one.
    /// </summary>
    public void ShowGameOver()
    {
        bool l_bDone = false;

        var l_tEvent = AnalyticsManager.Instance.BeginEvent("Game End");
        AnalyticsManager.Instance.AddCommonInfo(l_tEvent);

        // Offer
        if (!l_bDone && ShouldDisplayOffer())
        {
            l_bDone = SwitchScreens(EScreenType.GameOver_Offer);
            l_tEvent.AddParameter("Typ", "Offr");
        }

        // Test Drive
        if (!l_bDone && ShouldDisplayTestDrive())
        {
            l_bDone = SwitchScreens(EScreenType.GameOver_TestDrive);
            l_tEvent.AddParameter("Typ", "TstDrv");
        }

        // Gatcha
        if (!l_bDone && ShouldDisplayGatcha())
        {
            l_bDone = SwitchScreens(EScreenType.GameOver_Gatcha);
            l_tEvent.AddParameter("Typ", "Gtch");
        }
        
        // Default
        if (!l_bDone)
        {
            l_bDone = SwitchScreens(EScreenType.GameOver);
            l_tEvent.AddParameter("Typ", "GmOvr");
        }

        // The event is logged even if no screen switched, and each branch that was tried has added
        // its own type tag.
        l_tEvent.LogEvent();

        if (!l_bDone)
        {
            Debug.LogError("No valid game over screen found!");
        }

        // Extra Chance
        if (!ShouldDoExtraChance())
        {
            HideScreens(EScreenType.GameOver_ExtraChance, true);
        }

        // Re-enables the tutorial and clears per-run counters before restarting, so the next run
        // starts from a clean state.
        SetTutorialDisabled(false);
		ResetVideosWatched();
        ResetExtraChance();

        ShowBannerAd();

        RestartGame();
    }

    /// <summary>
    /// Restarts the network game before the local game, then stops the crowd loop that StartGame
    /// started.
    /// </summary>
    public void RestartGame()
    {
        NetworkGameController.Instance.RestartGame();
        GameController.Instance.Restart();
        AudioHandler.Instance.Stop("amb_crowd_race");
    }

    /// <summary>
    /// The notifications flag is saved as true only when registration reports success; on failure
    /// the saved value is left as it was.
    /// </summary>
    public void AskToRegisterStuff()
    {
        if (PushNotificationManager.Instance.RegisterForPushNotifications(false))
        {
            SaveData.Instance.SetBool(ESaveDataKeyBool.Notifications, true);
        }
    }

    public void StartGame()
    {
        Debug.Log("StartGame");

        // Start voice lines and crowd ambience play only when no tutorial is about to show and the
        // tutorial is not disabled.
        if (!WillShowTutorial() && !IsTutorialDisabled())
        {
            AudioHandler.Instance.PlayNoDelay("vox_start_horse");
            AudioHandler.Instance.PlayNoDelay("vox_comm_start");
            AudioHandler.Instance.PlayNoDelay("amb_crowd_race");
        }

        // A continued extra-chance run is not a new game, so it skips the start event and the
        // games-played counter.
        if (!IsExtraChance())
        {
            var l_tEvent = AnalyticsManager.Instance.BeginEvent("Game Start");
            AnalyticsManager.Instance.AddCommonInfo(l_tEvent);
            l_tEvent.AddParameter("Plyr", SaveData.Instance.GetString(ESaveDataKeyString.Player,string.Empty));

            if (IsTrialOn())
            {
                l_tEvent.AddParameter("Offr", SaveData.Instance.GetString(ESaveDataKeyString.Offer, string.Empty));

                // Incremented before being read, so the logged count includes this run; a saved
                // value of 2 is logged as 3.
                SaveData.Instance.IncrementInt(ESaveDataKeyInt.Trials, 1);
                l_tEvent.AddParameter("Trls", SaveData.Instance.GetInt(ESaveDataKeyInt.Trials));
            }

            l_tEvent.LogEvent();
            
            // Increment Games played
            SaveData.Instance.IncrementInt(ESaveDataKeyInt.Games, 1);
        }

        NetworkGameController.Instance.StartGame();
        // Synthetic input is sent only on a fresh start, not when resuming through an extra
        // chance.
        if (!IsExtraChance())
        {
            GameController.Instance.FakeInput();

        }
    }

    /// <summary>
    /// Stops all commentary clips so none carries over into the next run, then clears the scores.
    /// </summary>
    public void ResetStuff()
    {
        AudioHandler.Instance.Stop("vox_comm_start");
        AudioHandler.Instance.Stop("vox_comm_finish");
        AudioHandler.Instance.Stop("vox_comm_race");
        AudioHandler.Instance.Stop("vox_comm_water");
        AudioHandler.Instance.Stop("vox_comm_bush");
        AudioHandler.Instance.Stop("vox_comm_rate");
        
        GameController.Instance.ResetScores();
    }

    /// <summary>
    /// Returns true only when a screen manager exists and the type is mapped. A warning is logged
    /// only when the manager exists but the type is missing; with no manager it returns false
    /// silently.
    /// </summary>
    public bool SwitchScreens(EScreenType i_eScreenType, bool i_bInstant)
    {
        if (HasValidScreenManager())
        {
            if (m_tScreenTypes.ContainsKey(i_eScreenType))
            {
                UI_ActivateScreens l_tScreen = m_tScreenTypes[i_eScreenType];

                m_tScreenManager.SwitchScreens(l_tScreen, i_bInstant);

                return true;
            }

            Debug.LogWarning(string.Format("{0} screen not found in screens list!", i_eScreenType));
        }

        return false;
    }

    /// <summary>
    /// Non-instant switch; the same default applies to the one-argument ShowScreens and
    /// HideScreens.
    /// </summary>
    public bool SwitchScreens(EScreenType i_eScreenType)
    {
        return SwitchScreens(i_eScreenType, false);
    }

    public bool ShowScreens(EScreenType i_eScreenType, bool i_bInstant)
    {
        if (HasValidScreenManager())
        {
            if (m_tScreenTypes.ContainsKey(i_eScreenType))
            {
                UI_ActivateScreens l_tScreen = m_tScreenTypes[i_eScreenType];

                m_tScreenManager.ShowScreens(l_tScreen, i_bInstant);

                return true;
            }

            Debug.LogWarning(string.Format("{0} screen not found in screens list!", i_eScreenType));
        }

        return false;
    }

    public bool ShowScreens(EScreenType i_eScreenType)
    {
        return ShowScreens(i_eScreenType, false);
    }

    public bool HideScreens(EScreenType i_eScreenType, bool i_bInstant)
    {
        if (HasValidScreenManager())
        {
            if (m_tScreenTypes.ContainsKey(i_eScreenType))
            {
                UI_ActivateScreens l_tScreen = m_tScreenTypes[i_eScreenType];

                m_tScreenManager.HideScreens(l_tScreen, i_bInstant);

                return true;
            }

            Debug.LogWarning(string.Format("{0} screen not found in screens list!", i_eScreenType));
        }

        return false;
    }

    public bool HideScreens(EScreenType i_eScreenType)
    {
        return HideScreens(i_eScreenType, false);
    }

    /// <summary>
    /// Returns 0 when there is no screen manager, so layout code can add the result without
    /// checking.
    /// </summary>
    public float GetDebugBannerSize()
    {
        if( HasValidScreenManager() )
        {
            return m_tScreenManager.GetDebugBannerSize();
        }
        return 0;
    }

    public void HideDebugBanner()
    {
        if( HasValidScreenManager() )
        {
            m_tScreenManager.HideDebugBanner();
        }
    }

    public void ShowDebugBanner()
    {
        if( HasValidScreenManager() )
        {
            m_tScreenManager.ShowDebugBanner();
        }
    }

    public bool IsDebugBanner()
    {
        if( HasValidScreenManager() )
        {
            return m_tScreenManager.IsDebug();
        }
        return false;
    }

    /// <summary>
    /// Looks up the store object by prefab name and saves the unlock under that object's own prefab
    /// name. An unknown name changes nothing. The unlocked flag is not checked first, so repeated
    /// calls count the unlock mission again.
    /// </summary>
    public void UnlockCharacter(string i_sPrefabName)
    {
        UI_HorseProperties l_tCharacter = GetHorsePropertiesObjectWithPrefabName(i_sPrefabName);

        if (l_tCharacter != null)
        {
            IncrementMission(ESaveDataKeyMission.Unlocks, 1);
            SaveData.Instance.Unlock(l_tCharacter.m_sPrefabName);
            // Updates the in-memory store object so the store reflects the unlock without
            // reloading saved data.
            l_tCharacter.m_bUnlocked = true;
        }
    }

    /// <summary>
    /// Object variants return store instances and Prefab variants return prefab assets. All four
    /// return null without a character store manager.
    /// </summary>
    public UI_HorseProperties GetHorsePropertiesObjectWithPrefabName(string i_sPrefabName)
    {
        if (HasValidCharacterStoreManager())
        {
            return m_tCharacterStoreManager.GetHorsePropertiesObjectWithPrefabName(i_sPrefabName);
        }

        return null;
    }

    public UI_HorseProperties GetHorsePropertiesObjectWithIapName(string i_sIapName)
    {
        if (HasValidCharacterStoreManager())
        {
            return m_tCharacterStoreManager.GetHorsePropertiesObjectWithIapName(i_sIapName);
        }

        return null;
    }

    public UI_HorseProperties GetHorsePropertiesPrefabWithPrefabName(string i_sPrefabName)
    {
        if (HasValidCharacterStoreManager())
        {
            return m_tCharacterStoreManager.GetHorsePropertiesPrefabWithPrefabName(i_sPrefabName);
        }

        return null;
    }

    public UI_HorseProperties GetHorsePropertiesPrefabWithIapName(string i_sIapName)
    {
        if (HasValidCharacterStoreManager())
        {
            return m_tCharacterStoreManager.GetHorsePropertiesPrefabWithIapName(i_sIapName);
        }

        return null;
    }

    public bool ShouldDoExtraChance()
    {
        if (HasValidExtraChanceManager())
        {
            return m_tExtraChanceManager.ShouldDoExtraChance();
        }
        return false;
    }


    public bool IsExtraChance()
    {
        if (HasValidExtraChanceManager())
        {
            return m_tExtraChanceManager.IsExtraChance();
        }
        return false;
    }

    public void ResetExtraChance()
    {
        if (HasValidExtraChanceManager())
        {
            m_tExtraChanceManager.ResetExtraChance();
        }
    }

    /// <summary>
    /// Without a mission manager IsMissionReady is false, so test drives can still be prepared.
    /// When a mission is ready, PrepareTestDriveCharacters is not called at all.
    /// </summary>
    public bool ShouldDisplayTestDrive()
    {
        if (HasValidTrailOfferManager())
        {
            if (!IsMissionReady())
            {
                return m_tTrialOfferManager.PrepareTestDriveCharacters();
            }
        }

        return false;
    }

    public bool ShouldDisplayOffer()
    {
        if (HasValidTrailOfferManager())
        {
            return m_tTrialOfferManager.SetupOffer();
        }

        return false;
    }

    /// <summary>
    /// The theme is rechecked only after CheckEndOffer has run, so IsTrialOn already reflects an
    /// offer that just ended.
    /// </summary>
    public void CheckEndOffer(bool i_bCheckTheme)
    {
        if (HasValidTrailOfferManager())
        {
            m_tTrialOfferManager.CheckEndOffer();

            if (i_bCheckTheme)
            {
                CheckTheme(true);
            }
        }
    }

    public bool IsTrialOn()
    {
        if (HasValidTrailOfferManager())
        {
            return m_tTrialOfferManager.IsTrialOn();
        }

        return false;
    }

    /// <summary>
    /// During a trial the theme follows the saved offer character; otherwise it follows the saved
    /// player, who is also respawned in-game when requested.
    /// </summary>
    public void CheckTheme(bool i_bReplacePlayer)
    {
        if (!IsTrialOn())
        {
            var l_sPlayer = SaveData.Instance.GetString(ESaveDataKeyString.Player, string.Empty);
            if (i_bReplacePlayer)
                GameController.Instance.ReplacePlayer(l_sPlayer);

            CheckTheme(l_sPlayer);
        }
        else
        {
            var l_sOffer = SaveData.Instance.GetString(ESaveDataKeyString.Offer, string.Empty);
            CheckTheme(l_sOffer);
        }
    }

    /// <summary>
    /// If no prefab matches the name, the current theme is left unchanged.
    /// </summary>
    void CheckTheme(string i_sPlayer)
    {
        UI_HorseProperties l_tPlayer = GetHorsePropertiesPrefabWithPrefabName(i_sPlayer);
        if (l_tPlayer != null)
        {
            ThemeController.Instance.ChangeTheme(l_tPlayer.m_eThemeType);
        }
    }

    /// <summary>
    /// Converts a world position into canvas coordinates centred on the canvas middle. For example,
    /// with a 1080x1920 canvas at scale 1 and a viewport point (0.5, 0.75), x = 0.5*1080 - 540 = 0
    /// and y = 0.75*1920 - 960 = 480.
    /// </summary>
    public void AddGameCoins(Vector3 i_vSource, int i_iReward, int i_iCoins, bool i_bSound)
    {
        if (HasValidCoinCounterManager())
        {
            RectTransform l_tRectTransform = m_tCanvas.GetComponent<RectTransform>();
            // Canvas size in its parent space is sizeDelta scaled by localScale, so a scaled
            // canvas maps viewport fractions correctly.
            float l_fCanvasHeight = l_tRectTransform.sizeDelta.y * l_tRectTransform.transform.localScale.y;
            float l_fCanvasWidth = l_tRectTransform.sizeDelta.x * l_tRectTransform.transform.localScale.x;
            float l_fCanvasOffHalfset_Y = 0.5f * l_fCanvasHeight;
            float l_fCanvasOffHalfset_X = 0.5f * l_fCanvasWidth;

            // Viewport coordinates run from 0 to 1 across the screen; assigning to a Vector2 drops
            // the depth component.
            Vector2 pos = Camera.main.WorldToViewportPoint(i_vSource);
            pos.y = pos.y * l_fCanvasHeight - l_fCanvasOffHalfset_Y;
            pos.x = pos.x * l_fCanvasWidth - l_fCanvasOffHalfset_X;

            m_tCoinCounterManager.CollectReward(pos, i_iReward, i_iCoins, i_bSound);
        }
    }

    /// <summary>
    /// Unlike AddGameCoins, the position is passed through unchanged, so callers must already
    /// supply canvas coordinates.
    /// </summary>
    public void AddCoins(Vector3 i_vSource, int i_iReward, int i_iCoins, bool i_bSound)
    {
        if (HasValidCoinCounterManager())
        {
            m_tCoinCounterManager.CollectReward(i_vSource, i_iReward, i_iCoins, i_bSound);
        }
    }

    /// <summary>
    /// Total time is a per-coin delay times the count plus a fixed time; with delay 0.05, 10 coins
    /// and time 0.5 the result is 1.0. Zero coins gives the fixed time, and no coin counter gives
    /// 0.
    /// </summary>
    public float GetCollectTime(int i_iCoins)
    {
        if (HasValidCoinCounterManager())
        {
            return m_tCoinCounterManager.m_fDelay * i_iCoins + m_tCoinCounterManager.m_fTime;
        }

        return 0.0f;
    }

    public bool ShouldDisplayGatcha()
    {
        if (HasValidMissionManager())
        {
            return true;
        }

        return false;
    }

    public void IncrementMission(ESaveDataKeyMission i_eKey, int i_iAmount)
    {
        if (HasValidMissionManager())
        {
            m_tMissionManager.IncrementMission(i_eKey, i_iAmount);
        }
    }

    public void SetMission(ESaveDataKeyMission i_eKey, int i_iAmount)
    {
        if (HasValidMissionManager())
        {
            m_tMissionManager.SetMission(i_eKey, i_iAmount);
        }
    }

    public bool IsMissionReady()
    {
        if (HasValidMissionManager())
        {
            return m_tMissionManager.IsMissionReady();
        }

        return false;
    }

    public void ResetVideosWatched()
    {
        if (HasValidMissionManager())
        {
            m_tMissionManager.ResetVideosWatched();
        }
    }

    /// <summary>
    /// A best score from elsewhere, such as the leaderboard, is kept only when higher than the saved
    /// one.
    /// </summary>
    public void SetBestScore(int i_iScore)
    {
        if (HasValidScoreManager())
        {
            if (i_iScore > SaveData.Instance.GetInt(ESaveDataKeyInt.BestScore))
            {
                SaveData.Instance.SetInt(ESaveDataKeyInt.BestScore, i_iScore);
                m_tScoreManager.SetBestScoreText();
            }
        }
    }

    /// <summary>
    /// Same as SetScore except for the flag passed to the score manager.
    /// </summary>
    public void SetGameScore(int i_iScore)
    {
        if (HasValidScoreManager())
        {
            m_tScoreManager.SetScore(i_iScore, false);
        }
    }

    public void SetScore(int i_iScore)
    {
        if (HasValidScoreManager())
        {
            m_tScoreManager.SetScore(i_iScore, true);
        }
    }

    public void ResetBestScore()
    {
        if (HasValidScoreManager())
        {
            m_tScoreManager.ResetBestScore();
        }
    }

    public void SetTutorialDisabled(bool i_bValue)
    {
        if (HasValidTutorialManager())
        {
            m_tTutorialManager.SetDisabled(i_bValue);
        }
    }

    public bool WillShowTutorial()
    {
        if (HasValidTutorialManager())
        {
            return m_tTutorialManager.WillShowTutorial();
        }

        return false;
    }

    public bool IsTutorialDisabled()
    {
        if (HasValidTutorialManager())
        {
            return m_tTutorialManager.IsDisabled();
        }

        return false;
    }

    public void HideTutorial()
    {
        if (HasValidTutorialManager())
        {
            m_tTutorialManager.HideTutorial();
        }
    }

    public bool IsTutorial()
    {
        if (HasValidTutorialManager())
        {
            return m_tTutorialManager.IsTutorial();
        }

        return false;
    }

    public bool IsPaused()
    {
        if (HasValidPauseManager())
        {
            return m_tPauseManager.IsPaused();
        }

        return false;
    }

    public void StartPauseTimer()
    {
        if (HasValidPauseManager())
        {
            m_tPauseManager.StartTimer();
        }
    }

    public void ResetPauseTimer()
    {
        if (HasValidPauseManager())
        {
            m_tPauseManager.ResetTimer();
        }
    }

    public void PrepareLeaderboardsToUse()
    {
        if (HasValidLeaderboards())
        {
            m_tLeaderboards.PrepareToUse();
        }
    }

    /// <summary>
    /// The analytics event is logged only when leaderboards exist, and before they open.
    /// </summary>
    public void ShowLeaderboards()
    {
        if (HasValidLeaderboards())
        {
            var l_tEvent = AnalyticsManager.Instance.BeginEvent("Leaderboards");
            AnalyticsManager.Instance.AddCommonInfo(l_tEvent);
            l_tEvent.LogEvent();

            m_tLeaderboards.Show();
        }
    }

    public void PostScore(int i_iScore)
    {
        if (HasValidLeaderboards())
        {
            m_tLeaderboards.PostScore(i_iScore);
        }
    }

    public void HideGetMoreGamesBanner()
    {
        GetMoreGamesManager.Instance.HideBannerScreen();
    }

    public void ShowGetMoreGamesBanner()
    {
        GetMoreGamesManager.Instance.ShowBannerScreen();
    }

    /// <summary>
    /// The advert methods call the advert manager directly, with no assigned-manager check.
    /// </summary>
    public void ShowInterstitialAd(bool i_bForce)
    {
        AdvertManager.Instance.ShowInterstitialAd(i_bForce);
    }

    public void ShowRewardAd(Action<EShowResult> i_tCallback)
    {
        AdvertManager.Instance.ShowRewardAd(i_tCallback);
    }

    public void PurchaseNoAds()
    {
        AdvertManager.Instance.PurchaseNoAds();
    }

    public void HideBannerAd()
    {
        AdvertManager.Instance.HideBannerAd();
    }

    public void ShowBannerAd()
    {
        AdvertManager.Instance.ShowBannerAd();
    }

    /// <summary>
    /// Builds the share message from the current score. When the Android share URL setting is not
    /// null, it is appended after a space; otherwise the message is returned alone.
    /// </summary>
    string GetShareText()
    {
        int l_iScore = m_tScoreManager.GetScore();

        string l_sTextToShare = string.Format("I just trotted {0} trots in Turbo Trot! Think you can trot harder?\n#turbotrot #ios #game", l_iScore);
        string l_sAndroidUrl = Settings.Instance.GetSetting(EStringSetting.AndroidShareUrl);

        if (l_sAndroidUrl != null)
        {
            l_sTextToShare = string.Format("{0} {1}", l_sTextToShare, l_sAndroidUrl);

            return l_sTextToShare;
        }

        return l_sTextToShare;
    }

    /// <summary>
    /// The share mission is counted and the analytics event logged around the share call. The count
    /// happens before sharing, whatever the share outcome.
    /// </summary>
    public void ShareImageAndText()
    {
        IncrementMission(ESaveDataKeyMission.Shared, 1);

        var l_sTextToShare = GetShareText();

        ShareManager.Instance.ShareImageAndText(l_sTextToShare);

        SharedAnalytic();
    }

    public void TakeShareScreenshot()
    {
        ShareManager.Instance.TakeShareScreenshot();
    }

    public void ShareText()
    {
        IncrementMission(ESaveDataKeyMission.Shared, 1);

        var l_sTextToShare = GetShareText();

        ShareManager.Instance.ShareText(l_sTextToShare);

        SharedAnalytic();
    }

    void SharedAnalytic()
    {
        var l_tEvent = AnalyticsManager.Instance.BeginEvent("Sharing");
        AnalyticsManager.Instance.AddCommonInfo(l_tEvent);
        l_tEvent.LogEvent();
    }

    /// <summary>
    /// Logs the event and counts the rating mission before the prompt opens, so both happen whether
    /// or not the player actually rates.
    /// </summary>
    public void Rate()
    {
        var l_tEvent = AnalyticsManager.Instance.BeginEvent("Rating");
        AnalyticsManager.Instance.AddCommonInfo(l_tEvent);
        l_tEvent.LogEvent();

        IncrementMission(ESaveDataKeyMission.Rated, 1);

        RateManager.Instance.AskToRate(true);
    }

    public void PlayParticles(Vector3 i_vPosition, int i_iNumParticles)
    {
        if (HasValidParticles())
        {
            m_tParticles.PlayParticle(i_vPosition, i_iNumParticles);
        }
    }

    /// <summary>
    /// Uses the inspector default count m_iNumParticles; the two-argument overload repeats the
    /// particle check.
    /// </summary>
    public void PlayParticles(Vector3 i_vPosition)
    {
        if (HasValidParticles())
        {
            PlayParticles(i_vPosition, m_iNumParticles);
        }
    }
}
