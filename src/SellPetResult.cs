/// <summary>
/// Outcome of a pet sale: a status plus an optional server error that Init leaves null by default.
/// </summary>
public class SellPetResult
{
    public enum Status
    {
        Unknown,
        PetIsBeingLocked,
        Successful,
        ErrorFromServer
    }

    public Status status;
    public WSError error;

    public SellPetResult()
    {

    }

    public void Init(Status _status, WSError _error = null)
    {
        status = _status;
        error = _error;
    }
}
