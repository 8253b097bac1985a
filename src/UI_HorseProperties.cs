/*
 * Holds a horse's shop and gatcha data, its images and its unlock state. Init brings m_bUnlocked
 * and the saved unlock state into line. The image list can be recoloured, extended one image at a
 * time or cleared.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class UI_HorseProperties : MonoBehaviour
{
    [Header("DO NOT TOUCH!")]
    public ProductType m_eProductType;
    /// <summary>
    /// Serves as the unlock key in SaveData, and the daily reward stores it as the current player.
    /// </summary>
    public string m_sPrefabName;
    public string m_sIapName;
    public string m_sStoreCashCost;

    [Header("Touch... :)")]
    public UI_HorseElement m_tHorseElement;
    public Image[] m_tImages;
    public EThemeType m_eThemeType;

    public string m_sName;
    public string m_sDescription;
    /// <summary>
    /// Relative weight in the daily reward gatcha draw; zero or below removes the horse from it.
    /// </summary>
    public float m_fGatchaProbability;

    public string m_sCashCost;

    public int m_iCoinCost;
    public int m_iStoreBonus;
    public int m_iOfferBonus;


    public bool m_bInAppPurchase;

    public bool m_bUnlocked;

    public bool m_bCanTrial;


    /// <summary>
    /// Returns the store's cost text when one is set, and m_sCashCost otherwise.
    /// </summary>
    public string CashCost
    {
        get
        {
            if (string.IsNullOrEmpty(m_sStoreCashCost) == false)
            {
                return m_sStoreCashCost;
            }
            return m_sCashCost;
        }
    }

    /// <summary>
    /// If the save says locked but m_bUnlocked is set, unlocks the horse through UI_Controller. If
    /// the save says unlocked, sets m_bUnlocked. A horse that is locked in the save with
    /// m_bUnlocked false stays locked.
    /// </summary>
    public void Init()
    {
        if (SaveData.Instance.IsUnlocked(m_sPrefabName) == false)
        {
            if (m_bUnlocked == true)
            {
                UI_Controller.Instance.UnlockCharacter(m_sPrefabName);
            }
        }
        else
        {
            m_bUnlocked = true;
        }
    }

    public void SetColor(Color i_tColor)
    {
        foreach (Image image in m_tImages)
        {
            image.color = i_tColor;
        }
    }

    /// <summary>
    /// Each call copies the images into a new array one longer. When ClearImages has left the list
    /// null, a new one-element array is started instead.
    /// </summary>
    public void AddImage(Image i_tImage)
    {
        if (m_tImages != null)
        {
            int length = m_tImages.Length;
            Image[] imageArray = new Image[length + 1];
            m_tImages.CopyTo(imageArray, 0);
            imageArray[length] = i_tImage;
            m_tImages = imageArray;
        }
        else
        {
            m_tImages = new Image[1];
            m_tImages[0] = i_tImage;
        }
    }

    public void ClearImages()
    {
        m_tImages = null;
    }
}
