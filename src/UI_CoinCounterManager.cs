/*
 * Animates coin rewards: pooled homing coins fly to a target while the counter text counts up from
 * the old total to the new saved total. CollectReward launches staggered coins, adds the reward to
 * SaveData at once and freezes the counter for m_fTime. DoUpdate waits out the freeze, then lerps
 * the display over one delay per coin. Inactive coins are reused, and a new coin is spawned when
 * none is free.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_CoinCounterManager : UI_BaseManager
{
    public UI_HomingCoin m_tHomingCoin;
    public RectTransform m_tCoinTarget;
    public Text m_tCounterText;

    public int m_iStartingCoins;
    public float m_fDelay;
    public float m_fTime;

    private List<GameObject> m_tCoins;

    private int m_iStartingCount;

    private float m_fCountTime;
    private bool m_bFreeze;
    private float m_fTimer;

    private void Awake()
    {
        m_tCoins = new List<GameObject>(m_iStartingCoins);
        for (int i = 0; i < m_iStartingCoins; ++i)
        {
            SpawnCoin();
        }

        m_fTimer = m_fCountTime;
    }

    /// <summary>
    /// Example: 100 coins, a reward of 20 shown as 10 coins, delay 0.05 and time 1. The text holds
    /// 100 for 1 s, then counts up to 120 over 0.5 s, rounding up each frame. With zero coins the
    /// count time is 0 and the total shows at once.
    /// </summary>
    public override void DoUpdate()
    {
        if (m_bFreeze == false)
        {
            if (m_fTimer < m_fCountTime)
            {
                int iTotalCoins = SaveData.Instance.GetInt(ESaveDataKeyInt.Coins);
                float fPercent = Mathf.Clamp01(m_fTimer / m_fCountTime);
                float fIncrement = Mathf.Lerp(m_iStartingCount, iTotalCoins, fPercent);

                int iIncrement = Mathf.CeilToInt(fIncrement);
                m_tCounterText.text = iIncrement.ToString();

                m_fTimer = m_fTimer + Time.deltaTime;
            }
            else
            {
                m_tCounterText.text = SaveData.Instance.GetInt(ESaveDataKeyInt.Coins).ToString();
            }
        }
        else
        {
            if(m_fTimer >= m_fTime)
            {
                m_bFreeze = false;
                m_fTimer = 0.0f;
            }
            m_fTimer = m_fTimer + Time.deltaTime;
        }

        base.DoUpdate();
    }

    /// <summary>
    /// Places a pooled coin at the source x and y, keeping its own z, and draws it above its
    /// siblings before starting its homing.
    /// </summary>
    private void AddCoin(Vector3 i_vSource, float i_fDelay, bool i_bSound)
    {
        GameObject tCoin = FindAvailableCoin();
        RectTransform tCoinRectTransform = tCoin.GetComponent<RectTransform>();
        UI_HomingCoin tHomingCoin = tCoin.GetComponent<UI_HomingCoin>();

        Vector3 vPosition = tCoinRectTransform.position;
        vPosition.x = i_vSource.x;
        vPosition.y = i_vSource.y;
        tCoinRectTransform.position = vPosition;
        tCoinRectTransform.SetAsLastSibling();

        tHomingCoin.Init(m_tCoinTarget, m_fTime, i_fDelay, i_bSound);
    }

    /// <summary>
    /// The text and starting count are read before the reward is added, so the count runs from the
    /// old total; coin i starts after delay * i.
    /// </summary>
    public void CollectReward(Vector3 i_vSource, int i_iReward, int i_iCoins, bool i_bSound)
    {
        for (int i = 0; i < i_iCoins; ++i)
        {
            AddCoin(i_vSource, m_fDelay * i, i_bSound);
        }
        m_tCounterText.text = SaveData.Instance.GetInt(ESaveDataKeyInt.Coins).ToString();

        m_iStartingCount = SaveData.Instance.GetInt(ESaveDataKeyInt.Coins);
        m_fCountTime = i_iCoins * m_fDelay;
        m_bFreeze = true;
        m_fTimer = 0.0f;
        SaveData.Instance.IncrementInt(ESaveDataKeyInt.Coins, i_iReward);
    }

    /// <summary>
    /// Reuses the first inactive coin, otherwise grows the pool.
    /// </summary>
    private GameObject FindAvailableCoin()
    {
        for (int i = 0; i < m_tCoins.Count; ++i)
        {
            if (m_tCoins[i].activeSelf == false)
            {
                return m_tCoins[i];
            }
        }

        return SpawnCoin();
    }
    /// <summary>
    /// Coins are parented to the target without keeping their world position and start at its local
    /// origin.
    /// </summary>
    private GameObject SpawnCoin()
    {
        GameObject tCoin = GameObject.Instantiate(m_tHomingCoin.gameObject);
        RectTransform tRectTransform = tCoin.GetComponent<RectTransform>();
        tRectTransform.SetParent(m_tCoinTarget, false);
        tRectTransform.localPosition = Vector3.zero;
        m_tCoins.Add(tCoin);

        return tCoin;
    }
}
