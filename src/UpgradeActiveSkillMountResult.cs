/*
 * Holds the outcome of upgrading a mount's active skill: a status, including reasons tied to the
 * skill index, the resulting level, and an error that stays null unless Init is given one.
 */
using UnityEngine;

public class UpgradeActiveSkillMountResult {
    public enum Status {
        Unknown,

        Successful,
        ErrorFromServer,
        NotBeSummonedYet,
        NotEnoughGold,
        NotEnoughSoulStone,
        IndexSkillIsWrong,
        IndexSkillIsMax,
        IndexSkillIsNotUnlocked,
        SkillIsNull
    }

    public Status status;
    public int newLevel;

    public WSError error;

    public UpgradeActiveSkillMountResult(){

    }

    public void Init ( Status _status, int _newLevel, WSError _error = null ) {
        status = _status;
        newLevel = _newLevel;
        error = _error;
    }
}
