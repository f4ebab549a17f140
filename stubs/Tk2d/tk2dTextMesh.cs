// Stand-in for 2D Toolkit's tk2dTextMesh (the plug-in can't be had here): holds its text and settings; nothing is drawn.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
  public string text = string.Empty;
  public Color color = Color.white;
  public Vector3 scale = Vector3.one;
  public float LineSpacing;
  public int wordWrapWidth;
  public tk2dFontData font;
  public TextAnchor anchor = TextAnchor.MiddleCenter;
  public bool formatting;

  // Applies the settings to the mesh; with nothing drawn, the text as set is what shows.
  public void Commit()
  {
  }
}
