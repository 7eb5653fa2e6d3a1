/*
 * Display data for special packs: package ids, localization terms and background sprites. Names
 * and descriptions are translated through I2 LocalizationManager on every read.
 */
using I2.Loc;
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SpecialPackUI
{
    public string packageId;
    public string nameTerm;
    public string descriptionTerm;
    public Sprite background;

    public string myName
    {
        get
        {
            return LocalizationManager.GetTermTranslation(nameTerm);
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

public class SpecialPackUIInfo : DataObject<SpecialPackUIInfo>
{
    public List<SpecialPackUI> packs;
}
