/*
 * Runs a reward wheel that becomes available once a set interval has passed since the saved day.
 * The player spins the wheel, and the item that stops nearest upright decides the reward. Claiming
 * grants coins or a horse, and the current UTC time is then saved as the new day. DoUpdate acts on
 * the current state each frame, and SetState applies the entry steps of each new state.
 * ShouldDisplay reads the saved day and may rewrite it, and GetDailyRewardTime gives the interval
 * in seconds. A gatcha reward draws a horse by weight and falls back to the backup text and coins
 * when that horse is already unlocked.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class UI_DailyRewardManager : UI_BaseManager
{
    /// <summary>
    /// Showing waits for Spin, Spinning runs the wheel, Ready waits for Claim, Collect waits out
    /// the coin animation, Hidden means the wheel is closed, and Timer counts down to the next
    /// reward. CheckDisplayDailyReward and SetInactive set Hidden or Timer directly, without
    /// SetState's entry steps.
    /// </summary>
    public enum EDailyRewardState
    {
        Showing,
        Spinning,
        Ready,
        Collect,
        Hidden,
        Timer
    }

    /// <summary>
    /// One wheel outcome, found by GetDailyReward through m_eItem; if two entries share an item,
    /// the first one wins.
    /// </summary>
    [Serializable]
    public class TDailyReward
    {
        public EDailyRewardItem m_eItem = EDailyRewardItem.Nothing;
        /// <summary>
        /// For a gatcha reward, {0} becomes the drawn horse's prefab name; for any other reward it
        /// becomes m_iReward.
        /// </summary>
        public string m_sRewardText = string.Empty;
        /// <summary>
        /// Used instead of m_sRewardText when the drawn horse is already unlocked; {0} becomes its
        /// prefab name and {1} becomes m_iReward.
        /// </summary>
        public string m_sBackupText = string.Empty;
        public string m_sButtonText = string.Empty;
        /// <summary>
        /// Coins paid by Claim when no horse is granted; zero or less pays nothing.
        /// </summary>
        public int m_iReward = 0;
        /// <summary>
        /// Claim reopens the wheel in Showing instead of going to Collect, so the day isn't saved
        /// and the player spins again.
        /// </summary>
        public bool m_bFreeSpin = false;
        /// <summary>
        /// Draws a horse weighted by m_fGatchaProbability, but only when the list still holds a
        /// horse after Awake.
        /// </summary>
        public bool m_bGatcha = false;
    }



    /// <summary>
    /// Gatcha candidates; Awake removes those whose probability is zero or below, so every weight
    /// left is positive.
    /// </summary>
    public List<UI_HorseProperties> m_tAllHorseProperties;

    public TDailyReward[] m_tDailyRewards;
    /// <summary>
    /// Items fixed on the wheel; when the spin stops, the one whose world rotation is closest to
    /// identity decides the reward.
    /// </summary>
    public UI_DailyRewardItem[] m_tDailyRewardItems;
    public Button[] m_tButtons;
    public GameObject[] m_tClaimObjects;
    public GameObject[] m_tSpinObjects;
    public GameObject[] m_tDailyRewardObjects;
    public GameObject[] m_tTimerObjects;
    public GameObject m_tDailyRewardScreen;
    public Text m_tTimerText;
    public Image m_tBackground;
    public Text m_tButtonText;
    public Text m_tRewardText;
    /// <summary>
    /// Makes ShouldDisplay report the reward as due, but only in a debug build.
    /// </summary>
    public bool m_bForce;

    public RectTransform m_tSpinner;
    /// <summary>
    /// The starting velocity is picked between m_fSpinStartVelocity minus and plus m_fSpinRandom.
    /// </summary>
    public float m_fSpinStartVelocity;
    public float m_fSpinRandom;
    public float m_fSpinDecay;
    /// <summary>
    /// Once the velocity drops below this, the spin stops and the reward is settled.
    /// </summary>
    public float m_fThreshold;

    /// <summary>
    /// Passed to AddCoins and GetCollectTime when a coin reward is claimed.
    /// </summary>
    public int m_iCoins;

    /// <summary>
    /// Shortens the reward interval to 15 seconds.
    /// </summary>
    public bool m_bDebug;


    private UI_HorseProperties m_tSelectedHorseProperties;

    /// <summary>
    /// The item and transform currently nearest upright; each change plays a tick, and the last one
    /// held when the wheel stops is the reward.
    /// </summary>
    private EDailyRewardItem m_eBestDailyRewardItem;
    private RectTransform m_tBestRectTransform;
    private EDailyRewardState m_eState;
    /// <summary>
    /// How long Collect waits before saving the day and hiding; Claim sets it to zero for a horse
    /// or when there is nothing to pay.
    /// </summary>
    private float m_fCollectTime;

    /// <summary>
    /// Grows from 0 to 1 and serves as the SmoothStep weight that slows the spin.
    /// </summary>
    private float m_fDecayTime;
    /// <summary>
    /// Taken off the angle once per frame while spinning, without scaling by frame time, so it is
    /// in degrees per frame.
    /// </summary>
    private float m_fVelocity;
    private float m_fAngle;
    /// <summary>
    /// Counts seconds in Collect; reset to zero on entering Ready.
    /// </summary>
    private float m_fTimer;


    public override void DoUpdate()
    {
        // While counting down, the text shows the time left until the saved day plus one interval.
        // CheckDisplayDailyReward also runs every frame, so the wheel becomes available as soon as
        // the reward is due.
        if (m_eState == EDailyRewardState.Timer)
        {
            if (m_tTimerObjects != null && m_tTimerObjects.Length > 0 && m_tTimerText != null)
            {
                string day = SaveData.Instance.GetString(ESaveDataKeyString.DailyRewardDay, string.Empty);
                if (!string.IsNullOrEmpty(day))
                {
                    // The saved day is written and read in the invariant culture, so a change of
                    // region or language reads the same date; ShouldDisplay has already replaced
                    // one it could not read.
                    DateTime savedTime = DateTime.Parse(day, CultureInfo.InvariantCulture);

                    float rewardTime = GetDailyRewardTime();

                    DateTime expiryTime = savedTime.AddSeconds(rewardTime);
                    DateTime currentTime = DateTime.UtcNow;
                    TimeSpan diff = expiryTime.Subtract(currentTime);

                    // Only the hours, minutes and seconds parts of the span are formatted, two
                    // digits each; for example 2 h 5 min 9 s left shows 02:05:09.
                    string text = string.Format("{0:00}:{1:00}:{2:00}", diff.Hours, diff.Minutes, diff.Seconds);
                    m_tTimerText.text = text;
                }
            }

            CheckDisplayDailyReward();
        }

        if (m_eState == EDailyRewardState.Spinning)
        {
            // Each frame the decay weight grows by frame time times m_fSpinDecay times the current
            // velocity, so a faster wheel builds the weight sooner. SmoothStep then eases the
            // velocity toward zero by that weight. For example, velocity 20, decay 0.01 and 1/60 s
            // give a step of about 0.0033.
            if (m_fVelocity >= m_fThreshold)
            {
                float step = Time.deltaTime * m_fSpinDecay * m_fVelocity;

                m_fDecayTime = Mathf.Clamp01(m_fDecayTime + step);
                m_fVelocity = Mathf.SmoothStep(m_fVelocity, 0.0f, m_fDecayTime);
                m_fAngle -= m_fVelocity;

                SetSpinnerRotation();
            }

            // Finds the item whose world rotation is nearest identity, which is the one standing
            // upright as the spinner turns. On a tie the earlier item keeps its place, since only
            // a strictly smaller angle replaces it.
            EDailyRewardItem best = EDailyRewardItem.Nothing;
            RectTransform bestTransform = null;
            float max = float.MaxValue;
            for (int i = 0; i < m_tDailyRewardItems.Length; i++)
            {
                UI_DailyRewardItem dailyRewardItem = m_tDailyRewardItems[i];
                RectTransform rectTransform = dailyRewardItem.GetComponent<RectTransform>();
                float angle = Quaternion.Angle(rectTransform.rotation, Quaternion.identity);

                if (angle < max)
                {
                    best = dailyRewardItem.m_eDailyRewardItem;
                    bestTransform = rectTransform;
                    max = angle;
                }
            }

            // A new leader means the wheel has passed on to another item, so one tick plays per
            // change.
            if (m_tBestRectTransform != bestTransform)
            {
                AudioHandler.Instance.PlayNoDelay("ui_reward_spin_tick");
                m_eBestDailyRewardItem = best;
                m_tBestRectTransform = bestTransform;
            }
            // This check runs after the angle update, so the same frame that drops the velocity
            // below the threshold also settles the reward.
            if (m_fVelocity < m_fThreshold)
            {
                TDailyReward dailyReward = GetDailyReward(m_eBestDailyRewardItem);
                if (dailyReward != null)
                {
                    // With no gatcha candidates left, a gatcha reward takes the plain path below
                    // and pays coins like any other reward.
                    if (m_tAllHorseProperties.Count > 0 && dailyReward.m_bGatcha)
                    {
                        // True means a locked horse was drawn, and Claim will unlock it. False
                        // means the drawn horse is already owned, so the backup text shows, and
                        // clearing the selection makes Claim pay m_iReward coins instead.
                        if (FindGatchaOrAlternate(dailyReward))
                        {
                            string text = dailyReward.m_sRewardText;
                            if (text.Contains("{0}"))
                            {
                                text = text.Replace("{0}", m_tSelectedHorseProperties.m_sPrefabName);
                            }
                            m_tRewardText.text = text;
                        }
                        else
                        {
                            string text = dailyReward.m_sBackupText;
                            if (text.Contains("{0}"))
                            {
                                text = text.Replace("{0}", m_tSelectedHorseProperties.m_sPrefabName);
                            }
                            if (text.Contains("{1}"))
                            {
                                string number = dailyReward.m_iReward.ToString();
                                text = text.Replace("{1}", number);
                            }
                            m_tRewardText.text = text;
                            m_tSelectedHorseProperties = null;
                        }
                        // Particles at the winning item and a coin sound play for both gatcha
                        // outcomes.
                        UI_Controller.Instance.PlayParticles(m_tBestRectTransform.position);
                        AudioHandler.Instance.PlayNoDelay("ui_coin_pickup");
                    }
                    else
                    {
                        string text = dailyReward.m_sRewardText;
                        if (text.Contains("{0}"))
                        {
                            string number = dailyReward.m_iReward.ToString();
                            text = text.Replace("{0}", number);
                        }
                        m_tRewardText.text = text;
                    }
                    m_tButtonText.text = dailyReward.m_sButtonText;
                }
                // Ready is entered even when no reward matches the item; Claim then goes straight
                // to Collect.
                SetState(EDailyRewardState.Ready);
            }
        }
        // After m_fCollectTime seconds in Collect, the current UTC time is saved as the new day,
        // which starts the next interval, and the screen hides.
        if (m_eState == EDailyRewardState.Collect)
        {
            if (m_fTimer > m_fCollectTime)
            {
                string day = DateTime.UtcNow.ToString(CultureInfo.InvariantCulture);
                SetDay(day);
                SetState(EDailyRewardState.Hidden);
            }
            m_fTimer += Time.deltaTime;
        }

        base.DoUpdate();
    }

    private void Awake()
    {
        // Walks backward so that RemoveAt doesn't shift items that still have to be checked.
        for (int i = m_tAllHorseProperties.Count - 1; i >= 0; i--)
        {
            UI_HorseProperties horseProperities = m_tAllHorseProperties[i];
            if (horseProperities.m_fGatchaProbability <= 0.0f)
            {
                m_tAllHorseProperties.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Weighted draw: the roll is a random fraction of the summed weights, and each horse in order
    /// either covers what is left of the roll or subtracts its weight from it. For example, weights
    /// 1 and 3 give a total of 4; a roll of 2 passes the first (1 &lt; 2, leaving 1) and lands on
    /// the second. It returns true only when the drawn horse is still locked; an owned horse
    /// returns false but stays selected. An empty list returns false and leaves the selection
    /// unchanged.
    /// </summary>
    private bool FindGatchaOrAlternate(TDailyReward i_tDailyReward)
    {
        float total = 0.0f;
        foreach (UI_HorseProperties hp in m_tAllHorseProperties)
        {
            total += hp.m_fGatchaProbability;
        }

        float initial = UnityEngine.Random.value * total;

        foreach (UI_HorseProperties hp in m_tAllHorseProperties)
        {
            // The last one also takes a roll that float rounding leaves just above its weight.
            if (hp.m_fGatchaProbability >= initial || hp == m_tAllHorseProperties[m_tAllHorseProperties.Count - 1])
            {
                m_tSelectedHorseProperties = hp;
                if (!SaveData.Instance.IsUnlocked(hp.m_sPrefabName))
                {
                    return true;
                }
                else
                {
                    break;
                }
            }
            initial -= hp.m_fGatchaProbability;
        }
        return false;
    }

    /// <summary>
    /// Turns the screen on and then shows one of two sets of objects. When the reward is due, the
    /// reward objects show with state Hidden, so TriggerScreen can open the wheel; otherwise the
    /// timer objects show with state Timer. The state is assigned directly, so SetState's show and
    /// hide steps don't run here.
    /// </summary>
    public void CheckDisplayDailyReward()
    {
        m_tDailyRewardScreen.SetActive(true);
        if (ShouldDisplay())
        {
            if (m_tDailyRewardObjects != null && m_tDailyRewardObjects.Length > 0)
            {
                foreach (GameObject dailyRewardObject in m_tDailyRewardObjects)
                {
                    dailyRewardObject.SetActive(true);
                }
            }

            if (m_tTimerObjects != null && m_tTimerObjects.Length > 0)
            {
                foreach (GameObject timerObject in m_tTimerObjects)
                {
                    timerObject.SetActive(false);
                }
            }

            m_eState = EDailyRewardState.Hidden;
        }
        else
        {
            if (m_tDailyRewardObjects != null && m_tDailyRewardObjects.Length > 0)
            {
                foreach (GameObject dailyRewardObject in m_tDailyRewardObjects)
                {
                    dailyRewardObject.SetActive(false);
                }
            }

            if (m_tTimerObjects != null && m_tTimerObjects.Length > 0)
            {
                foreach (GameObject timerObject in m_tTimerObjects)
                {
                    timerObject.SetActive(true);
                }
            }

            m_eState = EDailyRewardState.Timer;
        }
        UI_Controller.Instance.HideScreens(EScreenType.DailyReward, true);
    }

    /// <summary>
    /// Hides every reward and timer object and the screen, then sets Hidden directly without
    /// calling HideScreens.
    /// </summary>
    public void HideDailyReward()
    {
        if (m_tDailyRewardObjects != null && m_tDailyRewardObjects.Length > 0)
        {
            foreach (GameObject dailyRewardObject in m_tDailyRewardObjects)
            {
                dailyRewardObject.SetActive(false);
            }
        }

        if (m_tTimerObjects != null && m_tTimerObjects.Length > 0)
        {
            foreach (GameObject timerObject in m_tTimerObjects)
            {
                timerObject.SetActive(false);
            }
        }

        m_tDailyRewardScreen.SetActive(false);
        m_eState = EDailyRewardState.Hidden;
    }

    /// <summary>
    /// Reports whether the reward is due, and writes the saved day when it is missing, unreadable
    /// or too old.
    /// </summary>
    private bool ShouldDisplay()
    {
        string day = SaveData.Instance.GetString(ESaveDataKeyString.DailyRewardDay, string.Empty);
        DateTime readTime;
        // A day that can't be read (one written under another culture) counts as none.
        if (DateTime.TryParse(day, CultureInfo.InvariantCulture, DateTimeStyles.None, out readTime) == false)
        {
            DateTime currentTime = DateTime.UtcNow;

            bool firstTime = Settings.Instance.GetSetting(EBoolSetting.DailyRewardRewardFirstDay);
            // With the first-day setting, the new day is backdated by one interval, so the first
            // check already finds the reward due.
            if (firstTime)
            {
                float rewardTime = GetDailyRewardTime();
                currentTime = currentTime.AddSeconds(-rewardTime);
            }

            day = currentTime.ToString(CultureInfo.InvariantCulture);
            SetDay(day);
        }

        bool display = false;
        if (!string.IsNullOrEmpty(day))
        {
            DateTime savedTime = DateTime.Parse(day, CultureInfo.InvariantCulture);
            DateTime currentTime = DateTime.UtcNow;
            TimeSpan diff = currentTime.Subtract(savedTime);

            bool reset = Settings.Instance.GetSetting(EBoolSetting.DailyRewardResetIfMoreThanADay);
            float rewardTime = GetDailyRewardTime();

            // With the reset setting, a gap of more than twice the interval restarts the countdown
            // from now instead of showing the reward. For an interval of 86400 s, a day saved 30 h
            // ago (108000 s) is shown. A day saved 50 h ago (180000 s, over 172800) is reset and
            // not shown.
            float maxTimeSinceLastCheck = rewardTime * 2.0f;

            if (reset && diff.TotalSeconds > maxTimeSinceLastCheck)
            {
                SetDay(currentTime.ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                if (diff.TotalSeconds >= rewardTime)
                {
                    display = true;
                }
            }
        }

        // Debug builds with m_bForce report the reward as due, after the saved day has been read
        // or rewritten.
        if (Debug.isDebugBuild == true && m_bForce == true)
        {
            display = true;
        }

        return display;
    }

    /// <summary>
    /// Runs the entry steps only when the state actually changes, so a repeated call does nothing.
    /// Collect and Timer have no entry steps and are only stored.
    /// </summary>
    private void SetState(EDailyRewardState i_eState)
    {
        if (m_eState != i_eState)
        {
            switch (i_eState)
            {
                case EDailyRewardState.Showing:
                    {
                        foreach (GameObject go in m_tClaimObjects)
                        {
                            go.SetActive(false);
                        }

                        foreach (GameObject go in m_tSpinObjects)
                        {
                            go.SetActive(true);
                        }

                        UI_Controller.Instance.ShowScreens(EScreenType.DailyReward);

                        // Clearing the selection means a horse left over from an earlier spin
                        // can't be granted by a later Claim.
                        m_tSelectedHorseProperties = null;

                        m_fAngle = UnityEngine.Random.Range(0.0f, 360.0f);
                        SetSpinnerRotation();

                        break;
                    }
                case EDailyRewardState.Spinning:
                    {

                        foreach (GameObject go in m_tSpinObjects)
                        {
                            go.SetActive(false);
                        }

                        // For example, a start velocity of 20 with a random range of 5 gives a
                        // velocity between 15 and 25.
                        m_fVelocity = UnityEngine.Random.Range(m_fSpinStartVelocity - m_fSpinRandom, m_fSpinStartVelocity + m_fSpinRandom);
                        m_fDecayTime = 0.0f;
                        break;
                    }
                case EDailyRewardState.Ready:
                    {
                        foreach (GameObject go in m_tClaimObjects)
                        {
                            go.SetActive(true);
                        }

                        // m_fTimer only grows in Collect, so resetting it here makes the Collect
                        // wait count from when Claim moves on.
                        m_fVelocity = 0.0f;
                        m_fTimer = 0.0f;
                        break;
                    }
                case EDailyRewardState.Hidden:
                    {
                        UI_Controller.Instance.HideScreens(EScreenType.DailyReward);
                        break;
                    }
            }
            m_eState = i_eState;
        }
    }

    /// <summary>
    /// Acts only in Ready. A drawn horse is unlocked, made the current player and theme, and
    /// logged, and the saved offer and trial count are cleared. Otherwise a positive m_iReward
    /// sends coins from the winning item and waits for their collect time. A free spin returns to
    /// Showing without saving the day; every other path ends in Collect.
    /// </summary>
    public void Claim()
    {
        if (m_eState == EDailyRewardState.Ready)
        {
            TDailyReward dailyReward = GetDailyReward(m_eBestDailyRewardItem);
            if (dailyReward != null)
            {
                if (dailyReward.m_bGatcha && m_tSelectedHorseProperties != null)
                {
                    UI_Controller.Instance.UnlockCharacter(m_tSelectedHorseProperties.m_sPrefabName);
                    SaveData.Instance.SetString(ESaveDataKeyString.Player, m_tSelectedHorseProperties.m_sPrefabName);
                    SaveData.Instance.SetString(ESaveDataKeyString.Offer, string.Empty);
                    SaveData.Instance.SetInt(ESaveDataKeyInt.Trials, 0);
                    GameController.Instance.ReplacePlayer(m_tSelectedHorseProperties.m_sPrefabName);
                    ThemeController.Instance.ChangeTheme(m_tSelectedHorseProperties.m_eThemeType);

                    AudioHandler.Instance.PlayNoDelay("ui_coin_pickup");

                    TAnalyticEvent analyticsEvent = AnalyticsManager.Instance.BeginEvent("Daily Reward");
                    AnalyticsManager.Instance.AddCommonInfo(analyticsEvent);
                    analyticsEvent.AddParameter("Typ", dailyReward.m_eItem.ToString());
                    analyticsEvent.AddParameter("Rwrd", m_tSelectedHorseProperties.m_sPrefabName);
                    analyticsEvent.LogEvent();

                    m_fCollectTime = 0.0f;
                }
                else if (dailyReward.m_iReward > 0)
                {
                    UI_Controller.Instance.AddCoins(m_tBestRectTransform.position, dailyReward.m_iReward, m_iCoins, true);
                    m_fCollectTime = UI_Controller.Instance.GetCollectTime(m_iCoins);

                    AudioHandler.Instance.PlayNoDelay("ui_coin_pickup");

                    TAnalyticEvent analyticsEvent = AnalyticsManager.Instance.BeginEvent("Daily Reward");
                    AnalyticsManager.Instance.AddCommonInfo(analyticsEvent);
                    analyticsEvent.AddParameter("Typ", dailyReward.m_eItem.ToString());
                    analyticsEvent.AddParameter("Rwrd", dailyReward.m_iReward);
                    analyticsEvent.LogEvent();
                }
                else
                {
                    m_fCollectTime = 0.0f;
                }

                if (dailyReward.m_bFreeSpin)
                {
                    SetState(EDailyRewardState.Showing);
                    return;
                }
            }
            SetState(EDailyRewardState.Collect);
        }
    }

    /// <summary>
    /// Starts the wheel only from Showing, so presses during a spin are ignored.
    /// </summary>
    public void Spin()
    {
        if (m_eState == EDailyRewardState.Showing)
        {
            AudioHandler.Instance.PlayNoDelay("ui_reward_spin");
            SetState(EDailyRewardState.Spinning);
        }
    }

    /// <summary>
    /// Switches the wheel between Showing and Hidden; in any other state the call does nothing.
    /// </summary>
    public void TriggerScreen()
    {
        switch (m_eState)
        {
            case EDailyRewardState.Showing:
                {
                    SetState(EDailyRewardState.Hidden);
                    break;
                }
            case EDailyRewardState.Hidden:
                {
                    SetState(EDailyRewardState.Showing);
                    break;
                }
        }
    }

    /// <summary>
    /// Sets the enabled flag on each Button component; the GameObjects stay active.
    /// </summary>
    public void DisableButtons()
    {
        if (m_tButtons != null)
        {
            foreach (Button button in m_tButtons)
            {
                button.enabled = false;
            }
        }
    }

    public void EnableButtons()
    {
        if (m_tButtons != null)
        {
            foreach (Button button in m_tButtons)
            {
                button.enabled = true;
            }
        }
    }

    /// <summary>
    /// When the reward isn't due, switches to the timer display and the Timer state. Either way,
    /// the background stops catching raycasts until SetActive turns them back on.
    /// </summary>
    public void SetInactive()
    {
        if (!ShouldDisplay())
        {
            if (m_tDailyRewardObjects != null && m_tDailyRewardObjects.Length > 0)
            {
                foreach (GameObject dailyRewardObject in m_tDailyRewardObjects)
                {
                    dailyRewardObject.SetActive(false);
                }
            }

            if (m_tTimerObjects != null && m_tTimerObjects.Length > 0)
            {
                foreach (GameObject timerObject in m_tTimerObjects)
                {
                    timerObject.SetActive(true);
                }
            }

            m_eState = EDailyRewardState.Timer;
        }

        m_tBackground.raycastTarget = false;
    }

    public void SetActive()
    {
        m_tBackground.raycastTarget = true;
    }

    private void SetSpinnerRotation()
    {
        Vector3 euler = new Vector3(0.0f, 0.0f, m_fAngle);
        m_tSpinner.localEulerAngles = euler;
    }

    /// <summary>
    /// Returns the first entry whose m_eItem matches, or null when none does.
    /// </summary>
    private TDailyReward GetDailyReward(EDailyRewardItem i_eItem)
    {
        for (int i = 0; i < m_tDailyRewards.Length; i++)
        {
            TDailyReward dailyReward = m_tDailyRewards[i];
            if (dailyReward.m_eItem == i_eItem)
            {
                return dailyReward;
            }
        }
        return null;
    }

    private void SetDay(string sDay)
    {
        SaveData.Instance.SetString(ESaveDataKeyString.DailyRewardDay, sDay);
    }

    /// <summary>
    /// The interval in seconds, since callers pass it to AddSeconds; m_bDebug overrides the
    /// setting.
    /// </summary>
    private float GetDailyRewardTime()
    {
        if (m_bDebug == true)
        {
            return 15.0f;
        }
        return Settings.Instance.GetSetting(EFloatSetting.DailyRewardTime);
    }
}
