/*
 * Marks a GameObject with the daily reward item type it represents.
 */
using UnityEngine;

public class UI_DailyRewardItem : MonoBehaviour {

    public EDailyRewardItem m_eDailyRewardItem;
}
