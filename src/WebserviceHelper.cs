/*
 * Wraps the game's web-service calls in one lazily created singleton. InitInstance sets the base
 * URLs, HTTP timeouts and JSON float handling. The endpoint methods only build a URL or a WWWForm
 * and hand it to GetWS or PostWS. Those two attach token, server, language and optional checksum
 * headers, parse the reply envelope (s status, code, data), map data onto the caller's response
 * type and call back with success, error and result. A null reply may raise a retry popup, some
 * error codes send the player back to login, and failures are reported through LogError; image
 * downloads go to a separate loader.
 */
using UnityEngine;
using System.Collections;
using System.Security.Cryptography;
using System.Text;
using BestHTTP;
using LitJson;
using System.Collections.Generic;
using System;
using MonsterTrainer;


public class WebserviceHelper {

    /// <summary>
    /// Error with code 9001, used whenever BestHTTP finishes with a null response, i.e. a timeout
    /// or connection failure; its message is shown in the retry popups.
    /// </summary>
    public static WSError nullResponseError = new WSError(9001);
    /// <summary>
    /// Error with code 9002, used when a reply cannot be parsed or mapped;
    /// CheckValidForGeneralError turns it into a return-to-login popup when default handling is on.
    /// </summary>
    static WSError serverResponseError = new WSError(9002);

    #region HTTP DATA
	/// <summary>
	/// Sent as the server header on every GET and POST when it is not null.
	/// </summary>
	public string server;
    public string serviceCheckVersionURL;
    public string serviceBaseURL;
    /// <summary>
    /// Endpoint that LogError posts its diagnostic forms to; unlike the API URLs it is set by the
    /// field initializer, not by InitInstance.
    /// </summary>
    public string serviceLogErrorURL = "http://logs-01.loggly.com/inputs/YOUR_LOGGLY_TOKEN/tag/http/";
    public string chatSocketUrl;
    /// <summary>
    /// Default token header for requests that do not pass their own accessToken argument.
    /// </summary>
    public string accessToken;

    #endregion

    #region HTTP IMAGE
    /// <summary>
    /// Created in InitInstance; all image methods below delegate to it.
    /// </summary>
    WebserviceImageLoader imageLoader;
    #endregion


    #region HTTTP INSTANCE
    /// <summary>
    /// Backing field for Instance; values assigned to the shared object, such as accessToken and
    /// server, apply to every later request made through it.
    /// </summary>
    private static WebserviceHelper instance;
    public static WebserviceHelper Instance
    {
        get 
        {
            // The first read of Instance runs InitInstance, so HTTP and JSON settings are in place
            // before any request is built.
            if (instance == null)
            {
                InitInstance();
            }
            return instance;
        }
    }

    /// <summary>
    /// Calling this again replaces the instance, so any accessToken or server set on the previous
    /// object is dropped; the global HTTPManager and JsonMapper settings are simply applied again.
    /// </summary>
    public static void InitInstance()
    {
        instance = new WebserviceHelper();
        instance.serviceCheckVersionURL = "http://game-server.example/api";
        instance.serviceBaseURL = "http://game-server.example/api";
        instance.imageLoader = new WebserviceImageLoader();
        // Connect timeout 10 s, whole-request timeout 15 s; when either expires the callbacks
        // below receive a null response and treat it as nullResponseError.
        HTTPManager.ConnectTimeout = TimeSpan.FromSeconds(10);
        HTTPManager.RequestTimeout = TimeSpan.FromSeconds(15);
        HTTPManager.IsCachingDisabled = true;
        // LitJson has no built-in float support, so floats are written as doubles, and JSON
        // numbers read as double are converted back with Convert.ToSingle for float fields of
        // response types.
        JsonMapper.RegisterExporter<float>((obj, writer) => writer.Write(System.Convert.ToDouble(obj)));
        JsonMapper.RegisterImporter<double, float>((input) => System.Convert.ToSingle(input));
        // An idle time of zero means pooled connections are not kept open between requests.
        HTTPManager.MaxConnectionIdleTime = TimeSpan.FromSeconds(0);
    }

    #endregion

    #region PROCESS CONNECTION

    #region IMAGE
    /// <summary>
    /// Delegates to imageLoader with a null target; the overload below lets a caller pass an owner
    /// object, which DeleteImageOnFinishedAction can name later together with the uri.
    /// </summary>
    public BestHTTP.HTTPRequest GetImage(string uri, System.Action<Texture2D> onFinished)
    {
        return imageLoader.LoadImage(uri, onFinished, null);
    }

    public BestHTTP.HTTPRequest GetImage(string uri, object target, System.Action<Texture2D> onFinished)
    {
        return imageLoader.LoadImage(uri, onFinished, target);
    }

    public void DeleteImageOnFinishedAction(string uri, object target)
    {
        imageLoader.DeleteCallBack(uri, target);
    }

    /// <summary>
    /// Empties the loader's stored images first, then its pending callbacks.
    /// </summary>
    public void ClearImageCache()
    {
        imageLoader.ClearStore();
        imageLoader.ClearCallback();
    }

    #endregion

