using System.Collections.Generic;
using QFramework;
using UnityEngine;
using UnityEngine.U2D;

/// <summary>
/// Loads sprite atlases through ResKit and hands out their sprites by name.
/// </summary>
public class AtlasManager : Singleton<AtlasManager>
{
    private ResLoader loader = ResLoader.Allocate();
    private List<SpriteAtlas> atlases = new List<SpriteAtlas>();

    public void LoadSpriteAtlas(string name)
    {
        atlases.Add(loader.LoadSync<SpriteAtlas>(name));
    }

    public Sprite GetIcon(string name)
    {
        foreach (var atlas in atlases)
        {
            var sprite = atlas.GetSprite(name);
            if (sprite != null)
            {
                return sprite;
            }
        }

        return null;
    }
}
