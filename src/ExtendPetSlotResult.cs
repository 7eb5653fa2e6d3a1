/// <summary>
/// Outcome of extending pet slots: a status plus an optional server error that Init leaves null by
/// default.
/// </summary>
public class ExtendPetSlotResult
{
    public enum Status
    {
        Unknown,
        Successful,
        NotEnoughGold,
        NotEnoughDiamond,
        MaximumSlot,
        ErrorFromServer
    }

    public Status status;
    public WSError error;

    public ExtendPetSlotResult()
    {

    }

    public void Init(Status _status, WSError _error = null)
    {
        status = _status;
        error = _error;
    }
}
