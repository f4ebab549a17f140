// Stand-in for UnityEngine's immediate-mode GUI and GUILayout (the engine can't be had here): nothing is drawn and no button is ever pressed.
namespace UnityEngine
{
  public static class GUI
  {
    public static void Label(Rect position, string text, GUIStyle style) { }
    public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) { }
  }

  public static class GUILayout
  {
    public static void Label(string text) { }
    public static bool Button(string text) { return false; }
    public static void BeginHorizontal() { }
    public static void EndHorizontal() { }
  }
}
