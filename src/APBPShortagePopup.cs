/*
 * Shows a popup that lets the player restore AP or BP by spending a stone or one of three potion
 * sizes, then sends the chosen charge to the server. Init fills four item slots from the account's
 * counts for the chosen shortage kind and disables potion buttons whose count is zero or less.
 * Each Use method records the picked item and opens a confirmation dialog whose confirm callback,
 * ConfirmDialog, calls the server; on success it shows a result message and destroys the popup.
 * The kind stored by Init decides both the dialog keys and which server call is made, so Init must
 * run before any Use method.
 */
using UnityEngine;
using Shield.Dialog;

public class APBPShortagePopup : MonoBehaviour {
    public enum ShortageType {
        AP,
        BP,
    }

    public enum PotionType {
        stone,
        largePotion,
        midPotion,
        smallPotion,
    }

    /// <summary>
    /// Set by Init and read by every Use method and by ConfirmDialog to pick AP or BP texts and
    /// server calls; Refresh passes it back into Init.
    /// </summary>
    private ShortageType type;

    /// <summary>
    /// Of these four buttons, Init only ever disables the three potion buttons; the stone button
    /// stays enabled and UseStone checks the stone count itself.
    /// </summary>
    [SerializeField]
    public UIButton stone;
    [SerializeField]
    public UIButton largePotion;
    [SerializeField]
    public UIButton midPotion;
    [SerializeField]
    public UIButton smallPotion;

    [SerializeField]
    private RecursiveLocalize title;

    [SerializeField]
    private RecursiveLocalize message;

    ///<summary>
    ///0 :ストーン
    ///1 :大回復薬
    ///2 :中回復薬
    ///3 :小回復薬
    ///</summary>
    [SerializeField]
    private RecursiveLocalize[] name;

    ///<summary>
    ///0 :ストーン
    ///1 :大回復薬
    ///2 :中回復薬
    ///3 :小回復薬
    ///</summary>
    [SerializeField]
    private UITexture[] texture;

    ///<summary>
    ///0 :ストーン
    ///1 :大回復薬
    ///2 :中回復薬
    ///3 :小回復薬
    ///</summary>
    [SerializeField]
    private UILabel[] description;

    ///<summary>
    ///0 :ストーン
    ///1 :大回復薬
    ///2 :中回復薬
    ///3 :小回復薬
    ///</summary>
    [SerializeField]
    private UILabel[] havingCount;

    /// <summary>
    /// Init reads indexes 0 to 3 of whichever array matches the shortage kind, so each array needs
    /// at least four entries in the same slot order.
    /// </summary>
    [SerializeField]
    private Texture[] APpotionTextures;
    [SerializeField]
    private Texture[] BPpotionTextures;

    /// <summary>
    /// Both are set by a Use method and read later in ConfirmDialog: the type is the PotionType
    /// name sent to the server, such as "largePotion", and the name is put into the result message.
    /// </summary>
    private string selectedPotionType;
    private string selectedPotionName;

    private void Awake() {
    }

