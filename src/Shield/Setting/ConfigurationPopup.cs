/*
 * Settings menu popup. Awake registers its camera with Scissor, pushes Close onto the back-button
 * stack, fills the user panel and installs the Helpshift support SDK. It shows the achievement
 * button only for an authenticated social user. The buttons open sub-popups, web pages, the FAQ,
 * achievements or a return-to-title confirm. Device change swaps the button set for its panel, and
 * Deactivate swaps them back. OnDestroy removes the last scissor, pairing with the camera
 * registration in Awake.
 */
using Helpshift;
using Shield;
using Shield.Dialog;
using System.Collections.Generic;
using UnityEngine;

namespace Shield.Setting
{
    public class ConfigurationPopup : MonoBehaviour
    {
        #region Unity
        [SerializeField]Camera cam;
        [SerializeField]GameObject achievementButton;

        [SerializeField]UserInformation userInfo;
        [SerializeField]GameObject changeNickNamePopup;
        #endregion
        #region Private
        HelpshiftSdk _support;
        #endregion
        #region Public
        public GameObject deviceChange;
        /// <summary>
        /// Hidden while the device change panel is shown, and restored by Deactivate.
        /// </summary>
        public GameObject[] buttons;
        #endregion
        #region UNITY
        void Awake()
        {
            Scissor.self.UpdateCamera(new Camera[] { cam });
            BackButtonManager.Instance.PushPopup(this.gameObject, this.Close);
            userInfo.Init();

            _support = (HelpshiftSdk)HelpshiftSdk.getInstance();
            _support.install("YOUR_HELPSHIFT_API_KEY",
                             "YOUR_HELPSHIFT_DOMAIN",
                             "YOUR_HELPSHIFT_APP_ID");

            // Evaluated once in Awake, so a later sign-in shows the button only after the popup is
            // reopened.
            achievementButton.SetActive(Social.localUser.authenticated);
        }

        void OnDestroy()
        {
            // Relies on this popup's scissor still being the last one registered.
            Scissor.self.DestroyLastScissor();
        }
        #endregion

        #region Public Method
        public void Close()
        {
            BackButtonManager.Instance.PopPopup();
            Destroy(gameObject);
        }
        #endregion
        /// <summary>
        /// Hides the given panel and shows every object in buttons again, undoing
        /// OnDeviceChangeButton.
        /// </summary>
        public void Deactivate(GameObject obj)
        {
            obj.SetActive(false);

            foreach (GameObject buttonObj in buttons)
            {
                buttonObj.SetActive(true);
            }
        }
        
        void GoToTitle()
        {
            SceneManager.Instance.GoTo(SceneName.TITLE);
        }
        public void OnDeviceChangeButton()
        {
            foreach (GameObject buttonObj in buttons)
            {
                buttonObj.SetActive(false);
            }
            deviceChange.SetActive(true);
        }
        public void OnOptionButton()
        {
            // The options popup registers itself with the back-button stack in its own Awake.
            GameObject go = NGUITools.AddChild(gameObject, ObjectLoader.Load("Prefabs/Configuration/SystemOptionPopup") as GameObject);
        }
        public void OnPrivacyPolicyButton()
        {
            Debug.Log("OnPrivacyPolicyButton()");
            WebViewManager.instance.StartWebView(Configuration.Instance.CommonConfig.privacyPolicyUrl);
        }
        public void OnGamePolicyButton()
        {
            Debug.Log("OnGamePolicyButton()");
            WebViewManager.instance.StartWebView(Configuration.Instance.CommonConfig.termsOfServiceUrl);
        }
        public void OnCommerceLawButton()
        {
            Debug.Log("OnFinanceLawButton()");
            WebViewManager.instance.StartWebView(Configuration.Instance.CommonConfig.actOnSpecifiedCommercialTransactionsUrl);
        }
        public void OnFinanceLawButton()
        {
            Debug.Log("OnFinanceLawButton()");
            WebViewManager.instance.StartWebView(Configuration.Instance.CommonConfig.actOnFundSettlementUrl);
        }

        public void OnQuestionsButton()
        {
            Debug.Log("OnQuestionsButton()");

            // Device, account and game details are collected for the support session.
            Dictionary<string, object> customdata = new Dictionary<string, object>();

            customdata.Add("platform", Application.platform.ToString());
            customdata.Add("deviceModel", SystemInfo.deviceModel);
            customdata.Add("operatingSystem", SystemInfo.operatingSystem);
            customdata.Add("nickname", AccountManager.Instance.Account.nickname);
            customdata.Add("GameVersion", Configuration.Instance.version);
            customdata.Add("Language", Localization.language);

            // The metadata is set before showFAQs so it is in place when the FAQ screen opens.
            _support.updateMetaData(customdata);
            _support.showFAQs();
        }

        public void OnTitleButton()
        {
            var go = (Instantiate(Resources.Load("Prefabs/UI/Dialog_confirm")) as GameObject).GetComponent<DialogConfirm>();
            go.Init(string.Empty, "ReturnToTitle");
            go.selectOK = GoToTitle;
            // OK returns to the title scene, and the dialog and its children take this popup's
            // layer.
            go.SetLayerOnAll(go.gameObject, this.gameObject.layer);
        }

        public void OnChangeNickNameButton()
        {
            // Activating first runs the panel's OnEnable, which registers it and clears the input;
            // the close callback then refreshes the user panel with the new nickname.
            changeNickNamePopup.SetActive(true);
            changeNickNamePopup.GetComponent<ChangeNickName>().closeEventDelegate = userInfo.Init;
        }

        public void OnAchievementButton()
        {
            Social.ShowAchievementsUI();
        }

        public void OnHomepageButton()
        {
            Debug.Log("OnHomepageButton()");
            // Opens the page in the external browser rather than the in-app web view.
            Application.OpenURL("http://homepage.example/");
        }

        public void OnTwitterButton()
        {
            Debug.Log("OnTwitterButton()");
            Application.OpenURL("https://twitter.com/example_account");
        }
    }
}
