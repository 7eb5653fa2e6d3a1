/// <summary>
/// Preview or outcome of leveling a pet: a status with the resulting level, exp and gold cost, all
/// set in one Init call; CheckLeveling fills all three even when it fails.
/// </summary>
public class LevelingPetResult
{
    public enum Status
    {
        Unknown,
        Successful,
        ErrorFromServer,
        NotEnoughGold,
        NotEnoughPetSacrifice,
        PetSacrificeIsBeingEquipped,
        PetSacrificeIsBeingLocked,
        CanEvolve
    }

    public Status status;
    public int newLevel;
    public int newExp;
    public int goldNeedToLeveling;

    public LevelingPetResult()
    {

    }

    public void Init(Status _status, int _newLevel, int _newExp, int _goldNeedToLeveling)
    {
        status = _status;
        newLevel = _newLevel;
        newExp = _newExp;
        goldNeedToLeveling = _goldNeedToLeveling;
    }
}
