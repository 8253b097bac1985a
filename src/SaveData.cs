/*
 * Wraps PlayerPrefs behind enum keys. Inspector arrays map each enum value to a prefs key string
 * plus defaults and, for numbers, optional bounds. Awake turns the arrays into dictionaries. Every
 * getter and the increment methods first run CheckExists, which writes the default for a key not
 * yet in PlayerPrefs. Every numeric setter applies the bounds before writing. Writes only mark the
 * object dirty, and Update flushes them with one PlayerPrefs.Save per frame. Raw string keys can
 * also be locked and unlocked without any table entry.
 */
using System.Collections.Generic;
using UnityEngine;

public class SaveData : MonoBehaviour
{
    /// <summary>
    /// Lookup tables built in Awake from the public arrays; a key missing here is logged as an
    /// error by every accessor.
    /// </summary>
    private Dictionary<ESaveDataKeyMission, TSaveDataInfoMission> m_tSaveDataMission;
    private Dictionary<ESaveDataKeyString, TSaveDataInfoString> m_tSaveDataString;
    private Dictionary<ESaveDataKeyFloat, TSaveDataInfoFloat> m_tSaveDataFloat;
    private Dictionary<ESaveDataKeyInt, TSaveDataInfoInt> m_tSaveDataInt;
    private Dictionary<ESaveDataKeyBool, TSaveDataInfoBool> m_tSaveDataBool;

    // Variables
    private bool m_bDirty;

    /// <summary>
    /// Bool entry: the prefs key string plus the value seeded when the key is absent.
    /// </summary>
    [System.Serializable]
    public struct TSaveDataInfoBool
    {
        public ESaveDataKeyBool m_eKey;
        public string m_sKey;
        public bool m_bDefault;
    }

    /// <summary>
    /// Bounds for a float entry. m_bUseMax and m_bUseMin enable each limit, and m_bSetToMax and
    /// m_bSetToMin choose between clamping an out-of-range value and discarding the write.
    /// </summary>
    [System.Serializable]
    public struct TSaveDataInfoFloat
    {
        public ESaveDataKeyFloat m_eKey;
        public string m_sKey;
        public float m_fDefault;
        public float m_fMaxValue;
        public float m_fMinValue;
        public bool m_bSetToMax;
        public bool m_bSetToMin;
        public bool m_bUseMax;
        public bool m_bUseMin;
    }

    /// <summary>
    /// Same bounds rules as the float entry, applied to ints.
    /// </summary>
    [System.Serializable]
    public struct TSaveDataInfoInt
    {
        public ESaveDataKeyInt m_eKey;
        public string m_sKey;
        public int m_iDefault;
        public int m_iMaxValue;
        public int m_iMinValue;
        public bool m_bSetToMax;
        public bool m_bSetToMin;
        public bool m_bUseMax;
        public bool m_bUseMin;
    }

    /// <summary>
    /// Mission entries have no default; a missing mission key is seeded with 0.
    /// </summary>
    [System.Serializable]
    public struct TSaveDataInfoMission
    {
        public ESaveDataKeyMission m_eKey;
        public string m_sKey;
    }

    /// <summary>
    /// String entry with the value seeded when the key is absent.
    /// </summary>
    [System.Serializable]
    public struct TSaveDataInfoString
    {
        public ESaveDataKeyString m_eKey;
        public string m_sKey;
        public string m_sDefault;
    }

    /// <summary>
    /// Assigned at the end of Awake, so only the most recently woken instance is reachable.
    /// </summary>
    public static SaveData Instance
    {
        get; private set;
    }
    
    /// <summary>
    /// Filled in the inspector and read by Awake through .Length, so they must be assigned by then.
    /// </summary>
    public TSaveDataInfoMission[] m_tSaveDataInfoMission;
    public TSaveDataInfoString[] m_tSaveDataInfoString;
    public TSaveDataInfoFloat[] m_tSaveDataInfoFloat;
    public TSaveDataInfoInt[] m_tSaveDataInfoInt;
    public TSaveDataInfoBool[] m_tSaveDataInfoBool;

