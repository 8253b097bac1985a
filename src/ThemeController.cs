using System;
using UnityEngine;

/// <summary>
/// Scene themes by type: crowd colours, cloud placement and particle materials. The current theme
/// is kept so that level pieces created later can be given it too.
/// </summary>
public class ThemeController : MonoBehaviour
{
    [Serializable]
    public class TTheme
    {
        public EThemeType m_eThemeType;

        [Header("Crowd")]
        public Color m_tCrowdFrontColor;
        public Color m_tCrowdMidFrontColor;
        public Color m_tCrowdMidBackColor;
        public Color m_tCrowdBackColor;

        [Header("Clouds")]
        public ECloudPositionPivot m_eCloudPivot;
        public float m_fCloudOffset;
        public Vector2 m_vCloudScale;

        [Header("Particles")]
        public Material m_tCloudMaterial;
        public Material m_tCrowdMaterial;
        public Material m_tWaterMaterial;
        public Material m_tBushMaterial;
    }

    public TTheme[] m_tThemes;

    public static ThemeController Instance
    {
        get; private set;
    }

    /// <summary>
    /// The theme last applied; until one is, the first in the list (null when the list is empty).
    /// </summary>
    public TTheme CurrentTheme
    {
        get; private set;
    }

    private void Awake()
    {
        if (m_tThemes.Length > 0)
        {
            CurrentTheme = m_tThemes[0];
        }

        Instance = this;
    }

    private void Start()
    {
        // Follows the saved player, or the offered horse while a trial runs.
        UI_Controller.Instance.CheckTheme(false);
    }

    /// <summary>
    /// A type missing from the list logs a warning and keeps the current theme.
    /// </summary>
    public void ChangeTheme(EThemeType i_eThemeType)
    {
        foreach (TTheme tTheme in m_tThemes)
        {
            if (tTheme.m_eThemeType == i_eThemeType)
            {
                ApplyTheme(tTheme);
                return;
            }
        }

        Debug.LogWarning(string.Format("{0} theme not found in themes list!", i_eThemeType));
    }

    private void ApplyTheme(TTheme i_tTheme)
    {
        CurrentTheme = i_tTheme;

        CrowdController.Instance.SetThemeProperties(i_tTheme.m_tCrowdFrontColor, i_tTheme.m_tCrowdMidFrontColor, i_tTheme.m_tCrowdMidBackColor, i_tTheme.m_tCrowdBackColor);
        CloudController.Instance.SetThemeProperties(i_tTheme.m_eCloudPivot, i_tTheme.m_fCloudOffset, i_tTheme.m_vCloudScale);
        ParticleController.Instance.SetThemeProperties(i_tTheme.m_tCloudMaterial, i_tTheme.m_tCrowdMaterial, i_tTheme.m_tWaterMaterial, i_tTheme.m_tBushMaterial);
    }
}
