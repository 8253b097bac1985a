using UnityEngine;

/// <summary>
/// One screen and the managers under it. It stays hidden after the scene loads until a screen group
/// shows it; a non-instant show or hide plays the Animator's Show or Hide state when there is one.
/// </summary>
public class UI_ActivateBaseScreen : MonoBehaviour
{
    public Animator m_tAnimator;

    private static int ms_iShowHash = Animator.StringToHash("Show");
    private static int ms_iHideHash = Animator.StringToHash("Hide");

    private UI_BaseManager[] m_tManagers;
    private bool m_bShown;
    private bool m_bHiding;
    private bool m_bUpdatedThisFrame;

    private void Awake()
    {
        m_tManagers = GetComponentsInChildren<UI_BaseManager>(true);
    }

    private void Start()
    {
        // Every screen is active while the scene loads so that its managers wake; the ones no
        // group has shown by now are hidden.
        if (!m_bShown)
        {
            gameObject.SetActive(false);
        }
    }

    private void Update()
    {
        // The hide animation has played through, so the screen can go.
        if (m_bHiding && m_tAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f)
        {
            m_bHiding = false;
            gameObject.SetActive(false);
            return;
        }

        // A screen shared by two shown groups still updates its managers once a frame.
        if (!m_bUpdatedThisFrame)
        {
            m_bUpdatedThisFrame = true;

            foreach (UI_BaseManager tManager in m_tManagers)
            {
                tManager.DoUpdate();
            }
        }
    }

    public void ResetThisFrame()
    {
        m_bUpdatedThisFrame = false;
    }

    public void Show(bool i_bInstant)
    {
        m_bShown = true;
        m_bHiding = false;
        gameObject.SetActive(true);

        foreach (UI_BaseManager tManager in m_tManagers)
        {
            tManager.DoOnEnable();
        }

        if (!i_bInstant && m_tAnimator != null)
        {
            m_tAnimator.Play(ms_iShowHash, 0, 0.0f);
        }
    }

    public void Hide(bool i_bInstant)
    {
        m_bShown = false;

        if (i_bInstant || m_tAnimator == null || !gameObject.activeInHierarchy)
        {
            m_bHiding = false;
            gameObject.SetActive(false);
        }
        else
        {
            m_bHiding = true;
            m_tAnimator.Play(ms_iHideHash, 0, 0.0f);
        }
    }
}
