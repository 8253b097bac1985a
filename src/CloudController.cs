/*
 * Keeps a registry of cloud objects that add and remove themselves. It pushes a theme's pivot,
 * offset and texture scale to every registered cloud, and each cloud repositions immediately.
 * Instance is set in Awake so the clouds can find it.
 */
using System.Collections.Generic;
using UnityEngine;

public class CloudController : MonoBehaviour
{
    public static CloudController Instance
    {
        get; private set;
    }

    private List<CloudObject> m_tCloudObjects;

    private void Awake()
    {
        m_tCloudObjects = new List<CloudObject>();
        Instance = this;
    }

    public void RemoveCloudObject(CloudObject i_tCloudObject)
    {
        m_tCloudObjects.Remove(i_tCloudObject);
    }

    public void AddCloudObject(CloudObject i_tCloudObject)
    {
        m_tCloudObjects.Add(i_tCloudObject);
    }

    public void SetThemeProperties(ECloudPositionPivot i_ePivot, float i_fOffset, Vector2 i_vScale)
    {
        foreach (CloudObject tCloud in m_tCloudObjects)
        {
            tCloud.SetProperties(i_ePivot, i_fOffset, i_vScale);
        }
    }
}
