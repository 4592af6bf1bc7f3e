/*
 * Runs the title screen. Awake checks for game-hack tools and sets up sound, strings and the back
 * button, then chains server requests for configuration, maintenance status and the login bonus
 * list; screen touch stays disabled until that chain finishes or fails. Touching the screen goes
 * through OnTouchToPlay, which requires the stored privacy-policy agreement, completes Google or
 * Apple authentication when needed, and then either logs in with the stored login id or opens the
 * account dialog. EnableScreenTouch and DisableScreenTouch bracket the asynchronous steps,
 * toggling the touch collider and the Google sign-in button together. A successful login moves to
 * the bundle scene.
 */
using UnityEngine;
using Shield.Dialog;
using Shield;
using Shield.EnumSet;
using LitJson;
using Shield.Login;
public class Title : MonoBehaviour
{
    #region inspector

    [SerializeField]
    BoxCollider screenTouchCollider;

    [SerializeField]
    UIRoot uiroot;

    [SerializeField]
    GameObject DebugNetworkLabel;

    [SerializeField]
    UILabel versionLabel;

    [SerializeField]
    UILabel userIdLabel;

    public UIInput uiInput;

    [SerializeField]
    GameObject googleButton;

    [SerializeField]
    GameObject appleButton;

    PlatformLogin platformLogin;
    /// <summary>
    /// Set only when the maintenance response reports maintenance. Start reads it to skip the
    /// automatic Google prompt.
    /// </summary>
    private bool isMaintenance = false;
    /// <summary>
    /// 게임 종료 버튼
    /// </summary>
    public GameObject applicationQuitButton;
    #endregion
    /// <summary>
    /// Static, so it keeps its value across scene loads. When true, Start clears the scene and UI
    /// stacks, resets it, and runs OnTouchToPlay once.
    /// </summary>
    public static bool isAutoLogin = false;
    /// <summary>
    /// Counts configuration responses received; GetConfigurationInfo stops requesting once it
    /// exceeds 3.
    /// </summary>
    private int responseCount;

    /// <summary>
    /// Clip names under Resources/sound; OnTouchToPlay plays one of them at random.
    /// </summary>
    string[] VoiceName = { "ken_0001", "rao_0001", "toki_0001", "ami_0001", "rei_0001", "shin_0001", "yuda_0001", "shu_0001", "sau_0001", "jagi_0001", "fudo_0001", "heart_0001", "juza_0001", "mami_0001", "yuri_0001", "rin_0001",  "rin_0075","bato_0001", "bato_1001" };


    public PolicyOKDelegate policyOKDelegate;
    private DialogAccount dialogAccount;

    void Awake()
    {

        DialogBase.SelectOK selectOK = null;
        DialogConfirm.SelectNO selectNO = null;

        // If hack tools are detected, an alert is shown whose OK quits the application; the rest
        // of the initialisation still runs.
        if (DeviceSettings.IsRunningGameHacks())
        {

            selectOK = (() => Application.Quit());

            new Shield.Dialog.DialogTools(title: "", context: "Detected IsRunningGameHacks", type: Shield.Dialog.DialogType.Alert, ok: selectOK, no: selectNO);
        }
        else
            Debug.Log("Not Detecte IsRunningGameHacks");


        CreateGameCenterListener();

        //configuration 설정

        Configuration.Instance.InitSystemConfigurations();

        SoundManager.Instance.Change(SoundManager.Instance.title);


        SoundManager.Instance.Play();


        SetLocale();

        BackButtonManager.Instance.Init();
        BackButtonManager.Instance.PushScene(gameObject);

        // Touch stays off until the configuration chain started below re-enables it.
        DisableScreenTouch();

        GetConfigurationInfo();

        Debug.Log(SystemInfo.deviceModel + "  " + SystemInfo.deviceName);

        Caching.maximumAvailableDiskSpace = 1782579200;



    }

    private void CreateGameCenterListener()
    {
        // Creates the GameCenterListener object only if no object with that name exists yet, so
        // entering this scene again does not add a second one.
        if (GameObject.Find("GameCenterListener") == null)
        {
            GameObject go = new GameObject("GameCenterListener");
            go.AddComponent<GameCenterListener>();
        }
    }

