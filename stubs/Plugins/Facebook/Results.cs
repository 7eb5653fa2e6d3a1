// A plain stand-in for the Facebook SDK's results (sign-in, not rebuilt): every answer is a cancelled one.
using System.Collections.Generic;

namespace Facebook.Unity
{
    public interface IResult
    {
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
        string RawResult { get; }
        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public interface IAppRequestResult : IResult
    {
        string RequestID { get; }
        IEnumerable<string> To { get; }
    }

    public interface IGraphResult : IResult
    {
        IList<object> ResultList { get; }
    }

    /// <summary>
    /// Every result here reports a cancel with no error, whatever was asked, while the Facebook
    /// SDK's results carry what the platform answered.
    /// </summary>
    class CancelledResult : IResult
    {
        public string Error { get { return null; } }
        public IDictionary<string, object> ResultDictionary { get { return new Dictionary<string, object>(); } }
        public string RawResult { get { return "{\"cancelled\":true}"; } }
        public bool Cancelled { get { return true; } }
    }

    class LoginResult : CancelledResult, ILoginResult
    {
        public AccessToken AccessToken { get { return null; } }
    }

    class AppRequestResult : CancelledResult, IAppRequestResult
    {
        public string RequestID { get { return null; } }
        public IEnumerable<string> To { get { return new string[0]; } }
    }

    class GraphResult : CancelledResult, IGraphResult
    {
        public IList<object> ResultList { get { return new List<object>(); } }
    }
}
