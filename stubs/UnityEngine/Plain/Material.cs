// Stand-in for UnityEngine's Material (the engine can't be had here): nothing drawn; its shader and named properties kept and readable.
using System.Collections.Generic;

namespace UnityEngine
{
  public class Material : Object
  {
    private Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
    private Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
    private Dictionary<string, Vector2> m_Offsets = new Dictionary<string, Vector2>();

    // For a blank placeholder asset: the plain diffuse shader.
    private Material() { shader = Shader.Find("Diffuse"); }

    public Material(Shader shader)
    {
      this.shader = shader;
      name = "";
    }

    // A copy of another material: its shader and every property.
    public Material(Material source)
    {
      shader = source.shader;
      renderQueue = source.renderQueue;
      name = source.name;
      m_Colors = new Dictionary<string, Color>(source.m_Colors);
      m_Textures = new Dictionary<string, Texture>(source.m_Textures);
      m_Offsets = new Dictionary<string, Vector2>(source.m_Offsets);
    }

    public Shader shader { get; set; }
    public int renderQueue { get; set; } = -1;

    public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
    public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

    public void SetColor(string name, Color value) { m_Colors[name] = value; }
    public Color GetColor(string name) { Color value; return m_Colors.TryGetValue(name, out value) ? value : Color.white; }
    public void SetTexture(string name, Texture value) { m_Textures[name] = value; }
    public Texture GetTexture(string name) { Texture value; return m_Textures.TryGetValue(name, out value) ? value : null; }
    public void SetTextureOffset(string name, Vector2 offset) { m_Offsets[name] = offset; }
  }
}
