using UnityEngine;

[System.Serializable]
public class StackPassiveSkillInfo {
    // level of evolution that this passive skill can be unlocked
    // this passive skill only belong to mount
    public int levelEvolutionCanBeUnlocked;

    /// <summary>
    /// Must not be null, because PassiveSkillDetail reads info.myType for every entry.
    /// </summary>
    public IPassiveSkillInfo info;
}
