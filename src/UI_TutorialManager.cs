/*
 * Shows or hides a set of tutorial animations, depending on the saved game count, a configured
 * threshold, an always-show setting and a runtime disable flag.
 */
using UnityEngine;

public class UI_TutorialManager : UI_BaseManager {
  public UI_TutorialObject[] m_tTutorialObjects;

  /// <summary>
  /// Starts false, so IsTutorial reports true until CheckTutorial or HideTutorial runs.
  /// </summary>
  bool m_bHidden;
  bool m_bDisabled;

  /// <summary>
  /// With a threshold of 3, games 0 through 3 show it; SetDisabled(true) blocks it even when the
  /// always-show setting is on.
  /// </summary>
  bool ShouldShowTutorial() {
    int iGamesPlayed = SaveData.Instance.GetInt(ESaveDataKeyInt.Games);
    int iGamesToShow = Settings.Instance.GetSetting(EIntSetting.TutorialGamesToShow);
    bool bOverride = Settings.Instance.GetSetting(EBoolSetting.TutorialAlways);

    if (iGamesPlayed <= iGamesToShow || bOverride == true) {
      if (m_bDisabled == false) {
        return true;
      }
    }

    return false;
  }

  public bool WillShowTutorial() {
    return ShouldShowTutorial();
  }

  public void CheckTutorial() {
    if (ShouldShowTutorial() == true) {
      foreach (UI_TutorialObject tTutorial in m_tTutorialObjects) {
        tTutorial.Show();
      }

      m_bHidden = false;
    }
    else {
      foreach (UI_TutorialObject tTutorial in m_tTutorialObjects) {
        tTutorial.Hide();
      }

      m_bHidden = true;
    }
  }

  public void HideTutorial() {
    // Skips the Hide calls when the objects are already hidden.
    if (m_bHidden == false) {
      foreach (UI_TutorialObject tTutorial in m_tTutorialObjects) {
        tTutorial.Hide();
      }

      m_bHidden = true;
    }
  }

  public void SetDisabled(bool i_bValue) {
    m_bDisabled = i_bValue;
  }

  public bool IsDisabled() {
    return m_bDisabled;
  }

  public bool IsTutorial() {
    return m_bHidden == false;
  }
}