    #region JSON REQUEST
    /// <summary>
    /// Sends a GET and reports through onFinished(success, error, data). enableRetry defaults to
    /// false here, unlike PostWS. With handleDefaultError true, replies whose code is handled by
    /// CheckValidForGeneralError never reach onFinished. An accessToken argument overrides the
    /// instance token for this request only.
    /// </summary>
    public BestHTTP.HTTPRequest GetWS<T>(string uri, Action<bool, WSError, T> onFinished, bool enableRetry = false, bool handleDefaultError = true, string accessToken = null) where T : WSBaseDataResponse
    {
        if(GameSetting.gameMode == GameSetting.GameMode.test)
        {
            Debug.Log("GET SERVICE:" + uri);
        }
        
        // Runs when BestHTTP finishes. resp is null on timeout or connection failure; otherwise
        // the body is expected to be a JSON object with an integer s, an optional code and
        // optional data.
        HTTPRequest request = new HTTPRequest(new System.Uri(uri), (req, resp) =>
            {
                WSRootResponse rootResponse = null;
                if (resp == null)
                {
                    Debug.Log("RESPONSE IS NULL");
                    
                    // With retry on, the popup decides the outcome and rootResponse stays null, so
                    // the block after this if/else is skipped. Try Again reissues GetWS with the
                    // same uri, callback and enableRetry, with default handleDefaultError (true)
                    // and no explicit token. Cancel reports failure with null data.
                    if (enableRetry)
                    {
                        PopupManager.Instance.CreatePopupDialog(Constant.kWarning, nullResponseError.message, Constant.kTryAgain, Constant.kCancel, ()=>
                        {
                            GetWS<T>(uri, onFinished, enableRetry);
                        }, () =>
                        {
                            rootResponse = new WSRootResponse();
                            rootResponse.status = 0;
                            rootResponse.error = nullResponseError;

                            if (onFinished != null)
                                onFinished(rootResponse.status == 0 ? false : true, rootResponse.error, null);
                        }, true);
                    }
                    else
                    {
                        // Without retry, a 9001 envelope is built and processing continues below,
                        // so onFinished is still called with success false after the failure is
                        // logged.
                        rootResponse = new WSRootResponse();
                        rootResponse.status = 0;
                        rootResponse.error = nullResponseError;
                        LogError(this.accessToken, uri, null, null);
                    }
                }
                else
                {
                    try
                    {
                        if(GameSetting.gameMode == GameSetting.GameMode.test)
                        {
                            Debug.Log("RESPONSE:" + resp.DataAsText);
                        }
                        
                        // The cast fails if the body is a JSON array or scalar, and JsonMapper
                        // throws on malformed text; both cases land in the catch below.
                        IDictionary responseObject = (IDictionary)JsonMapper.ToObject(resp.DataAsText);
                        rootResponse = new WSRootResponse();
                        // Only s equal to 200 counts as success. Example: {"s":200,"data":{}}
                        // gives status 1, while {"s":400,"code":1001} gives status 0 with error
                        // code 1001. A missing or non-numeric s throws and the reply is treated as
                        // invalid.
                        rootResponse.status = int.Parse(responseObject["s"].ToString()) == 200 ? 1 : 0;
                        // An error object is created only when code is present and non-null, so a
                        // success can still carry a code and a failure without code leaves error
                        // null.
                        if(responseObject.Contains("code") && responseObject["code"] != null)
                        {
                            WSError error = new WSError();
                            error.code = int.Parse(responseObject["code"].ToString());
                            rootResponse.error = error;
						}
                        if (responseObject.Contains("data") && responseObject["data"] != null)
                        {
                            rootResponse.data = (JsonData)responseObject["data"];
                        }

                        // Keeps BestHTTP's cache flag so it can be copied onto the typed response
                        // further down.
                        rootResponse.isLoadedFromCache = resp.IsFromCache;
                    }
                    catch(Exception e)
                    {
                        // Any parse failure becomes status 0 with serverResponseError (9002); when
                        // handleDefaultError is on, that sends the player back to login instead of
                        // reaching onFinished.
                        Debug.Log("Response is not valid:" + e.Message);
						rootResponse = new WSRootResponse();
						rootResponse.status = 0;
						rootResponse.error = serverResponseError;
						LogError(this.accessToken, uri, null, resp.DataAsText);
                    }
                }

                if (rootResponse != null)
                {
                    // A reply without data gets an empty JSON object, so the mapping below yields
                    // a default-constructed T instead of failing on null.
                    if (rootResponse.data == null)
                    {
                        rootResponse.data = new JsonData();
                        rootResponse.data.SetJsonType(JsonType.Object);
                    }

                    T tData = null;
                    try
                    {
                        // Data is written back to JSON text and mapped onto T by member names; a
                        // shape mismatch throws, which turns even a status-1 reply into a 9002
                        // failure.
                        tData = JsonMapper.ToObject<T>(rootResponse.data.ToJson());
                    }
                    catch(Exception e)
                    {
                        rootResponse.status = 0;
						rootResponse.error = serverResponseError;
						LogError(this.accessToken, uri, null, resp.DataAsText, e.ToString());
                    }

                    if (rootResponse.error != null)
                    {
                        // Codes 8002 and 501 are also logged with the raw response text, in
                        // addition to any default handling.
                        if (rootResponse.error.code == 8002 || rootResponse.error.code == 501)
                        {
                            LogError(this.accessToken, uri, null, resp.DataAsText);
                        }
                    }

                    // When default handling applies and the code is 1001, 9000, 8002 or 9002, a
                    // popup is already showing and onFinished is never called, so callers must not
                    // rely on the callback for those codes.
                    if (handleDefaultError && !CheckValidForGeneralError(rootResponse))
                    {
                        return;
                    }

                    if (tData != null)
                    {
                        // The cache flag is copied only when mapping produced an object.
                        tData.isLoadedFromCache = rootResponse.isLoadedFromCache;
                    }
                    if(onFinished != null)
                    {
                        // Exceptions thrown by the caller's callback are caught and passed to
                        // LogError, so they do not escape into the HTTP library's completion
                        // handling.
                        try
                        {
                            onFinished(rootResponse.status == 0 ? false : true, rootResponse.error, tData);
                        }
                        catch(Exception e)
                        {
                            LogError(this.accessToken, uri, null, resp.DataAsText, e.ToString());
                        }
                        
                    }
            
                }

            });
       

		// All headers must be set before Send. An explicit accessToken argument wins over the
		// stored one; with neither, no token header is sent.
		if(accessToken != null)
		{
			request.SetHeader("accessToken", accessToken);
		}
		else if (this.accessToken != null)
        {
            request.SetHeader("accessToken", this.accessToken);
        }

        if(server != null)
        {
            request.SetHeader("server", server);
        }

        // When the application manager flags cheating, a random number from 0 to 9999 is sent as
        // the checksum header, different on each request.
        if (ApplicationManager.instance != null && ApplicationManager.instance.isCheatDetected)
        {
            request.SetHeader ("checksum", UnityEngine.Random.Range(0, 10000).ToString());
        }
        // hl carries the current localization language code on every request.
        request.SetHeader("hl", I2.Loc.LocalizationManager.CurrentLanguageCode);
        request.Send();

        return request;   
    }

    /// <summary>
    /// POST counterpart of GetWS with the same envelope parsing and error rules. enableRetry
    /// defaults to true, an optional WWWForm body is attached, and on timeouts the loading overlay
    /// is managed around the retry popup.
    /// </summary>
    public BestHTTP.HTTPRequest PostWS<T>(string uri, WWWForm fields, Action<bool, WSError, T> onFinished, bool enableRetry = true, bool handleDefaultError = true, string accessToken = null) where T : WSBaseDataResponse
    {
        if(GameSetting.gameMode == GameSetting.GameMode.test)
        {
            Debug.Log("POST SERVICE:" + uri);
        }

        HTTPRequest request = new HTTPRequest(new System.Uri(uri), HTTPMethods.Post, (req, resp) =>
            {
                WSRootResponse rootResponse = null;
                if (resp == null)
                {
                    //Response is null mean network timeout occur.
                    Debug.Log("RESPONSE IS NULL");
                    // Try Again shows the loading overlay again and reposts the same fields with
                    // handleDefaultError true and no explicit token. Cancel reports failure with
                    // null data. Until then rootResponse stays null, so nothing after this if/else
                    // runs.
                    if (enableRetry)
                    {
                        //Try again later, hide earlier first
                        LoadingCanvas.Instance.Hide();
                        PopupManager.Instance.CreatePopupDialog(Constant.kWarning, nullResponseError.message, Constant.kTryAgain, Constant.kCancel, () =>
                            {
                                LoadingCanvas.Instance.Show();
                                PostWS<T>(uri, fields, onFinished, enableRetry, true);
                            }, () =>
                            {
                                rootResponse = new WSRootResponse();
                                rootResponse.status = 0;
                                rootResponse.error = nullResponseError;

                                if (onFinished != null)
                                    onFinished(rootResponse.status == 0 ? false : true, rootResponse.error, null);
                            }, true);
                    }
                    else
                    {
                        // Without retry, the timeout is logged together with the posted fields and
                        // falls through to the common handling as a 9001 failure.
                        rootResponse = new WSRootResponse();
                        rootResponse.status = 0;
                        rootResponse.error = nullResponseError;
                        LogError(this.accessToken, uri, fields, null);
                    }
                }
                else
                {
                    try
                    {
                        if(GameSetting.gameMode == GameSetting.GameMode.test)
                        {
                            Debug.Log("RESPONSE:" + resp.DataAsText);
                        }

                        // Same envelope rules as GetWS: s of 200 gives status 1, code becomes the
                        // error, and data is kept when present and non-null.
                        IDictionary responseObject = (IDictionary)JsonMapper.ToObject(resp.DataAsText);
                        rootResponse = new WSRootResponse();
                        rootResponse.status = int.Parse(responseObject["s"].ToString()) == 200 ? 1 : 0;
                        if(responseObject.Contains("code") && responseObject["code"] != null)
                        {
                            WSError error = new WSError();
                            error.code = int.Parse(responseObject["code"].ToString());
                            rootResponse.error = error;
						}
						if (responseObject.Contains("data") && responseObject["data"] != null) {
							rootResponse.data = (JsonData)responseObject["data"];
						}
                    }
                    catch(Exception e)
                    {
                        // A body that is not a valid envelope is logged with the posted fields and
                        // becomes serverResponseError.
                        Debug.Log("Response is not valid:" + e.Message);
                        rootResponse = new WSRootResponse();
                        rootResponse.status = 0;
                        rootResponse.error = serverResponseError;
                        LogError(this.accessToken, uri, fields, resp.DataAsText);
                    }
                }

                if (rootResponse != null)
                {
                    // Missing data becomes an empty object so T can still be constructed.
                    if (rootResponse.data == null)
                    {
                        rootResponse.data = new JsonData();
                        rootResponse.data.SetJsonType(JsonType.Object);
                    }

                    T tData = null;
                    try
                    {
						// A mapping failure overrides even a status-1 reply with a 9002 failure.
						tData = JsonMapper.ToObject<T>(rootResponse.data.ToJson());
                    }
                    catch(Exception e)
                    {
                        rootResponse.status = 0;
                        rootResponse.error = serverResponseError;
                        LogError(this.accessToken, uri, null, resp.DataAsText, e.ToString());
                    }

                    
                    if (rootResponse.error != null)
                    {
                        if (rootResponse.error.code == 8002 || rootResponse.error.code == 501)
                        {
                            LogError(this.accessToken, uri, fields, resp.DataAsText);
                        }
                    }

                    // As in GetWS, a handled general error stops here without calling onFinished.
                    if (handleDefaultError && !CheckValidForGeneralError(rootResponse))
                    {
                        return;
                    }
                        
                   

                    if (tData != null)
                    {
                        tData.isLoadedFromCache = rootResponse.isLoadedFromCache;
                    }
                    if(onFinished != null)
                    {
                        try
                        {
                            // Status 1 maps to true and any other status to false.
                            onFinished(rootResponse.status == 0 ? false : true, rootResponse.error, tData);
                        }
                        catch(Exception e)
                        {
                            LogError(this.accessToken, uri, null, resp.DataAsText, e.ToString());
                        }
                    }
                }
            });


        // Token precedence matches GetWS: the argument first, then the stored token.
        if (accessToken != null)
        {
            request.SetHeader("accessToken", accessToken);
        }
        else if (this.accessToken != null)
        {
            request.SetHeader("accessToken", this.accessToken);
        }

        if(server != null)
        {
            request.SetHeader("server", server);
        }

        request.SetHeader("hl", I2.Loc.LocalizationManager.CurrentLanguageCode);

        if (ApplicationManager.instance != null && ApplicationManager.instance.isCheatDetected)
        {
            request.SetHeader ("checksum", UnityEngine.Random.Range(0, 10000).ToString());
        }

        // Null fields sends a POST without a form body; the empty-route calls below, such as
        // StartGame and ExtendPetSlot, depend on this.
        if (fields != null)
        {
            request.SetFields(fields);
        }
        request.Send();

        return request;
    }

