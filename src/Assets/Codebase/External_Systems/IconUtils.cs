/*
 * Places a tk2d text mesh and an icon object side by side along x, using widths measured at run
 * time. A static call reaches the persistent instance, which starts the Calculate coroutine. That
 * coroutine makes both objects active, then over three fixed-update waits measures the text, a
 * single "0" used as the gap, and the icon. It then moves one or both objects according to the
 * alignment and puts back their active states. StripeSource is a one-shot flag that the coroutine
 * reads after its waits and clears when it finishes; IsActive is true from the start of a request
 * until a coroutine completes.
 */
using UnityEngine;
using System.Collections;

public class IconUtils : MonoBehaviourSingletonPersistent<IconUtils>
{

    /// <summary>
    /// Scales the gap between text and icon: Normal uses the width of one "0", Half uses half of it
    /// and Double uses twice it.
    /// </summary>
    public enum EDivider
    {
        Normal,
        Half,
        Double
    };

    /// <summary>
    /// Divisor in the StripeSource scaling; with the +6 in Calculate, every width is multiplied by
    /// 10 / 4 = 2.5.
    /// </summary>
    private static float BASE_MULTI = 4.0f;

    private bool m_StripeSource = false;
    /// <summary>
    /// Write-only. It is read when the next coroutine reaches its scaling step and is reset to
    /// false at that coroutine's end, so set it just before the call it should affect.
    /// </summary>
    public static bool StripeSource
    {
        set { Instance.m_StripeSource = value; }
    }

    private bool m_Active = false;
    public static bool IsActive
    {
        get { return Instance.m_Active; }
    }

    /// <summary>
    /// These shortcut overloads default to a centred layout, text before icon and a Normal gap.
    /// </summary>
    public static void SetTextWithIcon(tk2dTextMesh textMesh, GameObject iconObject)
    {
        SetTextWithIcon(textMesh, iconObject, TextAlign.Center, false);
    }

    public static void SetTextWithIcon(tk2dTextMesh textMesh, GameObject iconObject, TextAlign alignment)
    {
        SetTextWithIcon(textMesh, iconObject, alignment, false);
    }

    public static void SetTextWithIcon(tk2dTextMesh textMesh, GameObject iconObject, TextAlign alignment, bool iconFirst)
    {
        Instance.SetTextWithIcon(textMesh, iconObject, alignment, iconFirst, EDivider.Normal);
    }

    /// <summary>
    /// An instance method because StartCoroutine needs a MonoBehaviour; the static overloads route
    /// through Instance, which is only set once an IconUtils has run Awake.
    /// </summary>
    public void SetTextWithIcon(tk2dTextMesh textMesh, GameObject iconObject, TextAlign alignment, bool iconFirst, EDivider divider)
    {
        m_Active = true;
        StartCoroutine(Calculate(textMesh, iconObject, alignment, iconFirst, divider));
    }

