/*
 * Copies the cancelled flag and error text from an SDK invite result.
 */
using Facebook.Unity;

public class FBAPIInviteResult
{
    public bool Cancelled;
    public string Error;

    public FBAPIInviteResult(IResult result)
    {
        Cancelled = result.Cancelled;
        Error = result.Error;
    }
}
