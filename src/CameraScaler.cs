/*
 * Fits an orthographic camera to a configured landscape or portrait box, chosen by aspect ratio,
 * and optionally applies near and far clip planes. It recomputes in Awake and again whenever the
 * camera's aspect changes.
 */
using UnityEngine;

public class CameraScaler : MonoBehaviour
{
    private float m_fAspectRatio;

    public Camera m_tCamera;
    public float m_fLandscapeHeight;
    public float m_fLandscapeWidth;
    public float m_fPortraitHeight;
    public float m_fPortraitWidth;
    public float m_fNear;
    public float m_fFar;

    private void Awake()
    {
        m_fAspectRatio = m_tCamera.aspect;

        CalculateScale();
    }

    private void Update()
    {
        if (m_fAspectRatio != m_tCamera.aspect)
        {
            m_fAspectRatio = m_tCamera.aspect;

            CalculateScale();
        }
    }

    private void CalculateScale()
    {
        // Only set near and far if both are valid numbers, with far being greater than near
        if (m_fNear > 0f && m_fFar > 0f && m_fFar > m_fNear)
        {
            m_tCamera.nearClipPlane = m_fNear;
            m_tCamera.farClipPlane = m_fFar;
        }

        float fHeight = m_fLandscapeHeight;
        float fWidth = m_fLandscapeWidth;
        // An aspect below 1 (taller than wide) selects the portrait dimensions.
        if (m_tCamera.aspect < 1)
        {
            fHeight = m_fPortraitHeight;
            fWidth = m_fPortraitWidth;
        }

        // Only scale if a valid size is found
        if (fHeight > 0 || fWidth > 0)
        {
            float fScalar = fWidth > 0 ? 0.5f * (fWidth / m_tCamera.aspect) : float.MaxValue;
            float fHScalar = fHeight > 0 ? 0.5f * fHeight : float.MaxValue;
            // Orthographic size is half the visible height, and taking the smaller size keeps both
            // visible dimensions within the box. Example: aspect 0.5, width 10 and height 30 give
            // 10 and 15, so a size of 10 shows 20 high by 10 wide. A non-positive dimension
            // becomes float.MaxValue and drops out.
            float fScale = Mathf.Min(fHScalar, fScalar);
            m_tCamera.orthographicSize = fScale;
        }
    }
}