    #region Core methods
    /// <summary>
    /// MonoBehaviour's awake function
    /// </summary>
    private void Awake()
    {
        // Capacity is the array length. Assigning through the indexer means a repeated enum key
        // keeps the last entry rather than throwing.
        m_tSaveDataMission = new Dictionary<ESaveDataKeyMission, TSaveDataInfoMission>(m_tSaveDataInfoMission.Length);
        foreach (TSaveDataInfoMission tInfo in m_tSaveDataInfoMission)
        {
            m_tSaveDataMission[tInfo.m_eKey] = tInfo;
        }

        m_tSaveDataString = new Dictionary<ESaveDataKeyString, TSaveDataInfoString>(m_tSaveDataInfoString.Length);
        foreach (TSaveDataInfoString tInfo in m_tSaveDataInfoString)
        {
            m_tSaveDataString[tInfo.m_eKey] = tInfo;
        }

        m_tSaveDataFloat = new Dictionary<ESaveDataKeyFloat, TSaveDataInfoFloat>(m_tSaveDataInfoFloat.Length);
        foreach (TSaveDataInfoFloat tInfo in m_tSaveDataInfoFloat)
        {
            m_tSaveDataFloat[tInfo.m_eKey] = tInfo;
        }

        m_tSaveDataInt = new Dictionary<ESaveDataKeyInt, TSaveDataInfoInt>(m_tSaveDataInfoInt.Length);
        foreach (TSaveDataInfoInt tInfo in m_tSaveDataInfoInt)
        {
            m_tSaveDataInt[tInfo.m_eKey] = tInfo;
        }

        m_tSaveDataBool = new Dictionary<ESaveDataKeyBool, TSaveDataInfoBool>(m_tSaveDataInfoBool.Length);
        foreach (TSaveDataInfoBool tInfo in m_tSaveDataInfoBool)
        {
            m_tSaveDataBool[tInfo.m_eKey] = tInfo;
        }

        // Set last, after all tables exist.
        Instance = this;
    }

    /// <summary>
    /// MonoBehaviour's update function
    /// </summary>
    private void Update()
    {
        // Saves at most once per frame, and only after a write.
        if (m_bDirty)
        {
            PlayerPrefs.Save();
            m_bDirty = false;
        }
    }

    /// <summary>
    /// Set a mission state by key
    /// </summary>
    /// <param name="i_eKey">Save data key</param>
    /// <param name="i_iValue">Mission amount</param>
    public void SetMission(ESaveDataKeyMission i_eKey, int i_iValue)
    {
        if (m_tSaveDataMission.ContainsKey(i_eKey))
        {
            // The value is stored as given; missions have no bounds.
            string sKey = m_tSaveDataMission[i_eKey].m_sKey;
            PlayerPrefs.SetInt(sKey, i_iValue);
            SetDirty();
        }
        else
        {
            // An unknown key writes nothing and only logs.
            Debug.LogError(string.Format("Mission save data {0} does not exist!", i_eKey));
        }
    }

    /// <summary>
    /// Set a string by key
    /// </summary>
    /// <param name="i_eKey">Save data key</param>
    /// <param name="i_sValue">String value string</param>
    public void SetString(ESaveDataKeyString i_eKey, string i_sValue)
    {
        if (m_tSaveDataString.ContainsKey(i_eKey))
        {
            string sKey = m_tSaveDataString[i_eKey].m_sKey;
            // Strings have no bounds; any value, including empty, is stored.
            PlayerPrefs.SetString(sKey, i_sValue);
            SetDirty();
        }
        else
        {
            Debug.LogError(string.Format("String save data {0} does not exist!", i_eKey));
        }
    }