    void GetConfigurationInfo()
    {
        // Caps the recursion below. responseCount rises on every response, so calls made at counts
        // 0 to 3 each send a request and at most four requests go out. For example, a server that
        // keeps reporting isSubmission is queried at counts 0, 1, 2 and 3; the fifth call only
        // re-enables touch.
        if (responseCount > 3)
        {
            EnableScreenTouch();
            return;
        }

        CServer.Instance.Common.GetConfiguration((response) =>
        {
            responseCount++;

            if (!response.isError)
            {
                Configuration.CommonConfiguration commonConfig = Configuration.Instance.CommonConfig;

                // A submission configuration points CServer at the host it names and fetches the
                // configuration again from there.
                if (commonConfig.gameServerUrl.isSubmission)
                {
                    CServer.Instance.ServerUrlChanger(Configuration.Instance.CommonConfig.gameServerUrl.host);

                    GetConfigurationInfo();
                }
                else
                {
                    GetCheckMaintenance();
                }
            }
            else
            {
                EnableScreenTouch();
            }
        });
    }

    void GetCheckMaintenance()
    {
        CServer.Instance.Common.CheckMaintenance((response) =>
        {
            // The maintenance record is the first element of the result array, mapped onto
            // CMaintenance by LitJson.
            JsonData result = response.json.FirstArrayData("result");
            CMaintenance config = JsonMapper.ToObject<CMaintenance>(result.ToJson());

            if (config.maintenance == true)
            {
                isMaintenance = true;
                EnableScreenTouch();
                // The alert text is the server content followed by the maintenance window as start
                // ~ end, both in yyyy/MM/dd HH:mm form.
                string content = config.content + "\n" + config.startDate.ToString("yyyy/MM/dd HH:mm")
                        + " ~ " + config.endDate.ToString("yyyy/MM/dd HH:mm");

               Debug.Log("context : "+content);
                new Shield.Dialog.DialogTools
                    (
                    title: string.Empty,
                    context: content,
                    type: DialogType.Alert,
                    ok: (() =>
                    {
                        // Pressing OK shows the quit button and hides the object named
                        // DeviceChange, which is looked up by name at that moment.
                        applicationQuitButton.SetActive(true);
                        GameObject.Find("DeviceChange").SetActive(false);
                    }),
                    no: null
                    );
                SoundManager.Instance.VoiceSoundEffectPlay(Resources.Load<AudioClip>("sound/rin_0003"));
                googleButton.SetActive(false);
            }
            // Runs whether or not maintenance is on, so the bonus list is always requested after
            // the check.
            GetLoginBonusList();
        }, true);
    }

    //로그인보너스 리스트 받아옴
    void GetLoginBonusList()
    {
        CServer.Instance.Attendance.GetLoginBonusList((response) =>
        {
            // A null response leaves any earlier list in place. The as cast gives null if the
            // response is not of the expected array type.
            if (response != null)
                Configuration.Instance.getloginbonusList = response as CGetLoginBonusListResponse[];

            EnableScreenTouch();
            // Internal test servers also reveal the TutorialSkip and ServerUrl controls at fixed
            // positions under the UI root.
            if (Configuration.Instance.ServerType == CServer.SERVER_TYPE.TESTINTERNAL && uiroot != null)
            {
                uiroot.transform.FindChild("TutorialSkip").gameObject.SetActive(true);
                uiroot.transform.FindChild("TutorialSkip").transform.localPosition = new Vector3(-770, 360, 0);

                uiroot.transform.FindChild("ServerUrl").gameObject.SetActive(true);
                uiroot.transform.FindChild("ServerUrl").transform.localPosition = new Vector3(-770, 160, 0);
            }
        });
    }

    void OnEnable()
    {
        // The resolution update runs, and Title is recorded as the start scene, only when a
        // Scissor instance exists.
        if (Scissor.self != null)
        {
            Scissor.self.UpdateResolution();
            SceneManager.Instance.StartSceneName = "Title";
        }
    }

    void Start()
    {
        IABManager.Instance().Init();
        googleButton.SetActive(false);
        appleButton.SetActive(false);
        // A Google login object is created here regardless of platform, and AppleAuth and
        // OnTouchToPlay use this same object.
        platformLogin = new GoogleLogin();
        platformLogin.Initialize();

  
        // The Google button is offered only when the stored login type is not google (compared
        // ignoring case) and no device id is saved.
        if ((string.Compare(AccountManager.Instance.GetLoginType(), "google", true) != 0) && string.IsNullOrEmpty(AccountManager.Instance.GetDeviceID()))
        {
            googleButton.SetActive(true);
        }

        DebugNetworkLabel.SetActive(Configuration.Instance.ServerType == CServer.SERVER_TYPE.TESTINTERNAL);




        if (isAutoLogin)
        {
            SceneManager.Instance.UIStack.Clear();
            SceneManager.Instance.sceneStack.Clear();
            isAutoLogin = false;
            OnTouchToPlay();
        }

        MainLobby.enableStartingNotice = true;
        // isMaintenance is read as it stands when Start runs; it is set only inside the
        // maintenance response callback.
        if (!isMaintenance)
        {
            AutoPlatformLogin();

        }
        else
        {
            googleButton.SetActive(false);
        }
    }


