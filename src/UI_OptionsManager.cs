/*
 * Drives the options screen: toggles for notifications, music and sound effects stored as saved
 * booleans, plus a purchase restore and a debug coin grant. Each toggle changes the saved value
 * first and then redraws the option from save data, so the saved value alone decides what the
 * button shows. A change shows a message that DoUpdate fades out over m_fFadeTime, and SetText
 * restarts that fade. Enabling the screen redraws all three options without a message and hides
 * the text.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

public class UI_OptionsManager : UI_BaseManager
{
    //=========================================================================

    [Serializable]
    public struct TOption
    {
        public Button m_tButton;
        public Image m_tImage;

        public Sprite m_tDisabledSprite;
        public Sprite m_tEnabledSprite;

        public string m_sDisabledText;
        public string m_sEnabledText;

        /// <summary>
        /// When set, the button's own background and pressed sprite also follow the state, using
        /// the shared sprites below.
        /// </summary>
        public bool m_bBackground;
    }

    //=========================================================================

    public TOption  m_tNotifications;
    public TOption  m_tMusic;
    public TOption  m_tSfx;

    public Sprite   m_tDisabledDefault;
    public Sprite   m_tDisabledPressed;
    public Sprite   m_tEnabledDefault;
    public Sprite   m_tEnabledPressed;

    public Text     m_tOptionsText;

    public float    m_fFadeTime;

    /// <summary>
    /// Seconds since the message was last shown; DoUpdate uses it to drive the fade.
    /// </summary>
    private float   m_fTimer;
    
    //=========================================================================

    public override void DoOnEnable()
    {
        SetOptionState(ESaveDataKeyBool.Notifications,      m_tNotifications,       false);
        SetOptionState(ESaveDataKeyBool.Music,              m_tMusic,               false);
        SetOptionState(ESaveDataKeyBool.Sfx,                m_tSfx,                 false);

        Color tColor    = m_tOptionsText.color;
        // Alpha 0 also keeps DoUpdate from fading until a toggle shows a message.
        tColor.a        = 0.0f;

        m_tOptionsText.color = tColor;

        base.DoOnEnable();
    }

    public override void DoUpdate()
    {
        // Fading runs only while the text is visible; once the alpha reaches 0 the timer stops
        // advancing.
        if (m_tOptionsText.color.a > Mathf.Epsilon)
        {
            // For example, a fade time of 2 and a timer of 0.5 give 0.25 and an alpha of 0.75, and
            // from a timer of 2 on the alpha is 0. The timer advances after the alpha is set, so
            // the first frame after SetText shows full alpha.
            float fValue    = Mathf.Clamp01(m_fTimer / m_fFadeTime);
            float fAlpha    = Mathf.Lerp(1.0f, 0.0f, fValue);

            Color tColor    = m_tOptionsText.color;

            tColor.a        = fAlpha;
            
            m_tOptionsText.color = tColor;

            m_fTimer        += Time.deltaTime;
        }

        base.DoUpdate();
    }

    //=========================================================================

    private void Toggle(ESaveDataKeyBool i_eKey, TOption i_tOption, bool i_bSetText)
    {
        bool bEnabled = SaveData.Instance.GetBool(i_eKey);

        SaveData.Instance.SetBool(i_eKey, !bEnabled);
        
        SetOptionState(i_eKey, i_tOption, i_bSetText);
    }

    /// <summary>
    /// TOption is passed as a copy, but its fields reference scene objects, so the sprites set here
    /// change the real button and image.
    /// </summary>
    private void SetOptionState(ESaveDataKeyBool i_eKey, TOption i_tOption, bool i_bSetText)
    {
        bool bEnabled = SaveData.Instance.GetBool(i_eKey);

        // Disabled
        if (bEnabled == false)
        {
            if (i_tOption.m_bBackground)
            {
                i_tOption.m_tButton.image.sprite					= m_tDisabledDefault;
                // SpriteState is a struct, so it is read, changed and assigned back; changing the
                // local copy alone would leave the button untouched.
                SpriteState tState									= i_tOption.m_tButton.spriteState;
                tState.pressedSprite								= m_tDisabledPressed;
                i_tOption.m_tButton.spriteState	                    = tState;
            }

            if (i_bSetText)
            {
                SetText(i_tOption.m_sDisabledText);
            }

            i_tOption.m_tImage.sprite			= i_tOption.m_tDisabledSprite;
        }
        // Enabled
        else
        {
            if (i_tOption.m_bBackground)
            {
                i_tOption.m_tButton.image.sprite    = m_tEnabledDefault;
                SpriteState tState					= i_tOption.m_tButton.spriteState;
                tState.pressedSprite				= m_tEnabledPressed;
                i_tOption.m_tButton.spriteState	    = tState;
            }

            if (i_bSetText)
            {
                SetText(i_tOption.m_sEnabledText);
            }

            i_tOption.m_tImage.sprite			= i_tOption.m_tEnabledSprite;
        }
    }

    private void SetText(string i_sText)
    {
        Color tColor	= m_tOptionsText.color;
        tColor.a		= 1.0f;
        m_tOptionsText.color = tColor;
        m_tOptionsText.text = i_sText;
        
        // Resetting the timer restarts the fade from full alpha, even if an earlier message was
        // still fading.
        m_fTimer		= 0;
    }
    //=========================================================================

    #region Public Interface

    //=========================================================================

    public void ToggleNotifications()
    {
        bool bEnabled = SaveData.Instance.GetBool(ESaveDataKeyBool.Notifications);

        // The saved value changes only if the register or unregister call reports success;
        // otherwise the old state is saved again and its message is shown.
        if (bEnabled == false)
        {
            if (PushNotificationManager.Instance.RegisterForPushNotifications(true))
            {
                bEnabled = true;
            }
        }
        else
        {
            if (PushNotificationManager.Instance.UnregisterForPushNotifications())
            {
                bEnabled = false;
            }
        }

        SaveData.Instance.SetBool(ESaveDataKeyBool.Notifications, bEnabled);
        
        SetOptionState(ESaveDataKeyBool.Notifications, m_tNotifications, true);
    }

    public void ToggleMusic()
    {
        Toggle(ESaveDataKeyBool.Music, m_tMusic, true);

        // Update Audio Source
        bool bEnabled = SaveData.Instance.GetBool(ESaveDataKeyBool.Music);

        // Muted is the inverse of the enabled value, which is read back after the toggle.
        AudioHandler.Instance.SetMusicMuted(!bEnabled);

    }

    public void ToggleSfx()
    {
        Toggle(ESaveDataKeyBool.Sfx, m_tSfx, true);

        // Update Audio Source
        bool bEnabled = SaveData.Instance.GetBool(ESaveDataKeyBool.Sfx);

        AudioHandler.Instance.SetSfxMuted(!bEnabled);
    }

    public void RestorePurchases()
    {
        StoreManager.Instance.RestorePurchases();
    }

    public void DebugCoins()
    {
        if (Debug.isDebugBuild)
        {
            // Adds 1000 coins, and only in debug builds.
            SaveData.Instance.IncrementInt(ESaveDataKeyInt.Coins, 1000);
        }
    }

    //=========================================================================

    #endregion

    //=========================================================================
}