    /// <summary>
    /// Set a float by key
    /// </summary>
    /// <param name="i_eKey">Save data key</param>
    /// <param name="i_fValue">Float value</param>
    public void SetFloat(ESaveDataKeyFloat i_eKey, float i_fValue)
    {
        if (m_tSaveDataFloat.ContainsKey(i_eKey))
        {
            string sKey = m_tSaveDataFloat[i_eKey].m_sKey;
            // Bounds are checked against the caller's value, while clamping applies to fValue,
            // which the max step may already have lowered.
            float fValue = i_fValue;

            if (m_tSaveDataFloat[i_eKey].m_bUseMax)
            {
                if (m_tSaveDataFloat[i_eKey].m_bSetToMax == false)
                {
                    // Without SetToMax, an over-limit value is dropped and nothing is written or
                    // marked dirty. Example: with max 10, a value of 12 stores nothing; with
                    // SetToMax on, it stores 10.
                    if (i_fValue > m_tSaveDataFloat[i_eKey].m_fMaxValue)
                    {
                        return;
                    }
                }
                fValue = Mathf.Min(m_tSaveDataFloat[i_eKey].m_fMaxValue, fValue);
            }
            if (m_tSaveDataFloat[i_eKey].m_bUseMin)
            {
                if (m_tSaveDataFloat[i_eKey].m_bSetToMin == false)
                {
                    // Same rule for the lower bound: with min 0, a value of -3 stores nothing
                    // unless SetToMin is on, in which case it stores 0.
                    if (i_fValue < m_tSaveDataFloat[i_eKey].m_fMinValue)
                    {
                        return;
                    }
                }
                fValue = Mathf.Max(m_tSaveDataFloat[i_eKey].m_fMinValue, fValue);
            }

            PlayerPrefs.SetFloat(sKey, fValue);
            SetDirty();
        }
        else
        {
            Debug.LogError(string.Format("Float save data {0} does not exist!", i_eKey));
        }
    }

    /// <summary>
    /// Set an int by key
    /// </summary>
    /// <param name="i_eKey">Save data key</param>
    /// <param name="i_iValue">Int value</param>
    public void SetInt(ESaveDataKeyInt i_eKey, int i_iValue)
    {
        if (m_tSaveDataInt.ContainsKey(i_eKey))
        {
            string sKey = m_tSaveDataInt[i_eKey].m_sKey;
            int iValue = i_iValue;

            if (m_tSaveDataInt[i_eKey].m_bUseMax)
            {
                if (m_tSaveDataInt[i_eKey].m_bSetToMax == false)
                {
                    if (i_iValue > m_tSaveDataInt[i_eKey].m_iMaxValue)
                    {
                        return;
                    }
                }
                // The int overloads of Mathf.Min and Mathf.Max are used, so no float rounding
                // occurs.
                iValue = Mathf.Min(m_tSaveDataInt[i_eKey].m_iMaxValue, iValue);
            }
            if (m_tSaveDataInt[i_eKey].m_bUseMin)
            {
                if (m_tSaveDataInt[i_eKey].m_bSetToMin == false)
                {
                    if (i_iValue < m_tSaveDataInt[i_eKey].m_iMinValue)
                    {
                        return;
                    }
                }
                iValue = Mathf.Max(m_tSaveDataInt[i_eKey].m_iMinValue, iValue);
            }
            
            PlayerPrefs.SetInt(sKey, iValue);
            // Only a write that passed the bounds marks the data dirty.
            SetDirty();
        }
        else
        {
            Debug.LogError(string.Format("Int save data {0} does not exist!", i_eKey));
        }
    }

