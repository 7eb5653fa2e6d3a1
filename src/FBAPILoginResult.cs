/*
 * Copies the error text and raw response from an SDK login result.
 */
using Facebook.Unity;

public class FBAPILoginResult
{
    public string Error;
    public string RawResult;

    public FBAPILoginResult(IResult result)
    {
        Error = result.Error;
        RawResult = result.RawResult;
    }
}
