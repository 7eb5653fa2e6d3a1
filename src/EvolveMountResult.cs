/*
 * Carries the outcome of a mount evolution request. Init fills the status, the new evolution
 * level, the new attack power, the list of passive skills that were unlocked, and an error that
 * stays null unless one is passed.
 */
using UnityEngine;
using System.Collections.Generic;

public class EvolveMountResult {
    public enum Status {
        Unknown,

        Successful,
        ErrorFromServer,
        NotEnoughSoulStone,
        NotEnoughGold,
        NotEnoughDiamond,
        NotBeSummonedYet,
        MaxLevelEvolution
    }

    public Status status;
    public int newLevelEvolution;
    public float newAtkPower;
    public List<PassiveSkillDetail> listPassiveSkillUnlocked;

    public WSError error;

    public EvolveMountResult(){

    }

    public void Init ( Status _status, int _newLevelEvolution, float _newAtkPower, List<PassiveSkillDetail> _listPassiveSkillUnlocked, WSError _error = null ) {
        status = _status;
        newAtkPower = _newAtkPower;
        newLevelEvolution = _newLevelEvolution;
        listPassiveSkillUnlocked = _listPassiveSkillUnlocked;
        error = _error;
    }
}
