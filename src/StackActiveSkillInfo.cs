/// <summary>
/// Pairs an active skill with the evolution level that unlocks it.
/// </summary>
[System.Serializable]
public class StackActiveSkillInfo
{
    // level of evolution that this active skill can be unlocked
    public int levelEvolutionCanBeUnlocked;

    public IActiveSkillInfo info;
}
