/*
 * Outcome of a passive-skill upgrade check or request: a status, a skill level and an optional
 * server error.
 */
using MonsterTrainer;

public class UpgradePassiveSkillPetResult
{
    public enum Status
    {
        Unknown,
        Successful,
        NotEnoughGold,
        ErrorFromServer,
        IndexSkillIsWrong,
        IndexSkillIsMax,
        IndexSkillIsNotUnlocked,
        PassiveSkillIsNull,
        NotEnoughPetSacrifice,
        PetSacrificeIsBeingEquipped,
        PetSacrificeIsBeingLocked,
        PetSacrificeIsNotSameType
    }

    public Status status;
    /// <summary>
    /// -1 from the first checks, the current level at max level, the next level from later checks,
    /// and the skill's level after a server request.
    /// </summary>
    public int newLevel;
    public WSError error;

    public UpgradePassiveSkillPetResult()
    {

    }

    public void Init(Status _status, int _newLevel, WSError _error = null)
    {
        status = _status;
        newLevel = _newLevel;
        error = _error;
    }
}
