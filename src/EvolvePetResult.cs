/*
 * Carries the outcome of an evolve check or request: a status, the level, evolution level and
 * level cap to show, the passive skills gained, and an optional server error; Init sets every
 * field in one call.
 */
using System.Collections.Generic;

public class EvolvePetResult
{
    public enum Status
    {
        Unknown,
        Successful,
        ErrorFromServer,
        NotEnoughGold,
        CanNotEvolve,
        NotEnoughPetSacrifice,
        PetSacrificeIsBeingEquipped,
        PetSacrificeIsBeingLocked,
        PetSacrificeIsNotEqualLevelEvolution
    }

    public Status status;
    public int newLevel;
    public int newLevelEvolution;
    public int newLevelCap;
    /// <summary>
    /// Null for checks and for server errors; after a successful Evolve it holds just the newly
    /// added skill, or is empty when the server sent none.
    /// </summary>
    public List<PassiveSkillDetail> listPassiveSkillUnlocked;
    public WSError error;

    public EvolvePetResult()
    {

    }

    public void Init(Status _status, int _newLevel, int _newLevelEvolution, int _newLevelCap, List<PassiveSkillDetail> _listPassiveSkillUnlocked, WSError _error = null)
    {
        status = _status;
        newLevel = _newLevel;
        newLevelEvolution = _newLevelEvolution;
        newLevelCap = _newLevelCap;
        listPassiveSkillUnlocked = _listPassiveSkillUnlocked;
        error = _error;
    }
}
