using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps every particle spawner and gives them the theme's materials. Spawners register in their
/// own Awake, so this must wake before any of them.
/// </summary>
public class ParticleController : MonoBehaviour
{
    public static ParticleController Instance
    {
        get; private set;
    }

    private List<ParticleObject> m_tParticleObjects;

    // The last theme's materials, given to spawners that register after it was set.
    private bool m_bHasTheme;
    private Material m_tCloudMaterial;
    private Material m_tCrowdMaterial;
    private Material m_tWaterMaterial;
    private Material m_tBushMaterial;

    private void Awake()
    {
        m_tParticleObjects = new List<ParticleObject>();
        Instance = this;
    }

    public void RemoveParticleSpawner(ParticleObject i_tParticleObject)
    {
        m_tParticleObjects.Remove(i_tParticleObject);
    }

    public void AddParticleSpawner(ParticleObject i_tParticleObject)
    {
        m_tParticleObjects.Add(i_tParticleObject);

        if (m_bHasTheme)
        {
            i_tParticleObject.SetProperties(m_tCloudMaterial, m_tCrowdMaterial, m_tWaterMaterial, m_tBushMaterial);
        }
    }

    public void SetThemeProperties(Material i_tCloudMaterial, Material i_tCrowdMaterial, Material i_tWaterMaterial, Material i_tBushMaterial)
    {
        m_bHasTheme = true;
        m_tCloudMaterial = i_tCloudMaterial;
        m_tCrowdMaterial = i_tCrowdMaterial;
        m_tWaterMaterial = i_tWaterMaterial;
        m_tBushMaterial = i_tBushMaterial;

        foreach (ParticleObject tParticleObject in m_tParticleObjects)
        {
            tParticleObject.SetProperties(i_tCloudMaterial, i_tCrowdMaterial, i_tWaterMaterial, i_tBushMaterial);
        }
    }
}
