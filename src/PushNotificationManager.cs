/*
 * Registers for push notifications through FuseSDK after a configured number of skipped prompts,
 * or whenever forced, and records in SaveData that it has asked. Registration is tracked in an
 * in-memory flag that can also be set from outside.
 */
using UnityEngine;

public class PushNotificationManager : MonoBehaviour
{
    private const string m_sAskedForPushNotificationsString = "_Asked_For_Push_Notifications_";

    public string m_sAndroidGCMSenderIDString;

    private bool m_bRegistered;
    /// <summary>
    /// Not saved, so it starts again at zero each time this component is created.
    /// </summary>
    private int m_iSkipped;

    public static PushNotificationManager Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// For example, with PushTimesToSkip at 2, the first two unforced calls only raise m_iSkipped,
    /// and the third registers and returns true; after that, calls return false once registered or
    /// once the ask key is unlocked.
    /// </summary>
    public bool RegisterForPushNotifications(bool i_bForce)
    {
        if (!m_bRegistered)
        {
            int iTimesToSkip = Settings.Instance.GetSetting(EIntSetting.PushTimesToSkip);

            if ((!SaveData.Instance.IsUnlocked(m_sAskedForPushNotificationsString) && m_iSkipped >= iTimesToSkip) || i_bForce)
            {
                SaveData.Instance.Unlock(m_sAskedForPushNotificationsString);

                m_bRegistered = true;
                Register();

                return true;
            }

            ++m_iSkipped;
        }

        return false;
    }

    public bool UnregisterForPushNotifications()
    {
        if (m_bRegistered)
        {
            m_bRegistered = false;
            Unregister();

            return true;
        }

        return false;
    }

    public void SetRegistered(bool i_bValue)
    {
        m_bRegistered = i_bValue;
    }

    private void Register()
    {
        FuseSDK.ManualRegisterForPushNotifications(m_sAndroidGCMSenderIDString);
    }

    /// <summary>
    /// Unregistering reuses the registration call with a different sender ID string.
    /// </summary>
    private void Unregister()
    {
        FuseSDK.ManualRegisterForPushNotifications("invalidgcmstring");
    }
}