    public void AutoPlatformLogin()
    {
        // The Google prompt appears at most once. The stored AutoLogin value defaults to notUse
        // and is changed to Use before the dialog opens, and only when no device id is saved.
        // Confirming runs GoogleAuth.
        if (PlayerPrefs.GetString("AutoLogin", "notUse").Contains("notUse") &&
            string.IsNullOrEmpty(AccountManager.Instance.GetDeviceID()))
        {
            PlayerPrefs.SetString("AutoLogin", "Use");
            new Shield.Dialog.DialogTools
                    (
                    title: "AssociateGooglePlay",
                    context: "GooglePlayDialogDescription",
                    type: Shield.Dialog.DialogType.Confirm,
                    ok: GoogleAuth
                    );
        }
    }

    public void GoogleAuth()
    {
        DisableScreenTouch();
       
        // If the policy is not yet agreed, CheckAgreementPolicy has opened the policy dialog,
        // whose OK calls GoogleAuth again.
        if (!CheckAgreementPolicy("google"))
        {
            EnableScreenTouch();
            return;
        }

        // On success it checks for an existing device account; on failure it restores touch.
        platformLogin.Authenticate(CheckExsitUser, EnableScreenTouch);
    }

    public void AppleAuth()
    {
        DisableScreenTouch();
        // Proceeds only when the stored GameCenterSign value no longer contains unsign. The
        // default is unsign, so an unset value shows the alert instead.
        if (PlayerPrefs.GetString("GameCenterSign", "unsign").Contains("unsign")==false)
        {
           
            if (!CheckAgreementPolicy("apple"))
            {
                EnableScreenTouch();
                return;
            }

            // No success callback is passed here, so this call's success does not continue the
            // login within this method.
            platformLogin.Authenticate(successCall:null, failureCall:EnableScreenTouch);
        }
        else
        {
            new Shield.Dialog.DialogTools
                 (
                 title: "",
                 context: "GameCenterUnSign",
                 type: Shield.Dialog.DialogType.Alert
                 );
            EnableScreenTouch();
        }
    }

    void SetLocale()
    {
        // The system bag is loaded first and replaces the current table, then the message bag is
        // added to it. The order matters because only the first load resets the data.
        AddStringBag("data/SystemStringBag", true);
        AddStringBag("data/MessageStringBag");

        // The locale is always set to Japan and saved, whatever was stored before.
        Locale.ChangeAndSaveLocale("Japan");
        Localization.language = Locale.CurrentLocalString;
    }
    /// <summary>
    /// String Bag Add
    /// </summary>
    /// <param name="path">로드할 경로</param>
    public void AddStringBag(string path, bool firstAdd = false)
    {
        TextAsset OriginData = Resources.Load<TextAsset>(path);

        // A missing text asset is logged and skipped, leaving the localization data unchanged.
        if (OriginData == null)
        {
            Debug.LogError("invalid Localization.csv...");
            return;
        }
        if (firstAdd)
        {
            Localization.LoadCSV(OriginData.bytes, false);
        }
        else
        {
            Localization.AddCSVFile(OriginData.bytes);
        }
    }

    /// <summary>
    /// 개인정보처리방침에 따라서 동의했는지 확인하는 메소드.
    /// </summary>
    /// <param name="loginType"></param>
    /// <returns></returns>
    public bool CheckAgreementPolicy(string loginType)
    {
        // The policy flag is stored as a string and parsed as a bool, defaulting to false;
        // bool.Parse throws if any other value is stored.
        if (!bool.Parse(PlayerPrefs.GetString("policy", "false")))
        {
            var go = NGUITools.AddChild(
                uiroot.gameObject, Resources.Load("Prefabs/UI/Dialog_confirm_policy") as GameObject);


            go.GetComponent<DialogPolicy>().title = this;

            // The OK callback re-runs the entry point that matches the login type, so agreeing
            // resumes the same flow. Any other type, including none, resumes OnTouchToPlay.
            if (string.Compare(loginType, "google", true) == 0)
            {
                go.GetComponent<DialogPolicy>().selectOK = GoogleAuth;
            }
            else if (string.Compare(loginType, "apple", true) == 0)
            {
                go.GetComponent<DialogPolicy>().selectOK = AppleAuth;
            }
            else
            {
                go.GetComponent<DialogPolicy>().selectOK = OnTouchToPlay;
            }

            // False tells the caller to stop; the dialog continues the flow instead.
            return false;
        }
        return true;
    }

