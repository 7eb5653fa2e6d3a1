/*
 * Maps each equipment stat id to a localization term, with editor menu helpers and lookup by id.
 */
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;

[System.Serializable]
public class StatDescription
{
    public EquipmentItemStatId statId;

    public string descriptionTerm;

    public string description
    {
        get
        {
            return LocalizationManager.GetTermTranslation(descriptionTerm);
        }
    }
}

public class EquipmentStatDescription : DataObject<EquipmentStatDescription>
{
    public List<StatDescription> statDescriptions;

    [ContextMenu("Log")]
    public void LogAllDescription()
    {

        string log = string.Empty;

        // Each description is translated on read and appended after a newline, so the log starts
        // with an empty line.
        statDescriptions.ForEach(x => log += "\n" + x.description);
        Debug.Log(log);
    }

    [ContextMenu("Create Description Term")]
    public void CreateDescriptionTerm()
    {
        statDescriptions.ForEach(x =>
        {
            // Overwrites any existing term with EquipmentStat/ followed by the enum name.
            x.descriptionTerm = "EquipmentStat/" + x.statId;
        });
    }

    public StatDescription GetStatDescriptionWithId(EquipmentItemStatId id)
    {
        // Returns the first entry with this id, or null when none matches.
        return statDescriptions.Find(item => item.statId == id);
    }
}
