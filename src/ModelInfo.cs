/*
 * Asset paths for a model's sprite, prefab and icon. Each property loads its asset from Resources
 * on every read, without caching, so repeated reads repeat the load.
 */
using UnityEngine;

[System.Serializable]
public class ModelInfo
{
    [Header("Model Sprite Info")]
    public string modelSpritePath;
    [Header("Prefab Info")]
    public string prefabPath;
    [Header("Icon Info")]
    public string iconPath;

    public Sprite modelSprite
    {
        get
        {
            // An empty path returns null right away; the prefab and icon getters below follow the
            // same pattern, and a missing asset also ends as null.
            if (modelSpritePath.Equals(string.Empty))
            {
                return null;
            }
            return Resources.Load<Sprite>(modelSpritePath);
        }
    }


    public GameObject prefab
    {
        get
        {
            if (prefabPath.Equals(string.Empty))
            {
                return null;
            }
            return Resources.Load<GameObject>(prefabPath);
        }
    }

    public Sprite icon
    {
        get
        {
            if (iconPath.Equals(string.Empty))
            {
                return null;
            }
            return Resources.Load<Sprite>(iconPath);
        }
    }
}
