/*
 * Moves a target UI element to the sibling index just after this one, so Unity draws it on top of
 * this element, and can later put it back at its old index. With m_bAutomatic, enabling moves it
 * and disabling restores it. ReInit does nothing unless After moved the target.
 */
using UnityEngine;

public class UI_ForceToDrawAfter : MonoBehaviour
{
    public RectTransform m_tTargetRectTransform;
    public bool m_bAutomatic;

    private RectTransform m_tMyTransform;
    private int m_iOldIndex;

    private bool m_bMoved;

    private void Awake()
    {
        m_tMyTransform = GetComponent<RectTransform>();
    }

    public void After()
    {
        m_iOldIndex = m_tTargetRectTransform.GetSiblingIndex();
        int myIndex = m_tMyTransform.GetSiblingIndex();
        m_tTargetRectTransform.SetSiblingIndex(myIndex + 1);
        m_bMoved = true;
    }

    public void ReInit()
    {
        if (m_bMoved == true)
        {
            m_tTargetRectTransform.SetSiblingIndex(m_iOldIndex);
            m_bMoved = false;
        }
    }

    private void OnEnable()
    {
        if (m_bAutomatic == true)
        {
            After();
        }
    }

    private void OnDisable()
    {
        if (m_bAutomatic == true)
        {
            ReInit();
        }
    }
}
