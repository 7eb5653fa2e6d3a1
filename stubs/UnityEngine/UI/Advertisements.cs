// A stand-in for Unity Advertisements, the ads service: no ad is ever ready, and showing one fails.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool isInitialized { get { return false; } }

        public static bool IsReady(string placementId) { return false; }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            if (showOptions != null && showOptions.resultCallback != null)
            {
                Action<ShowResult> callback = showOptions.resultCallback;
                EngineLoop.Post(() => callback(ShowResult.Failed));
            }
        }
    }
}
