/*
 * Stores a Resources path and a type name and loads the asset on demand. FindType tries
 * Type.GetType first, then searches each loaded assembly by name. An empty or unresolved name
 * falls back to an untyped Resources.Load.
 */
using System;
using UnityEngine;

[Serializable]
public class DelayedAsset
{
    public string assetPath;
    public string assetType;

    public UnityEngine.Object Load()
    {
        Type type = FindType(assetType);
        return type != null ? Resources.Load(assetPath, type) : Resources.Load(assetPath);
    }

    static Type FindType(string typeName)
    {
        if (string.IsNullOrEmpty(typeName))
        {
            return null;
        }
        Type type = Type.GetType(typeName);
        if (type != null)
        {
            return type;
        }
        foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
        {
            type = assembly.GetType(typeName);
            if (type != null)
            {
                return type;
            }
        }
        return null;
    }
}
