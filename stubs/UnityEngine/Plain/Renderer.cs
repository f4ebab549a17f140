// Stand-in for UnityEngine's Renderer (the engine can't be had here): nothing drawn; its materials and bounds kept and readable.
namespace UnityEngine
{
  public class Renderer : Component
  {
    private Material[] m_SharedMaterials = new Material[0];
    // The instance id of the renderer whose own copies m_SharedMaterials are (a copy made by Instantiate has another id).
    private int m_InstancesOwner;

    // The box the mesh would fill in its own space (unit cube by default); bounds places it in the world.
    public Bounds localBounds { get; set; } = new Bounds(Vector3.zero, Vector3.one);

    public Material sharedMaterial
    {
      get { return m_SharedMaterials.Length > 0 ? m_SharedMaterials[0] : null; }
      set { m_SharedMaterials = new Material[] { value }; m_InstancesOwner = 0; }
    }

    public Material[] sharedMaterials
    {
      get { return (Material[])m_SharedMaterials.Clone(); }
      set { m_SharedMaterials = value == null ? new Material[0] : (Material[])value.Clone(); m_InstancesOwner = 0; }
    }

    // This renderer's own copies of its materials, made on first use as Unity does.
    public Material[] materials
    {
      get
      {
        if (m_InstancesOwner != GetInstanceID())
        {
          for (int i = 0; i < m_SharedMaterials.Length; i++)
          {
            if (m_SharedMaterials[i] != null) m_SharedMaterials[i] = new Material(m_SharedMaterials[i]) { name = m_SharedMaterials[i].name + " (Instance)" };
          }
          m_InstancesOwner = GetInstanceID();
        }
        return (Material[])m_SharedMaterials.Clone();
      }
    }

    public Material material
    {
      get
      {
        Material[] own = materials;
        return own.Length > 0 ? own[0] : null;
      }
      set { sharedMaterial = value; }
    }

    // The world box around localBounds turned, scaled and placed by the transform.
    public Bounds bounds { get { return BoxBounds(transform, localBounds.center, localBounds.size); } }

    internal static Bounds BoxBounds(Transform transform, Vector3 center, Vector3 size)
    {
      Vector3 scale = transform.lossyScale;
      Quaternion rotation = transform.rotation;
      Vector3 worldCenter = transform.position + rotation * Vector3.Scale(center, scale);
      Vector3 half = Vector3.Scale(size, scale) * 0.5f;
      Vector3 ax = rotation * new Vector3(half.x, 0f, 0f);
      Vector3 ay = rotation * new Vector3(0f, half.y, 0f);
      Vector3 az = rotation * new Vector3(0f, 0f, half.z);
      Vector3 extents = new Vector3(
        Mathf.Abs(ax.x) + Mathf.Abs(ay.x) + Mathf.Abs(az.x),
        Mathf.Abs(ax.y) + Mathf.Abs(ay.y) + Mathf.Abs(az.y),
        Mathf.Abs(ax.z) + Mathf.Abs(ay.z) + Mathf.Abs(az.z));
      return new Bounds(worldCenter, extents * 2f);
    }
  }
}