    /// <summary>
    /// Set a bool by key
    /// </summary>
    /// <param name="i_eKey">Save data key</param>
    /// <param name="i_bValue">Bool value</param>
    public void SetBool(ESaveDataKeyBool i_eKey, bool i_bValue)
    {
        if (m_tSaveDataBool.ContainsKey(i_eKey))
        {
            string sKey = m_tSaveDataBool[i_eKey].m_sKey;
            // Stored as an int, 1 for true and 0 for false, since PlayerPrefs has no bool type.
            int iValue = i_bValue == true ? 1 : 0;
            PlayerPrefs.SetInt(sKey, iValue);
            SetDirty();
        }
        else
        {
            Debug.LogError(string.Format("Bool save data {0} does not exist!", i_eKey));
        }
    }

    /// <summary>
    /// Increment a mission key
    /// </summary>
    /// <param name="i_eKey">Save data mission key</param>
    /// <param name="i_iValue">Increment value</param>
    public void IncrementMission(ESaveDataKeyMission i_eKey, int i_iValue)
    {
        // CheckExists seeds a missing key with 0 first, so the increment starts from a stored
        // value.
        if (CheckExists(i_eKey) == true)
        {
            string sKey = m_tSaveDataMission[i_eKey].m_sKey;
            int iValue = PlayerPrefs.GetInt(sKey);
            iValue += i_iValue;
            SetMission(i_eKey, iValue);
        }
    }

    /// <summary>
    /// Decrement a mission key
    /// </summary>
    /// <param name="i_eKey">Save data mission key</param>
    /// <param name="i_iValue">Decrement value</param>
    public void DecrementMission(ESaveDataKeyMission i_eKey, int i_iValue)
    {
        if (CheckExists(i_eKey) == true)
        {
            string sKey = m_tSaveDataMission[i_eKey].m_sKey;
            int iValue = PlayerPrefs.GetInt(sKey);
            // A mission can go below zero, since SetMission applies no lower bound.
            iValue -= i_iValue;
            SetMission(i_eKey, iValue);
        }
    }

    /// <summary>
    /// Increment a float key
    /// </summary>
    /// <param name="i_eKey">Save data float key</param>
    /// <param name="i_iValue">Increment value</param>
    public void IncrementFloat(ESaveDataKeyFloat i_eKey, int i_iValue)
    {
        // The float is seeded with its default if missing, then the whole-number step is added.
        // The sum passes through SetFloat's bounds, so it may be clamped or dropped.
        if (CheckExists(i_eKey) == true)
        {
            string sKey = m_tSaveDataFloat[i_eKey].m_sKey;
            float fValue = PlayerPrefs.GetFloat(sKey);
            fValue += i_iValue;
            SetFloat(i_eKey, fValue);
        }
    }

    /// <summary>
    /// Decrement a float key
    /// </summary>
    /// <param name="i_eKey">Save data float key</param>
    /// <param name="i_iValue">Decrement value</param>
    public void DecrementFloat(ESaveDataKeyFloat i_eKey, int i_iValue)
    {
        if (CheckExists(i_eKey) == true)
        {
            string sKey = m_tSaveDataFloat[i_eKey].m_sKey;
            float fValue = PlayerPrefs.GetFloat(sKey);
            // A result below the minimum is clamped or discarded by SetFloat's rules.
            fValue -= i_iValue;
            SetFloat(i_eKey, fValue);
        }
    }

    /// <summary>
    /// Increment an int key
    /// </summary>
    /// <param name="i_eKey">Save data int key</param>
    /// <param name="i_iValue">Increment value</param>
    public void IncrementInt(ESaveDataKeyInt i_eKey, int i_iValue)
    {
        if (CheckExists(i_eKey) == true)
        {
            string sKey = m_tSaveDataInt[i_eKey].m_sKey;
            // Example: with default 3 and no stored key, CheckExists writes 3, so an increment of
            // 2 stores 5, subject to bounds.
            int iValue = PlayerPrefs.GetInt(sKey);
            iValue += i_iValue;
            SetInt(i_eKey, iValue);
        }
    }

