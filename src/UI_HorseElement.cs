/*
 * Builds a horse display from the template element that a horse's properties refer to. SetHorse
 * copies the sizes, positions, sprites and colours of the parent, jockey, horse and both shadows,
 * and records the properties. ScaleToSize then fits the result into a width and height, and Offset
 * moves the horse part to the local origin. The order matters: scaling reads the copied parent
 * size, and Offset reads the copied horse position.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_HorseElement : MonoBehaviour
{
    public RectTransform m_tParentTransform;
    public RectTransform m_tJockeyTransform;
    public RectTransform m_tJocketShadowTransform;
    public RectTransform m_tHorseTransform;
    public RectTransform m_tHorseShadowTransform;

    public Image m_tJockeyImage;
    public Image m_tJockeyShadowImage;
    public Image m_tHorseImage;
    public Image m_tHorseShadowImage;


    /// <summary>
    /// Holds the properties last passed to SetHorse; only this class can set it.
    /// </summary>
    public UI_HorseProperties HorseProperties
    {
        get;
        private set;
    }

    public void SetHorse(UI_HorseProperties i_tHorseProperties, float i_fWidth, float i_fHeight)
    {
        // The template is the element the properties refer to, and this element takes on its
        // layout.
        UI_HorseElement horseElement = i_tHorseProperties.m_tHorseElement;
        m_tParentTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, horseElement.m_tParentTransform.sizeDelta.x);
        m_tParentTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, horseElement.m_tParentTransform.sizeDelta.y);

        m_tJockeyTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, horseElement.m_tJockeyTransform.sizeDelta.x);
        m_tJockeyTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, horseElement.m_tJockeyTransform.sizeDelta.y);
        m_tJockeyTransform.localPosition = horseElement.m_tJockeyTransform.localPosition;

        m_tJocketShadowTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, horseElement.m_tJocketShadowTransform.sizeDelta.x);
        m_tJocketShadowTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, horseElement.m_tJocketShadowTransform.sizeDelta.y);
        m_tJocketShadowTransform.localPosition = horseElement.m_tJocketShadowTransform.localPosition;

        m_tHorseTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, horseElement.m_tHorseTransform.sizeDelta.x);
        m_tHorseTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, horseElement.m_tHorseTransform.sizeDelta.y);
        m_tHorseTransform.localPosition = horseElement.m_tHorseTransform.localPosition;

        m_tHorseShadowTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, horseElement.m_tHorseShadowTransform.sizeDelta.x);
        m_tHorseShadowTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, horseElement.m_tHorseShadowTransform.sizeDelta.y);
        m_tHorseShadowTransform.localPosition = horseElement.m_tHorseShadowTransform.localPosition;

        m_tJockeyImage.sprite = horseElement.m_tJockeyImage.sprite;
        m_tJockeyImage.color = horseElement.m_tJockeyImage.color;
        m_tJockeyShadowImage.sprite = horseElement.m_tJockeyShadowImage.sprite;
        m_tJockeyShadowImage.color = horseElement.m_tJockeyShadowImage.color;
        m_tHorseImage.sprite = horseElement.m_tHorseImage.sprite;
        m_tHorseImage.color = horseElement.m_tHorseImage.color;
        m_tHorseShadowImage.sprite = horseElement.m_tHorseShadowImage.sprite;
        m_tHorseShadowImage.color = horseElement.m_tHorseShadowImage.color;

        HorseProperties = i_tHorseProperties;

        ScaleToSize(i_fWidth, i_fHeight);
        Offset();
    }

    /// <summary>
    /// Uses the smaller of the two ratios, so the whole parent fits in the box and keeps its aspect
    /// ratio. For example, a 200 by 100 parent in a 100 by 100 box gives ratios 0.5 and 1, so the
    /// scale is 0.5.
    /// </summary>
    private void ScaleToSize(float i_fWidth, float i_fHeight)
    {
        float scaleX = i_fWidth / m_tParentTransform.sizeDelta.x;
        float scaleY = i_fHeight / m_tParentTransform.sizeDelta.y;

        float scale = Mathf.Min(scaleX, scaleY);

        Vector3 scaleVector3 = new Vector3(scale, scale, 1.0f);
        m_tParentTransform.localScale = scaleVector3;
    }

    /// <summary>
    /// Moves the horse to the local origin and shifts the jockey and both shadows by the same
    /// amount, so their layout relative to the horse is kept. For example, a horse at (10, 20) and
    /// a jockey at (15, 60) end at (0, 0) and (5, 40).
    /// </summary>
    private void Offset()
    {
        Vector3 position = m_tHorseTransform.localPosition;

        m_tJockeyTransform.localPosition -= position;
        m_tJocketShadowTransform.localPosition -= position;
        m_tHorseShadowTransform.localPosition -= position;
        m_tHorseTransform.localPosition = Vector3.zero;
    }
}
