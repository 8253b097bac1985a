using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Lays the level out on the server from pooled section pieces: the track (plain ground first, then
/// sections at random by weight) and one continuous row for each kind of scenery. Pieces are laid
/// from the start x to a screen past the camera's right edge and go back to the pool once they are
/// behind its left edge.
/// </summary>
public class LevelController : NetworkBehaviour
{
    [Serializable]
    public struct TSection
    {
        public ESectionType m_eSectionType;
        public GameObject m_tPrefab;
        public float m_fWidth;
        public float m_fWeight;
    }

    /// <summary>
    /// A created piece; its root sits at the section's left edge.
    /// </summary>
    private class TPiece
    {
        public GameObject m_tObject;
        public int m_iSection;
        public float m_fX;
    }

    private static readonly ESectionType[] ms_eSceneryTypes =
    {
        ESectionType.Background, ESectionType.Foreground, ESectionType.Stand, ESectionType.Sky
    };

    public TSection[] m_tSections;
    public float m_fStartX;
    // Plain Ground1 sections the track starts with, so the horse starts on plain ground.
    public int m_iStartSections = 3;
    // Track sections without Water or Bush after each one that has them.
    public int m_iSectionsAfterObstacle = 1;

    private List<TPiece> m_tActivePieces = new List<TPiece>();
    private List<TPiece> m_tFreePieces = new List<TPiece>();

    private float m_fTrackX;
    private float[] m_fSceneryX = new float[ms_eSceneryTypes.Length];
    private int m_iTrackSections;
    private int m_iSinceObstacle;
    private int m_iLayoutFrame;

    [ServerCallback]
    public override void OnNetworkDestroy()
    {
        if (isServer == true)
        {
            GameController.Instance.RemoveLevelController(this);
            ReturnPieces(float.PositiveInfinity);
        }
    }

    [Server]
    public override void OnStartServer()
    {
        if (isServer == true)
        {
            GameController.Instance.AddLevelController(this);
            ReInit();
        }
    }

    [ServerCallback]
    private void Update()
    {
        // The camera gets back to its start through its SyncVar hook later in the frame of ReInit,
        // so laying out waits for the next frame.
        if (isServer == false || Time.frameCount < m_iLayoutFrame)
        {
            return;
        }

        Camera tCamera = Camera.main;
        if (tCamera == null)
        {
            return;
        }

        float fLeft = tCamera.ScreenToWorldPoint(Vector3.zero).x;
        float fRight = tCamera.ScreenToWorldPoint(new Vector3(Screen.width, 0f, 0f)).x;

        ReturnPieces(fLeft);
        LayOut(fRight + (fRight - fLeft));
    }

    /// <summary>
    /// Returns every piece and lays the level out again from the start on the next frame.
    /// </summary>
    [Server]
    public void ReInit()
    {
        ReturnPieces(float.PositiveInfinity);

        m_fTrackX = m_fStartX;
        for (int i = 0; i < m_fSceneryX.Length; i++)
        {
            m_fSceneryX[i] = m_fStartX;
        }
        m_iTrackSections = 0;
        m_iSinceObstacle = m_iSectionsAfterObstacle;
        m_iLayoutFrame = Time.frameCount + 1;
    }

    private void LayOut(float i_fEnd)
    {
        while (m_fTrackX < i_fEnd)
        {
            float fWidth = PlacePiece(PickTrackSection(), m_fTrackX);
            if (fWidth <= 0f)
            {
                break;
            }
            m_fTrackX += fWidth;
        }

        for (int i = 0; i < ms_eSceneryTypes.Length; i++)
        {
            ESectionType eType = ms_eSceneryTypes[i];
            while (m_fSceneryX[i] < i_fEnd)
            {
                float fWidth = PlacePiece(PickSection(t => t == eType), m_fSceneryX[i]);
                if (fWidth <= 0f)
                {
                    break;
                }
                m_fSceneryX[i] += fWidth;
            }
        }
    }

    private int PickTrackSection()
    {
        int iSection;
        if (m_iTrackSections < m_iStartSections)
        {
            iSection = PickSection(t => t == ESectionType.Ground1);
        }
        else if (m_iSinceObstacle < m_iSectionsAfterObstacle)
        {
            iSection = PickSection(t => IsTrack(t) && !IsObstacle(t));
        }
        else
        {
            iSection = PickSection(IsTrack);
        }

        if (iSection >= 0)
        {
            m_iTrackSections++;
            m_iSinceObstacle = IsObstacle(m_tSections[iSection].m_eSectionType) ? 0 : m_iSinceObstacle + 1;
        }
        return iSection;
    }

    private static bool IsTrack(ESectionType i_eType)
    {
        return i_eType >= ESectionType.Ground1;
    }

    private static bool IsObstacle(ESectionType i_eType)
    {
        return i_eType == ESectionType.Water || i_eType == ESectionType.Bush;
    }

    /// <summary>
    /// A matching section at random by weight; the first match when none has weight, -1 when none
    /// matches.
    /// </summary>
    private int PickSection(Predicate<ESectionType> i_tMatch)
    {
        int iFirst = -1;
        float fTotal = 0f;
        for (int i = 0; i < m_tSections.Length; i++)
        {
            if (i_tMatch(m_tSections[i].m_eSectionType))
            {
                if (iFirst < 0)
                {
                    iFirst = i;
                }
                fTotal += Mathf.Max(0f, m_tSections[i].m_fWeight);
            }
        }
        if (fTotal <= 0f)
        {
            return iFirst;
        }

        float fRoll = UnityEngine.Random.value * fTotal;
        int iLast = iFirst;
        for (int i = 0; i < m_tSections.Length; i++)
        {
            if (i_tMatch(m_tSections[i].m_eSectionType) && m_tSections[i].m_fWeight > 0f)
            {
                iLast = i;
                fRoll -= m_tSections[i].m_fWeight;
                if (fRoll < 0f)
                {
                    return i;
                }
            }
        }
        // Random.value can be exactly 1.
        return iLast;
    }

    /// <summary>
    /// Takes a piece of the section from the pool, or creates one, and places it at i_fX. Returns
    /// the section's width, 0 when nothing was placed.
    /// </summary>
    private float PlacePiece(int i_iSection, float i_fX)
    {
        if (i_iSection < 0 || m_tSections[i_iSection].m_fWidth <= 0f)
        {
            return 0f;
        }

        TSection tSection = m_tSections[i_iSection];
        TPiece tPiece = TakeFreePiece(i_iSection);
        bool bNew = tPiece == null;
        if (bNew)
        {
            tPiece = new TPiece();
            tPiece.m_iSection = i_iSection;
            tPiece.m_tObject = Instantiate(tSection.m_tPrefab);
            tPiece.m_tObject.SetActive(false);
        }
        tPiece.m_fX = i_fX;
        m_tActivePieces.Add(tPiece);

        GameObject tObject = tPiece.m_tObject;
        Transform tTransform = tObject.transform;
        ThemeController.TTheme tTheme = ThemeController.Instance != null ? ThemeController.Instance.CurrentTheme : null;

        // ResetCloud puts a cloud at the origin, so the piece is there too while it runs and the
        // cloud then moves with it.
        tTransform.position = Vector3.zero;
        if (tTheme != null)
        {
            foreach (CloudObject tCloud in tObject.GetComponentsInChildren<CloudObject>(true))
            {
                tCloud.ResetCloud(tTheme.m_eCloudPivot, tTheme.m_fCloudOffset, tTheme.m_vCloudScale);
            }
        }

        Vector3 vPosition = tSection.m_tPrefab.transform.position;
        vPosition.x = i_fX;
        tTransform.position = vPosition;
        tObject.SetActive(true);

        if (bNew)
        {
            // Spawning gives its CoinObject and ParticleObject OnStartServer and OnStartClient.
            if (tObject.GetComponent<NetworkIdentity>() != null)
            {
                NetworkServer.Spawn(tObject);
            }

            // Crowds created now missed the last theme change.
            if (tTheme != null)
            {
                foreach (CrowdObject tCrowd in tObject.GetComponentsInChildren<CrowdObject>())
                {
                    tCrowd.SetProperties(tTheme.m_tCrowdFrontColor, tTheme.m_tCrowdMidFrontColor, tTheme.m_tCrowdMidBackColor, tTheme.m_tCrowdBackColor);
                }
            }
        }

        tObject.BroadcastMessage("OnNetworkObjectPoolSpawn", null, SendMessageOptions.DontRequireReceiver);

        return tSection.m_fWidth;
    }

    private TPiece TakeFreePiece(int i_iSection)
    {
        for (int i = m_tFreePieces.Count - 1; i >= 0; i--)
        {
            TPiece tPiece = m_tFreePieces[i];
            // A networked piece is destroyed when the server stops.
            if (tPiece.m_tObject == null)
            {
                m_tFreePieces.RemoveAt(i);
            }
            else if (tPiece.m_iSection == i_iSection)
            {
                m_tFreePieces.RemoveAt(i);
                return tPiece;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns to the pool every piece that ends left of i_fLeft.
    /// </summary>
    private void ReturnPieces(float i_fLeft)
    {
        for (int i = m_tActivePieces.Count - 1; i >= 0; i--)
        {
            TPiece tPiece = m_tActivePieces[i];
            if (tPiece.m_fX + m_tSections[tPiece.m_iSection].m_fWidth < i_fLeft)
            {
                m_tActivePieces.RemoveAt(i);
                if (tPiece.m_tObject != null)
                {
                    tPiece.m_tObject.SetActive(false);
                    m_tFreePieces.Add(tPiece);
                }
            }
        }
    }
}