    /// <summary>
    /// Decrement an int key
    /// </summary>
    /// <param name="i_eKey">Save data int key</param>
    /// <param name="i_iValue">Decrement value</param>
    public void DecrementInt(ESaveDataKeyInt i_eKey, int i_iValue)
    {
        if (CheckExists(i_eKey) == true)
        {
            string sKey = m_tSaveDataInt[i_eKey].m_sKey;
            int iValue = PlayerPrefs.GetInt(sKey);
            // Under C#'s default unchecked arithmetic, a result beyond int range wraps before
            // SetInt applies its bounds.
            iValue -= i_iValue;
            SetInt(i_eKey, iValue);
        }
    }

    /// <summary>
    /// Get a mission state by key
    /// </summary>
    /// <param name="i_eKey">Save data key</param>
    public int GetMission(ESaveDataKeyMission i_eKey)
    {
        // Returns 0 when the enum key is not in the table. Otherwise it returns the stored value,
        // which CheckExists has seeded with 0 if absent.
        if (CheckExists(i_eKey) == true)
        {
            string sKey = m_tSaveDataMission[i_eKey].m_sKey;
            return PlayerPrefs.GetInt(sKey);
        }
        return 0;
    }

    /// <summary>
    /// Get a string by key
    /// </summary>
    /// <param name="i_eKey">Save data key</param>
    public string GetString(ESaveDataKeyString i_eKey, string i_sDefault = "")
    {
        // i_sDefault is returned only for an enum key missing from the table. A known key with no
        // stored value gets the entry's m_sDefault written and returned instead.
        if (CheckExists(i_eKey) == true)
        {
            string sKey = m_tSaveDataString[i_eKey].m_sKey;
            return PlayerPrefs.GetString(sKey);
        }
        return i_sDefault;
    }

    /// <summary>
    /// Get a float by key
    /// </summary>
    /// <param name="i_eKey">Save data key</param>
    public float GetFloat(ESaveDataKeyFloat i_eKey)
    {
        // A default rejected by the bounds rules is never written, so this read falls back to
        // PlayerPrefs' own 0.
        if (CheckExists(i_eKey) == true)
        {
            string sKey = m_tSaveDataFloat[i_eKey].m_sKey;
            return PlayerPrefs.GetFloat(sKey);
        }
        return 0f;
    }

    /// <summary>
    /// Get an int by key
    /// </summary>
    /// <param name="i_eKey">Save data key</param>
    public int GetInt(ESaveDataKeyInt i_eKey)
    {
        if (CheckExists(i_eKey) == true)
        {
            string sKey = m_tSaveDataInt[i_eKey].m_sKey;
            return PlayerPrefs.GetInt(sKey);
        }
        return 0;
    }

