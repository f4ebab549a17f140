/*
 * Displays a load-time text on the HUD. It starts hidden and is shown or hidden by moving the
 * whole object tree between the HUD and hidden layers, not by deactivating it.
 */
using UnityEngine;

public class DebugLoadTime : MonoBehaviour
{
    [SerializeField]
    tk2dTextMesh textLoadTime;

    void Start()
    {
       
        Hide();
    }
    
    public void Show()
    {
        LayerUtils.SetLayerRecursively(gameObject, LayerUtils.LAYER_NAME_HUD);
    }

    public void Hide()
    {
        LayerUtils.SetLayerRecursively(gameObject, LayerUtils.LAYER_NAME_HIDDEN);
    }

    public void SetText(string text)
    {
        textLoadTime.text = text;
    }
}