    /// <summary>
    /// 로그인 타입에 따른 해당하는 로그인 또는 회원가입This으로 분기
    /// </summary>
    public void OnTouchToPlay()
    {
        //개인정보정책 확인했니?
        if (!CheckAgreementPolicy(AccountManager.Instance.GetLoginType()))
        {
            EnableScreenTouch();
            return;
        }

        // Login types are compared ignoring case. If the platform has not authenticated yet,
        // authentication starts and this method returns early, so the sounds below play only on
        // the direct path.
        if (string.Compare(AccountManager.Instance.GetLoginType(), "google", true) == 0)
        {
            Debug.Log("OnTouchToPlay() : Google");
            if (!platformLogin.isSucceedAuth)
            {
                DisableScreenTouch();
                platformLogin.Authenticate(CheckUserInfo, EnableScreenTouch);
                return;
            }
            CheckUserInfo();
        }
        else if (string.Compare(AccountManager.Instance.GetLoginType(), "apple", true) == 0)
        {
            Debug.Log("OnTouchToPlay() : Apple");
            if (!platformLogin.isSucceedAuth)
            {
                DisableScreenTouch();
                // Apple authentication passes no success callback, unlike Google, which continues
                // with CheckUserInfo.
                platformLogin.Authenticate(null, EnableScreenTouch);
                return;
            }
            CheckUserInfo();
        }
        else
        {
            Debug.Log("OnTouchToPlay() : None");
            CheckUserInfo();
        }

        SoundManager.Instance.SoundEffectPlay("sound/SE_0006");

        // Random.Range with ints excludes the upper bound, so any of the 19 names can be chosen,
        // index 0 through 18.
        AudioClip tiltleVoice =Resources.Load<AudioClip>("sound/"+VoiceName[Random.Range(0,VoiceName.Length)]);
        SoundManager.Instance.Change(tiltleVoice, SoundType.VoiceSE);
        SoundManager.Instance.Play(SoundType.VoiceSE);
    }

    public void CheckExsitUser()
    {
        // A saved device id means an account already exists on this device. OK deletes it and
        // continues with the new login; NO signs out and falls back to login type none.
        if (!string.IsNullOrEmpty(AccountManager.Instance.GetDeviceID()))
        {
            new Shield.Dialog.DialogTools
                (
                title: string.Empty,
                context: "ExistUserCheckGoogleLogin",
                type: DialogType.Confirm,
                ok: DeleteDeviceUserID,
                no: OpenCreateIOSafterCloseCall
                );
        }
        else
        {
            CheckUserInfo();
        }
    }

    void DeleteDeviceUserID()
    {
        AccountManager.Instance.DeleteDeviceID();
        CheckUserInfo();
    }

    void CheckUserInfo()
    {
        DisableScreenTouch();

        // A stored login id goes straight to the server login; without one the player must create
        // an account.
        if (!string.IsNullOrEmpty(AccountManager.Instance.GetLoginId()))
        {
            RequestLogin();
        }
        else
        {
            OpenCreateAccountDialog();
        }
    }

    void RequestLogin()
    {
        DisableScreenTouch();

        CServer.Instance.login(
            AccountManager.Instance.GetLoginType(),
            AccountManager.Instance.GetLoginId(),
            (r) =>
            {
                // On success the lobby is marked as entered from the title and the scene changes
                // to the bundle scene.
                if (!r.isError)
                {
                    MainLobby.isVisitedFromTitle = true;
                    SceneManager.Instance.GoTo(SceneName.BUNDLE);
                    Debug.Log(r.json.ToJson());
                     return;
                }

                // Error codes other than the ones listed re-enable touch.
                foreach (CError error in r.errors)
                {
                    // Each returned error is handled in turn, so several errors can trigger
                    // several actions.
                    switch (error.code)
                    {
                        // An unknown or invalid user id opens account creation instead of
                        // retrying.
                        case "InvalidObjectId":
                        case "UserNotFound":
                            
                            OpenCreateAccountDialog();
                            break;
                        // An abuser gets a warning whose OK reloads level 0.
                        case "CannotLoginWithAbuser":
                            new Shield.Dialog.DialogTools
                                (
                                title: "WARNING",
                                context: "CannotLoginWithAbuser",
                                type: DialogType.Alert,
                                ok: () => Application.LoadLevel(0),
                                no: null
                                );
                            break;
                        default:
                            EnableScreenTouch();
                            break;
                    }
                }
            },
            true
        );
    }