    /// <summary>
    /// Returns the MD5 digest of the UTF-8 bytes as 32 lowercase hex characters. Each of the 16
    /// bytes is formatted as two uppercase digits with X2, then the whole string is lowercased. An
    /// empty input still gives a 32-character hash; a null input throws in GetBytes.
    /// </summary>
    public string CalculateMD5Hash(string input)
    {
        MD5 md5 = System.Security.Cryptography.MD5.Create();
        byte[] inputBytes = System.Text.Encoding.UTF8.GetBytes(input);
        byte[] hash = md5.ComputeHash(inputBytes);

        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < hash.Length; i++)
        {
            sb.Append(hash[i].ToString("X2"));
        }
        return sb.ToString().ToLower();
    }


    /// <summary>
    /// Fire-and-forget report. Builds a form from whichever of requestUrl, fields, response and
    /// exception are non-null, adds the userId when known and posts it to serviceLogErrorURL. The
    /// completion handler is empty, so a failed report is ignored.
    /// </summary>
    public void LogError(string accessToken, string requestUrl, WWWForm fields, string response, string exception = null)

    {
        string uri = serviceLogErrorURL;
        WWWForm formEx = new WWWForm();
        if (requestUrl != null)
        {
            formEx.AddField("requestUrl", requestUrl);
        }
        if (fields != null)
        {
            // The original form body is decoded as ASCII, so any non-ASCII bytes in it appear as
            // '?' in the logged text.
            formEx.AddField("fields", System.Text.Encoding.ASCII.GetString(fields.data));

        }
        if (response != null)
        {
            formEx.AddField("response", response);
        }
        if (exception != null)
        {
            formEx.AddField("exception", exception);
        }
        // Each link is checked so that logging still works when no player data is loaded.
        if (DataManager.Instance != null && DataManager.Instance.playerData != null && DataManager.Instance.playerData.userId != null)
        {
            formEx.AddField("userId", DataManager.Instance.playerData.userId);
        }
       
        HTTPRequest request = new HTTPRequest(new System.Uri(uri), HTTPMethods.Post, (req, resp) =>
        {

        });

        request.SetFields(formEx);
        request.Send();

    }


    /// <summary>
    /// Shows an error popup that returns the player to the login scene and returns false for codes
    /// 1001, 9000, 8002 and 9002; both branches also hide the loading overlay first. Any other
    /// code, or no error at all, returns true. 9001 is not in the list, so timeouts reach the
    /// caller's callback.
    /// </summary>
    bool CheckValidForGeneralError(WSRootResponse rootResponse)
    {
        if (rootResponse.error != null)
        {
            if (rootResponse.error.code == 1001)
            {
                LoadingCanvas.Instance.Hide();
                PopupManager.Instance.CreatePopupMessage(Constant.kError, rootResponse.error.message, Constant.kOk, () =>
                {
                    ApplicationManager.instance.BackToSceneLogin();
                });
                return false;
            }
            else if (rootResponse.error.code == 9002 || rootResponse.error.code == 8002 || rootResponse.error.code == 9000)
            {
                LoadingCanvas.Instance.Hide();
                PopupManager.Instance.CreatePopupMessage(Constant.kError, rootResponse.error.message, Constant.kOk, () =>
                {
                    ApplicationManager.instance.BackToSceneLogin();
                });
                return false;
            }
        }
        return true;
    }

	 

    #endregion

    #endregion

    #region CHECK VERSION FOR GAME
    /// <summary>
    /// Answers synchronously with true and sends no request.
    /// </summary>
    public void CheckAppAvailableOnItunes(Action<bool> onFinished)
    {
        onFinished(true);
    }
    #endregion
  

    #region LOGIN

    /// <summary>
    /// Retry and default error handling are both off, so a timeout or error code reaches onFinished
    /// directly, with no popup or redirect to login. Example: version 1.2 and os ios give
    /// /game/version?v=1.2&amp;os=ios appended to the check-version URL.
    /// </summary>
    public BestHTTP.HTTPRequest CheckVersion(string gameVersion, string os, Action<bool, WSError, WSCheckVersionResponse> onFinished)
    {
        string uri = serviceCheckVersionURL + "/game/version?v=" + gameVersion +
            "&os=" + os;
        return GetWS<WSCheckVersionResponse>(uri, onFinished, false, false);
    }

    /// <summary>
    /// The build version is cast to int before it is appended. All parameters are inserted as they
    /// are, without URL encoding, and like CheckVersion this call turns off retry and default error
    /// handling.
    /// </summary>
    public BestHTTP.HTTPRequest Login(string kind, string loginToken, string deviceId, Action<bool, WSError, WSLoginResponse> onFinished,string xctFBAccessToken = "")
    {
        int version = (int)GameSetting.buildVersion;
        
        string uri = serviceBaseURL + "/user/login?kind=" + kind +
            "&loginToken=" + loginToken +
            "&deviceId=" + deviceId +
            "&version=" + version +
            "&xctFbAccessToken=" + xctFBAccessToken;
        return GetWS<WSLoginResponse>(uri, onFinished, false, false);
    }

    /// <summary>
    /// mountType is sent as its integer value.
    /// </summary>
    public BestHTTP.HTTPRequest ChooseName(string name, IMountInfo.MountType mountType, Action<bool, WSError, WSSelectNameResponse> onFinished)
    {
        string uri = serviceBaseURL + "/user/name";
        WWWForm fields = new WWWForm();
        fields.AddField("name", name);
        fields.AddField("mountType", (int)mountType);
        return PostWS<WSSelectNameResponse>(uri, fields, onFinished);
    }

    /// <summary>
    /// The stage enum is sent as its integer value in sbsStage.
    /// </summary>
    public BestHTTP.HTTPRequest FinishTutorial(StepByStepTutorialStage stage,Action<bool, WSError, WSFinishTutorialResponse> onFinished)
    {
        Debug.Log("sbsStage:" + stage);

        string uri = serviceBaseURL + "/user/tutorial";
        WWWForm fields = new WWWForm();
        fields.AddField("sbsStage", (int)stage);
        return PostWS<WSFinishTutorialResponse>(uri, fields, onFinished);
    }
    #endregion

    #region HOME SCREEN
    public BestHTTP.HTTPRequest GetHomeScreenData(Action<bool, WSError, WSHomeScreenResponse> onFinished)
    {
        string uri = serviceBaseURL + "/game/home";
        // Uses the GetWS defaults: no retry popup, default error handling on.
        return GetWS<WSHomeScreenResponse>(uri, onFinished);
    }
    #endregion

    #region MAGIC PET
    public BestHTTP.HTTPRequest GetListPet(Action<bool, WSError, WSGetListPetResponse> onFinished)
    {
        string uri = serviceBaseURL + "/pettomon/list";
        // This GET opts into the retry popup on timeout.
        return GetWS<WSGetListPetResponse>(uri, onFinished, true);
    }

    #endregion

    #region LEADER BOARD

    public BestHTTP.HTTPRequest LoadLeaderboard(Action<bool, WSError, WSLeaderboardResponse> onFinished)
    {
        string uri = serviceBaseURL + "/leaderboard/global";
        return GetWS<WSLeaderboardResponse>(uri, onFinished);
    }

    /// <summary>
    /// eventId is appended to the query string as it is.
    /// </summary>
    public BestHTTP.HTTPRequest LoadDungeonEventPrize(string eventId, Action<bool, WSError, WSDungeonEventPrizeResponse> onFinished)
    {
        string uri = serviceBaseURL + "/event/dungeonprizeboard?eventId=" + eventId;
        return GetWS<WSDungeonEventPrizeResponse>(uri, onFinished);
    }

    public BestHTTP.HTTPRequest LoadEventLeaderboard(string eventId, Action<bool, WSError, WSEventLeaderboardResponse> onFinished)
    {
        string uri = serviceBaseURL + "/leaderboard/event?eventId=" + eventId;
        return GetWS<WSEventLeaderboardResponse>(uri, onFinished);
    }

    public BestHTTP.HTTPRequest LoadFriendLeaderboard(Action<bool, WSError, WSFriendLeaderboardResponse> onFinished)
    {
        string uri = serviceBaseURL + "/leaderboard/friend";
        return GetWS<WSFriendLeaderboardResponse>(uri, onFinished);
    }

    public BestHTTP.HTTPRequest LoadGlobalLeaderboard(string accessToken, Action<bool, WSError, WSGlobalLeaderboardResponse> onFinished)
    {
        string uri = serviceBaseURL + "/leaderboard";
        return GetWS<WSGlobalLeaderboardResponse>(uri, onFinished);
    }
    #endregion

    #region REFILL STAMINA
    /// <summary>
    /// Uses the PostWS defaults, so a timeout offers the retry popup.
    /// </summary>
    public BestHTTP.HTTPRequest SendStamina(string fbId, Action<bool, WSError, WSSendEnergyResponse> onFinished)
    {
        string uri = serviceBaseURL + "/sendstamina";
        WWWForm fields = new WWWForm();
        fields.AddField("fbId", fbId);
        return PostWS<WSSendEnergyResponse>(uri, fields, onFinished);
    }

    public BestHTTP.HTTPRequest UseRefillStaminaPack(Action<bool, WSError, WSBaseDataResponse> onFinished)
    {
        string uri = serviceBaseURL + "/refill";
        // No form body: PostWS skips SetFields when fields is null.
        return PostWS<WSBaseDataResponse>(uri, null, onFinished);
    }
    #endregion

    #region TEST TIMEOUT
    /// <summary>
    /// Empty POST to the timeout test route; its reply goes through the same null-response and
    /// retry handling as any PostWS call.
    /// </summary>
    public BestHTTP.HTTPRequest TestTimeOut(Action<bool, WSError, WSBaseDataResponse> onFinished)
    {
        string uri = serviceBaseURL + "/test/timeout";
        return PostWS<WSBaseDataResponse>(uri, null, onFinished);
    }
    #endregion

    #region GOLD BAR
    public BestHTTP.HTTPRequest InviteFriend(Action<bool, WSError, WSBaseDataResponse> onFinished)
    {
        
        string uri = serviceBaseURL + "/user/invite";
        return PostWS<WSBaseDataResponse>(uri, null, onFinished);
    }
    #endregion

    #region CONSUMABLE ITEM
    /// <summary>
    /// The enum type and the quantity are both sent as integers.
    /// </summary>
    public BestHTTP.HTTPRequest BuyConsumableItem(ConsumableItemInfo.Type _type, int _quantity, Action<bool, WSError, WSBuyConsumableItemResponse> _onFinished)
    {
        string uri = serviceBaseURL + "/consumableItem/buy";
        WWWForm fields = new WWWForm();
        fields.AddField("type", (int)_type);
        fields.AddField("quantity", _quantity);
        return PostWS<WSBuyConsumableItemResponse>(uri, fields, _onFinished);
    }
    #endregion

    #region EGG HATCH & OPEN
    public BestHTTP.HTTPRequest HatchEgg(int slotIndex, Action<bool, WSError, WSBaseDataResponse> onFinished)
    {
        string uri = serviceBaseURL + "/egg/hatch";
        WWWForm fields = new WWWForm();
        fields.AddField("slotIndex", slotIndex);
        return PostWS<WSBaseDataResponse>(uri, fields, onFinished);
    }

    /// <summary>
    /// Retry is disabled, so a timeout goes straight to onFinished as a 9001 failure instead of
    /// offering a resend.
    /// </summary>
    public BestHTTP.HTTPRequest OpenEgg(int slotIndex, Action<bool, WSError, WSOpenHatchedEggResponse> onFinished)
    {
        string uri = serviceBaseURL + "/egg/open";
        WWWForm fields = new WWWForm();
        fields.AddField("slotIndex", slotIndex);
        return PostWS<WSOpenHatchedEggResponse>(uri, fields, onFinished, false);
    }

    /// <summary>
    /// Also disables retry, like OpenEgg.
    /// </summary>
    public BestHTTP.HTTPRequest OpenEggNow(int slotIndex, Action<bool, WSError, WSOpenHatchedEggNowResponse> onFinished)
    {
        string uri = serviceBaseURL + "/egg/openNow";
        WWWForm fields = new WWWForm();
        fields.AddField("slotIndex", slotIndex);
        return PostWS<WSOpenHatchedEggNowResponse>(uri, fields, onFinished, false);
    }
    #endregion

    #region POST AFTER PLAYING GAME
    /// <summary>
    /// Empty POST with default retry and error handling.
    /// </summary>
    public BestHTTP.HTTPRequest StartGame(Action<bool, WSError, WSStartGameResponse> onFinished)
    {
        string uri = serviceBaseURL + "/game/start";
        return PostWS<WSStartGameResponse>(uri, null, onFinished);
    }

    /// <summary>
    /// Builds the end-of-run form from plain numeric fields, optional JSON-text fields for
    /// missions, consumables and event statistics, and an MD5 checksum over selected values. The
    /// request always has retry enabled.
    /// </summary>
    public BestHTTP.HTTPRequest PostScore(string _idGame, int _score, int _gold, int _numMonsterKilled,
        List<WSMissionStatistic> _missionStatistics, List<ConsumableItemDetail> _consumableItems, int _egg, int _petExpGain, string _requestFriend,
        List<EventInGameStatistic> _listEventStatistics, Action<bool, WSError, WSPostScoreResponse> _onFinished)
    {
        string uri = serviceBaseURL + "/game/end";
        WWWForm fields = new WWWForm();
        fields.AddField("gameId", _idGame);
        fields.AddField("score", _score);
        fields.AddField("gold", _gold);
        fields.AddField("monster", _numMonsterKilled);

        // Each mission statistic becomes a {type, quantity} object in one JSON array; the field is
        // omitted for a null or empty list.
        if (_missionStatistics != null && _missionStatistics.Count > 0)
        {
            JsonData jsonData = new JsonData();
            for (int i = 0; i < _missionStatistics.Count; i++)
            {
                JsonData data = new JsonData();
                data["type"] = _missionStatistics[i].type;
                data["quantity"] = _missionStatistics[i].quantity;
                jsonData.Add(data);
            }
            fields.AddField("missionStatistics", jsonData.ToJson());
        }

        if (_consumableItems != null && _consumableItems.Count > 0)
        {
            JsonData jsonData = new JsonData();
            for (int i = 0; i < _consumableItems.Count; i++)
            {
                // Items with zero or negative quantity are skipped, so the array can end up with
                // nothing in it.
                if (_consumableItems[i].quantity > 0)
                {
                    JsonData data = new JsonData();
                    data["type"] = (int)_consumableItems[i].type;
                    data["quantity"] = _consumableItems[i].quantity;
                    jsonData.Add(data);
                }
            }
            // A JsonData only becomes an array on its first Add, so IsArray is false when every
            // item was skipped; the check then leaves the field out rather than sending an untyped
            // value.
            if (jsonData.IsArray && jsonData.Count > 0)
            {
                fields.AddField("consumableItems", jsonData.ToJson());
            }
        }
        fields.AddField("egg", _egg);

        // The checksum input order is game id, score, egg, gold, monsters, pet exp, then the fixed
        // literal, which differs from the order the fields are added. Example: id g1, score 120,
        // egg 1, gold 30, monsters 5 and pet exp 0 give g112013050 followed by the literal, hashed
        // to lowercase hex. Any change in order changes the hash.
        string checkSumString = _idGame;
        checkSumString += _score.ToString();
        checkSumString += _egg.ToString();
        checkSumString += _gold.ToString();
        checkSumString += _numMonsterKilled.ToString();
        checkSumString += _petExpGain.ToString();
        checkSumString += "MonsterTrainer";

        string checkSum = CalculateMD5Hash(checkSumString);
        fields.AddField("checksum", checkSum);

        fields.AddField("petExpGain", _petExpGain);
        // requestFriend is sent only when it is non-empty.
        if(_requestFriend != null && _requestFriend.Length > 0)
            fields.AddField("requestFriend", _requestFriend);

        // Event statistics become an array of {eventType, data} objects; event types other than
        // the three cases below add nothing.
        if (_listEventStatistics != null && _listEventStatistics.Count > 0)
        {
            JsonData jsonData = new JsonData();
            for (int i = 0; i < _listEventStatistics.Count; i++)
            {
                JsonData jData = null;
                JsonData jDataArray = null;
                // A null detail list throws here. Each detail is cast to the class that matches
                // its event type, so a mismatched detail object throws InvalidCastException.
                for (int j = 0; j < _listEventStatistics[i].listEventStatisticDetail.Count; j++)
                {
                    JsonData jsonDataDetail = null;
                    switch (_listEventStatistics[i].eventType)
                    {
                        // Kill-enemy events: each detail with a positive count becomes {type,
                        // quantity}, and all of them are collected into one jDataArray for this
                        // event.
                        case IEventData.Type.EventInGame_00:
                        case IEventData.Type.EventInGame_01:
                            //khong co enemy nao de kill thi khong add vao
                            if (((Event_KillEnemies_Statistic_Detail)_listEventStatistics[i].listEventStatisticDetail[j]).myValue <= 0)
                                break;
                            jsonDataDetail = new JsonData();
                            jsonDataDetail["type"] = (int)((Event_KillEnemies_Statistic_Detail)_listEventStatistics[i].listEventStatisticDetail[j]).typeEnemy;
                            jsonDataDetail["quantity"] = ((Event_KillEnemies_Statistic_Detail)_listEventStatistics[i].listEventStatisticDetail[j]).myValue;
                            break;
                        // Word-collection events: each detail with non-empty words adds its own
                        // {eventType, data:{value}} entry directly, so one event can yield several
                        // entries.
                        case IEventData.Type.EventInGame_04:
                            //khong co tu nao thi khong add vao
                            if(string.IsNullOrEmpty(((Event_CollectWordItem_Statistic_Detail)_listEventStatistics[i].listEventStatisticDetail[j]).words))
                                break;
                            jData = new JsonData();
                            jData["eventType"] = (int)_listEventStatistics[i].eventType;
                            jData["data"] = new JsonData();
                            jData["data"]["value"] = ((Event_CollectWordItem_Statistic_Detail)_listEventStatistics[i].listEventStatisticDetail[j]).words;
                            jsonData.Add(jData);
                            break;
                    }

                    // Only kill-enemy details set jsonDataDetail, and the array is created lazily,
                    // so an event with no counted kills adds nothing.
                    if (jsonDataDetail != null)
                    {
                        if (jDataArray == null)
                        {
                            jDataArray = new JsonData();
                        }
                        jDataArray.Add(jsonDataDetail);
                    }
                }
                // After all details, one entry per event wraps the collected kill array. Example:
                // counts 3 and 0 for two enemy types give data holding only the entry with
                // quantity 3.
                if (jDataArray != null)
                {
                    jData = new JsonData();
                    jData["eventType"] = (int)_listEventStatistics[i].eventType;
                    jData["data"] = jDataArray;
                    jsonData.Add(jData);
                }
            }
            // The same untyped-JsonData guard as for consumables: eventData is sent only when at
            // least one entry was added.
            if (jsonData.IsArray && jsonData.Count > 0)
            {
                if (GameSetting.isTestMode)
                {
                    Debug.Log(jsonData.ToJson());
                }
                fields.AddField("eventData", jsonData.ToJson());
            }
        }

        Debug.Log(Encoding.ASCII.GetString(fields.data));
        // Logs the encoded form body, then posts with retry explicitly enabled.
        return PostWS<WSPostScoreResponse>(uri, fields, _onFinished, true);
    }
    #endregion

    #region REVIVE
    /// <summary>
    /// Default PostWS behaviour: retry popup on timeout and general errors handled.
    /// </summary>
    public BestHTTP.HTTPRequest Revive(string _idGame, Action<bool, WSError, WSReviveResponse> _onFinished)
    {
        string uri = serviceBaseURL + "/game/revive";
        WWWForm fields = new WWWForm();
        fields.AddField("gameId", _idGame);
        return PostWS<WSReviveResponse>(uri, fields, _onFinished);
    }
    #endregion

    #region TREASURE HUNT
    public BestHTTP.HTTPRequest GetTreasureHuntData(Action<bool, WSError, WSGetTreasureHuntResponse> onFinished)
    {
        string uri = serviceBaseURL + "/treasureHunt/list";
        return GetWS<WSGetTreasureHuntResponse>(uri, onFinished);
    }

    public BestHTTP.HTTPRequest RefreshTreasureHunt(Action<bool, WSError, WSRefreshTreasureHuntResponse> onFinished)
    {
        string uri = serviceBaseURL + "/treasureHunt/refresh";
        return PostWS<WSRefreshTreasureHuntResponse>(uri, null, onFinished);
    }

    /// <summary>
    /// mountType goes into the mount field as an integer.
    /// </summary>
    public BestHTTP.HTTPRequest StartHunting(string landId, IMountInfo.MountType mountType, Action<bool, WSError, WSStartHuntingResponse> onFinished)
    {
        string uri = serviceBaseURL + "/treasureHunt/hunt";
        WWWForm fields = new WWWForm();
        fields.AddField("landId", landId);
        fields.AddField("mount", (int)mountType);
        return PostWS<WSStartHuntingResponse>(uri, fields, onFinished);
    }

    /// <summary>
    /// slotIndex is sent under the field name index.
    /// </summary>
    public BestHTTP.HTTPRequest UnlockHuntingSlot(int slotIndex, Action<bool, WSError, WSGeneralCashResponse> onFinished)
    {
        string uri = serviceBaseURL + "/treasureHunt/unlock";
        WWWForm fields = new WWWForm();
        fields.AddField("index", slotIndex);
        return PostWS<WSGeneralCashResponse>(uri, fields, onFinished);
    }

    public BestHTTP.HTTPRequest FinishHuntingNow(string landId, Action<bool, WSError, WSFinishHuntingNowResponse> onFinished)
    {
        string uri = serviceBaseURL + "/treasureHunt/finish";
        WWWForm fields = new WWWForm();
        fields.AddField("landId", landId);
        return PostWS<WSFinishHuntingNowResponse>(uri, fields, onFinished);
    }

    public BestHTTP.HTTPRequest ClaimHuntingReward(string landId, Action<bool, WSError, WSClaimHuntingRewardResponse> onFinished)
    {
        string uri = serviceBaseURL + "/treasureHunt/receive";
        WWWForm fields = new WWWForm();
        fields.AddField("landId", landId);
        return PostWS<WSClaimHuntingRewardResponse>(uri, fields, onFinished);
    }
    #endregion

    #region EQUIPMENT
    /// <summary>
    /// Equip and unequip send the same two fields and differ only in the route.
    /// </summary>
    public BestHTTP.HTTPRequest EquipEquipment(IMountInfo.MountType mountType, string equipmentId, Action<bool, WSError, WSBaseDataResponse> onFinished)
    {
        string uri = serviceBaseURL + "/equipment/equip";
        WWWForm fields = new WWWForm();
        fields.AddField("equipmentId", equipmentId);
        fields.AddField("mount", (int)mountType);
        return PostWS<WSBaseDataResponse>(uri, fields, onFinished);
    }

    public BestHTTP.HTTPRequest UnEquipEquipment(IMountInfo.MountType mountType, string equipmentId, Action<bool, WSError, WSBaseDataResponse> onFinished)
    {
        string uri = serviceBaseURL + "/equipment/unequip";
        WWWForm fields = new WWWForm();
        fields.AddField("equipmentId", equipmentId);
        fields.AddField("mount", (int)mountType);
        return PostWS<WSBaseDataResponse>(uri, fields, onFinished);
    }

    public BestHTTP.HTTPRequest SellEquipment(IMountInfo.MountType mountType, string equipmentId, Action<bool, WSError, WSGoldResponse> onFinished)
    {
        string uri = serviceBaseURL + "/equipment/sell";
        WWWForm fields = new WWWForm();
        fields.AddField("equipmentId", equipmentId);
        fields.AddField("mount", (int)mountType);
        Debug.Log("EquipemtID:" + equipmentId);
        Debug.Log("Mount:" + mountType);
        return PostWS<WSGoldResponse>(uri, fields, onFinished);
    }

    #endregion

    #region PURCHASE
    /// <summary>
    /// The store receipt is passed through unchanged as receiptdata, together with the package id.
    /// </summary>
    public BestHTTP.HTTPRequest BuyDiamondFromApple(string package, string receipt, Action<bool, WSError, WSDiamondResponse> onFinished)
    {

        string uri = serviceBaseURL + "/purchase/apple";
        WWWForm fields = new WWWForm();
        fields.AddField("receiptdata", receipt);
        fields.AddField("package", package);
        return PostWS<WSDiamondResponse>(uri, fields, onFinished);
    }

    /// <summary>
    /// Android purchases add signature and transaction id to the same receipt and package fields.
    /// </summary>
    public BestHTTP.HTTPRequest BuyDiamondFromGoogle(string package, string receipt, string signature, string transactionId, Action<bool, WSError, WSDiamondResponse> onFinished)
    {

        string uri = serviceBaseURL + "/purchase/android";
        WWWForm fields = new WWWForm();
        fields.AddField("receiptdata", receipt);
        fields.AddField("signature", signature);
        fields.AddField("package", package);
        fields.AddField("transactionid", transactionId);
        Debug.Log(Encoding.ASCII.GetString(fields.data));
        return PostWS<WSDiamondResponse>(uri, fields, onFinished);
    }

    #region RESOURCE
    /// <summary>
    /// A GET mapped onto the same response type as the purchase calls.
    /// </summary>
    public BestHTTP.HTTPRequest RefreshResource(Action<bool, WSError, WSDiamondResponse> onFinished)
    {
        string uri = serviceBaseURL + "/resource/refresh";
        return GetWS<WSDiamondResponse>(uri, onFinished);
    }

    /// <summary>
    /// package is sent as an integer here, unlike the string package of the store purchase calls.
    /// </summary>
    public BestHTTP.HTTPRequest ExchangeDiamondToGold(int package, Action<bool, WSError, WSGeneralCashResponse> onFinished)
    {
        string uri = serviceBaseURL + "/purchase/gold";
        WWWForm fields = new WWWForm();
        fields.AddField("package", package);
        return PostWS<WSGeneralCashResponse>(uri, fields, onFinished);
    }

    public BestHTTP.HTTPRequest ExchangeDiamondToWing(int package, Action<bool, WSError, WSExchangeDiamondToWingResponse> onFinished)
    {
        string uri = serviceBaseURL + "/purchase/wing";
        WWWForm fields = new WWWForm();
        fields.AddField("package", package);
        return PostWS<WSExchangeDiamondToWingResponse>(uri, fields, onFinished);
    }
    #endregion
    #endregion

    #region MERGE ACCOUNT
    /// <summary>
    /// The token goes into the form field fbAccesstoken, with that exact casing.
    /// </summary>
    public BestHTTP.HTTPRequest MergeFBAccount(string fbAccessToken, Action<bool, WSError, WSBaseDataResponse> onFinished)
    {

        string uri = serviceBaseURL + "/user/merge";
        WWWForm fields = new WWWForm();
        fields.AddField("fbAccesstoken", fbAccessToken);
        return PostWS<WSBaseDataResponse>(uri, fields, onFinished);
    }

    /// <summary>
    /// An empty form object is posted rather than null, so SetFields still runs, with no fields.
    /// </summary>
    public BestHTTP.HTTPRequest DeleteAccount(Action<bool, WSError, WSBaseDataResponse> onFinished)
    {

        string uri = serviceBaseURL + "/user/delete";
        WWWForm fields = new WWWForm();
        return PostWS<WSBaseDataResponse>(uri, fields, onFinished);
    }
    #endregion

    #region LOG OUT
    /// <summary>
    /// Sends Unity's SystemInfo.deviceUniqueIdentifier as deviceId.
    /// </summary>
    public BestHTTP.HTTPRequest Logout(Action<bool, WSError, WSBaseDataResponse> onFinished)
    {

        string uri = serviceBaseURL + "/user/deactive";
        WWWForm fields = new WWWForm();
        fields.AddField("deviceId", SystemInfo.deviceUniqueIdentifier);
        return PostWS<WSBaseDataResponse>(uri, fields, onFinished);
    }
    #endregion

    #region GIFT CODE
    public BestHTTP.HTTPRequest SubmitGiftCode(string giftCode, Action<bool, WSError, WSSubmitGiftCodeResponse> onFinished)
    {

        string uri = serviceBaseURL + "/user/giftcode";
        WWWForm fields = new WWWForm();
        fields.AddField("code", giftCode);
        return PostWS<WSSubmitGiftCodeResponse>(uri, fields, onFinished);
    }
    #endregion

    #region SHOP
    public BestHTTP.HTTPRequest GetShopData(Action<bool, WSError, WSGetShopDataResponse> onFinished)
    {
        string uri = serviceBaseURL + "/shop/list";
        return GetWS<WSGetShopDataResponse>(uri, onFinished);
    }

    /// <summary>
    /// Retry is disabled, as with OpenEgg; the item id enum is sent as an integer.
    /// </summary>
    public BestHTTP.HTTPRequest BuyEgg(ItemInfo.ItemID eggId, Action<bool, WSError, WSBuyEggResponse> onFinished)
    {
        string uri = serviceBaseURL + "/shop/buy";
        WWWForm fields = new WWWForm();
        fields.AddField("id", (int)eggId);
        return PostWS<WSBuyEggResponse>(uri, fields, onFinished, false);
    }

    public BestHTTP.HTTPRequest BuySoulstone(ItemInfo.ItemID id, Action<bool, WSError, WSBuySoulstoneResponse> onFinished)
    {
        string uri = serviceBaseURL + "/shop/soulStone";
        WWWForm fields = new WWWForm();
        fields.AddField("id", (int)id);
        return PostWS<WSBuySoulstoneResponse>(uri, fields, onFinished);
    }

    /// <summary>
    /// Empty POST; RefreshSoulstoneShop below uses a different route and response type.
    /// </summary>
    public BestHTTP.HTTPRequest RefreshSoulstone(Action<bool, WSError, WSRefreshSoulstoneResponse> onFinished)
    {
        string uri = serviceBaseURL + "/shop/soulStoneRefresh";
        return PostWS<WSRefreshSoulstoneResponse>(uri, null, onFinished);
    }

    public BestHTTP.HTTPRequest RefreshSoulstoneShop(Action<bool, WSError, WSRefreshSoulstoneShopResponse> onFinished)
    {
        string uri = serviceBaseURL + "/shop/resetSoulStoneShop";
        return PostWS<WSRefreshSoulstoneShopResponse>(uri, null, onFinished);
    }

    public BestHTTP.HTTPRequest GetCashShopData(Action<bool, WSError, WSGetCashShopDataResponse> onFinished)
    {
        string uri = serviceBaseURL + "/shop/specialpack";
        return GetWS<WSGetCashShopDataResponse>(uri, onFinished);
    }
    #endregion

    #region MISSION
    /// <summary>
    /// Mission rewards are claimed through the purchase route.
    /// </summary>
    public BestHTTP.HTTPRequest ClaimMissionReward(string missionId, Action<bool, WSError, WSClaimMissionRewardResponse> onFinished)
    {
        string uri = serviceBaseURL + "/purchase/mission";
        WWWForm fields = new WWWForm();
        fields.AddField("missionId", missionId);
        return PostWS<WSClaimMissionRewardResponse>(uri, fields, onFinished);
    }
    #endregion

    #region MAILBOX
    public BestHTTP.HTTPRequest GetMailBox(Action<bool, WSError, WSMailBoxResponse> onFinished)
    {
        string uri = serviceBaseURL + "/mail/box";
        return GetWS<WSMailBoxResponse>(uri, onFinished);
    }

    public BestHTTP.HTTPRequest ClaimMailBoxReward(string mailId, Action<bool, WSError, WSClaimRewardMailBoxResponse> onFinished)
    {
        string uri = serviceBaseURL + "/mail/claim";
        WWWForm fields = new WWWForm();
        fields.AddField("mailId", mailId);
        return PostWS<WSClaimRewardMailBoxResponse>(uri, fields, onFinished);
    }

    /// <summary>
    /// No request is made. The callback runs synchronously with success, no error and an empty
    /// response, and null is returned, so callers must not use the returned request.
    /// </summary>
    public BestHTTP.HTTPRequest HasSeenMailbox(Action<bool, WSError, WSBaseDataResponse> onFinished)
    {
        WSBaseDataResponse baseDataResponse = new WSBaseDataResponse();
        onFinished(true, null, baseDataResponse);
        return null;
    }
    #endregion

    #region SUBSCRIBE
    /// <summary>
    /// The form carries email and suggestion, and the reply is mapped to WSRootResponse, which
    /// therefore meets the WSBaseDataResponse constraint of PostWS.
    /// </summary>
    public BestHTTP.HTTPRequest Subcribe(string token, string email, string suggestion, Action<bool, WSError, WSRootResponse> onFinished)
    {
        string uri = string.Format("{0}/game/suggestion", serviceBaseURL);
        WWWForm fields = new WWWForm();
        fields.AddField("email", email);
        fields.AddField("suggestion", suggestion);
        return PostWS<WSRootResponse>(uri, fields, onFinished);
    }
    #endregion

    #region ANNOUNCEMENT

    /// <summary>
    /// Retry and default error handling are both off, so error codes reach onFinished without
    /// popups or a redirect.
    /// </summary>
    public BestHTTP.HTTPRequest GetAnnouncement(Action<bool, WSError, WSAnnouncementResponse> onFinished)
    {
        string uri = string.Format("{0}/announcement", serviceBaseURL);
        return GetWS<WSAnnouncementResponse>(uri, onFinished, false, false);
    }
    #endregion

    #region ROULET
    /// <summary>
    /// type is posted as a plain integer.
    /// </summary>
    public BestHTTP.HTTPRequest RollRoulet(int type, Action<bool, WSError, WSRollRouletResponse> onFinished)
    {
        string uri = string.Format("{0}/game/luckyWheel", serviceBaseURL);
        WWWForm fields = new WWWForm();
        fields.AddField("type", type);
        return PostWS<WSRollRouletResponse>(uri, fields, onFinished);
    }

    #endregion

    #region PETTOMON
    /// <summary>
    /// Use magic pet to leveling another pet
    /// </summary>
    /// <param name="_petId">pet that want to level up</param>
    /// <param name="_listIdPetSacrifice">pets of materials to level</param>
    /// <param name="_onFinished">callback function</param>
    public BestHTTP.HTTPRequest LevelingPet(string _petId, List<string> _listIdPetSacrifice, Action<bool, WSError, WSLevelingPetResponse> _onFinished)
    {
        string uri = serviceBaseURL + "/pettomon/leveling";
        WWWForm fields = new WWWForm();
        fields.AddField("petId", _petId);
        // Sacrifice ids become a JSON string array, so ids a and b give foods=["a","b"]; the field
        // is omitted when the list is null or empty.
        if (_listIdPetSacrifice != null && _listIdPetSacrifice.Count > 0)
        {
            JsonData jsonData = new JsonData();
            for (int i = 0; i < _listIdPetSacrifice.Count; i++)
            {
                JsonData foodId = new JsonData(_listIdPetSacrifice[i]);
                jsonData.Add(foodId);
            }
            fields.AddField("foods", jsonData.ToJson());
        }
        return PostWS<WSLevelingPetResponse>(uri, fields, _onFinished);
    }


    /// <summary>
    /// Use magic pet to evolve another pet
    /// </summary>
    /// <param name="_petId">pet that want to evole</param>
    /// <param name="_listIdPetSacrifice">pets of materials to evolution</param>
    /// <param name="_onFinished">callback function</param>
    public BestHTTP.HTTPRequest EvolvePet(string _petId, List<string> _listIdPetSacrifice, Action<bool, WSError, WSEvolvePetResponse> _onFinished)
    {
        string uri = serviceBaseURL + "/pettomon/evolve";
        WWWForm fields = new WWWForm();
        fields.AddField("petId", _petId);
        // Same foods encoding as LevelingPet.
        if (_listIdPetSacrifice != null && _listIdPetSacrifice.Count > 0)
        {
            JsonData jsonData = new JsonData();
            for (int i = 0; i < _listIdPetSacrifice.Count; i++)
            {
                JsonData foodId = new JsonData(_listIdPetSacrifice[i]);
                jsonData.Add(foodId);
            }
            fields.AddField("foods", jsonData.ToJson());
        }
        return PostWS<WSEvolvePetResponse>(uri, fields, _onFinished);
    }

    /// <summary>
    /// Use magic pet to upgrade another pet skills
    /// </summary>
    /// <param name="_petId">pet is selected for update skill</param>
    /// <param name="_indexSkill">Is instead of id of pet skill show on the popup manager</param>
    /// <param name="_listIdPetSacrifice">list id of pets to upgrade selected pet</param>
    /// <param name="_onFinished">call back function</param>
    public BestHTTP.HTTPRequest UpgradePassiveSkillPet(string _petId, int _indexSkill, List<string> _listIdPetSacrifice, Action<bool, WSError, WSUpgradePassiveSkillPetResponse> _onFinished)
    {
        string uri = serviceBaseURL + "/pettomon/upgrade";
        WWWForm fields = new WWWForm();
        fields.AddField("petId", _petId);
        fields.AddField("passiveSkillIndex", _indexSkill);
        // Only the first sacrifice id is sent; a null or empty list throws before any request is
        // made.
        fields.AddField("foodId", _listIdPetSacrifice[0]);
        return PostWS<WSUpgradePassiveSkillPetResponse>(uri, fields, _onFinished);
    }

    /// <summary>
    /// Equip a pet to pet pos
    /// We have fix num for pet slot. It = 2
    /// </summary>
    /// <param name="_petId">Selected petId for equipment</param>
    /// <param name="_pos">pet slot, It equal 0 or 1</param>
    /// <param name="_onFinished">callback function</param>
    public BestHTTP.HTTPRequest EquipPet(string _petId, int _pos, Action<bool, WSError, WSBaseDataResponse> _onFinished)
    {
        string uri = serviceBaseURL + "/pettomon/equip";
        WWWForm fields = new WWWForm();
        fields.AddField("petId", _petId);
        fields.AddField("pos", _pos);
        return PostWS<WSBaseDataResponse>(uri, fields, _onFinished);
    }


    /// <summary>
    /// Take off a pet in magic slot. We have only 2 magic slots: 0 and 1
    /// </summary>
    /// <param name="_petId">Id of the pet that remove from magic slot</param>
    /// <param name="_pos">pet slot, It equal 0 or 1</param>
    /// <param name="_onFinished">Call Back function or handle data after get response from server</param>
    public BestHTTP.HTTPRequest UnEquipPet(string _petId, int _pos, Action<bool, WSError, WSBaseDataResponse> _onFinished)
    {
        string uri = serviceBaseURL + "/pettomon/unequip";
        WWWForm fields = new WWWForm();
        fields.AddField("petId", _petId);
        fields.AddField("pos", _pos);
        return PostWS<WSBaseDataResponse>(uri, fields, _onFinished);
    }


    /// <summary>
    /// Sell a pet to get gold
    /// </summary>
    /// <param name="_petId">Id of the pet that wanna remov from magic slot and sell it</param>
    /// <param name="_onFinished">call back function.</param>
    public BestHTTP.HTTPRequest SellPet(string _petId, Action<bool, WSError, WSSellPet> _onFinished)
    {
        string uri = serviceBaseURL + "/pettomon/sell";
        WWWForm fields = new WWWForm();
        fields.AddField("petId", _petId);
        return PostWS<WSSellPet>(uri, fields, _onFinished);
    }

    /// <summary>
    /// Lock or unlock pet
    /// </summary>
    /// <param name="_petId">Id of the pet that want to lock</param>
    /// <param name="_onFinished">call bacll function</param>
    public BestHTTP.HTTPRequest LockPet(string _petId, Action<bool, WSError, WSLockPet> _onFinished)
    {
        string uri = serviceBaseURL + "/pettomon/lock";
        WWWForm fields = new WWWForm();
        fields.AddField("petId", _petId);
        return PostWS<WSLockPet>(uri, fields, _onFinished);
    }

    /// <summary>
    /// Get all details magic pet of player
    /// </summary>
    /// <param name="_onFinished">Call back function</param>
    public BestHTTP.HTTPRequest GetPettoDex(Action<bool, WSError, WSGetPettoDexResponse> _onFinished)
    {
        string uri = serviceBaseURL + "/pettomon/dex";
        // This GET opts into the retry popup on timeout.
        return GetWS<WSGetPettoDexResponse>(uri, _onFinished, true);
    }
    #endregion

    #region MOUNT
    /// <summary>
    /// select _mountType to mount in next game
    /// </summary>
    /// <param name="_mountType"><type> 0-Mambo </param>
    public BestHTTP.HTTPRequest SellectMount(IMountInfo.MountType _mountType, Action<bool, WSError, WSBaseDataResponse> onFinished)
    {
        string uri = serviceBaseURL + "/quadevia/select";
        WWWForm fields = new WWWForm();
        // Convert.ToInt32 on the enum gives its underlying integer, the same as a cast.
        fields.AddField("mount", System.Convert.ToInt32(_mountType));
        return PostWS<WSBaseDataResponse>(uri, fields, onFinished);
    }

    /// <summary>
    /// get info of mount
    /// </summary>
    /// <param name="_mountType"><type>0 - Mambo</type></param>
    public BestHTTP.HTTPRequest SummonMount(IMountInfo.MountType _mountType, Action<bool, WSError, WSSummonMountResponse> onFinished)
    {
        string uri = serviceBaseURL + "/quadevia/summon";
        WWWForm fields = new WWWForm();
        fields.AddField("mount", System.Convert.ToInt32(_mountType));
        return PostWS<WSSummonMountResponse>(uri, fields, onFinished);
    }

    /// <summary>
    /// Feed mount above current level 
    /// </summary>
    /// <param name="_mountType"><type>0 - Mambo</type></param>
    public BestHTTP.HTTPRequest FeedMount(IMountInfo.MountType _mountType, Action<bool, WSError, WSFeedMountResponse> _onFinished)
    {
        string uri = serviceBaseURL + "/quadevia/feed";
        WWWForm fields = new WWWForm();
        fields.AddField("mount", System.Convert.ToInt32(_mountType));
        return PostWS<WSFeedMountResponse>(uri, fields, _onFinished);
    }

    /// <summary>
    /// Feed mount to refresh exp
    /// </summary>
    /// <param name="_mountType"><type>0 - Mambo</type></param>
    public BestHTTP.HTTPRequest FeedRefreshMount(IMountInfo.MountType _mountType, Action<bool, WSError, WSFeedRefreshMountResponse> _onFinished)
    {
        string uri = serviceBaseURL + "/quadevia/feedrefresh";
        WWWForm fields = new WWWForm();
        fields.AddField("mount", System.Convert.ToInt32(_mountType));
        return PostWS<WSFeedRefreshMountResponse>(uri, fields, _onFinished);
    }


    /// <summary>
    /// Evolve a mount
    /// </summary>
    /// <param name="_mountType"><type>0 - Mambo</type></param>
    public BestHTTP.HTTPRequest EvolveMount(IMountInfo.MountType _mountType, Action<bool, WSError, WSEvolveMountResponse> _onFinished)
    {
        string uri = serviceBaseURL + "/quadevia/evolve";
        WWWForm fields = new WWWForm();
        fields.AddField("mount", System.Convert.ToInt32(_mountType));
        return PostWS<WSEvolveMountResponse>(uri, fields, _onFinished);
    }


    /// <summary>
    /// Upgrade a mount skill
    /// </summary>
    /// <param name="_mountType"><type>0 - Mambo</type></param>
    /// <param name="_indexSkill">index start = 1 or instead skill Id 2, 4, 8</param>
    public BestHTTP.HTTPRequest UpgradeMountSkill(IMountInfo.MountType _mountType, int _indexSkill, Action<bool, WSError, WSUpgradeMountSkillResponse> _onFinished)
    {
        string uri = serviceBaseURL + "/quadevia/upgrade";
        WWWForm fields = new WWWForm();
        fields.AddField("mount", System.Convert.ToInt32(_mountType));
        // skillIndex is sent as given; no mapping is applied here.
        fields.AddField("skillIndex", _indexSkill);
        return PostWS<WSUpgradeMountSkillResponse>(uri, fields, _onFinished);
    }
    #endregion

    #region PET SLOT
    /// <summary>
    /// Add another pet slot in magic pet list
    /// </summary>
    public BestHTTP.HTTPRequest ExtendPetSlot(Action<bool, WSError, WSExtendPetSlot> _onFinished)
    {
        string uri = serviceBaseURL + "/pettomon/widen";
        // Empty POST; PostWS sends no form body.
        return PostWS<WSExtendPetSlot>(uri, null, _onFinished);
    }
    #endregion

    #region EQUIPMNET SLOT
    /// <summary>
    /// Add another equipment slot
    /// </summary>
    public BestHTTP.HTTPRequest ExtendEquipmentSlot(Action<bool, WSError, WSExtendEquipmentSlot> _onFinished)
    {
        string uri = serviceBaseURL + "/equipment/extend";
        return PostWS<WSExtendEquipmentSlot>(uri, null, _onFinished);
    }
    #endregion

    #region DUNGEON EVENT

    public BestHTTP.HTTPRequest StartDungeonEvent(IEventData.Type _eventType, string _eventId, List<IMountInfo.MountType> _listMountInterChange, Action<bool, WSError, WSStartDungeonEventResponse> onFinished)
    {
        string uri = serviceBaseURL + "/event/startGame";
        WWWForm fields = new WWWForm();
        fields.AddField("eventId", _eventId);
        Debug.Log("EventID = "+_eventId);
        // mountTypes is sent only for DungeonEvent_01. A null or empty list is sent as the literal
        // [], so the field is always present for that type. Example: mount types with values 0 and
        // 2 give [0,2].
        if (_eventType == IEventData.Type.DungeonEvent_01)
        {
            if (_listMountInterChange != null && _listMountInterChange.Count > 0)
            {
                JsonData jsonData = new JsonData();
                for (int i = 0; i < _listMountInterChange.Count; i++)
                {
                    jsonData.Add((int)_listMountInterChange[i]);
                }
                fields.AddField("mountTypes", jsonData.ToJson());
            }
            else
            {
                fields.AddField("mountTypes", "[]");
            }
        }
        return PostWS<WSStartDungeonEventResponse>(uri, fields, onFinished);
    }

    public BestHTTP.HTTPRequest PostScoreDungeonEvent(string _gameId, string _eventId,
        int _score, int _gold, int _totalItemEvent, Action<bool, WSError, WSPostScoreDungeonEventResponse> _onFinished)
    {
        string uri = serviceBaseURL + "/event/endGame";
        WWWForm fields = new WWWForm();
        fields.AddField("gameId", _gameId);
        fields.AddField("eventId", _eventId);
        fields.AddField("score", _score);
        fields.AddField("gold", _gold);
        fields.AddField("itemEvent", _totalItemEvent);
        // The checksum covers game id, event id, score and gold plus the fixed literal; itemEvent
        // is sent but not hashed. Example: g1, e7, 50 and 10 hash the string g1e75010 followed by
        // the literal.
        string checkSum = CalculateMD5Hash(_gameId + _eventId + _score.ToString() + _gold.ToString() + "MonsterTrainer");
        fields.AddField("checksum", checkSum);
        // The form body is logged only in test mode.
        if(GameSetting.isTestMode)
        {            
            Debug.Log(Encoding.ASCII.GetString(fields.data));
        }
        return PostWS<WSPostScoreDungeonEventResponse>(uri, fields, _onFinished);
    }

    /// <summary>
    /// Sends the game and event ids with the default retry and error handling.
    /// </summary>
    public BestHTTP.HTTPRequest ReviveInDungeonEvent(string _gameId, string _eventId, Action<bool, WSError, WSReviveInDungeonEventResponse> _onFinished)
    {
        string uri = serviceBaseURL + "/event/revive";
        WWWForm fields = new WWWForm();
        fields.AddField("gameId", _gameId);
        fields.AddField("eventId", _eventId);
        return PostWS<WSReviveInDungeonEventResponse>(uri, fields, _onFinished);
    }

    public BestHTTP.HTTPRequest RestoreDungeonEventKey(string _eventId, Action<bool, WSError, WSRestoreDungeonEventKeyResponse> _onFinished)
    {
        string uri = serviceBaseURL + "/event/restore";
        WWWForm fields = new WWWForm();
        fields.AddField("eventId", _eventId);
        return PostWS<WSRestoreDungeonEventKeyResponse>(uri, fields, _onFinished);
    }
    #endregion
}
