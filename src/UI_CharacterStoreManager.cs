/*
 * Shows a horizontally scrolling, wrapping carousel of character cards, snaps the card nearest
 * m_fOffsetPosition into place, and selects or buys that card's character. PopulateList builds and
 * lays out the cards once, and later calls only recenter on the saved character. DoUpdate then
 * runs input, panel motion and info refresh each frame. Drag state flows from the Process methods
 * into UpdatePanel, which turns it into movement. All movement goes through UpdateMove so wrapping
 * is applied the same way. Coin, cash and debug purchases all end in BuyCharacter, which unlocks
 * the character and then switches to it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_CharacterStoreManager : UI_BaseManager
{
    /// <summary>
    /// Prefab cards; each is instantiated once into the content panel, and the prefab lookup
    /// methods search this list rather than the instances.
    /// </summary>
    public List<UI_HorseProperties> m_tAllHorseProperties;
    public RectTransform[] m_tArrows;

    public Color m_tNotUnlockedColor;
    public Color m_tUnlockedColor;
    public Color m_tSelectedColor;

    public RectTransform m_tContentPanel;
    public GameObject m_tPlayButton;
    public GameObject m_tCashButton;
    public GameObject m_tCoinButton;

    public Text m_tItemDescription;
    public Text m_tItemName;
    public Text m_tItemCashCost;
    public Text m_tItemCoinCost;

    /// <summary>
    /// World point whose viewport projection sets where the selected card rests on the canvas and
    /// how high the content panel sits.
    /// </summary>
    public Vector2 m_vWorldPositionOffset;
    public float m_fScaleModifier;
    public float m_fPadding;

    /// <summary>
    /// Drag distance in screen pixels from the press point that must be exceeded before the drag
    /// moves the carousel.
    /// </summary>
    public float m_fMoveThreshold;
    /// <summary>
    /// Speed below which a flick ends and snapping starts; it also scales the snap smoothing time.
    /// </summary>
    public float m_fSnapThreshold;
    public float m_fSnapSpeed;
    /// <summary>
    /// Multiplies the last frame's drag delta on release to give the flick velocity.
    /// </summary>
    public float m_fMomentum;
    public float m_fFriction;
    /// <summary>
    /// Fraction of the widest card width added as a gap, so slot width = width * (1 + spacing).
    /// </summary>
    public float m_fSpacing;

    /// <summary>
    /// Passed to UI_Controller.AddCoins together with the store bonus when a bought character
    /// grants one.
    /// </summary>
    public int m_iCoins;

    public Camera m_tCamera;
    public Canvas m_tCanvas;

    /// <summary>
    /// Instantiated cards in prefab order; null until PopulateList first runs, so the instance
    /// lookups need it built.
    /// </summary>
    private List<TCharacterStoreObject> m_tCharacterStoreObjects;
    /// <summary>
    /// Card currently centered; UpdateInfo keeps it current, and the switch and purchase methods
    /// act on it.
    /// </summary>
    private TCharacterStoreObject m_tCurrentCharacterStoreObject;

    /// <summary>
    /// Carousel geometry fixed on the first PopulateList: item width is the slot width and total
    /// width is slots times card count.
    /// </summary>
    private float m_fHalfTotalWidth;
    private float m_fTotalWidth;
    private float m_fItemWidth;
    /// <summary>
    /// Canvas x where the selected card rests; snapping and the direction tests measure against it.
    /// </summary>
    private float m_fOffsetPosition;

    private RectTransform m_tCanvasRectTransform;

    /// <summary>
    /// Scale for non-selected cards: the starting scale times m_fScaleModifier, with z forced to 1.
    /// </summary>
    private Vector3 m_vModifiedScale;
    private Vector3 m_vStartingScale;

    /// <summary>
    /// Screen x at press, now and on the previous frame; current minus last gives the per-frame
    /// drag delta.
    /// </summary>
    private float m_fStartingPosition;
    private float m_fCurrentPosition;
    private float m_fLastPosition;
    private float m_fVelocity;

    /// <summary>
    /// Movement is true while a drag past the threshold is held; flick is true from release until
    /// the velocity decays below the snap threshold.
    /// </summary>
    private bool m_bScrollMovement;
    private bool m_bScrollFlick;

    private int m_iFingerId;
    private bool m_bInit;

    /// <summary>
    /// Clears any drag or flick left from an earlier enable, then recenters the carousel on the
    /// saved character.
    /// </summary>
    public override void DoOnEnable()
    {
        m_fStartingPosition = 0.0f;
        m_fCurrentPosition = 0.0f;
        m_fLastPosition = 0.0f;
        m_fVelocity = 0.0f;
        m_bScrollMovement = false;
        m_bScrollFlick = false;

        PopulateList();

        base.DoOnEnable();
    }

    /// <summary>
    /// Order matters: input updates drag state, the panel moves from it, and info reads the
    /// resulting positions to pick the selected card.
    /// </summary>
    public override void DoUpdate()
    {
        UpdateInput();
        UpdatePanel();
        UpdateInfo();

        base.DoUpdate();
    }

    /// <summary>
    /// Builds the cards as soon as the component wakes, so the instance lookups work before any
    /// enable; later PopulateList calls only recenter.
    /// </summary>
    private void Awake()
    {
        PopulateList();
    }

    #region Events

    /// <summary>
    /// Copies the store's localized price onto the instantiated card whose IAP name matches the
    /// product id; if no card matches, or the card is not an in-app card, nothing changes.
    /// </summary>
    public void StoreEventCallback(UnityEngine.Purchasing.Product i_tProduct)
    {
        UI_HorseProperties tHorseProperties = GetHorsePropertiesObjectWithIapName(i_tProduct.definition.id);
        if (tHorseProperties != null && tHorseProperties.m_bInAppPurchase == true)
        {
            tHorseProperties.m_sStoreCashCost = i_tProduct.metadata.localizedPriceString;
        }
    }

    #endregion

    private void PopulateList()
    {
        // The card to center is the saved offer, unless it is empty or the literal "None"; in that
        // case the saved player is used.
        string sCharacterPrefab = SaveData.Instance.GetString(ESaveDataKeyString.Offer, string.Empty);
        if (string.IsNullOrEmpty(sCharacterPrefab) || string.Compare(sCharacterPrefab, "None") == 0)
        {
            sCharacterPrefab = SaveData.Instance.GetString(ESaveDataKeyString.Player, string.Empty);
        }
        // Cards and content are raised by half the padding, matching the padding added to the
        // panel height below.
        float fVerticalOffset = 0.5f * m_fPadding;

        int iOriginalIndex = 0;

        // Requires instantiating, getting instance references
        if (m_bInit == false)
        {
            // First call only: instantiate every prefab card, measure the largest scaled size and
            // fix the geometry.
            m_tCharacterStoreObjects = new List<TCharacterStoreObject>(m_tAllHorseProperties.Count);
            float fMaxY = float.MinValue;
            m_fItemWidth = float.MinValue;
            for (int i = 0; i < m_tAllHorseProperties.Count; ++i)
            {
                GameObject tInstance = GameObject.Instantiate(m_tAllHorseProperties[i].gameObject);
                UI_HorseProperties tHorseProperties = tInstance.GetComponent<UI_HorseProperties>();
                RectTransform tRectTransform = tInstance.GetComponent<RectTransform>();

                TCharacterStoreObject tCharacterStoreObject = new TCharacterStoreObject();
                tCharacterStoreObject.m_tHorsePropertiesObject = tHorseProperties;
                tCharacterStoreObject.m_tRectTransform = tRectTransform;
                m_tCharacterStoreObjects.Add(tCharacterStoreObject);

                // Keeping world position also keeps the prefab's world scale under the panel; the
                // local position is reset because the layout below sets it.
                tRectTransform.SetParent(m_tContentPanel, true);
                tRectTransform.localPosition = Vector3.zero;

                // The starting and modified scales are captured from the card that matches the
                // saved name, or from the first card when none matches, which is then shown first.
                if (i == 0 || string.Compare(tHorseProperties.m_sPrefabName, sCharacterPrefab) == 0)
                {
                    m_vStartingScale = new Vector3(tRectTransform.localScale.x, tRectTransform.localScale.y, 1.0f);
                    m_vModifiedScale.x = m_vStartingScale.x * m_fScaleModifier;
                    m_vModifiedScale.y = m_vStartingScale.y * m_fScaleModifier;
                    m_vModifiedScale.z = 1.0f;
                    iOriginalIndex = i;
                }

                // Widest and tallest scaled card across all prefabs; e.g. width 300 at scale 1 and
                // width 200 at scale 2 give 400.
                m_fItemWidth = Mathf.Max(m_fItemWidth, tRectTransform.sizeDelta.x * tRectTransform.localScale.x);
                fMaxY = Mathf.Max(fMaxY, tRectTransform.sizeDelta.y * tRectTransform.localScale.y);

                tHorseProperties.Init();
            }

            // Example: widest 400 with spacing 0.25 gives a slot of 500; with 6 cards the total is
            // 3000 and the half is 1500.
            m_fItemWidth = m_fItemWidth + m_fItemWidth * m_fSpacing;
            m_fTotalWidth = m_fItemWidth * m_tCharacterStoreObjects.Count;
            m_fHalfTotalWidth = 0.5f * m_fTotalWidth;

            m_tCanvasRectTransform = m_tCanvas.GetComponent<RectTransform>();

            float fCanvasHeight = m_tCanvasRectTransform.sizeDelta.y;
            float fCanvasWidth = m_tCanvasRectTransform.sizeDelta.x;
            float fCanvasHalfHeight = 0.5f * fCanvasHeight;
            float fCanvasHalfWidth = 0.5f * fCanvasWidth;

            // Viewport coordinates run 0..1 and are mapped to canvas coordinates centered on 0;
            // e.g. viewport x 0.5 on a 1080-wide canvas gives 0.
            Vector2 vPosition = m_tCamera.WorldToViewportPoint(m_vWorldPositionOffset);
            vPosition.y = vPosition.y * fCanvasHeight - fCanvasHalfHeight;
            vPosition.x = vPosition.x * fCanvasWidth - fCanvasHalfWidth;

            m_tContentPanel.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, fMaxY + m_fPadding);

            Vector3 vContentPosition = m_tContentPanel.anchoredPosition;
            vContentPosition.y = vPosition.y - fVerticalOffset;
            m_tContentPanel.anchoredPosition = vContentPosition;

            // This canvas x becomes the rest position of the selected card.
            m_fOffsetPosition = vPosition.x;
        }
        else
        {
            // Later calls keep the built cards and only look up the saved character; with no match
            // the index stays 0.
            for (int i = 0; i < m_tCharacterStoreObjects.Count; ++i)
            {
                UI_HorseProperties tHorseProperties = m_tCharacterStoreObjects[i].m_tHorsePropertiesObject;
                if (string.Compare(tHorseProperties.m_sPrefabName, sCharacterPrefab) == 0)
                {
                    iOriginalIndex = i;
                }
            }
        }

        // Cards are laid out left to right so the chosen one lands on m_fOffsetPosition: with slot
        // 500 and index 2, card 0 sits at offset-1000 and card 3 at offset+500. Cards beyond the
        // wrap range are folded back on the next UpdateMove.
        float fBaseOffset = -(m_fItemWidth * iOriginalIndex);
        float fOffset = 0.0f;
        for (int i = 0; i < m_tCharacterStoreObjects.Count; ++i)
        {
            RectTransform tRectTransform = m_tCharacterStoreObjects[i].m_tRectTransform;
            if (iOriginalIndex == i)
            {
                m_tCurrentCharacterStoreObject = m_tCharacterStoreObjects[i];
                tRectTransform.localScale = m_vStartingScale;
            }
            else
            {
                tRectTransform.localScale = m_vModifiedScale;
            }

            Vector2 vPosition = tRectTransform.anchoredPosition;
            vPosition.x = m_fOffsetPosition + fBaseOffset + fOffset;
            vPosition.y = fVerticalOffset;
            tRectTransform.anchoredPosition = vPosition;

            fOffset += m_fItemWidth;
        }

        // Moving each arrow to the end of its sibling order makes it draw over earlier siblings.
        foreach (RectTransform i_tRectTransform in m_tArrows)
        {
            i_tRectTransform.SetAsLastSibling();
        }

        m_bInit = true;
    }

    #region Input
    /// <summary>
    /// Mouse button 0 drives the drag. Hold also runs on the press frame, so down and hold can fire
    /// together.
    /// </summary>
    private void UpdateInput()
    {
        if (Input.GetMouseButtonDown(0))
        {
            ProcessDown(Input.mousePosition.x);
        }
        if (Input.GetMouseButton(0))
        {
            ProcessHold(Input.mousePosition.x);
        }
        if (Input.GetMouseButtonUp(0))
        {
            ProcessUp(Input.mousePosition.x);
        }
    }
    /// <summary>
    /// One arrow step is a slot width plus padding, applied as a single instant UpdateMove;
    /// snapping then settles the nearest card.
    /// </summary>
    private float GetFakeAmount()
    {
        float fFakeValue = m_fItemWidth + m_fPadding;

        return fFakeValue;
    }
    /// <summary>
    /// Shifts the cards left by one step, bringing the card on the right toward the rest position.
    /// </summary>
    public void FakeRightInput()
    {
        float fFakeAmount = GetFakeAmount();
        UpdateMove(-fFakeAmount);
    }
    public void FakeLeftInput()
    {
        float fFakeAmount = GetFakeAmount();
        UpdateMove(fFakeAmount);
    }
    /// <summary>
    /// Resets drag state at press, so a new drag starts from rest and cancels any flick in
    /// progress.
    /// </summary>
    private void ProcessDown(float i_fPosition)
    {
        m_fStartingPosition = i_fPosition;
        m_fCurrentPosition = i_fPosition;
        m_fLastPosition = i_fPosition;
        m_fVelocity = 0.0f;

        m_bScrollMovement = false;
        m_bScrollFlick = false;
    }
    /// <summary>
    /// The previous frame's x moves into last before the new x is stored. The drag only counts as
    /// scrolling once it leaves the threshold, and it stays so until release.
    /// </summary>
    private void ProcessHold(float i_fPosition)
    {
        m_fLastPosition = m_fCurrentPosition;

        if (Mathf.Abs(i_fPosition - m_fStartingPosition) > m_fMoveThreshold)
        {
            m_bScrollMovement = true;
        }
        m_fCurrentPosition = i_fPosition;
    }
    /// <summary>
    /// On release after a real drag, the final frame delta times momentum becomes the flick
    /// velocity, e.g. 12 px times 3 gives 36. A tap below the threshold leaves velocity 0 and goes
    /// straight to snapping.
    /// </summary>
    private void ProcessUp(float i_fPosition)
    {
        m_fLastPosition = m_fCurrentPosition;
        if (m_bScrollMovement == true)
        {
            m_fVelocity = (i_fPosition - m_fLastPosition) * m_fMomentum;
            m_bScrollMovement = false;
            m_bScrollFlick = true;
        }
        m_fCurrentPosition = i_fPosition;
    }
    #endregion

    private void UpdatePanel()
    {
        if (m_bScrollMovement == false)
        {
            if (m_bScrollFlick == true)
            {
                // Friction takes speed toward zero at a fixed rate per second without crossing it;
                // e.g. velocity 40, friction 100 and a 0.1 s frame give 30.
                float fDecrease = Time.deltaTime * m_fFriction;
                if (m_fVelocity > 0.0f)
                {
                    m_fVelocity = Mathf.Max(m_fVelocity - fDecrease, 0.0f);
                }
                else
                {
                    m_fVelocity = Mathf.Min(m_fVelocity + fDecrease, 0.0f);
                }

                if (Mathf.Abs(m_fVelocity) > m_fSnapThreshold)
                {
                    // The flick velocity is applied as a distance per frame.
                    UpdateMove(m_fVelocity);
                }
                else
                {
                    // The flick ends and the snap below runs in the same frame.
                    m_bScrollFlick = false;
                }
            }
            if (m_bScrollFlick == false)
            {
                // The card nearest the rest x is eased there with SmoothDamp, and every card moves
                // by the same delta so the spacing holds. m_fVelocity doubles as SmoothDamp's
                // velocity state, so it carries over from the flick.
                RectTransform tHorseTransform = GetBestHorseRectTransform(ESnapDirection.None);
                float fPosition = tHorseTransform.anchoredPosition.x;

                // Example: snap threshold 5, friction 100 and snap speed 2 give a smooth time of
                // 0.1 s.
                float fSmoothTime = (m_fSnapThreshold / m_fFriction) * m_fSnapSpeed;
                float fSmoothPosition = Mathf.SmoothDamp(fPosition, m_fOffsetPosition, ref m_fVelocity, fSmoothTime);

                float fMovement = fSmoothPosition - fPosition;

                UpdateMove(fMovement);
            }
        }
        else
        {
            // While dragging, the frame's pixel delta goes through the camera to a viewport
            // fraction and is scaled by the canvas width, so the cards follow the pointer in
            // canvas units.
            Vector2 vWorld = new Vector2(m_fCurrentPosition - m_fLastPosition, 0.0f);
            Vector2 vCanvasPosition = m_tCamera.ScreenToViewportPoint(vWorld);

            float fCanvasWidth = m_tCanvasRectTransform.sizeDelta.x;
            vCanvasPosition.x = vCanvasPosition.x * fCanvasWidth;

            UpdateMove(vCanvasPosition.x);
        }
    }

    /// <summary>
    /// Shifts every card by the same amount and wraps each into a range one total width long, from
    /// -half - slot to half - slot. Example: 6 slots of 500 give -2000..1000, so a card pushed to
    /// 1200 becomes -1800.
    /// </summary>
    private void UpdateMove(float i_fMovement)
    {
        foreach (TCharacterStoreObject i_tCharacterStoreObject in m_tCharacterStoreObjects)
        {
            RectTransform tRectTransform = i_tCharacterStoreObject.m_tRectTransform;
            Vector3 vPosition = tRectTransform.anchoredPosition;
            vPosition.x += i_fMovement;
            while (vPosition.x < -m_fHalfTotalWidth - m_fItemWidth)
            {
                vPosition.x += m_fTotalWidth;
            }
            while (vPosition.x > m_fHalfTotalWidth - m_fItemWidth)
            {
                vPosition.x -= m_fTotalWidth;
            }
            tRectTransform.anchoredPosition = vPosition;
        }
    }

    private enum ESnapDirection
    {
        Left,
        Right,
        None
    };

    /// <summary>
    /// Returns the card whose x is nearest m_fOffsetPosition. Left keeps only cards at or left of
    /// it and Right only cards at or right of it; null if no card qualifies. Ties go to the earlier
    /// card, because only a strictly smaller distance replaces the best.
    /// </summary>
    private RectTransform GetBestHorseRectTransform(ESnapDirection i_eSnapDirection)
    {
        RectTransform tBestRectTransform = null;
        float fBestDistance = float.MaxValue;
        
        foreach(TCharacterStoreObject i_tCharacterStoreObject in m_tCharacterStoreObjects)
        {
            RectTransform tRectTransform = i_tCharacterStoreObject.m_tRectTransform;

            if(i_eSnapDirection == ESnapDirection.Left)
            {
                if(tRectTransform.anchoredPosition.x > m_fOffsetPosition)
                {
                    continue;
                }
            }
            if (i_eSnapDirection == ESnapDirection.Right)
            {
                if (tRectTransform.anchoredPosition.x < m_fOffsetPosition)
                {
                    continue;
                }
            }
            
            float fDistance = Mathf.Abs(tRectTransform.anchoredPosition.x - m_fOffsetPosition);
            if (fDistance < fBestDistance)
            {
                tBestRectTransform = tRectTransform;
                fBestDistance = fDistance;
            }
        }

        return tBestRectTransform;
    }

    /// <summary>
    /// Each frame the nearest card becomes the selected one: it gets full scale and the selected
    /// color and drives the buttons and texts. Every other card is shrunk and colored by its unlock
    /// state.
    /// </summary>
    private void UpdateInfo()
    {
        RectTransform tSnapRectTransform = GetBestHorseRectTransform(ESnapDirection.None);

        foreach(TCharacterStoreObject i_tCharacterStoreObject in m_tCharacterStoreObjects)
        {
            UI_HorseProperties tHorseProperties = i_tCharacterStoreObject.m_tHorsePropertiesObject;
            RectTransform tRectTransform = i_tCharacterStoreObject.m_tRectTransform;

            if (tSnapRectTransform == tRectTransform)
            {
                // The tick sounds only on the frame the selection moves to a different card.
                if(ReferenceEquals(m_tCurrentCharacterStoreObject, i_tCharacterStoreObject) == false)
                {
                    AudioHandler.Instance.PlayNoDelay("ui_reward_spin_tick");
                }

                if (tHorseProperties.m_bUnlocked == false)
                {
                    // Locked card: the coin button shows only with a positive coin cost and no
                    // store bonus, and the cash button only for in-app cards. Play stays hidden
                    // until the card is unlocked.
                    if(tHorseProperties.m_iStoreBonus > 0 || tHorseProperties.m_iCoinCost <= 0)
                    {
                        m_tCoinButton.SetActive(false);
                    }
                    else
                    {
                        m_tCoinButton.SetActive(true);
                    }
                    if(tHorseProperties.m_bInAppPurchase == false)
                    {
                        m_tCashButton.SetActive(false);
                    }
                    else
                    {
                        m_tCashButton.SetActive(true);
                    }
                    m_tPlayButton.SetActive(false);
                }
                else
                {
                    m_tCashButton.SetActive(false);
                    m_tCoinButton.SetActive(false);
                    m_tPlayButton.SetActive(true);
                }

                m_tItemName.text = tHorseProperties.m_sName;
                m_tItemDescription.text = tHorseProperties.m_sDescription;
                m_tItemCoinCost.text = tHorseProperties.m_iCoinCost.ToString();
                m_tItemCashCost.text = tHorseProperties.CashCost;
                // A "{0}" in the description is replaced by the store bonus.
                string sDescription = m_tItemDescription.text;
                if(sDescription.Contains("{0}"))
                {
                    string sBonus = tHorseProperties.m_iStoreBonus.ToString();
                    sDescription = sDescription.Replace("{0}", sBonus);
                }
                tRectTransform.localScale = m_vStartingScale;
                m_tItemDescription.text = sDescription;
                tHorseProperties.SetColor(m_tSelectedColor);
                m_tCurrentCharacterStoreObject = i_tCharacterStoreObject;
            }
            else
            {
                tRectTransform.localScale = m_vModifiedScale;
                if (tHorseProperties.m_bUnlocked == false)
                {
                    tHorseProperties.SetColor(m_tNotUnlockedColor);
                }
                else
                {
                    tHorseProperties.SetColor(m_tUnlockedColor);
                }
            }
        }
    }

    /// <summary>
    /// Searches the instantiated cards, so values set on instances, such as store prices, are seen;
    /// returns the first match or null.
    /// </summary>
    public UI_HorseProperties GetHorsePropertiesObjectWithPrefabName(string i_sPrefabName)
    {
        foreach (TCharacterStoreObject i_tCharacterStoreObject in m_tCharacterStoreObjects)
        {
            UI_HorseProperties tHorseProperties = i_tCharacterStoreObject.m_tHorsePropertiesObject;
            if (string.Compare(tHorseProperties.m_sPrefabName, i_sPrefabName) == 0)
            {
                return tHorseProperties;
            }
        }

        return null;
    }
    public UI_HorseProperties GetHorsePropertiesObjectWithIapName(string i_sIapName)
    {
        foreach (TCharacterStoreObject i_tCharacterStoreObject in m_tCharacterStoreObjects)
        {
            UI_HorseProperties tHorseProperties = i_tCharacterStoreObject.m_tHorsePropertiesObject;
            if (string.Compare(tHorseProperties.m_sIapName, i_sIapName) == 0)
            {
                return tHorseProperties;
            }
        }

        return null;
    }

    /// <summary>
    /// Searches the prefab list instead of the instances; returns the first match or null.
    /// </summary>
    public UI_HorseProperties GetHorsePropertiesPrefabWithPrefabName(string i_sPrefabName)
    {
        foreach (UI_HorseProperties i_tHorseProperties in m_tAllHorseProperties)
        {
            if (string.Compare(i_tHorseProperties.m_sPrefabName, i_sPrefabName) == 0)
            {
                return i_tHorseProperties;
            }
        }

        return null;
    }
    public UI_HorseProperties GetHorsePropertiesPrefabWithIapName(string i_sIapName)
    {
        foreach (UI_HorseProperties i_tHorseProperties in m_tAllHorseProperties)
        {
            if (string.Compare(i_tHorseProperties.m_sIapName, i_sIapName) == 0)
            {
                return i_tHorseProperties;
            }
        }

        return null;
    }

    /// <summary>
    /// Acts only when SaveData reports the character unlocked. It then saves it as the player,
    /// clears the offer, zeroes the trials count, swaps the in-game player and theme, and hides the
    /// players.
    /// </summary>
    public void SwitchToCharacter()
    {
        if (m_tCurrentCharacterStoreObject != null)
        {
            UI_HorseProperties tHorseProperties = m_tCurrentCharacterStoreObject.m_tHorsePropertiesObject;
            if (SaveData.Instance.IsUnlocked(tHorseProperties.m_sPrefabName) == true)
            {
                SaveData.Instance.SetString(ESaveDataKeyString.Player, tHorseProperties.m_sPrefabName);
                SaveData.Instance.SetString(ESaveDataKeyString.Offer, string.Empty);
                SaveData.Instance.SetInt(ESaveDataKeyInt.Trials, 0);
                GameController.Instance.ReplacePlayer(tHorseProperties.m_sPrefabName);
                ThemeController.Instance.ChangeTheme(tHorseProperties.m_eThemeType);

                HidePlayers();
            }
        }
    }

    /// <summary>
    /// Coins are taken only when the saved total covers the cost; an equal total is enough. The
    /// deduction happens before the unlock.
    /// </summary>
    public void BuyCharacterForCoins()
    {
        if (m_tCurrentCharacterStoreObject != null)
        {
            UI_HorseProperties tHorseProperties = m_tCurrentCharacterStoreObject.m_tHorsePropertiesObject;
            int iTotalCoins = SaveData.Instance.GetInt(ESaveDataKeyInt.Coins);
            if (tHorseProperties.m_iCoinCost <= iTotalCoins)
            {
                SaveData.Instance.DecrementInt(ESaveDataKeyInt.Coins, tHorseProperties.m_iCoinCost);
                BuyCharacter("Cns");
            }
        }
    }
    /// <summary>
    /// The purchase completes through BuyCharacterCallback, which acts on whichever card is
    /// selected when the callback runs.
    /// </summary>
    public void BuyCharacterForCash()
    {
        if (m_tCurrentCharacterStoreObject != null)
        {
            UI_HorseProperties tHorseProperties = m_tCurrentCharacterStoreObject.m_tHorsePropertiesObject;
            StoreManager.Instance.BuyProduct(tHorseProperties.m_sIapName, BuyCharacterCallback);
        }
    }
    /// <summary>
    /// Success and AlreadyPurchased both grant the character; Failed and any other result do
    /// nothing.
    /// </summary>
    private void BuyCharacterCallback(EStoreResult i_eStoreResult)
    {
        switch (i_eStoreResult)
        {
            case EStoreResult.AlreadyPurchased:
            case EStoreResult.Success:
                {
                    BuyCharacter("Csh");
                }
                break;
            case EStoreResult.Failed:
                break;
        }
    }
    /// <summary>
    /// Logs the purchase with its type tag and any bonus, and sends bonus coins from the
    /// character's transform position. It then plays particles and unlocks before switching,
    /// because SwitchToCharacter only switches to characters SaveData reports as unlocked.
    /// </summary>
    private void BuyCharacter(string i_sType)
    {
        if (m_tCurrentCharacterStoreObject != null)
        {
            UI_HorseProperties tHorseProperties = m_tCurrentCharacterStoreObject.m_tHorsePropertiesObject;
            UI_HorseElement tHorseElement = tHorseProperties.GetComponent<UI_HorseElement>();

            //events
            {
                TAnalyticEvent tAnalyticEvent = AnalyticsManager.Instance.BeginEvent("Buy Character");
                AnalyticsManager.Instance.AddCommonInfo(tAnalyticEvent);
                tAnalyticEvent.AddParameter("Chrctr", tHorseProperties.m_sPrefabName);
                if (tHorseProperties.m_iStoreBonus > 0)
                {
                    UI_Controller.Instance.AddCoins(tHorseElement.m_tHorseTransform.position, tHorseProperties.m_iStoreBonus, m_iCoins, true);
                    tAnalyticEvent.AddParameter("Bns", tHorseProperties.m_iStoreBonus);
                }
                tAnalyticEvent.AddParameter("Typ", i_sType);
                tAnalyticEvent.LogEvent();
            }

            UI_Controller.Instance.PlayParticles(tHorseElement.m_tHorseTransform.position);
            UI_Controller.Instance.UnlockCharacter(tHorseProperties.m_sPrefabName);
            SwitchToCharacter();

            AudioHandler.Instance.PlayNoDelay("ui_coin_pickup");
        }
    }

    public void HidePlayers()
    {
        GameController.Instance.HidePlayers();
    }
    public void ShowPlayers()
    {
        GameController.Instance.ShowPlayers();
    }

    /// <summary>
    /// Grants the current character with no payment, only in development builds.
    /// </summary>
    public void DebugBuy()
    {
        if (Debug.isDebugBuild)
        {
            BuyCharacter("Dbg");
        }
    }

    /// <summary>
    /// Pairs an instantiated card's properties component with its RectTransform, so layout and
    /// selection need no component lookups.
    /// </summary>
    public class TCharacterStoreObject
    {
        public UI_HorseProperties m_tHorsePropertiesObject;
        public RectTransform m_tRectTransform;
    }
}
