using UnityEngine;

/// <summary>
/// A group of base screens that are shown or hidden together, such as the game-over screens.
/// </summary>
public class UI_ActivateScreens : MonoBehaviour
{
    public UI_ActivateBaseScreen[] m_tBaseScreens;

    public void ShowScreens(bool i_bInstant)
    {
        foreach (UI_ActivateBaseScreen tBaseScreen in m_tBaseScreens)
        {
            tBaseScreen.Show(i_bInstant);
        }
    }

    public void HideScreens(bool i_bInstant)
    {
        foreach (UI_ActivateBaseScreen tBaseScreen in m_tBaseScreens)
        {
            tBaseScreen.Hide(i_bInstant);
        }
    }
}
