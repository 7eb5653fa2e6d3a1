/*
 * Describes a basic attack through a resource path and localization terms. Each property read
 * loads the sprite or translates the name and description afresh, with nothing cached.
 */
using UnityEngine;
using I2.Loc;

[System.Serializable]
public class BasicAttackInfo
{
    public string spritePath;

    public string myNameTerm;
    public string descriptionTerm;

    public Sprite sprite
    {
        get
        {
            // An empty path gives null without calling Resources; a path with no asset also ends
            // in null from Resources.Load.
            if (spritePath.Equals(string.Empty))
            {
                return null;
            }
            return Resources.Load<Sprite>(spritePath);
        }
    }

    public string myName
    {
        get
        {
            return LocalizationManager.GetTermTranslation(myNameTerm);
        }
    }

    public string description
    {
        get
        {
            return LocalizationManager.GetTermTranslation(descriptionTerm);
        }
    }
}
