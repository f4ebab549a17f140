// Stand-in for UnityEngine's LayerMask (the engine can't be had here): a bit mask of layers, with the game's layer names in a fixed table.
namespace UnityEngine
{
  public struct LayerMask
  {
    // Unity's built-in layers, then the game's own (user layers from 8).
    private static readonly string[] s_Names =
    {
      "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
      "hidden", "hud", "effect", "Fader", "pillar", "pillarWeakpoint", "roadblock", "pickup",
      "player", "loadingScreen", "loadingMenu", "loadingShip", "backgroundEffects", "", "", "",
      "", "", "", "", "", "", "", ""
    };

    private int m_Mask;

    public int value { get { return m_Mask; } set { m_Mask = value; } }

    public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
    public static implicit operator LayerMask(int intVal) { LayerMask mask = new LayerMask(); mask.m_Mask = intVal; return mask; }

    // The layer's index, -1 for a name not in the table.
    public static int NameToLayer(string layerName)
    {
      if (string.IsNullOrEmpty(layerName)) return -1;
      // Only this fixed table counts here; Unity reads layer names from the project's layer
      // settings.
      return System.Array.IndexOf(s_Names, layerName);
    }
  }
}