    public void Init(ShortageType type) {
        this.type = type;

        switch (type) {
            case ShortageType.AP:
                title.key = "APShortage";
                message.key = "APShortageUseStoneOrAPPotion";

                // A count of zero or below disables the button, but a positive count leaves its
                // current state untouched, so Init only ever turns buttons off.
                if(AccountManager.Instance.Account.APPotion.largePotion <= 0) {
                    largePotion.isEnabled = false;
                }
                if (AccountManager.Instance.Account.APPotion.midPotion <= 0) {
                    midPotion.isEnabled = false;
                }
                if (AccountManager.Instance.Account.APPotion.smallPotion <= 0) {
                    smallPotion.isEnabled = false;
                }

                name[0].key = "HOKUTOSTONE";
                texture[0].mainTexture = APpotionTextures[0];
                description[0].text = "AP100% 回復";
                havingCount[0].text = AccountManager.Instance.Account.GetStone().ToString();

                name[1].key = "APPotionLarge";
                texture[1].mainTexture = APpotionTextures[1];
                description[1].text = "AP100% 回復";
                havingCount[1].text = AccountManager.Instance.Account.APPotion.largePotion.ToString();

                name[2].key = "APPotionMid";
                texture[2].mainTexture = APpotionTextures[2];
                description[2].text = "AP60% 回復";
                havingCount[2].text = AccountManager.Instance.Account.APPotion.midPotion.ToString();

                name[3].key = "APPotionSmall";
                texture[3].mainTexture = APpotionTextures[3];
                description[3].text = "AP30% 回復";
                havingCount[3].text = AccountManager.Instance.Account.APPotion.smallPotion.ToString();

                break;
            case ShortageType.BP:
                title.key = "BPShortage";
                message.key = "BPShortageUseStoneOrBPPotion";

                if (AccountManager.Instance.Account.BPPotion.largePotion <= 0) {
                    largePotion.isEnabled = false;
                }
                if (AccountManager.Instance.Account.BPPotion.midPotion <= 0) {
                    midPotion.isEnabled = false;
                }
                if (AccountManager.Instance.Account.BPPotion.smallPotion <= 0) {
                    smallPotion.isEnabled = false;
                }

                name[0].key = "HOKUTOSTONE";
                texture[0].mainTexture = BPpotionTextures[0];
                description[0].text = "BP5 回復";
                havingCount[0].text = AccountManager.Instance.Account.GetStone().ToString();

                name[1].key = "BPPotionLarge";
                texture[1].mainTexture = BPpotionTextures[1];
                description[1].text = "BP5 回復";
                havingCount[1].text = AccountManager.Instance.Account.BPPotion.largePotion.ToString();

                name[2].key = "BPPotionMid";
                texture[2].mainTexture = BPpotionTextures[2];
                description[2].text = "BP3 回復";
                havingCount[2].text = AccountManager.Instance.Account.BPPotion.midPotion.ToString();

                name[3].key = "BPPotionSmall";
                texture[3].mainTexture = BPpotionTextures[3];
                description[3].text = "BP1 回復";
                havingCount[3].text = AccountManager.Instance.Account.BPPotion.smallPotion.ToString();

                break;
        }

        // Keys were only assigned above; this pass makes the new title, message and item names
        // show up.
        LocalizeAll();
    }

    private void LocalizeAll() {
        foreach (RecursiveLocalize loc in this.GetComponentsInChildren<RecursiveLocalize>()) {
            loc.OnLocalize();
        }
    }

    public void UseStone(string potionName) {

        // With no stones, offers a confirm dialog that leads to the stone shop instead, and no
        // selection is recorded.
        if(AccountManager.Instance.Account.GetStone() <= 0) {
            new DialogTools(string.Empty, "StoneNotEnoughGoToShop", DialogType.Confirm, onPurchaseStoneButton, null);
            return;
        }

        selectedPotionName = potionName;

        selectedPotionType = PotionType.stone.ToString();

        if(type == ShortageType.AP) {
            // Stone use gets a SymbolConfirm dialog while the potion uses get a plain Confirm; in
            // both cases ConfirmDialog runs on confirm.
            new DialogTools("USECONFIRM", "UseStoneForRecoveryAP", DialogType.SymbolConfirm, ConfirmDialog, null);
        } else if(type == ShortageType.BP) {
            new DialogTools("USECONFIRM", "UseStoneForRecoveryBP", DialogType.SymbolConfirm, ConfirmDialog, null);
        }
    }

    /// <summary>
    /// There is no count check here, unlike UseStone; a count of zero or less has already disabled
    /// the button in Init.
    /// </summary>
    public void UseLarge(string potionName) {
        selectedPotionName = potionName;

        selectedPotionType = PotionType.largePotion.ToString();

        if (type == ShortageType.AP) {
            new DialogTools("USECONFIRM", "UseLargePotionForRecoveryAP", DialogType.Confirm, ConfirmDialog, null);
        } else if (type == ShortageType.BP) {
            new DialogTools("USECONFIRM", "UseLargePotionForRecoveryBP", DialogType.Confirm, ConfirmDialog, null);
        }
    }

