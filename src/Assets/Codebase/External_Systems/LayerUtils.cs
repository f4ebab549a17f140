/*
 * Holds the tag and layer names used elsewhere, layer indices looked up once, and a helper that
 * moves a whole hierarchy onto a named layer. The index fields are filled by LayerMask.NameToLayer
 * when the class is first used, so a name missing from the project's layer settings yields -1.
 */
using UnityEngine;

public class LayerUtils
{
    public static string TAG_NAME_COLLECTABLE = "collectable";
    public static string TAG_NAME_OBSTACLE = "obstacle";
    public static string TAG_NAME_PLAYER = "Player";
    public static string TAG_NAME_TOP_DRONE = "topDrone";

    public static string LAYER_NAME_DEFAULT = "Default";
    public static string LAYER_NAME_HIDDEN = "hidden";
    public static string LAYER_NAME_HUD = "hud";
    public static string LAYER_NAME_FADER = "Fader";
    public static string LAYER_NAME_PLAYER = "player";
    public static string LAYER_NAME_BACKGROUND_EFFECTS = "backgroundEffects";

    /// <summary>
    /// The index fields are not paired one-to-one with the name fields: effect, pillar, pickup,
    /// roadblock and the loading layers have an index but no name field.
    /// </summary>
    public static int LAYER_ID_DEFAULT = LayerMask.NameToLayer("Default");
    public static int LAYER_ID_HIDDEN = LayerMask.NameToLayer("hidden");
    public static int LAYER_ID_HUD = LayerMask.NameToLayer("hud");
    public static int LAYER_ID_EFFECT = LayerMask.NameToLayer("effect");
    public static int LAYER_ID_FADER = LayerMask.NameToLayer("Fader");
    public static int LAYER_ID_PILLAR = LayerMask.NameToLayer("pillar");
    public static int LAYER_ID_PILLAR_WEAKPOINT = LayerMask.NameToLayer("pillarWeakpoint");
    public static int LAYER_ID_ROADBLOCK = LayerMask.NameToLayer("roadblock");
    public static int LAYER_ID_PICKUP = LayerMask.NameToLayer("pickup");
    public static int LAYER_ID_PLAYER = LayerMask.NameToLayer("player");
    public static int LAYER_ID_LOADING = LayerMask.NameToLayer("loadingScreen");
    public static int LAYER_ID_LOADING_MENU = LayerMask.NameToLayer("loadingMenu");
    public static int LAYER_ID_LOADING_SHIP = LayerMask.NameToLayer("loadingShip");
    public static int LAYER_ID_BACKGROUND_EFFECT = LayerMask.NameToLayer("backgroundEffects");

    public static void SetLayerRecursively(GameObject gameObject, string layerName) 
    {
        // The true argument includes inactive objects, and the returned list also contains the
        // root itself.
        foreach (Transform transform in gameObject.GetComponentsInChildren<Transform>(true))
        {
            // Only objects named exactly "CounterDigit" keep their layer; their children are
            // visited separately and still change.
            if (transform.gameObject.name.Equals("CounterDigit"))
            {
                continue;
            }

            transform.gameObject.layer = LayerMask.NameToLayer(layerName);
        }
    }
}