    private IEnumerator Calculate(tk2dTextMesh textMesh, GameObject iconObject, TextAlign alignment, bool iconFirst, EDivider divider)
    {
        // The current active states are stored so both objects can be shown for measuring and then
        // returned to how they were.
        bool textMeshActive = textMesh.gameObject.activeSelf;
        bool iconActive = iconObject.activeSelf;

        textMesh.gameObject.SetActive(true);
        iconObject.SetActive(true);

        // The original text is kept because the mesh is briefly set to "0" to measure the gap
        // width.
        string text = textMesh.text;

        // Each change is followed by one fixed-update wait before its bounds are read.
        yield return new WaitForFixedUpdate();

        Bounds bounds = BoundsUtils.GetBounds(textMesh.gameObject);
        float textWidth = bounds.size.x;

        textMesh.text = "0";
        textMesh.Commit();

        yield return new WaitForFixedUpdate();

        bounds = BoundsUtils.GetBounds(textMesh.gameObject);
        // The width of a single "0" becomes the base gap between text and icon.
        float dividerWidth = bounds.size.x;

        textMesh.text = text;
        textMesh.Commit();

        yield return new WaitForFixedUpdate();

        bounds = BoundsUtils.GetBounds(iconObject);
        float iconWidth = bounds.size.x;

        // Normal has no case, so the measured width is used as is.
        switch (divider)
        {
            case EDivider.Half:
                dividerWidth *= 0.5f;
                break;

            case EDivider.Double:
                dividerWidth *= 2.0f;
                break;
        }

        // Example: a text width of 2 becomes 2 / 4 * 10 = 5. All three widths get the same factor,
        // so only the overall scale of the layout changes.
        if (Instance.m_StripeSource)
        {
            float multiplier = BASE_MULTI + 6;

            textWidth /= BASE_MULTI;
            textWidth *= multiplier;

            dividerWidth /= BASE_MULTI;
            dividerWidth *= multiplier;

            iconWidth /= BASE_MULTI;
            iconWidth *= multiplier;
        }

        // Example used below: text 4, gap 1 and icon 2 give a fullWidth of 7.
        float fullWidth = textWidth + dividerWidth + iconWidth;

        Vector3 position;

        switch (alignment)
        {
            // Center keeps the pair centred on the text's current x. With the icon first and the
            // text at x = 0, the icon goes to -3.5 + 1 = -2.5 and the text to -2.5 + 1 + 1 + 2 =
            // 1.5.
            case TextAlign.Center:
                if (iconFirst)
                {
                    position = textMesh.gameObject.transform.localPosition;
                    position.x += -(fullWidth / 2.0f) + (iconWidth / 2.0f);
                    iconObject.transform.localPosition = position;

                    position.x += ((iconWidth / 2.0f) + dividerWidth + (textWidth / 2.0f));
                    textMesh.gameObject.transform.localPosition = position;
                }
                else
                {
                    position = textMesh.gameObject.transform.localPosition;
                    position.x += -(fullWidth / 2.0f) + (textWidth / 2.0f);
                    textMesh.gameObject.transform.localPosition = position;

                    position.x += ((textWidth / 2.0f) + dividerWidth + (iconWidth / 2.0f));
                    iconObject.transform.localPosition = position;
                }
                break;

            // Same arithmetic as Center, but x is assigned rather than offset. The pair is
            // therefore centred on x = 0 in the parent's space whatever the text's previous x was,
            // while y and z still come from the text.
            case TextAlign.ScreenCenter:
                if (iconFirst)
                {
                    position = textMesh.gameObject.transform.localPosition;
                    position.x = -(fullWidth / 2.0f) + (iconWidth / 2.0f);
                    iconObject.transform.localPosition = position;

                    position.x += ((iconWidth / 2.0f) + dividerWidth + (textWidth / 2.0f));
                    textMesh.gameObject.transform.localPosition = position;
                }
                else
                {
                    position = textMesh.gameObject.transform.localPosition;
                    position.x = -(fullWidth / 2.0f) + (textWidth / 2.0f);
                    textMesh.gameObject.transform.localPosition = position;

                    position.x += ((textWidth / 2.0f) + dividerWidth + (iconWidth / 2.0f));
                    iconObject.transform.localPosition = position;
                }
                break;

            // With the icon first the text stays put, and the icon centre goes textWidth + gap +
            // half the icon to the left of the text's x: 4 + 1 + 1 = 6 units in the example.
            case TextAlign.Right:
                if (iconFirst)
                {
                    position = textMesh.gameObject.transform.localPosition;
                    position.x -= (textWidth + dividerWidth + (iconWidth / 2.0f));
                    iconObject.transform.localPosition = position;
                }
                else
                {
                    // With the icon second, the icon centre sits half its width left of the text's
                    // old x. The text then moves a further half icon width plus the gap to the
                    // left of that centre.
                    position = textMesh.gameObject.transform.localPosition;
                    position.x -= (iconWidth / 2.0f);
                    iconObject.transform.localPosition = position;

                    position.x -= ((iconWidth / 2.0f) + dividerWidth);
                    textMesh.gameObject.transform.localPosition = position;
                }
                break;

            // With the icon first, Left moves only the text, to half the icon plus the gap right
            // of the icon's x. Otherwise only the icon moves, to textWidth + gap + half the icon
            // right of the text's x. An alignment without a case here leaves both objects where
            // they are.
            case TextAlign.Left:
                if (iconFirst)
                {
                    position = iconObject.transform.localPosition;
                    position.x += ((iconWidth / 2.0f) + dividerWidth);
                    textMesh.gameObject.transform.localPosition = position;
                }
                else
                {
                    position = textMesh.gameObject.transform.localPosition;
                    position.x += (textWidth + dividerWidth + (iconWidth / 2.0f));
                    iconObject.transform.localPosition = position;
                }

                break;
        }

        // The states are restored after positioning, so objects that started hidden end up
        // positioned but still hidden.
        textMesh.gameObject.SetActive(textMeshActive);
        iconObject.SetActive(iconActive);

        // Clearing the flag here makes StripeSource apply to a single layout.
        Instance.m_StripeSource = false;
        m_Active = false;
    }
}
