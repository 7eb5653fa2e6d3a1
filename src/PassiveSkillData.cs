/*
 * Data asset listing skill infos paired with their unlock evolution levels.
 */
using UnityEngine;
using System.Collections.Generic;

public class PassiveSkillData : DataObject<PassiveSkillData> {
    public List<StackPassiveSkillInfo> skillsInfo;
}
