/*
 * Keeps typed game settings (string, float, int, bool) whose defaults come from inspector lists,
 * and overrides them with values from a downloaded XML file. Awake builds enum-keyed lookup tables
 * from those lists. If the retry interval has passed since the saved download time, Awake fetches
 * the XML, or in a debug build with m_bDebug set it loads a local copy. Each setting takes its
 * value from the single element whose tag matches its name, parsed by type and written to
 * PlayerPrefs. The GetSetting overloads read PlayerPrefs first and fall back to the default, and a
 * missing, repeated or unparseable value deletes the key so the default applies again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

using UnityEngine;

using Debug = UnityEngine.Debug;

public class Settings : MonoBehaviour {
  [System.Serializable]
  public class TBaseSetting {
    /// <summary>
    /// Serves as both the XML tag to look for and the PlayerPrefs key, so the two must match
    /// exactly.
    /// </summary>
    public string m_sSettingName;
  }

  [System.Serializable]
  public class TStringSetting : TBaseSetting {
    public EStringSetting m_eSetting;
    public string m_sDefault;
  }

  [System.Serializable]
  public class TFloatSetting : TBaseSetting {
    public EFloatSetting m_eSetting;
    public float m_fDefault;
  }

  [System.Serializable]
  public class TIntSetting : TBaseSetting {
    public EIntSetting m_eSetting;
    public int m_iDefault;
  }

  [System.Serializable]
  public class TBoolSetting : TBaseSetting {
    public EBoolSetting m_eSetting;
    public bool m_bDefault;
  }

  /// <summary>
  /// Receives the matched element's name, which doubles as the PlayerPrefs key, and its inner text.
  /// </summary>
  delegate void ParseXmlDownloadMethod(string i_sName, string i_sValue);

  /// <summary>
  /// Built in Awake from the matching inspector list so the getters can look a setting up by enum.
  /// </summary>
  Dictionary<EStringSetting, TStringSetting> m_tStringSettings;
  Dictionary<EFloatSetting, TFloatSetting> m_tFloatSettings;
  Dictionary<EIntSetting, TIntSetting> m_tIntSettings;
  Dictionary<EBoolSetting, TBoolSetting> m_tBoolSettings;

  /// <summary>
  /// Inspector data; ParseDownload also walks these lists rather than the dictionaries.
  /// </summary>
  public List<TStringSetting> m_tStringSettingsInfo;
  public List<TFloatSetting> m_tFloatSettingsInfo;
  public List<TIntSetting> m_tIntSettingsInfo;
  public List<TBoolSetting> m_tBoolSettingsInfo;

  /// <summary>
  /// The text after its last '/' also names the local file used by GetEditorPath.
  /// </summary>
  public string m_sUrlDownloadString;
  /// <summary>
  /// Seconds that must pass since the last successful download before another is started.
  /// </summary>
  public float m_fRetryTime;
  /// <summary>
  /// Counted by summing Time.deltaTime, so it is in seconds of frame time.
  /// </summary>
  public float m_fTimeout;

  public bool m_bDebug;

  public static Settings Instance {
    get; private set;
  }

  void Awake() {
    #region Mapping
    m_tStringSettings = new Dictionary<EStringSetting, TStringSetting>(m_tStringSettingsInfo.Count);

    foreach (TStringSetting tSetting in m_tStringSettingsInfo) {
      // Indexer assignment means a repeated enum keeps the later entry instead of throwing.
      m_tStringSettings[tSetting.m_eSetting] = tSetting;
    }

    m_tFloatSettings = new Dictionary<EFloatSetting, TFloatSetting>(m_tFloatSettingsInfo.Count);

    foreach (TFloatSetting tSetting in m_tFloatSettingsInfo) {
      m_tFloatSettings[tSetting.m_eSetting] = tSetting;
    }

    m_tIntSettings = new Dictionary<EIntSetting, TIntSetting>(m_tIntSettingsInfo.Count);

    foreach (TIntSetting tSetting in m_tIntSettingsInfo) {
      m_tIntSettings[tSetting.m_eSetting] = tSetting;
    }

    m_tBoolSettings = new Dictionary<EBoolSetting, TBoolSetting>(m_tBoolSettingsInfo.Count);

    foreach (TBoolSetting tSetting in m_tBoolSettingsInfo) {
      m_tBoolSettings[tSetting.m_eSetting] = tSetting;
    }
    #endregion

    if (CheckIfUpdate() == true) {
      // Only a debug build with m_bDebug ticked skips the network and reads the file from the
      // project folder.
      if (Debug.isDebugBuild == false || m_bDebug == false) {
        StartCoroutine(InitiateDownload());
      }
      else {
        XmlDocument tXmlDocument = new XmlDocument();
        string tPath = GetEditorPath();
        // Load throws if the file is missing.
        tXmlDocument.Load(tPath);
        ParseDownload(tXmlDocument);
        tXmlDocument = null;
      }
    }

    // Instance is assigned only after the maps are built and any local file is parsed, so scripts
    // reading it earlier in the same frame see null.
    Instance = this;
  }

  #region Get
  /// <summary>
  /// Retrieves a string setting.
  /// If the setting does not exist, default value is returned.
  /// </summary>
  /// <param name="i_eSetting"></param>
  /// <returns></returns>
  public string GetSetting(EStringSetting i_eSetting) {
    // A downloaded value in PlayerPrefs wins over the inspector default.
    if (m_tStringSettings.ContainsKey(i_eSetting) == true) {
      TStringSetting tSetting = m_tStringSettings[i_eSetting];

      if (PlayerPrefs.HasKey(tSetting.m_sSettingName) == true) {
        return PlayerPrefs.GetString(tSetting.m_sSettingName);
      }

      return tSetting.m_sDefault;
    }

    // An enum with no inspector entry logs an error and yields null rather than a default.
    Debug.LogError(string.Format("String setting {0} not found!", i_eSetting));
    return null;
  }

  /// <summary>
  /// Retrieves a float setting.
  /// If the setting does not exist, default value is returned.
  /// </summary>
  /// <param name="i_eSetting"></param>
  /// <returns></returns>
  public float GetSetting(EFloatSetting i_eSetting) {
    if (m_tFloatSettings.ContainsKey(i_eSetting) == true) {
      TFloatSetting tSetting = m_tFloatSettings[i_eSetting];

      if (PlayerPrefs.HasKey(tSetting.m_sSettingName) == true) {
        return PlayerPrefs.GetFloat(tSetting.m_sSettingName);
      }

      return tSetting.m_fDefault;
    }

    // As with strings, an unmapped enum returns 0f after logging.
    Debug.LogError(string.Format("Float setting {0} not found!", i_eSetting));
    return 0f;
  }

  /// <summary>
  /// Retrieves an int setting.
  /// If the setting does not exist, default value is returned.
  /// </summary>
  /// <param name="i_eSetting"></param>
  /// <returns></returns>
  public int GetSetting(EIntSetting i_eSetting) {
    if (m_tIntSettings.ContainsKey(i_eSetting) == true) {
      TIntSetting tSetting = m_tIntSettings[i_eSetting];

      if (PlayerPrefs.HasKey(tSetting.m_sSettingName) == true) {
        // Returns the downloaded value; for example "12" in the XML was stored as 12.
        return PlayerPrefs.GetInt(tSetting.m_sSettingName);
      }

      return tSetting.m_iDefault;
    }

    Debug.LogError(string.Format("Int setting {0} not found!", i_eSetting));
    return 0;
  }

  /// <summary>
  /// Retrieves a bool setting.
  /// If the setting does not exist, default value is returned.
  /// </summary>
  /// <param name="i_eSetting"></param>
  /// <returns></returns>
  public bool GetSetting(EBoolSetting i_eSetting) {
    if (m_tBoolSettings.ContainsKey(i_eSetting) == true) {
      TBoolSetting tSetting = m_tBoolSettings[i_eSetting];

      if (PlayerPrefs.HasKey(tSetting.m_sSettingName) == true) {
        // ParseBool stored the value as 1 or 0, so any nonzero reads as true.
        return PlayerPrefs.GetInt(tSetting.m_sSettingName) != 0;
      }

      return tSetting.m_bDefault;
    }

    Debug.LogError(string.Format("Bool setting {0} not found!", i_eSetting));
    return false;
  }
  #endregion

  #region Download
  /// <summary>
  /// Returns true when at least m_fRetryTime seconds have passed since the saved time; with
  /// m_fRetryTime 3600 and a time saved 30 minutes ago, 1800 &lt; 3600 gives false.
  /// </summary>
  bool CheckIfUpdate() {
    string sTime = SaveData.Instance.GetString(ESaveDataKeyString.XmlDownloaderTime, string.Empty);
    System.DateTime tTime;

    // A first run, or a time that can't be read (one written under another culture), stores a
    // time m_fRetryTime seconds in the past, so the check below passes and a download happens
    // right away.
    if (System.DateTime.TryParse(sTime, CultureInfo.InvariantCulture, DateTimeStyles.None, out tTime) == false) {
      DateTime sTime2 = System.DateTime.Now;
      sTime2 = sTime2.AddSeconds(-1f * m_fRetryTime);
      sTime = sTime2.ToString(CultureInfo.InvariantCulture);
      SetTime(sTime);
    }

    if (string.IsNullOrEmpty(sTime) == false) {
      // Written and read in the invariant culture, so a change of region or language reads the
      // same time.
      tTime = System.DateTime.Parse(sTime, CultureInfo.InvariantCulture);
      // A clock moved backwards gives a negative span, which stays below m_fRetryTime.
      double fSeconds = System.DateTime.Now.Subtract(tTime).TotalSeconds;

      if (fSeconds >= m_fRetryTime) {
        return true;
      }
    }

    return false;
  }

  void SetTime(string i_sTime) {
    SaveData.Instance.SetString(ESaveDataKeyString.XmlDownloaderTime, i_sTime);
  }

  IEnumerator InitiateDownload() {
    // The tick count makes each request URL unique so an HTTP cache cannot answer with an older
    // copy.
    string sUrl = string.Format("{0}?NoCache={1}", m_sUrlDownloadString, System.DateTime.Now.Ticks);
    WWW tWww = new WWW(sUrl);

    float fTime = 0f;

    // Polls once per frame; on reaching m_fTimeout it stops waiting and ProcessDownload sees
    // isDone still false.
    while (tWww.isDone == false) {
      if (fTime >= m_fTimeout) {
        break;
      }

      fTime += Time.deltaTime;
      yield return null;
    }

    // The finally releases the request even if parsing throws.
    try {
      ProcessDownload(tWww);
    }
    finally {
      tWww.Dispose();
    }
  }

  void ProcessDownload(WWW i_tWww) {
    // Neither a timeout nor an error saves a new time, so the download is tried again on the next
    // Awake.
    if (i_tWww.isDone == false) {
      Debug.LogError("Xml downloader timed out... Maybe consider upping the timeout time?");
      return;
    }

    if (string.IsNullOrEmpty(i_tWww.error) == false) {
      Debug.LogError(string.Format("Xml downloader returned with error: {0}.", i_tWww.error));
      return;
    }

    // Update time
    SetTime(System.DateTime.Now.ToString(CultureInfo.InvariantCulture));

    // The time is already saved at this point, so malformed XML still delays the next attempt by
    // m_fRetryTime.
    ParseDownload(i_tWww.text);
  }

  /// <summary>
  /// Empty text changes nothing; malformed XML is logged and leaves every stored value as it was.
  /// </summary>
  void ParseDownload(string i_sText) {
    if (string.IsNullOrEmpty(i_sText) == false) {
      XmlDocument tXmlDocument = new XmlDocument();
      try {
        tXmlDocument.LoadXml(i_sText);
      }
      catch (XmlException tException) {
        Debug.LogError(string.Format("Xml downloader returned malformed xml: {0}", tException.Message));
        return;
      }
      ParseDownload(tXmlDocument);
      tXmlDocument = null;
    }
  }

  /// <summary>
  /// Every inspector entry is visited, so a setting absent from the XML has its stored value
  /// removed.
  /// </summary>
  void ParseDownload(XmlDocument i_tDocument) {
    // String
    foreach (TStringSetting tSetting in m_tStringSettingsInfo) {
      ParseDownload(tSetting, i_tDocument, ParseString, "String");
    }

    foreach (TFloatSetting tSetting in m_tFloatSettingsInfo) {
      ParseDownload(tSetting, i_tDocument, ParseFloat, "Float");
    }

    foreach (TIntSetting tSetting in m_tIntSettingsInfo) {
      ParseDownload(tSetting, i_tDocument, ParseInt, "Int");
    }

    foreach (TBoolSetting tSetting in m_tBoolSettingsInfo) {
      ParseDownload(tSetting, i_tDocument, ParseBool, "Bool");
    }
  }

  void ParseDownload(TBaseSetting i_tBaseSetting, XmlDocument i_tDocument, ParseXmlDownloadMethod i_tMethod, string i_sType) {
    // Searches the whole document at any depth, not just the root's children.
    XmlNodeList tNodes = i_tDocument.GetElementsByTagName(i_tBaseSetting.m_sSettingName);

    // Zero matches or more than one both clear the stored value so the getter returns the default.
    if (tNodes.Count != 1) {
      Debug.LogError(string.Format("{0} node for {1} has none or multiple nodes!", i_sType, i_tBaseSetting.m_sSettingName));
      PlayerPrefs.DeleteKey(i_tBaseSetting.m_sSettingName);
      return;
    }

    XmlNode tNode = tNodes.Item(0);
    string sValue = tNode.InnerText;
    // Equals m_sSettingName because the element was found by that tag.
    string sName = tNode.Name;

    if (string.IsNullOrEmpty(sName) == true) {
      Debug.LogError(string.Format("{0} node for {1} has an invalid name!", i_sType, i_tBaseSetting.m_sSettingName));
      PlayerPrefs.DeleteKey(i_tBaseSetting.m_sSettingName);
      return;
    }

    if (string.IsNullOrEmpty(sValue) == true) {
      Debug.LogError(string.Format("{0} node for {1} has an invalid value!", i_sType, i_tBaseSetting.m_sSettingName));
      PlayerPrefs.DeleteKey(i_tBaseSetting.m_sSettingName);
      return;
    }

    // The type-specific parser decides whether to store the value or delete the key.
    i_tMethod(sName, sValue);
  }

  #region Parse Methods
  void ParseString(string i_sKey, string i_sValue) {
    // Whitespace-only text trims to empty and deletes the key.
    string sValue = i_sValue.Trim();

    if (string.IsNullOrEmpty(sValue) == false) {
      PlayerPrefs.SetString(i_sKey, sValue);
    }
    else {
      PlayerPrefs.DeleteKey(i_sKey);
    }
  }

  void ParseFloat(string i_sKey, string i_sValue) {
    float fValue = 0f;

    // The XML writes a decimal point whatever the device's culture.
    if (float.TryParse(i_sValue, NumberStyles.Float, CultureInfo.InvariantCulture, out fValue) == true) {
      PlayerPrefs.SetFloat(i_sKey, fValue);
    }
    else {
      PlayerPrefs.DeleteKey(i_sKey);
    }
  }

  void ParseInt(string i_sKey, string i_sValue) {
    int iValue = 0;

    // "12" stores 12; "12.5" fails to parse and deletes the key.
    if (int.TryParse(i_sValue, out iValue) == true) {
      PlayerPrefs.SetInt(i_sKey, iValue);
    }
    else {
      PlayerPrefs.DeleteKey(i_sKey);
    }
  }

  void ParseBool(string i_sKey, string i_sValue) {
    if (string.IsNullOrEmpty(i_sValue) == false) {
      int iValue = ParseBool(i_sValue);
      PlayerPrefs.SetInt(i_sKey, iValue);
    }
    else {
      PlayerPrefs.DeleteKey(i_sKey);
    }
  }

  /// <summary>
  /// Looks only at the first character: "true", "True" and "1" give 1, while "yes", "False" and "0"
  /// give 0.
  /// </summary>
  int ParseBool(string i_sString) {
    if (string.IsNullOrEmpty(i_sString) == false) {
      if (i_sString.StartsWith("T") == true) {
        return 1;
      }
      else if (i_sString.StartsWith("t") == true) {
        return 1;
      }
      else if (i_sString.StartsWith("1") == true) {
        return 1;
      }
    }

    return 0;
  }
  #endregion
  #endregion

  #region Editor
  /// <summary>
  /// Takes the text from the last '/' onward, slash included, and places it under the Settings
  /// folder inside Application.dataPath.
  /// </summary>
  public string GetEditorPath() {
    int iPos = m_sUrlDownloadString.LastIndexOf("/");
    string sXmlFile = m_sUrlDownloadString.Substring(iPos);
    string sPath = string.Format("{0}/Settings/{1}", Application.dataPath, sXmlFile);
    return sPath;
  }
  #endregion
}
