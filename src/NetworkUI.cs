/*
 * Switches four referenced objects between two exclusive layouts: the disconnect object alone, or
 * the single-player, broadcast and listen objects together.
 */
using UnityEngine;

public class NetworkUI : MonoBehaviour
{
    public GameObject m_tDisconnect;
    public GameObject m_tSinglePlayer;
    public GameObject m_tBroadcast;
    public GameObject m_tListen;

    /// <summary>
    /// Every field must be assigned, or SetActive throws here.
    /// </summary>
    public void NotConnected()
    {
        m_tDisconnect.SetActive(false);
        m_tSinglePlayer.SetActive(true);
        m_tBroadcast.SetActive(true);
        m_tListen.SetActive(true);
    }

    public void Connected()
    {
        m_tDisconnect.SetActive(true);
        m_tSinglePlayer.SetActive(false);
        m_tBroadcast.SetActive(false);
        m_tListen.SetActive(false);
    }
}
