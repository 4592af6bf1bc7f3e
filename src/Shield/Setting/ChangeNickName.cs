/*
 * Nickname change panel that is shown and hidden rather than destroyed. Enabling it registers
 * Close with the back-button stack and clears the input, and disabling it pops that entry. A new
 * nickname is first checked locally by ValidateChecker, then sent to the server. On reply it is
 * written to the account and the quick bar before the panel closes.
 */
using Shield;
using Shield.Dialog;
using UnityEngine;

namespace Shield.Setting
{
    public class ChangeNickName : MonoBehaviour
    {
        #region EventDellegate
        public delegate void CloseEventDelegate();
        #endregion

        #region Unity
        [SerializeField]UIInput nickName;
        [SerializeField]UIButton changeButton;
        #endregion

        #region Public
        public CloseEventDelegate closeEventDelegate;
        #endregion

        #region Public Method
		public void Init()
		{
            nickName.value = string.Empty;
            changeButton.isEnabled = string.IsNullOrEmpty(nickName.value);
        }
        #endregion
        void OnEnable()
        {
            // Paired with the PopPopup in OnDisable, so each show adds one stack entry and each
            // hide removes it.
            BackButtonManager.Instance.PushPopup(gameObject, Close);
            Init();
        }

        void OnDisable()
        {
            BackButtonManager.Instance.PopPopup();
        }

        public void OnChangeButton()
        {
            SoundManager.Instance.OKSoundPlay();

            string newNickName = nickName.value;

            //ニックネームの検証機能		//	禁止文字/単語や、打ち込み文字は、ValidateCheckar.cs
            if (!ValidateChecker.ValidateNickname(newNickName))
            {
                // Invalid names stop here, without a server call.
                new DialogTools(string.Empty, "InvalidNickname", DialogType.Alert);
                return;
            }

            CServer.Instance.User.ChangeNickName(newNickName, (CResponse r) =>
            {
                AccountManager.Instance.Account.SetNickname(newNickName);
                SceneManager.Instance.QuickBar.GetComponent<Quickbar>().quickLevel.nickname.text = newNickName;
                Close();
            });
        }

        public void Close()
        {
            SoundManager.Instance.CancleSoundPlay();
            if (closeEventDelegate != null)
            {
                closeEventDelegate();
            }
            // Deactivating triggers OnDisable, which pops the back-button entry.
            gameObject.SetActive(false);
        }
    }
}
