// Stand-in for 2D Toolkit's sprites (tk2dBaseSprite, tk2dSprite, tk2dClippedSprite): the sprite chosen from a collection, its colour and scale; nothing is drawn.
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
  public Color color = Color.white;
  public Vector3 scale = Vector3.one;

  private tk2dSpriteCollectionData m_Collection;
  private int m_SpriteId;

  public void SetSprite(tk2dSpriteCollectionData collection, int id)
  {
    m_Collection = collection;
    m_SpriteId = id;
    EnsureRenderer();
  }

  public tk2dSpriteDefinition GetCurrentSpriteDef()
  {
    return m_Collection == null ? null : m_Collection.Definition(m_SpriteId);
  }

  public void Build()
  {
    EnsureRenderer();
  }

  // A tk2d sprite draws through a MeshRenderer whose material holds the collection's atlas texture.
  private void EnsureRenderer()
  {
    Renderer renderer = GetComponent<Renderer>();
    if (renderer == null)
    {
      renderer = gameObject.AddComponent<MeshRenderer>();
    }
    if (renderer.sharedMaterial == null && m_Collection != null)
    {
      renderer.sharedMaterial = m_Collection.AtlasMaterial;
    }
  }
}

public class tk2dSprite : tk2dBaseSprite
{
  // Makes a new object with a sprite showing the given region of the texture.
  public static GameObject CreateFromTexture(Texture texture, tk2dSpriteCollectionSize size, Rect region, Vector2 anchor)
  {
    // Region and anchor are ignored in this stub; tk2d builds the sprite from that region, with
    // that anchor.
    tk2dSpriteCollectionData collection = tk2dSpriteCollectionData.CreateFromTexture(texture, size);
    GameObject obj = new GameObject("SpriteFromTexture");
    tk2dSprite sprite = obj.AddComponent<tk2dSprite>();
    sprite.SetSprite(collection, 0);
    return obj;
  }
}

public class tk2dClippedSprite : tk2dBaseSprite
{
  // The visible part of the sprite, in 0..1 of its size.
  public Rect ClipRect = new Rect(0f, 0f, 1f, 1f);
}
