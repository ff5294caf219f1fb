using UnityEngine;

/// <summary>
/// Loads textures and effects from Resources by path.
/// </summary>
public static class AssetLoader
{
    public static Texture GetTexture(string path)
    {
        return Resources.Load<Texture>(path);
    }

    /// <summary>
    /// A new copy of the effect prefab at path, returned as its EffectBase (an ExpEffect for
    /// Effect/ExpEffect).
    /// </summary>
    public static EffectBase LoadEffect(string path)
    {
        GameObject prefab = Resources.Load<GameObject>(path);
        if (prefab == null)
        {
            Debug.LogError("effect not found " + path);
            return null;
        }
        return Object.Instantiate(prefab).GetComponent<EffectBase>();
    }
}
