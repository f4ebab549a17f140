/*
 * Shows a single message whose text and horizontal alignment callers set after Init.
 */
using UnityEngine;

public class InfoPopUp : PopUp
{
    public enum Alignment
    {
        Left,
        Center,
        Right,
    }
    
    [SerializeField]
    private tk2dTextMesh message;
    [SerializeField]
    private tk2dTextMesh textButton;

    [SerializeField]
    private float alignLeftPosX;
    [SerializeField]
    private float alignRightPosX;

    public override void Init()
    {
        // Clears the inherited scratch vector that SetAlignment reuses.
        m_TempVector = Vector3.zero;
        base.Init();
    }

    public void SetText(string text)
    {
        message.text = text;
    }

    /// <summary>
    /// Changes both the text anchor and the message's local x while keeping y and z. Left and right
    /// use the serialized positions, and center uses 0. A value outside the enum changes nothing.
    /// </summary>
    public void SetAlignment(Alignment alignment)
    {
        switch(alignment)
        {
        case InfoPopUp.Alignment.Left:
            message.anchor = TextAnchor.UpperLeft;
            m_TempVector = message.gameObject.transform.localPosition;
            m_TempVector.x = alignLeftPosX;
            message.gameObject.transform.localPosition = m_TempVector;
            break;

        case InfoPopUp.Alignment.Center:
            message.anchor = TextAnchor.UpperCenter;
            m_TempVector = message.gameObject.transform.localPosition;
            m_TempVector.x = 0.0f;
            message.gameObject.transform.localPosition = m_TempVector;
            break;

        case InfoPopUp.Alignment.Right:
            message.anchor = TextAnchor.UpperRight;
            m_TempVector = message.gameObject.transform.localPosition;
            m_TempVector.x = alignRightPosX;
            message.gameObject.transform.localPosition = m_TempVector;
            break;
        }
    }
}