    public void UseMid(string potionName) {
        selectedPotionName = potionName;

        selectedPotionType = PotionType.midPotion.ToString();

        if (type == ShortageType.AP) {
            new DialogTools("USECONFIRM", "UseMidPotionForRecoveryAP", DialogType.Confirm, ConfirmDialog, null);
        } else if (type == ShortageType.BP) {
            new DialogTools("USECONFIRM", "UseMidPotionForRecoveryBP", DialogType.Confirm, ConfirmDialog, null);
        }
    }

    public void UseSmall(string potionName) {
        selectedPotionName = potionName;

        selectedPotionType = PotionType.smallPotion.ToString();

        if (type == ShortageType.AP) {
            new DialogTools("USECONFIRM", "UseSmallPotionForRecoveryAP", DialogType.Confirm, ConfirmDialog, null);
        } else if (type == ShortageType.BP) {
            new DialogTools("USECONFIRM", "UseSmallPotionForRecoveryBP", DialogType.Confirm, ConfirmDialog, null);
        }
    }

    private void ConfirmDialog() {
        if(type == ShortageType.AP) {
            // Read before the server call so the result message shows the value from before
            // recovery, for example 12 if the player had 12 AP.
            int previousAP = AccountManager.Instance.Account.AP.Value;

            // When the response is an error the callback does nothing, so the popup stays open and
            // the player can choose again.
            CServer.Instance.User.ChargeAP(selectedPotionType, r => {
                if (!r.isError) {
                    string useMidPotionApResponseKey = "UseSomethingForRecoveryAP";
                    string useMidPotionApResponse = Localization.Get(useMidPotionApResponseKey);

                    // Each placeholder is replaced only if the localized text contains it: "^name"
                    // becomes the name given to the Use method and "^previousAP" the value read
                    // before the call.
                    if (useMidPotionApResponse.Contains("^name")) {
                        useMidPotionApResponse = useMidPotionApResponse.Replace("^name", selectedPotionName);
                    }
                    if (useMidPotionApResponse.Contains("^previousAP")) {
                        useMidPotionApResponse = useMidPotionApResponse.Replace("^previousAP", previousAP.ToString());
                    }

                    new DialogTools(string.Empty, useMidPotionApResponse, DialogType.SymbolAlert, null, null);

                    Close();
                }
            });
        }else if(type == ShortageType.BP) {
            // Same flow as the AP branch, with BP values, the BP message key and the "^previousBP"
            // placeholder.
            int previousBP = AccountManager.Instance.Account.BP.Value;

            CServer.Instance.User.ChargeBP(selectedPotionType, r => {
                if (!r.isError) {
                    string useMidPotionApResponseKey = "UseSomethingForRecoveryBP";
                    string useMidPotionApResponse = Localization.Get(useMidPotionApResponseKey);

                    if (useMidPotionApResponse.Contains("^name")) {
                        useMidPotionApResponse = useMidPotionApResponse.Replace("^name", selectedPotionName);
                    }
                    if (useMidPotionApResponse.Contains("^previousBP")) {
                        useMidPotionApResponse = useMidPotionApResponse.Replace("^previousBP", previousBP.ToString());
                    }

                    new DialogTools(string.Empty, useMidPotionApResponse, DialogType.SymbolAlert, null, null);

                    Close();
                }
            });
        }
    }

    public void onPurchaseStoneButton() {
        // Opens the stone shop under this popup's parent and hands it Refresh as the callback, so
        // the counts can be shown again.
        ShopScene.OpenPurchaseStonePopup(this.transform.parent.gameObject, Refresh);
    }

    private void Refresh() {
        // Re-runs Init with the stored kind to reload counts, texts and icons.
        Init(type);
    }

    public void Close() {
        Destroy(this.gameObject);
    }
}
