/*
 * Copies the cancelled flag and error text from an SDK app-request result.
 */
using Facebook.Unity;

public class FBAPIAppRequestResult
{
    public bool Cancelled;
    public string Error;

    public FBAPIAppRequestResult(IResult result)
    {
        Cancelled = result.Cancelled;
        Error = result.Error;
    }
}
