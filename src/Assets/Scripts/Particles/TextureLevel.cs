using System;
using UnityEngine;

// A texture that ParticleManager uses for one level id (colour pocket index + 1).
[Serializable]
public class TextureLevel
{
    [SerializeField]
    private Texture2D texture;
    [SerializeField]
    private int level;

    public Texture2D GetTexture()
    {
        return texture;
    }

    public bool IsLevel(int levelId)
    {
        return level == levelId;
    }
}
