using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Stored on each wheel slot and used to look up the matching TDailyReward entry.
/// </summary>
public enum EDailyRewardItem
{
    Nothing,
    Coins,
    Unlock
}