    public void OpenContinueAccountDialog()
    {
        // The DialogAccount is created once under the UI root and reused by both account dialogs.
        if (dialogAccount == null)
        {
            var go = NGUITools.AddChild(
                uiroot.gameObject, Resources.Load("Prefabs/UI/DialogAccount") as GameObject);
            dialogAccount = go.GetComponent<DialogAccount>();
        }

        dialogAccount.gameObject.SetActive(true);
        // In Continue mode, success logs in, closing restores touch, and the back button triggers
        // GoContinue.
        dialogAccount.Init(DialogAccount.Type.Continue);
        dialogAccount.afterSuccessCall = RequestLogin;
        dialogAccount.afterCloseCall = EnableScreenTouch;


        BackButtonManager.Instance.PushPopup(dialogAccount.gameObject, dialogAccount.GoContinue);
    }

    void OpenCreateAccountDialog()
    {
        if (dialogAccount == null)
        {
            var go = NGUITools.AddChild(
                uiroot.gameObject, Resources.Load("Prefabs/UI/DialogAccount") as GameObject);
            dialogAccount = go.GetComponent<DialogAccount>();
        }

        dialogAccount.gameObject.SetActive(true);
        dialogAccount.Init(DialogAccount.Type.New);
        dialogAccount.afterSuccessCall = RequestLogin;
        // When the stored login type is not none, closing the new-account dialog signs out and
        // resets it to none; for none, closing only restores touch. The back button closes the
        // dialog.
        if(AccountManager.Instance.GetLoginType().Contains("none") ==false)
            dialogAccount.afterCloseCall = OpenCreateIOSafterCloseCall;
        else
            dialogAccount.afterCloseCall = EnableScreenTouch;
        
        BackButtonManager.Instance.PushPopup(dialogAccount.gameObject, dialogAccount.Close);
    }

    public void OpenCreateIOSafterCloseCall()
    {
        // Signs out of Google Play Games and saves none, so later touches take OnTouchToPlay's
        // none path.
        GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
        AccountManager.Instance.SaveLoginType("none");
        EnableScreenTouch();
    }

    public void SkipTutorial()
    {
        // Sets the skip flag before entering the normal play flow.
        TutorialManager.Instance.tutorialSkip = true;
        
        OnTouchToPlay();
    }

    void EnableScreenTouch()
    {
        if (screenTouchCollider != null)
        {
            screenTouchCollider.enabled = true;
        }

        if (googleButton != null)
        {
            // The Google button comes back only when the stored login type does not contain
            // google. The null checks allow either reference to be unassigned.
            if(AccountManager.Instance.GetLoginType().Contains("google") == false)
                googleButton.SetActive(true);
        }
    }

    void DisableScreenTouch()
    {
        if (screenTouchCollider != null)
        {
            screenTouchCollider.enabled = false;
        }

        if (googleButton != null)
        {
            // Disabling always hides the Google button too, so it cannot be pressed while a
            // request is pending.
            googleButton.SetActive(false);
        }
    }

    public void onAuthenticateLocalPlayer(string message)
    {
        Debug.Log("onAuthenticateLocalPlayer : " + message);
        // Sends the message to the server to get a Game Center id. Success goes to the
        // existing-user check, as after Google sign-in; failure logs and restores touch.
        CServer.Instance.User.GetGameCenterId(message, (r) =>
        {
            if (!r.isError)
            {
                Debug.Log(r.json.ToJson());
                CheckExsitUser();
            }
            else
            {
                Debug.LogError(r.json.ToJson());
                EnableScreenTouch();
            }
        });
    }

    

    /// <summary>
    /// Signature of policyOKDelegate, a callback with no arguments.
    /// </summary>
    public delegate void PolicyOKDelegate();

    #region debug
    /// <summary>
    /// Logs, then quits the application.
    /// </summary>
    public void EXIT()
    {
        Debug.Log("Application Quit");
        Application.Quit();
    }

    #endregion
}
