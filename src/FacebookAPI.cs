/*
 * Thin static wrapper over the Facebook Unity SDK covering status properties, init, login with a
 * fixed permission list, app requests, a feed post and clearing of pending requests. LogIn,
 * InvitePlayer and SendObject turn the SDK result into a small result class before calling back,
 * and they skip the callback when none was given. AskForHelp passes the SDK callback straight
 * through. Both Graph calls return early when the user is not logged in.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;

public static class FacebookAPI
{
    static readonly List<string> readPermissions = new List<string>() { "public_profile", "email", "user_friends" };

    public static bool IsInitialized
    {
        get { return FB.IsInitialized; }
    }

    public static bool IsLoggedIn
    {
        get { return FB.IsLoggedIn; }
    }

    public static string AccessTokenString
    {
        // Null when no access token is held.
        get { return AccessToken.CurrentAccessToken != null ? AccessToken.CurrentAccessToken.TokenString : null; }
    }

    public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
    {
        FB.Init(onInitComplete, onHideUnity);
    }

    public static void LogIn(Action<FBAPILoginResult> callback)
    {
        // Asks for the three permissions listed above; the wrapper is built only when a callback
        // exists.
        FB.LogInWithReadPermissions(readPermissions, (ILoginResult result) =>
        {
            if (callback != null)
            {
                callback(new FBAPILoginResult(result));
            }
        });
    }

    public static void LogOut()
    {
        FB.LogOut();
    }

    public static void InvitePlayer(Uri appLinkUrl, Uri previewImageUrl, Action<FBAPIInviteResult> callback)
    {
        // The link string becomes the request message and the preview image URL becomes its data,
        // or an empty string when there is no image; no recipient list is passed.
        FB.AppRequest(appLinkUrl.ToString(), data: previewImageUrl != null ? previewImageUrl.ToString() : string.Empty, callback: (IAppRequestResult result) =>
        {
            if (callback != null)
            {
                callback(new FBAPIInviteResult(result));
            }
        });
    }

    public static void SendObject(string message, List<string> to, string objectId, Action<FBAPIAppRequestResult> callback)
    {
        // Sends to the given recipients with objectId as the request data.
        FB.AppRequest(message, to, data: objectId, callback: (IAppRequestResult result) =>
        {
            if (callback != null)
            {
                callback(new FBAPIAppRequestResult(result));
            }
        });
    }

    public static void AskForHelp(string message, string objectId, List<string> to, FacebookDelegate<IAppRequestResult> callback)
    {
        FB.AppRequest(message, to, data: objectId, callback: callback);
    }

    public static void DoPostScreenShot(string message, Action onSuccess = null, Action onFailed = null)
    {
        // Not being logged in counts as failure, and onFailed runs at once, before any network
        // call.
        if (!IsLoggedIn)
        {
            if (onFailed != null)
            {
                onFailed();
            }
            return;
        }
        // Only the message field is sent to the feed.
        Dictionary<string, string> formData = new Dictionary<string, string>();
        formData["message"] = message;
        FB.API("/me/feed", HttpMethod.POST, (IGraphResult result) =>
        {
            // A cancelled result or any non-empty error counts as failure.
            bool failed = result.Cancelled || !string.IsNullOrEmpty(result.Error);
            Action callback = failed ? onFailed : onSuccess;
            if (callback != null)
            {
                callback();
            }
        }, formData);
    }

    public static void ResetAllRequest()
    {
        if (!IsLoggedIn)
        {
            return;
        }
        // Reads the pending app requests and sends a DELETE for each entry that has an id. A
        // cancelled or failed read, a missing data list, or entries that are not dictionaries are
        // skipped without notice.
        FB.API("/me/apprequests", HttpMethod.GET, (IGraphResult result) =>
        {
            if (result.Cancelled || !string.IsNullOrEmpty(result.Error) || result.ResultDictionary == null)
            {
                return;
            }
            object data;
            if (!result.ResultDictionary.TryGetValue("data", out data) || !(data is IEnumerable))
            {
                return;
            }
            foreach (object request in (IEnumerable)data)
            {
                IDictionary<string, object> item = request as IDictionary<string, object>;
                object id;
                if (item != null && item.TryGetValue("id", out id))
                {
                    // The deletes have no callback, so their outcome is not checked.
                    FB.API("/" + id, HttpMethod.DELETE);
                }
            }
        });
    }
}
