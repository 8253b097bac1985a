/*
 * Runs the test-drive offer flow for locked horses. PrepareTestDriveCharacters may pick random
 * trial candidates, and SelectForTestDrive stores the chosen prefab name under the Offer key in
 * SaveData and swaps the player to it. While that key is set, SetupOffer shows a purchase screen
 * at configured counts of the Trials value, and BuyOffer sends the purchase to the store. The
 * store callback then unlocks the horse, makes it the player and clears the offer. CheckEndOffer
 * clears the offer once the last-chance count is reached, and m_tOfferHorseProperties links
 * SetupOffer to the purchase.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;

public class UI_TrialOfferManager : UI_BaseManager {
  // Data
  public List<UI_HorseProperties> m_tAllHorseProperties;

  public List<UI_HorseElement> m_tTrialHorseElements;
  public Text[] m_tBonusTexts;

  public GameObject m_tFirstOffer;
  public GameObject m_tLastChance;
  public UI_HorseElement m_tOfferHorseElement;

  /// <summary>
  /// Start point for the coin animation when a bonus is granted.
  /// </summary>
  public RectTransform m_tSource;

  public Text m_tOfferCost;
  public Text m_tOfferName;

  /// <summary>
  /// Passed on to AddCoins with the bonus.
  /// </summary>
  public int m_iCoins;

  // No modifications
  List<float> m_fTrialHeights;
  List<float> m_fTrialWidths;

  /// <summary>
  /// Set only by SetupOffer; when null, BuyOffer and the callback do nothing.
  /// </summary>
  UI_HorseProperties m_tOfferHorseProperties;

  float m_fOfferHeight;
  float m_fOfferWidth;

  void Awake() {
    m_fTrialHeights = new List<float>(m_tTrialHorseElements.Count);
    m_fTrialWidths = new List<float>(m_tTrialHorseElements.Count);

    foreach (UI_HorseElement tHorseElement in m_tTrialHorseElements) {
      RectTransform tRect = tHorseElement.GetComponent<RectTransform>();
      m_fTrialHeights.Add(tRect.rect.height);
      m_fTrialWidths.Add(tRect.rect.width);
    }

    RectTransform tOfferRect = m_tOfferHorseElement.GetComponent<RectTransform>();
    m_fOfferHeight = tOfferRect.rect.height;
    m_fOfferWidth = tOfferRect.rect.width;
  }

  /// <summary>
  /// Treats the setting as a percentage: 100 always passes and 0 or less never does. At 30,
  /// Random.Range(0, 100) gives 0 to 99, and 30 of those 100 values are below 30.
  /// </summary>
  bool ProcessTrialProbability() {
    int iTrialProbability = Settings.Instance.GetSetting(EIntSetting.TrialOfferTrialProbability);

    if (iTrialProbability == 100 ||
    (iTrialProbability > 0 && Random.Range(0, 100) < iTrialProbability)) {
      return true;
    }

    return false;
  }

  public bool PrepareTestDriveCharacters() {
    // Candidates are picked only when no trial is running and the probability roll passes.
    if (IsTrialOn() == false && ProcessTrialProbability()) {
      // Cleanup from TrialOfferScreen
      for (int i = m_tAllHorseProperties.Count - 1; i >= 0; i--) {
        UI_HorseProperties tHorseProperties = m_tAllHorseProperties[i];

        // Removal persists for this component's lifetime, so the list only shrinks across calls.
        if (SaveData.Instance.IsUnlocked(tHorseProperties.m_sPrefabName) || tHorseProperties.m_bCanTrial == false) {
          m_tAllHorseProperties.RemoveAt(i);
        }
      }

      m_tOfferHorseProperties = null;

      // More than two candidates are required. The loop below indexes the shuffled list by element
      // index, so it also relies on having at least as many candidates as trial elements.
      if (m_tAllHorseProperties.Count > 2) {
        // Set the characters
        Shuffle<UI_HorseProperties>(ref m_tAllHorseProperties);

        for (int i = 0; i < m_tTrialHorseElements.Count; i++) {
          m_tTrialHorseElements[i].SetHorse(m_tAllHorseProperties[i], m_fTrialWidths[i], m_fTrialHeights[i]);
        }

        return true;
      }
    }

    return false;
  }

  /// <summary>
  /// Starting a trial stores the prefab name, which makes IsTrialOn true from then on.
  /// </summary>
  public void SelectForTestDrive(UI_HorseElement i_tHorseElement) {
    UI_HorseProperties tProperties = i_tHorseElement.HorseProperties;

    SaveData.Instance.SetString(ESaveDataKeyString.Offer, tProperties.m_sPrefabName);

    GameController.Instance.ReplacePlayer(tProperties.m_sPrefabName);
    ThemeController.Instance.ChangeTheme(tProperties.m_eThemeType);

    m_tOfferHorseProperties = null;

    TAnalyticEvent tAnalyticEvent = AnalyticsManager.Instance.BeginEvent("Test Drive");
    AnalyticsManager.Instance.AddCommonInfo(tAnalyticEvent);
    tAnalyticEvent.AddParameter("Offr", tProperties.m_sPrefabName);
    tAnalyticEvent.LogEvent();
  }

  public bool SetupOffer() {
    if (IsTrialOn()) {
      int iTrialCount = SaveData.Instance.GetInt(ESaveDataKeyInt.Trials);

      int iFirstOffer = Settings.Instance.GetSetting(EIntSetting.TrialOfferFirstOffer);
      int iLastChance = Settings.Instance.GetSetting(EIntSetting.TrialOfferLastChance);

      // With first offer 1 and last chance 3, a count of 1 shows the first offer, 2 shows nothing,
      // and 3 or more shows the last chance.
      if (iTrialCount >= iLastChance || iTrialCount == iFirstOffer) {
        string sPrefabName = SaveData.Instance.GetString(ESaveDataKeyString.Offer, string.Empty);
        bool bLastChance = iTrialCount >= iLastChance;
        bool bHasBonus = false;

        m_tOfferHorseProperties = null;

        // Both lookups must succeed for the horse, price and name to be filled; otherwise the
        // screen still returns true with no purchasable offer.
        UI_HorseProperties tPrefabProperties = UI_Controller.Instance.GetHorsePropertiesPrefabWithPrefabName(sPrefabName);
        UI_HorseProperties tObjectProperties = UI_Controller.Instance.GetHorsePropertiesObjectWithPrefabName(sPrefabName);

        TAnalyticEvent tAnalyticEvent = AnalyticsManager.Instance.BeginEvent("Buy Offer");
        AnalyticsManager.Instance.AddCommonInfo(tAnalyticEvent);

        if (tPrefabProperties != null && tObjectProperties != null) {
          m_tOfferHorseElement.SetHorse(tPrefabProperties, m_fOfferWidth, m_fOfferHeight);
          tAnalyticEvent.AddParameter("Offr", tObjectProperties.m_sPrefabName);

          if (tObjectProperties.m_iOfferBonus > 0) {
            foreach (Text tBonus in m_tBonusTexts) {
              string sBonus = tBonus.text;

              // Replacing the placeholder writes over the label, so later calls find no "{0}" and
              // keep the first number.
              if (sBonus.Contains("{0}")) {
                string sCombine = tObjectProperties.m_iOfferBonus.ToString();
                sBonus = sBonus.Replace("{0}", sCombine);
              }

              tBonus.text = sBonus;
              bHasBonus = false;
            }

            tAnalyticEvent.AddParameter("Bns", tObjectProperties.m_iOfferBonus);
          }
          else {
            // Reached only when the horse has no positive bonus.
            bHasBonus = true;
          }

          m_tOfferCost.text = tObjectProperties.CashCost;
          m_tOfferName.text = tObjectProperties.m_sName;

          m_tOfferHorseProperties = tObjectProperties;
        }

        tAnalyticEvent.LogEvent();

        // Hide any unecessary GameObjects
        if (bHasBonus == true) {
          m_tFirstOffer.SetActive(false);
          m_tLastChance.SetActive(false);
        }
        else if (bLastChance == true) {
          m_tFirstOffer.SetActive(false);
          m_tLastChance.SetActive(true);
        }
        else {
          m_tLastChance.SetActive(false);
          m_tFirstOffer.SetActive(true);
        }

        return true;
      }
    }

    return false;
  }

  public void BuyOffer() {
    if (m_tOfferHorseProperties != null) {
      StoreManager.Instance.BuyProduct(m_tOfferHorseProperties.m_sIapName, BuyOfferCallback);
    }
  }

  public void BuyOfferCallback(EStoreResult i_eStoreResult) {
    switch (i_eStoreResult) {
      // An earlier purchase is handled the same as a new one, so the horse is still unlocked and
      // selected.
      case EStoreResult.AlreadyPurchased:
      case EStoreResult.Success: {
        if (m_tOfferHorseProperties != null) {
          // Add to the coins
          if (m_tOfferHorseProperties.m_iOfferBonus > 0) {
            UI_Controller.Instance.AddCoins(m_tSource.position, m_tOfferHorseProperties.m_iOfferBonus, m_iCoins, true);
          }

          UI_Controller.Instance.UnlockCharacter(m_tOfferHorseProperties.m_sPrefabName);

          SaveData.Instance.SetString(ESaveDataKeyString.Player, m_tOfferHorseProperties.m_sPrefabName);
          // Clearing the offer and zeroing the trial count ends the trial, so IsTrialOn turns
          // false.
          SaveData.Instance.SetString(ESaveDataKeyString.Offer, string.Empty);
          SaveData.Instance.SetInt(ESaveDataKeyInt.Trials, 0);

          UI_Controller.Instance.PlayParticles(m_tOfferHorseElement.m_tHorseTransform.position);

          m_tOfferHorseProperties = null;

          UI_Controller.Instance.SwitchScreens(EScreenType.TapToStart);

          AudioHandler.Instance.PlayNoDelay("ui_coin_pickup");
        }
        break;
      }

      case EStoreResult.Failed: {
        break;
      }

      default: { break; }
    }
  }

  public void CheckEndOffer() {
    if (IsTrialOn()) {
      int iTrialCount = SaveData.Instance.GetInt(ESaveDataKeyInt.Trials);
      int iLastChance = Settings.Instance.GetSetting(EIntSetting.TrialOfferLastChance);

      // At or past the last-chance count the trial ends whether or not the offer was bought.
      if (iTrialCount >= iLastChance) {
        SaveData.Instance.SetString(ESaveDataKeyString.Offer, string.Empty);
        SaveData.Instance.SetInt(ESaveDataKeyInt.Trials, 0);
      }
    }
  }

  public bool IsTrialOn() {
    string sPrefabName = SaveData.Instance.GetString(ESaveDataKeyString.Offer, string.Empty);

    // The literal text "None" counts as no offer, the same as an empty value.
    if (string.IsNullOrEmpty(sPrefabName) == false && string.Compare(sPrefabName, "None") != 0) {
      return true;
    }

    return false;
  }

  /// <summary>
  /// Swaps each position with a randomly chosen one; the list is changed in place.
  /// </summary>
  void Shuffle<T>(ref List<T> i_tListToShuffle) {
    for (int i = 0; i < i_tListToShuffle.Count; i++) {
      int iSwap = Random.Range(0, i_tListToShuffle.Count);
      T tTemp = i_tListToShuffle[iSwap];
      i_tListToShuffle[iSwap] = i_tListToShuffle[i];
      i_tListToShuffle[i] = tTemp;
    }
  }
}
