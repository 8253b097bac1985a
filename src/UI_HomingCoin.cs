/*
 * Flies a coin image from where it stands to a target transform. Init stores the path and a delay,
 * and the image stays hidden while the delay runs. After that, each frame places the coin on a
 * curved path and turns it toward the target until the time is up. At the end it can play a pickup
 * sound, then deactivates itself, ready for another Init.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_HomingCoin : MonoBehaviour
{
    private RectTransform m_tMyRectTransform;
    private RectTransform m_tTargetTransform;
    private Image m_tMyImage;
    private Vector3 m_vStartingPosition;
    private float m_fDelay = 0.0f;
    private float m_fTime = 0.0f;
    private float m_fTimer = 0.0f;
    /// <summary>
    /// Init picks 1 or 2, since the integer Random.Range excludes its upper bound, so case 0 and
    /// the default path aren't reached from Init.
    /// </summary>
    private int m_iAnim = 0;
    private bool m_bSound;

    private void Awake()
    {
        m_tMyRectTransform = GetComponent<RectTransform>();
        m_tMyImage = GetComponent<Image>();
        gameObject.SetActive(false);
    }

    public void Init(RectTransform i_tRectTransform, float i_fTime, float i_fDelay, bool i_bSound)
    {
        m_vStartingPosition = m_tMyRectTransform.position;
        m_tTargetTransform = i_tRectTransform;
        m_fDelay = i_fDelay;
        m_fTime = i_fTime;
        m_fTimer = 0.0f;
        m_iAnim = Random.Range(1, 3);
        m_bSound = i_bSound;
        gameObject.SetActive(true);
        m_tMyImage.enabled = false;
    }

    private void Update()
    {
        if (m_tMyImage.enabled == true)
        {
            if (m_fTimer < m_fTime)
            {
                Vector3 position = m_tMyRectTransform.position;
                // The destination is read every frame, so the coin follows a target that moves.
                Vector3 destination = m_tTargetTransform.position;
                Vector3 direction = destination - position;

                Vector3 arcPosition = m_vStartingPosition;
                // The time fraction is first eased by the cosine curve. One axis then gets a
                // further smoothstep while the other stays linear, which bends the path. For
                // example, at eased time 0.25 the smoothstep axis is 0.15625 of the way and the
                // linear axis 0.25.
                float atime = Mathf.Clamp01(m_fTimer / m_fTime);
                float ctime = CosineInterpolate(atime);
                switch (m_iAnim)
                {
                    case 0:
                        {
                            arcPosition.x = CubicInterpolate(arcPosition.x, destination.x, ctime);
                            arcPosition.y = CubicInterpolate(arcPosition.y, destination.y, ctime);
                            break;
                        }
                    case 1:
                        {
                            arcPosition.x = CubicInterpolate(arcPosition.x, destination.x, ctime);
                            arcPosition.y = Mathf.Lerp(arcPosition.y, destination.y, ctime);
                            break;
                        }
                    case 2:
                        {
                            arcPosition.x = Mathf.Lerp(arcPosition.x, destination.x, ctime);
                            arcPosition.y = CubicInterpolate(arcPosition.y, destination.y, ctime);
                            break;
                        }
                    default:
                        {
                            arcPosition.x = Mathf.Lerp(arcPosition.x, destination.x, ctime);
                            arcPosition.y = Mathf.Lerp(arcPosition.y, destination.y, ctime);
                            break;
                        }
                }

                // Atan2 measures the angle from the x axis, so subtracting 90 degrees points the
                // coin's up axis at the target.
                float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg - 90.0f;
                Quaternion rotation = Quaternion.AngleAxis(angle, Vector3.forward);
                m_tMyRectTransform.rotation = rotation;
                m_tMyRectTransform.position = arcPosition;

                m_fTimer += Time.deltaTime;
            }
            else
            {
                if (m_bSound)
                {
                    AudioHandler.Instance.PlayNoDelay("ui_coin_pickup");
                }
                gameObject.SetActive(false);
            }
        }
        else
        {
            // The image stays off during the delay. Once the delay passes, the timer restarts, so
            // the flight time counts from when the coin appears.
            if (m_fTimer >= m_fDelay)
            {
                m_tMyImage.enabled = true;
                m_fTimer = 0.0f;
            }
            m_fTimer += Time.deltaTime;
        }
    }

    private float CubicInterpolate(float i_fStart, float i_fEnd, float i_fTime)
    {
        // Smoothstep weight 3t² - 2t³, so the ends are slow; 0, 0.5 and 1 map to themselves.
        float time2 = i_fTime * i_fTime * (3.0f - 2.0f * i_fTime);

        float result = i_fStart * (1 - time2) + i_fEnd * time2;
        return result;
    }

    private float CosineInterpolate(float i_fTime)
    {
        // Maps 0..1 onto 0..1 along half a cosine wave, slow at both ends; 0.5 maps to 0.5.
        float result = 0.5f - Mathf.Cos(i_fTime * Mathf.PI) * 0.5f;
        return result;
    }


}
