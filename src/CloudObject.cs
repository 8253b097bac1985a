/*
 * Places a cloud vertically relative to the main camera's view and scales its textures. The pivot,
 * vertical offset and scale come from CloudController or ResetCloud. It registers with
 * CloudController.Instance in Awake, so that controller must have woken first, and it unregisters
 * on destroy.
 */
using UnityEngine;

public class CloudObject : MonoBehaviour
{
    public Transform m_tTexturesTransform;

    public Transform m_tTransform;

    private ECloudPositionPivot m_ePivot;
    private float m_fOffset;
    private Vector2 m_vScale;

    private void OnDestroy()
    {
        CloudController.Instance.RemoveCloudObject(this);
    }

    private void Awake()
    {
        CloudController.Instance.AddCloudObject(this);
    }

    public void SetProperties(ECloudPositionPivot i_ePivot, float i_fOffset, Vector2 i_vScale)
    {
        m_ePivot = i_ePivot;
        m_fOffset = i_fOffset;
        m_vScale = i_vScale;

        CalculateCloud();
    }
    
    private void OnNetworkObjectPoolSpawn()
    {
        CalculateCloud();
    }

    private void CalculateCloud()
    {
        // World points at screen x 0 for half and for full screen height; only their y values are
        // used below.
        Vector3 vPosition = Camera.main.ScreenToWorldPoint(new Vector3(0f, 0.5f * Screen.height));
        Vector3 vTopPosition = Camera.main.ScreenToWorldPoint(new Vector3(0f, Screen.height));

        float fNewY = 0f;
        switch (m_ePivot)
        {
            case ECloudPositionPivot.Bottom:
                fNewY = vPosition.y;
                break;
            // Middle lies halfway between the screen centre and the top edge, three quarters of
            // the way up the screen.
            case ECloudPositionPivot.Middle:
                float fTotalY = vTopPosition.y - vPosition.y;
                float fHalfY = 0.5f * fTotalY;
                fNewY = vPosition.y + fHalfY;
                break;
            case ECloudPositionPivot.Top:
                fNewY = vTopPosition.y;
                break;
        }

        // Only x and y of the texture scale are replaced; z keeps its current value.
        Vector3 vTransformScale = m_tTexturesTransform.localScale;
        vTransformScale.x = m_vScale.x;
        vTransformScale.y = m_vScale.y;
        m_tTexturesTransform.localScale = vTransformScale;

        Vector3 vMyPosition = m_tTransform.position;
        vMyPosition.y = fNewY;
        // The offset is added after the pivot, so a Top pivot with offset -1 sits one unit below
        // the top edge.
        vMyPosition.y += m_fOffset;
        m_tTransform.position = vMyPosition;
    }

    public void ResetCloud(ECloudPositionPivot i_ePivot, float i_fOffset, Vector2 i_vScale)
    {
        Vector3 vScale = m_tTexturesTransform.localScale;
        vScale.x = i_vScale.x;
        vScale.y = i_vScale.y;
        m_tTexturesTransform.localScale = vScale;

        // Stores the new properties without recomputing placement. The cloud stays at the origin
        // until SetProperties or OnNetworkObjectPoolSpawn runs CalculateCloud.
        m_tTransform.position = Vector3.zero;

        m_ePivot = i_ePivot;
        m_fOffset = i_fOffset;
        m_vScale = i_vScale;
    }
}
