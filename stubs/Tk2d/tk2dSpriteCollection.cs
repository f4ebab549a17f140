// Stand-in for 2D Toolkit's sprite collections and fonts (tk2dSpriteCollectionData, tk2dSpriteDefinition, tk2dSpriteCollectionSize, tk2dFontData): sprites by name with their UVs; the atlas art is blank.
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteDefinition
{
  internal string m_Name;

  // Corners of the sprite in the atlas: [0] lower left, [1] lower right, [2] upper left, [3] upper right.
  public Vector2[] uvs = new Vector2[] { new Vector2(0f, 0f), new Vector2(1f, 0f), new Vector2(0f, 1f), new Vector2(1f, 1f) };
}

public class tk2dSpriteCollectionSize
{
  internal float m_OrthoSize;
  internal float m_TargetHeight;

  public static tk2dSpriteCollectionSize Explicit(float orthoSize, float targetHeight)
  {
    tk2dSpriteCollectionSize size = new tk2dSpriteCollectionSize();
    size.m_OrthoSize = orthoSize;
    size.m_TargetHeight = targetHeight;
    return size;
  }
}

public class tk2dSpriteCollectionData : MonoBehaviour
{
  // Half the screen height, in pixels, the collection was made for (tk2d's default target is 1024 pixels high).
  public float halfTargetHeight = 512f;

  private List<tk2dSpriteDefinition> m_Definitions = new List<tk2dSpriteDefinition>();
  private Material m_Material;
  private bool m_TexturesLoaded = true;

  // The material the collection's sprites draw with: its texture is the atlas (blank here, 1024 pixels square, unless made from a texture).
  internal Material AtlasMaterial
  {
    get
    {
      if (m_Material == null)
      {
        m_Material = new Material(Shader.Find("tk2d/BlendVertexColor"));
        m_Material.mainTexture = new Texture2D(1024, 1024);
      }
      return m_Material;
    }
  }

  // The atlas itself can't be read here: a name the code asks for that isn't listed yet is taken to be in the atlas, with blank art.
  public int GetSpriteIdByName(string name)
  {
    for (int i = 0; i < m_Definitions.Count; i++)
    {
      if (m_Definitions[i].m_Name == name)
      {
        return i;
      }
    }
    tk2dSpriteDefinition definition = new tk2dSpriteDefinition();
    definition.m_Name = name;
    m_Definitions.Add(definition);
    return m_Definitions.Count - 1;
  }

  public tk2dSpriteDefinition GetSpriteDefinition(string name)
  {
    return m_Definitions[GetSpriteIdByName(name)];
  }

  internal tk2dSpriteDefinition Definition(int id)
  {
    return id >= 0 && id < m_Definitions.Count ? m_Definitions[id] : null;
  }

  // The atlas textures leave memory and come back; nothing else changes.
  public void UnloadTextures()
  {
    m_TexturesLoaded = false;
  }

  public void ReloadTextures()
  {
    m_TexturesLoaded = true;
  }

  // A collection of one sprite: the whole texture.
  internal static tk2dSpriteCollectionData CreateFromTexture(Texture texture, tk2dSpriteCollectionSize size)
  {
    GameObject obj = new GameObject("SpriteCollectionFromTexture");
    tk2dSpriteCollectionData collection = obj.AddComponent<tk2dSpriteCollectionData>();
    collection.halfTargetHeight = size.m_TargetHeight / 2f;
    collection.AtlasMaterial.mainTexture = texture;
    collection.GetSpriteIdByName(texture != null ? texture.name : "texture");
    return collection;
  }
}

/// <summary>
/// Empty here, with none of tk2d's font fields such as lineHeight.
/// </summary>
public class tk2dFontData : MonoBehaviour
{
}
