/*
 * Runs every registered coin's DoUpdate from one Update and forwards ReInit to each coin. It
 * registers itself with the game controller in Awake and unregisters on destroy.
 */
using System.Collections.Generic;
using UnityEngine;

public class CoinController : MonoBehaviour
{
    public static CoinController Instance
    {
        get; private set;
    }

    /// <summary>
    /// Because this is a List, a coin added twice is updated twice per frame, and Remove drops only
    /// one entry.
    /// </summary>
    private List<CoinObject> m_tCoinObjects;

    private void OnDestroy()
    {
        GameController.Instance.RemoveCoinController(this);
    }

    private void Awake()
    {
        GameController.Instance.AddCoinController(this);

        m_tCoinObjects = new List<CoinObject>();
        Instance = this;
    }

    private void Update()
    {
        foreach(CoinObject tCoin in m_tCoinObjects)
        {
            tCoin.DoUpdate();
        }
    }

    public void RemoveCoinObject(CoinObject i_tCoinObject)
    {
        m_tCoinObjects.Remove(i_tCoinObject);
    }

    public void AddCoinObjet(CoinObject i_tCoinObject)
    {
        m_tCoinObjects.Add(i_tCoinObject);
    }

    public void ReInit()
    {
        foreach (CoinObject tCoin in m_tCoinObjects)
        {
            tCoin.ReInit();
        }
    }
}
