/*
 * Holds the list of stacked active skill entries for one data object.
 */
using System.Collections.Generic;

public class ActiveSkillData : DataObject<ActiveSkillData>
{
    public List<StackActiveSkillInfo> skillsInfo;
}
