// Stand-in for UnityEngine's LineRenderer (the engine can't be had here): a Renderer whose points, widths and colours are kept, nothing drawn.
namespace UnityEngine
{
  public class LineRenderer : Renderer
  {
    private Vector3[] m_Positions = new Vector3[0];

    public float startWidth { get; set; } = 1f;
    public float endWidth { get; set; } = 1f;
    public Color startColor { get; set; } = Color.white;
    public Color endColor { get; set; } = Color.white;

    public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
    public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
    public void SetVertexCount(int count) { System.Array.Resize(ref m_Positions, count); }
    public void SetPosition(int index, Vector3 position) { m_Positions[index] = position; }
    public Vector3 GetPosition(int index) { return m_Positions[index]; }
  }
}
