/*
 * Loads the derived-type asset from Resources at "Data/" + path + name (a null path adds nothing),
 * and logs and returns null when no asset is found.
 */
using UnityEngine;

public class DataObject<T> : ScriptableObject where T : DataObject<T>
{
    public static string basePath = "Assets/OwnGame/Resources/Data/";

    public static T LoadAsset(string name, string path = null)
    {
        T dataAsset = Resources.Load<T>("Data/" + path + name);

        if (dataAsset == null)
        {
            Debug.Log(name + " not found");
        }

        return dataAsset;
    }
}
