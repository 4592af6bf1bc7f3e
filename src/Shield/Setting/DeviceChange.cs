/*
 * Device transfer panel that issues a transfer key protected by a password the player chooses.
 * Each input's validator sets a property whose setter updates that input's tick symbol. The
 * password setter also recomputes the confirm state, and that setter enables or grays the confirm
 * button, so the button is live only when the password is valid and both entries match.
 * GoDeviceChange checks the same conditions, asks the server for a key, and shows the key,
 * password and expiry in an alert that returns to the title screen when closed.
 */
using LitJson;
using Shield;
using Shield.Dialog;
using System;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Shield.Setting
{
    public class DeviceChange : MonoBehaviour
    {
        #region Unity
        [SerializeField]UILabel myId;
        [SerializeField]UIInput password;
        [SerializeField]UIInput passwordConfirm;
        /// <summary>
        /// Index 0 is the invalid mark and index 1 the valid mark, so at least two sprites are
        /// needed.
        /// </summary>
        [SerializeField]Sprite[] validationSymbols;
        [SerializeField]UI2DSprite passwordValidSymbol;
        [SerializeField]UI2DSprite passwordConfirmValidSymbol;
        [SerializeField]ExtButton confirmButton;
        #endregion
        #region Private
        bool _validPassword = false;
        bool _validPasswordConfirm = false;
        #endregion

        #region Public Method
        public void GoDeviceChange()
        {
            string password;
            int uiLayer = 5;

            // The same conditions that enable the button; if any fails, nothing is sent and only a
            // log line is written.
            if (validPassword && validPasswordConfirm && this.password.value == passwordConfirm.value)
            {
                password = this.password.value;

                CServer.Instance.User.GetDeviceChangeKey(password, (CResponse r) =>

                {
                    if (!r.isError)
                    {
                        // The key data is the first element of the response's "result" array.
                        JsonData data = r.json.FirstArrayData("result");

                        string deviceKey = data["deviceChangeKey"].ToString();
                        string pass = data["password"].ToString();
                        // Parsed from the response text and reformatted as year-month-day
                        // hours:minutes.
                        string expiration = Convert.ToDateTime(data["expirationDate"].ToString()).ToString("yyyy-MM-dd HH:mm");

                        DialogTools dialog = new DialogTools();

                        // [ffff00] and [ffffff] are NGUI color tags that switch to yellow for the
                        // ID and password values and back to white after them.
                        string content = Localization.Get("DeviceChangeCompleteContent") + "\n\n" + Localization.Get("DeviceChangeID") + " : " +
                            "[ffff00]" + deviceKey + "[ffffff]\n" + Localization.Get("Password") + " : [ffff00]" + password + "[ffffff]\n" + Localization.Get("Period") + " : " + expiration;

                        GameObject go = dialog.CreateDialogAlert("DeviceChangeCompleteTitle", content, GoTitle);
                        // Moves the dialog and its children to layer 5.
                        NGUITools.SetLayer(go, uiLayer);
                    }
                });
            }
            else
            {
                Debug.Log("Password Error");
                return;
            }

            // Logged right after the request is sent, before the server replies.
            Debug.Log("Go DeviceChange.");
        }

        void GoTitle()
        {
            SceneManager.Instance.GoTo(SceneName.TITLE);
        }

        void OnEnable()
        {
            myId.text = AccountManager.Instance.Account.nickname;
			password.value = string.Empty;
			passwordConfirm.value = string.Empty;

            // Clearing validPassword cascades to validPasswordConfirm, which resets both symbols
            // and grays the button.
            validPassword = false;
            UpdateConfirmButton(false);
        }

        void UpdateConfirmButton(bool buttonEnable)
        {
            if (buttonEnable)
            {
                GameButtons.SetButtonTouchable(confirmButton, true, Color.white, true);
            }
            else
            {
                GameButtons.SetButtonTouchable(confirmButton, false, Color.gray, true);
            }
        }

        bool validPassword
        {
            get
            {
                return this._validPassword;
            }
            set
            {
                this._validPassword = value;
                if (value)
                {
                    this.passwordValidSymbol.sprite2D = validationSymbols[1];
                    // A valid password re-evaluates the confirm field, so correcting the first
                    // entry to match an already typed confirmation enables the button without
                    // touching the second field.
                    if (this.password.value == this.passwordConfirm.value)
                    {
                        this.validPasswordConfirm = true;
                    }
                    else
                    {
                        this.validPasswordConfirm = false;
                    }
                }
                else
                {
                    this.passwordValidSymbol.sprite2D = validationSymbols[0];
                    this.validPasswordConfirm = false;
                }
            }
        }

        public void ValidatePassword(string password)
        {
            // Accepts 6 to 12 characters of lowercase ASCII letters and digits: "abc123" passes,
            // "abc12" is too short and "Abc123" fails on the capital.
            if (5 < password.Length && password.Length < 13 && Regex.IsMatch(password, @"^[a-z0-9]*$"))
            {
                this.validPassword = true;
            }
            else
            {
                this.validPassword = false;
            }
        }

        bool validPasswordConfirm
        {
            get
            {
                return this._validPasswordConfirm;
            }
            set
            {
                this._validPasswordConfirm = value;
                // Besides the call in OnEnable, this setter is the only place that enables or
                // disables the confirm button.
                if (value)
                {
                    this.passwordConfirmValidSymbol.sprite2D = validationSymbols[1];
                    this.UpdateConfirmButton(true);

                }
                else
                {
                    this.passwordConfirmValidSymbol.sprite2D = validationSymbols[0];
                    this.UpdateConfirmButton(false);
                }
            }
        }

        public void ValidatePasswordConfirm(string passwordConfirm)
        {
            // Compares against the live password field and fails while the password itself is
            // invalid.
            if (this.validPassword && this.password.value == passwordConfirm)
            {
                this.validPasswordConfirm = true;
            }
            else
            {
                this.validPasswordConfirm = false;
            }
        }
        #endregion
    }

}