    /// <summary>
    /// Get a bool by key
    /// </summary>
    /// <param name="i_eKey">Save data key</param>
    public bool GetBool(ESaveDataKeyBool i_eKey)
    {
        if (CheckExists(i_eKey) == true)
        {
            string sKey = m_tSaveDataBool[i_eKey].m_sKey;
            // Any nonzero stored int counts as true, not just 1.
            if (PlayerPrefs.GetInt(sKey) == 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Get the unlock status of a given save data key
    /// </summary>
    /// <param name="i_sKey">Save data key</param>
    /// <returns>True if the save data key is unlocked</returns>
    public bool IsUnlocked(string i_sKey)
    {
        // Uses a raw key with no table lookup or default; a key never written reads as 0 and so
        // counts as locked.
        if (PlayerPrefs.GetInt(i_sKey) != 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Get the lock status of a given save data key
    /// </summary>
    /// <param name="i_sKey">Save data key</param>
    /// <returns>True if the save data key is locked</returns>
    public bool IsLocked(string i_sKey)
    {
        // Exact inverse of IsUnlocked for the same key.
        if (PlayerPrefs.GetInt(i_sKey) == 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Set the save data key value to 1
    /// </summary>
    /// <param name="i_sKey">Save data key</param>
    public void Unlock(string i_sKey)
    {
        // Writes directly with a raw string key, bypassing the enum tables.
        PlayerPrefs.SetInt(i_sKey, 1);
        SetDirty();
    }

    /// <summary>
    /// Set the save data key value to 0
    /// </summary>
    /// <param name="i_sKey">Save data key</param>
    public void Lock(string i_sKey)
    {
        PlayerPrefs.SetInt(i_sKey, 0);
        SetDirty();
    }

    /// <summary>
    /// Set that the player prefs need to be saved
    /// </summary>
    public void SetDirty()
    {
        // Code that writes PlayerPrefs directly can call this to have Update save its writes.
        m_bDirty = true;
    }
    #endregion
    #region Private methods
    /// <summary>
    /// Each CheckExists overload returns true for a key in its table, first writing the entry's
    /// default if PlayerPrefs lacks it. Otherwise it logs an error and returns false.
    /// </summary>
    private bool CheckExists(ESaveDataKeyMission i_eKey)
    {
        if (m_tSaveDataMission.ContainsKey(i_eKey))
        {
            string sKey = m_tSaveDataMission[i_eKey].m_sKey;
            if (PlayerPrefs.HasKey(sKey) == false)
            {
                // Seeding goes through the setter, so it also marks the data dirty.
                SetMission(i_eKey, 0);
            } 
            return true;
        }
        else
        {
            Debug.LogError(string.Format("Mission save data {0} does not exist!", i_eKey));
        }
        return false;
    }

    private bool CheckExists(ESaveDataKeyString i_eKey)
    {
        if (m_tSaveDataString.ContainsKey(i_eKey))
        {
            string sKey = m_tSaveDataString[i_eKey].m_sKey;
            if (PlayerPrefs.HasKey(sKey) == false)
            {
                // The string default is written as given; SetString checks nothing beyond the
                // table lookup.
                SetString(i_eKey, m_tSaveDataString[i_eKey].m_sDefault);
            }
            return true;
        }
        else
        {
            Debug.LogError(string.Format("String save data {0} does not exist!", i_eKey));
        }
        return false;
    }

    private bool CheckExists(ESaveDataKeyFloat i_eKey)
    {
        if (m_tSaveDataFloat.ContainsKey(i_eKey))
        {
            string sKey = m_tSaveDataFloat[i_eKey].m_sKey;
            if (PlayerPrefs.HasKey(sKey) == false)
            {
                // The default passes the same range checks as any SetFloat call. If it is
                // rejected, the key stays absent and seeding is tried again on every later check.
                SetFloat(i_eKey, m_tSaveDataFloat[i_eKey].m_fDefault);
            }
            return true;
        }
        else
        {
            Debug.LogError(string.Format("Float save data {0} does not exist!", i_eKey));
        }
        return false;
    }

    private bool CheckExists(ESaveDataKeyInt i_eKey)
    {
        if (m_tSaveDataInt.ContainsKey(i_eKey))
        {
            string sKey = m_tSaveDataInt[i_eKey].m_sKey;
            if (PlayerPrefs.HasKey(sKey) == false)
            {
                // Same seeding for ints, under the int bounds rules.
                SetInt(i_eKey, m_tSaveDataInt[i_eKey].m_iDefault);
            }
            return true;
        }
        else
        {
            Debug.LogError(string.Format("Int save data {0} does not exist!", i_eKey));
        }
        return false;
    }

    private bool CheckExists(ESaveDataKeyBool i_eKey)
    {
        if (m_tSaveDataBool.ContainsKey(i_eKey))
        {
            string sKey = m_tSaveDataBool[i_eKey].m_sKey;
            if (PlayerPrefs.HasKey(sKey) == false)
            {
                // Writes the bool default as 1 or 0.
                SetBool(i_eKey, m_tSaveDataBool[i_eKey].m_bDefault);
            }
            return true;
        }
        else
        {
            Debug.LogError(string.Format("Bool save data {0} does not exist!", i_eKey));
        }
        return false;
    }
    #endregion
}
