/*
 * Sends the game client's HTTP form requests to a game server and turns the JSON replies into
 * CResponse objects for callbacks. CServer is a lazily created singleton that keeps the server
 * URLs, the session key and one protocol object per feature area. A request goes through
 * CompleteRequest, which adds the shared fields, headers and signature, and then through
 * GetResponse, which posts it, parses the reply and copies server-side errors into the response.
 * Timeouts and transport errors become dialogs that offer a retry or send the player back to the
 * title scene. HandleError reacts to error codes, and on an expired session it logs in again and
 * replays the saved request.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using System;
using System.Security.Cryptography;
using System.Linq;
using System.Xml.Linq;
using System.Text;
using Shield;
using Shield.Dialog;
using Shield.Network;
using UniRx;
/// <summary>
/// Holds every piece of network state the client shares (URLs, keys, the saved request for replay,
/// the reconnect flag), so all feature protocols reach the server through this one component.
/// </summary>
public class CServer : MonoBehaviour
{
    private static CServer instance;
    /// <summary>
    /// The first read creates a GameObject that persists across scene loads and adds this component
    /// to it. Unity runs Awake inside AddComponent, so the URLs and protocol objects are ready
    /// before the getter returns.
    /// </summary>
    public static CServer Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = new GameObject("Server Protocol");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<CServer>();
            }
            return instance;
        }
    }

    /// <summary>
    /// Changed only by SwitchServer and read by GetResponse to pick the fake path. Awake chooses
    /// URLs from Configuration and leaves this field at NONE.
    /// </summary>
    private SERVER_TYPE serverType = SERVER_TYPE.NONE;
    public enum SERVER_TYPE
    {
        NONE,
        MAIN,
        TESTINTERNAL,
        TESTEXTERNAL,
        QAEXTERNAL,
        QAINTERNAL,
        FAKE
    }

    /// <summary>
    /// Base for plain requests; GetServerURL appends an action path to it, or to url_secure when
    /// secure is requested.
    /// </summary>
    private string url;
    private string url_secure;
    private string infoserver_url;

    ///지우지 말기;

    private static class Protocol
    {
        /// <summary>
        /// Action paths relative to the base URL; login and createAccount pass them to GetResponse.
        /// </summary>
        public const string login = "/plugin/logicServer/user/login";
        public const string createAccount = "/plugin/logicServer/user/createUser";
    }

    ///지우지 말기;

    public CommonProtocol Common { get; private set; }

    public CharacterProtocol Character { get; private set; }

    public AccessoryProtocol Accessory { get; private set; }
    
    public InventoryProtocol Inventory { get; private set; }
    
    public ItemProtocol Item { get; private set; }
    
    public GachaProtocol Gacha { get; private set; }
    
    public FriendProtocol Friend { get; private set; }
    
    public UserProtocol User { get; private set; }

    public StoryProtocol Story { get; private set; }

    public DeckProtocol Deck { get; private set; }

    public GiftProtocol GiftBox { get; private set; }

    public RaidbossProtocol Raidboss { get; private set; }

    public TutorialProtocol Tutorial { get; private set; }

    public ShopProtocol Shop { get; private set; }

    public AttendanceProtocol Attendance { get; private set; }

    public int progressPercent;
    /// <summary>
    /// IsWaitingResponse reports true only while this count is above zero.
    /// </summary>
    private int waitingResponseCount;

    /// <summary>
    /// Timeout in seconds that ConnectException uses when it resends a request; GetResponse uses
    /// its own fixed 15-second timeout instead.
    /// </summary>
    public static float timeout = 15f;

    /// <summary>
    /// Runs the callback on the main thread after the given number of seconds, scaled by
    /// Time.timeScale through WaitForSeconds. The coroutine belongs to this component.
    /// </summary>
    public void PostDelayed(System.Action callback, float time)
    {
        StartCoroutine(PostDelayedCoroutine(callback, time)); 
    }

    private IEnumerator PostDelayedCoroutine(System.Action callback, float time)
    {
        yield return new WaitForSeconds(time);
        callback();
    }
    bool retryGetSessionKey=false;
    struct RETRY_PACKET
    {
        public WWWForm postData;
        public CResponse res;
        public System.Action<CResponse> callback;
        public bool secure;
        public bool showLoadingCircle;
    }
    List<RETRY_PACKET> retryPackets = new List<RETRY_PACKET>();
    List<float> lastLatencies = new List<float>();

    public UnityEngine.WWWForm savePostData;

    /// <summary>
    /// Picks the URLs from Configuration.Instance.ServerType. The TESTINTERNAL and TESTEXTERNAL
    /// cases set only url, and types with no case leave all three URLs unchanged. The protocol
    /// objects are then created once for the life of the component.
    /// </summary>
    private void Awake()
    {
        switch (Configuration.Instance.ServerType)
        {
            case SERVER_TYPE.FAKE:
                url = "http://nstest.devserver.example:7000";
                url_secure = "data/FakeServer";
                infoserver_url = "data/FakeServer";
                break;
            case SERVER_TYPE.TESTINTERNAL:
                url = Configuration.Instance.TestInternalServerURL;
                break;
            case SERVER_TYPE.TESTEXTERNAL:
                url = Configuration.Instance.TestExternalServerURL;
                break;
            case SERVER_TYPE.MAIN:
                url = Configuration.Instance.MainServerURL;
                url_secure = Configuration.Instance.MainServerURLSecure;
                infoserver_url = Configuration.Instance.MainInfoServerURL;
                break;
            case SERVER_TYPE.QAEXTERNAL:                
                url = Configuration.Instance.QaExternalServerURL;
                url_secure = Configuration.Instance.QaExternalServerURLSecure;
                infoserver_url = Configuration.Instance.QaExternalInfoServerURL;
                break;
            case SERVER_TYPE.QAINTERNAL:
                url = Configuration.Instance.QaInternalServerURL;
                url_secure = Configuration.Instance.QaInternalServerURLSecure;
                infoserver_url = Configuration.Instance.QaInternalInfoServerURL;
                break;
        }

        // The three key fields get fixed initial values here for every server type; login later
        // replaces sessionKey with the one the server returns.
        accessKey = "FakeServerAccessKey";
        accessKeyId = "FakeServerAccessKeyId";
        sessionKey = "FakeServerSessionKey";

        Debug.Log("##### ServerType = " + Configuration.Instance.ServerType.ToString());

        Attendance = new AttendanceProtocol();
        Common = new CommonProtocol();
        Character = new CharacterProtocol();
        Accessory = new AccessoryProtocol();
        Inventory = new InventoryProtocol();
        Item = new ItemProtocol();
        Gacha = new GachaProtocol();
        Friend = new FriendProtocol();
        User = new UserProtocol();
        Story = new StoryProtocol();
        Deck = new DeckProtocol();
        GiftBox = new GiftProtocol();
        Raidboss = new RaidbossProtocol();
        Tutorial = new TutorialProtocol();
        Shop = new ShopProtocol();
        savePostData = new UnityEngine.WWWForm();
    }

    void OnApplicationQuit()
    {
        Debug.Log("CCserver ApplicationQuit()");
        Destroy(this);
    }
    void OnApplicationPause()
    {
        Debug.Log("OnApplicationPause");
        Observable.EveryApplicationPause();
    }
    void OnApplicationResume()
    {
        Debug.Log("OnApplicationResume");
    }

    public SERVER_TYPE CurrentServerType
    {
        get
        {
            return serverType;
        }
    }

    /// <summary>
    /// Changes the URLs at runtime. Only MAIN, TESTINTERNAL, TESTEXTERNAL and FAKE change anything.
    /// FAKE also resets the keys. Any other type logs an error and keeps the old URLs, yet
    /// serverType is still set to it.
    /// </summary>
    public void SwitchServer(SERVER_TYPE type)
    {
        if (type == SERVER_TYPE.MAIN)
        {
            url = Configuration.Instance.MainServerURL;
            url_secure = Configuration.Instance.MainServerURLSecure;
            infoserver_url = Configuration.Instance.MainInfoServerURL;
        }
        else if (type == SERVER_TYPE.TESTINTERNAL)
        {
            url = Configuration.Instance.TestInternalServerURL;
        }
        else if (type == SERVER_TYPE.TESTEXTERNAL)
        {
            url = Configuration.Instance.TestExternalServerURL;
        }
        else if (type == SERVER_TYPE.FAKE)
        {
            url = "data/FakeServer";
            url_secure = "data/FakeServer";
            infoserver_url = "data/FakeServer";

            accessKey = "FakeServerAccessKey";
            accessKeyId = "FakeServerAccessKeyId";
            sessionKey = "FakeServerSessionKey";
        }
        else
        {
            Debug.LogError("What server?");
        }
        serverType = type;
    }

    /// <summary>
    /// True when url equals a fixed address or the configured internal test URL. If reading
    /// Configuration throws, the error is logged and the result is false.
    /// </summary>
    public bool IsTestServer
    {
        get
        {
            bool result;
            try
            {
                result = url == "http://203.0.113.231:8001" || url == Configuration.Instance.TestInternalServerURL;
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                result = false;
            }
            return result;
        }
    }

    public string ServerURL
    {
        get { return url; }
    }
    /// <summary>
    /// CompleteRequest sends this as the "version" field. It returns one fixed string for
    /// TESTINTERNAL, another for other types, and a third if reading Configuration throws.
    /// </summary>
    public static string version
    {
        get
        {
            try
            {
                if (Configuration.Instance.ServerType == SERVER_TYPE.TESTINTERNAL)
                    return "2015-09-24";
                return "2013-11-15";
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
                return "2013-10-17";
            }
        }
    }

    public bool IsWaitingResponse
    {
        get { return waitingResponseCount > 0; }
    }

    /// <summary>
    /// Returns the newest entry in lastLatencies, or 0 when the list is empty.
    /// </summary>
    public float lastNetworkLatency
    {
        get
        {
            if (lastLatencies.Count > 0)
                return lastLatencies[lastLatencies.Count - 1];
            else
                return 0f;
        }
    }

    /// <summary>
    /// Returns the LINQ average of all entries in lastLatencies, or 0 when the list is empty, since
    /// Average throws on an empty sequence.
    /// </summary>
    public float avgNetworkLatency
    {
        get
        {
            if (lastLatencies.Count > 0)
                return lastLatencies.Average();
            else
                return 0f;
        }
    }

    /// <summary>
    /// Replaces only the plain base URL; url_secure, infoserver_url and serverType stay as they
    /// are.
    /// </summary>
    public void ServerUrlChanger(string serverurl)
    {
        url = serverurl;
    }
    /// <summary>
    /// Central request path. The callback runs only when a reply arrives and parses; on timeout or
    /// a transport error it is not called, and a dialog or scene change takes over. Callers must
    /// already have run CompleteRequest on postHeader and postData.
    /// </summary>
    public void GetResponse(string action, Dictionary<string, string> postHeader, WWWForm postData, CResponse res, System.Action<CResponse> callback, bool secure = false, bool showLoadingCircle = true, bool retrying = false, bool forceFake = false)
    {
        // Fake mode hands the request to CFakeServer's coroutine and returns before the parameters
        // are saved and before res is reset.
        if (serverType == SERVER_TYPE.FAKE || forceFake)
        {
            StartCoroutine(CFakeServer.Instance.GetResponse(action, postHeader, postData, res, callback));
            return;
        }
        // While HandleError is reconnecting, the requests it makes itself (maintenance check,
        // login, user data) must not overwrite the saved original request that it will replay
        // afterwards.
        if (reconnect == false)
        {
            saveResponseParameter.SetSaveResponseParameter(action, postHeader, postData, res, callback, secure, showLoadingCircle, retrying, forceFake);
        }
        // Clears flags and errors left in res by an earlier use of the same object, so errors from
        // two replies never pile up.
        InitializeResponseObject(res);
        string url = GetServerURL(action, secure);

        // The observable is kept in www so that the retry dialog can subscribe to the same request
        // again.
        var www = ObservableWWW.Post(url, postData.data, postHeader).Retry();
        // The timeout runs on a main-thread scheduler that ignores time scale, so pausing the game
        // with timeScale 0 does not stretch it.
        www.Timeout(TimeSpan.FromSeconds(15), Scheduler.MainThreadIgnoreTimeScale)
        .CatchIgnore((TimeoutException ex) =>
        {
            // Outside the MainLobby scene a timeout offers a retry; in MainLobby it marks res as
            // disconnected and shows an alert whose OK returns to the title scene.
            if (SceneManager.Instance.CurrentSceneName != "MainLobby")
            {
                Debug.Log("timeoutQuestion : " + url);
                ReTryConnect(www, action, res, callback);
            }
            else
            {
                Debug.Log("Timeout : " + url);
                res.isError = true;
                res.disconnected = true;
                CError errorT = new CError() { code = "NetworkError", message = "NetworkErrorPopup" };
                res.errors.Add(errorT);
                ReStartApplicationDialog(errorT);

            }
        }).CatchIgnore((WWWErrorException ex) =>
       {
           // A transport or HTTP error uses the status code as the message when a response exists,
           // else the raw error text. It then goes to the title scene before showing the alert.
           Debug.Log(ex.RawErrorMessage);
           res.isError = true;
           res.disconnected = true;
           CError error = new CError() { code = "ERROR", message = ex.HasResponse ? ex.StatusCode.ToString() : ex.RawErrorMessage };
           res.errors.Add(error);
           foreach (var item in ex.ResponseHeaders)
           {
               Debug.Log(item.Key + ":" + item.Value);
           }
           ReStartApplicationAfterDialog(error);

       }).Subscribe(response =>
       {
           // Raw replies are logged only when the configured server type is TESTINTERNAL.
           if (Configuration.Instance.ServerType == SERVER_TYPE.TESTINTERNAL)
           {
               Debug.Log(action + "=" + response);
           }

           // The reply is parsed before the status check. A body that is not valid JSON throws
           // inside the subscription, and the callback is not reached.
           JsonData json = JsonMapper.ToObject<JsonData>(response);

           // Fills res.isError and res.errors from the reply's status; res.json holds the whole
           // reply even when it carries errors.
           IsErrorResponse(json, res);
           res.json = json;
           callback(res);
       });
    }
    /// <summary>
    /// Same handling as GetResponse for an observable that already exists. It uses the adjustable
    /// timeout field, does not save parameters and does not reset res, so errors already in res
    /// stay there.
    /// </summary>
    public void ConnectException(IObservable<string> www, string action, CResponse res, System.Action<CResponse> callback)
    {
        www.Timeout(TimeSpan.FromSeconds(timeout), Scheduler.MainThreadIgnoreTimeScale)
        .CatchIgnore((TimeoutException ex) =>
        {
            if (SceneManager.Instance.CurrentSceneName != "MainLobby")
            {
                Debug.Log("timeoutQuestion : " + url);
                ReTryConnect(www, action, res, callback);
            }
            else
            {
                Debug.Log("Timeout : " + url);
                res.isError = true;
                res.disconnected = true;
                CError errorT = new CError() { code = "NetworkError", message = "NetworkErrorPopup" };
                res.errors.Add(errorT);
                ReStartApplicationDialog(errorT);
            }
        }).CatchIgnore((WWWErrorException ex) =>
        {
            Debug.Log(ex.RawErrorMessage);
            res.isError = true;
            res.disconnected = true;
            CError error = new CError() { code = "ERROR", message = ex.HasResponse ? ex.StatusCode.ToString() : ex.RawErrorMessage };
            res.errors.Add(error);
            foreach (var item in ex.ResponseHeaders)
            {
                Debug.Log(item.Key + ":" + item.Value);
            }
            ReStartApplicationAfterDialog(error);

        }).Subscribe(response =>
        {
            JsonData json = JsonMapper.ToObject<JsonData>(response);
            IsErrorResponse(json, res);
            res.json = json;
            callback(res);
        });
    }
    /// <summary>
    /// Called on a timeout outside MainLobby. OK resubscribes to the same request through
    /// ConnectException; NO stops the coroutines on CoroutineHelper and loads scene index 0.
    /// </summary>
    private void ReTryConnect(IObservable<string> www, string action, CResponse res, System.Action<CResponse> callback)
    {
        // The dialog is built only when reTryConnect is null, so a timeout that comes while this
        // GameObject still exists shows no second dialog.
        if (reTryConnect == null)
        {
            reTryConnect = Instantiate(Resources.Load("Prefabs/UI/Dialog_confirm")) as GameObject;
            reTryConnect.GetComponent<DialogConfirm>().Init(string.Empty, "NetworkErrorPopup");
            reTryConnect.GetComponent<DialogConfirm>().closeAfterOK = true;
            reTryConnect.GetComponent<DialogConfirm>().selectOK = () =>
            {
                ConnectException(www, action, res, callback);
            };
            reTryConnect.GetComponent<DialogConfirm>().selectNO = () =>
            {
                CoroutineHelper.Instance.StopAllCoroutines();
                Application.LoadLevel(0);
            };
            reTryConnect.GetComponent<DialogConfirm>().okButtonLabel.key = "ReConnect";
            reTryConnect.GetComponent<DialogConfirm>().noButtonLabel.key = "GoTitle";
        }
    }
    private GameObject reTryConnect;
    /// <summary>
    /// Shows an alert whose OK sends the player to the title scene; HandleError uses it for
    /// maintenance and system errors.
    /// </summary>
    public void ReStartApplicationDialog(string title, string contents)
    {
        new DialogTools(title, contents, DialogType.Alert, () =>
        {
            ReStartApplication();

        }, null);

    }
    private void ReStartApplicationDialog(CError error)
    {
        new DialogTools(error.code, error.message, DialogType.Alert, () =>
        {
            ReStartApplication();
        }, null);
    }
    private void ReStartApplication()
    {
        SceneManager.Instance.GoTo(SceneName.TITLE);
    }
    /// <summary>
    /// Unlike ReStartApplicationDialog, the scene change starts before the alert, and the alert's
    /// OK has no action.
    /// </summary>
    private void ReStartApplicationAfterDialog(CError error)
    {
        SceneManager.Instance.GoTo(SceneName.TITLE);
        new DialogTools(string.Empty, error.message, DialogType.Alert, null, null);
    }

    /// <summary>
    /// Also gives res a new errors list, so a list handed out earlier through CopyResponse is not
    /// cleared.
    /// </summary>
    private void InitializeResponseObject(CResponse res)
    {
        res.id = Guid.Empty;
        res.isError = false;
        res.errors = new List<CError>();
        res.disconnected = false;
    }

    private string GetServerURL(string action, bool secure)
    {
        return secure == false ? url + action : url_secure + action;
    }
    
    /// <summary>
    /// A reply without a "status" key, or whose status is "ok" in any letter case, leaves res
    /// untouched. Any other status sets isError and adds one CError per element of "result". The
    /// code is the status, and the message is the element's "param" for MissingParameter or its
    /// "message" otherwise. Callers read the outcome from res, not from the return value.
    /// </summary>
    private bool IsErrorResponse(JsonData json, CResponse res)
    {
        if (jsonContainsKey(json, "status") && string.Equals((string)json["status"], "ok", StringComparison.OrdinalIgnoreCase) == false)
        {
            if (string.Equals((string)json["status"], "MissingParameter", StringComparison.OrdinalIgnoreCase))
            {
                res.isError = true;
                JsonData data = json["result"];
                for (int i = 0; i < data.Count; ++i)
                {
                    JsonData result = data[i];
                    CError error = new CError() { code = (string)json["status"], message = (string)result["param"] };
                    res.errors.Add(error);
                }
            }
            else
            {
                res.isError = true;
                JsonData data = json["result"];
                for (int i = 0; i < data.Count; ++i)
                {
                    JsonData result = data[i];
                    CError error = new CError() { code = (string)json["status"], message = (string)result["message"] };
                    res.errors.Add(error);
                }
            }
        }

        return false;
    } 
    
    /// <summary>
    /// Returns true only when data is a non-null JSON object with the key. Arrays, scalars and null
    /// give false, so "status" on a non-object reply is treated as absent.
    /// </summary>
    public bool jsonContainsKey(JsonData data, string key)
    {
        bool retVal = false;
        if (data == null) { return retVal; }
        if (data.IsObject == false) { return retVal; }
        System.Collections.IDictionary idict = data as System.Collections.IDictionary;
        if (idict == null) { return retVal; }
        if (idict.Contains(key)) { retVal = true; }

        return retVal;
    }

    /// <summary>
    /// accessKeyId is public and can be set from outside; accessKey and sessionKey are protected,
    /// and sessionKey is exposed read-only through SessionKey.
    /// </summary>
    public string accessKeyId = null;
    protected string accessKey = null;
    protected string sessionKey = null;

    public string SessionKey
    {
        get { return sessionKey; }
    }

    /// <summary>
    /// Adds the shared fields to the form and then derives the headers from the finished body.
    /// Content-Length and the signature both read post.data, so every field must be added before
    /// this call; adding one afterwards leaves both stale.
    /// </summary>
    public void CompleteRequest(Dictionary<string, string> header, WWWForm post, bool sessionKeyNeeded = true, bool accessKeyNeeded = false, bool signatureNeeded = true, bool platformNeeded = true)
    {
        if (sessionKeyNeeded)
        {
            post.AddField("sessionKey", sessionKey);
        }
        // Local time with its UTC offset, in a format such as 2000-01-01T09:30:00+09:00, built
        // from the literal separators in the format string.
        post.AddField("timestamp", System.DateTime.Now.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'sszzz"));
        post.AddField("version", version);
        post.AddField("clientVersion", Configuration.Instance.version);

        // Sends "apple" on iPhone players, "google" on Android and "unity" on every other runtime,
        // including the Editor.
        if (platformNeeded)
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                post.AddField("platform", "apple");
            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                post.AddField("platform", "google");
            }
            else
            {
                post.AddField("platform", "unity");
            }
        }
        // header.Add throws on a duplicate key, so a header dictionary can go through this method
        // only once; HandleError builds a fresh one before replaying.
        header.Add("Content-Type", "application/x-www-form-urlencoded");
        header.Add("Content-Length", post.data.Length.ToString());

        if (signatureNeeded)
        {
            HMACSHA1 hmac = new HMACSHA1(Encoding.UTF8.GetBytes(AccountManager.Instance.GetUserID()));
            // HMAC-SHA1 keyed with the UTF-8 user ID over the URL-unescaped form body. The server
            // can check it only if it uses the same user ID and unescaped text.
            byte[] signatureKey = hmac.ComputeHash(Encoding.UTF8.GetBytes(Uri.UnescapeDataString(Encoding.UTF8.GetString(post.data))));
            hmac.Clear();

            // BitConverter gives uppercase pairs joined by dashes, for example bytes 0x0A,0xFF
            // become "0A-FF", which becomes "0aff" here.
            header.Add("signature", BitConverter.ToString(signatureKey).Replace("-", string.Empty).ToLower());
        }

        StringBuilder builder = new StringBuilder();
        foreach (string key in header.Keys)
        {
            builder.Append("\n");
            builder.Append(key);
            builder.Append("=");
            builder.Append(header[key]);
        }
    }

    /// <summary>
    /// A suffix that marks a localized message as a system error; its 11 characters are cut from
    /// the end of the message before it is shown.
    /// </summary>
    string errorKey = "SystemError";
    string expiredSessionKey = "ExpiredSessionKey";
    /// <summary>
    /// The last request GetResponse saved while not reconnecting; HandleError replays it after a
    /// fresh login.
    /// </summary>
    public SaveResponseParameter saveResponseParameter = new SaveResponseParameter();
    /// <summary>
    /// Handles each error in turn and shows a dialog for most of them. A SystemError message shows
    /// a restart dialog and returns at once, so the errors after it are skipped.
    /// </summary>
    public void HandleError(List<CError> errors)
    {
        foreach (CError error in errors)
        {
            Debug.LogWarning(error.code + " : " + error.message);
            // errorMessage is a field, so the maintenance callback later reads the value left by
            // the last error handled, not necessarily this one.
            errorMessage = Localization.Get(error.code);
            // Contains, not equality: any code holding the text starts the reconnect. Only the
            // exact code then reaches the silent case in the switch below.
            if (error.code.Contains(expiredSessionKey))
            {
                // The maintenance check and the login are both sent now, without waiting for each
                // other. The first of them to fail clears reconnect.
                reconnect = true;
                Instance.Common.CheckMaintenance((response) =>
                {
                    if (!response.isError)
                    {
                        var arrayData = response.json.FirstArrayData("result");

                        var data = JsonMapper.ToObject<CMaintenance>(arrayData.ToJson());
                        if (data.maintenance)
                        {
                            // For example, a localized "Server downSystemError" becomes "Server
                            // down", because the last errorKey.Length (11) characters are removed.
                            instance.ReStartApplicationDialog(string.Empty, errorMessage.Remove(errorMessage.Length - errorKey.Length, errorKey.Length));
                            reconnect = false;
                        }
                    }
                    else
                    {
                        reconnect = false;
                    }
                },false);
                // Logs in again with the stored login type and id to get a new session key; the
                // false argument is passed on as login's savePostData.
                login(AccountManager.Instance.GetLoginType(), AccountManager.Instance.GetLoginId(), (r) =>
                {
                    if (!r.isError)
                    {
                        Debug.Log("=================ReConnect==================");
                        Instance.User.GetUserData((rr) =>
                        {
                            if (!rr.isError)
                            {
                                Debug.Log("=================GetUserData==================");
                                // The saved request is replayed only when it was not getUserData,
                                // since the user data was just fetched.
                                if (!saveResponseParameter.action.Contains("getUserData"))
                                {
                                    Dictionary<string, string> postHeader = new Dictionary<string, string>();
                                    // The replay is built from savePostData and gets fresh headers
                                    // here, so it carries the session key from the new login.
                                    Instance.CompleteRequest(postHeader, savePostData);
                                    saveResponseParameter.postHeader = postHeader;
                                    saveResponseParameter.postData = savePostData;
                                    Instance.Common.GetResponse(saveResponseParameter);
                                }
                                reconnect = false;
                            }
                            else
                            {
                                reconnect = false;
                            }
                        }, false);
                    }
                    else
                    {
                        reconnect = false;
                    }
                }, false);
            }
            else if (errorMessage.Contains(errorKey))
            {
                // errorMessage holds the localized text of error.code; the alert sends the player
                // to the title scene when closed.
                instance.ReStartApplicationDialog(string.Empty, errorMessage.Remove(errorMessage.Length - errorKey.Length, errorKey.Length));
                return;
            }
            switch (error.code)
            {
                // The reconnect above already handles this code, so no dialog is shown for it.
                case "ExpiredSessionKey": //세션키가 만료 됨
                    Debug.Log("Pass");
                    continue;
                case "NeedToUpdate":
                    // The alert's OK opens the store page through OpenApplicationMarket.
                    new DialogTools(string.Empty, error.code, DialogType.Alert, OpenApplicationMarket, null);
                    continue;
                case "AlreadyExistsAssociation":
                case "CannotGetGameCenterId":
                case "CannotFoundAssociation":
                case "CannotAboveMaxLevel":
                default:
                    // The named cases and every unknown code show an alert with the code as its
                    // content and no OK action.
                    new DialogTools(string.Empty, error.code, DialogType.Alert, null, null);
                    continue;
            }
        }
    }

    /// <summary>
    /// When true, GetResponse stops saving request parameters; HandleError sets it for a reconnect
    /// and clears it once the reconnect succeeds or fails.
    /// </summary>
    bool reconnect = false;
    private string errorMessage;

    /// <summary>
    /// The savePostData flag picks which WWWPost constructor builds the form. Login is sent without
    /// a session key and without a signature, since the session key is what it obtains.
    /// </summary>
    public void login(string loginType, string loginId, System.Action<CResponse> callback, bool savePostData = true)
    {
        CResponse res = new CResponse();
        WWWPost post = null;
        if (savePostData)
        {
            post = new WWWPost();
        }
        else
        {
            post = new WWWPost(false);
        }
        Dictionary<string, string> postHeader = new Dictionary<string, string>();

        post.AddField("loginType", loginType);
        post.AddField("loginId", loginId);
        post.AddField("loginCode", string.Empty);

        // Positional flags: sessionKeyNeeded, accessKeyNeeded and signatureNeeded are all false,
        // while platformNeeded keeps its default of true.
        CompleteRequest(postHeader, post.Post, false, false, false);


        // The trailing false arguments mean not secure, no loading circle, not retrying and not
        // forced fake.
        GetResponse(Protocol.login, postHeader, post.Post, res, (r) =>
        {
            if (!r.isError)
            {
                string userId = (string)r.json.FirstArrayData("result")["userId"];
                TapjoyUnity.Tapjoy.SetUserID(userId);
                // Every later request that CompleteRequest signs with sessionKeyNeeded uses this
                // key until the next login.
                sessionKey = (string)r.json.FirstArrayData("result")["sessionKey"];
                AccountManager.Instance.SaveUserID(userId, string.Empty);
                AccountManager.Instance.Login();
            }
            callback(r);

        }, false, false, false, false);

    }

    /// <summary>
    /// Like login, it sends no session key and no signature. Unlike login, a server error here goes
    /// through HandleError before the callback runs.
    /// </summary>
    public void createAccount(string nickname, string loginType, string loginId, System.Action<CResponse> callback)
    {
        CResponse res = new CResponse();
        WWWPost post = new WWWPost();
        Dictionary<string, string> postHeader = new Dictionary<string, string>();

        post.AddField("nickname", nickname);
        post.AddField("loginType", loginType);
        post.AddField("loginId", loginId);

        CompleteRequest(postHeader, post.Post, false, false, false);

        GetResponse(Protocol.createAccount, postHeader, post.Post, res, (r) =>
        {
            if (!r.isError)
            {
                string userId = (string)r.json.FirstArrayData("result")["userId"];
                string deviceId = (string)r.json.FirstArrayData("result")["deviceId"];
                AccountManager.Instance.SaveUserID(userId, nickname);
                // The device id is kept only for accounts created with loginType "none".
                if (loginType == "none")
                {
                    AccountManager.Instance.SaveDeviceID(deviceId);
                }
            }
            else
            {
                HandleError(r.errors);
            }
            callback(r);

        }, false, false, false, false);
    }

    /// <summary>
    /// On Android this uses Java interop and calls OpenMarketReview on the current activity. It
    /// then returns to the title scene.
    /// </summary>
    public void OpenApplicationMarket()
    {
        Debug.Log("OpenApplicationMarket()");
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
            activity.Call("OpenMarketReview");
        }
        ReStartApplication();
    }
}

/// <summary>
/// One entry in CResponse.errors: code holds a server status or a local code such as
/// "NetworkError", and message holds the text to show or to localize.
/// </summary>
public class CError
{
    public string code;
    public string message;
}

/// <summary>
/// A caller-supplied object that GetResponse resets and fills. json holds the whole parsed reply;
/// isError and errors come from its status; disconnected marks transport failures and timeouts.
/// </summary>
public class CResponse
{
    public JsonData json;
    public bool isError;
    public bool disconnected;
    public Guid id = Guid.Empty;
    public List<CError> errors = new List<CError>();
    /// <summary>
    /// errors is assigned by reference, so both objects share one list until
    /// InitializeResponseObject gives one of them a new list.
    /// </summary>
    public void CopyResponse(CResponse ori)
    {
        isError = ori.isError;
        id = ori.id;
        json = ori.json;
        disconnected = ori.disconnected;
        errors = ori.errors;
    }
}

///서버와 통신하는 각각의 데이터 클래스가 모여있는 곳.
///아래와 같이 json데이터와 같은 구조로 선언해주면 Common.GetResponse<T>을 통해 클래스 T로 변환하여 사용 가능.
///array의 경우 List로 선언하면 됨.
///데이터의 타입에 맞는 변수를 넣어주면 됨.

public class CMaintenance : CResponse
{
    /// <summary>
    /// HandleError maps the first "result" entry into this class and shows the restart dialog only
    /// when maintenance is true.
    /// </summary>
    public bool maintenance;
    public string content;
    public DateTime startDate;
    public DateTime endDate;
}

public class CGetUserData : CResponse
{
    /// <summary>
    /// Because this type derives from CResponse, an object mapped from result data also has the
    /// json, isError and errors members next to these fields.
    /// </summary>
    public string nickname;
    public string userCode;
    public int level;
    public long EXP;

    public int AP;
    public int BP;
    public int maxAP;
    public int maxBP;
    public Potion APPotion;
    public Potion BPPotion;
    public DateTime maxAPExpectedDate;
    public DateTime maxBPExpectedDate;

    public int maxFriend;
    public int characterInventoryCount;
    public int accessoryInventoryCount;
    public int freeStone;
    public int cashStone;
    public long gold;
    public RentalCount rentalCount;
    public int gachaPoint;
    public int raidPoint;
    public int cost;

    public bool friendBadge;
    public bool raidBadge;
    public int tutorialProgress;

    public DateTime expectedNextTimeGachaDate;
}

public class GetQuestListResponse : CResponse
{
    /// <summary>
    /// Normal quests and event quests come in two separate lists of the same item type.
    /// </summary>
    public List<QuestItem> questList;
    public List<QuestItem> eventQuestList;

    public class QuestItem
    {
        public string questId;
        public int clearState;
    }
}

public class CDeviceChangeReward : CResponse
{
    /// <summary>
    /// leaderCharacter maps a nested JSON object into the inner LeaderCharacter class.
    /// </summary>
    public string userId;
    public string deviceId;
    public string nickname;
    public int level;
    public string greeting;

    public LeaderCharacter leaderCharacter;

    public class LeaderCharacter
    {
        public string characterId;
        public string templateId;
        public int level;
    }
}

public class GetNextEventPointReward : CResponse
{
    /// <summary>
    /// nextEventPointReward is a single RewardData rather than an array like the reward fields of
    /// the other classes.
    /// </summary>
    public int eventPoint;
    public int nextEventPoint;
    public RewardData nextEventPointReward;
}

public class GetEventOpenListResponse : CResponse
{
    /// <summary>
    /// startQuest gives the starting stage as part, chapter and stage numbers in the nested
    /// QuestInfo class.
    /// </summary>
    public string eventType;

    public DateTime startDate;
    public DateTime endDate;

    public QuestInfo startQuest;

    public class QuestInfo
    {
        public int part;
        public int chapter;
        public int stage;
    }
}



public class CInformation : CResponse
{
    /// <summary>
    /// Maps one list of Information entries from the reply.
    /// </summary>
    public List<Information> information;
}

public class CGetLoginBonusListResponse : CResponse
{
    /// <summary>
    /// rewards is an array of RewardData.
    /// </summary>
    public string loginBonusId;
    public string type;
    public DateTime startDate;
    public DateTime endDate;
    public string specialName;
    public RewardData[] rewards;
}

public class CGetUserLoginBonus : CResponse
{
    /// <summary>
    /// Tells whether today's bonus was already received and how many times it has been received so
    /// far.
    /// </summary>
    public bool isReceivedToday;
    public int receivedCount;
}

public class CStartMission : CResponse
{
    /// <summary>
    /// The four reward arrays are kept apart by kind: common, extra, boss and first rewards.
    /// </summary>
    public string missionId;
    public int consumeAP;

    public int part;
    public int chapter;
    public int stage;

    public RewardData[] commonRewards;
    public RewardData[] extraRewards;
    public RewardData[] bossRewards;
    public RewardData[] firstRewards;
}
