/*
 * Each DialogTools constructor shows a dialog as a side effect rather than returning one. The main
 * constructor dispatches on the type to one of four creators, and the second handles only
 * ExtendInventory. Every creator instantiates a prefab, initialises it with the title and context
 * keys and attaches the callbacks. Plain alerts and confirms load through Resources.Load; the
 * symbol and inventory variants load through ObjectLoader.Load. UserResourceChecker.Check opens an
 * extension dialog for a full inventory, a confirm naming any resources at their thresholds, or,
 * when nothing is at a limit, calls selectOk straight away.
 */
using UnityEngine;
using System.Text;
using System;

namespace Shield.Dialog
{
    /// <summary>
    /// ダイアログの表示をサポートします。
    /// </summary>
    public class DialogTools
    {
        /// <summary>
        /// ダイアログを生成するための情報を設定します。
        /// </summary>
        public DialogTools()
        {
        }

        /// <summary>
        /// ダイアログを生成するための情報を設定します。
        /// </summary>
        /// <param name="title">ダイアログのタイトル。</param>
        /// <param name="context">ダイアログの内容。</param>
        /// <param name="type">ダイアログの種類を指定します。</param>
        /// <param name="ok">「はい」ボタンの処理方法を指定します。</param>
        /// <param name="no">「いいえ」ボタンの処理方法を指定します。</param>
        public DialogTools(string title, string context, DialogType type = DialogType.Alert, DialogBase.SelectOK ok = null, DialogConfirm.SelectNO no = null)
        {
            // Dispatches on type (Alert when only title and context are given); ExtendInventory and
            // unknown types create nothing with this overload.
            if (type == DialogType.Alert)
            {
                this.CreateDialogAlert(title, context, ok);
            }
            else if (type == DialogType.Confirm)
            {
                this.CreateDialogConfirm(title, context, ok, no);
            }
            else if (type == DialogType.SymbolAlert)
            {
                this.CreateDialogSymbolAlert(title, context, ok);
            }
            else if (type == DialogType.SymbolConfirm)
            {
                this.CreateDialogSymbolConfirm(title, context, ok, no);
            }
        }
        /// <summary>
        /// This overload acts only for ExtendInventory; any other type creates nothing.
        /// </summary>
        public DialogTools(string dialogTitle, string dialogText, DialogType type, Inventory.InventoryType inventoryType)
        {
            if(type == DialogType.ExtendInventory)
            {
                this.CreateDialogExtendInventory(dialogTitle, dialogText, inventoryType);
            }
        }

        /// <summary>
        /// アラートタイプのダイアログを生成する
        /// </summary>
        public GameObject CreateDialogAlert(string title, string context, DialogBase.SelectOK selectOk = null)
        {
            // Awake has already pushed the new dialog onto the back-button stack by the time Init
            // runs. Only this creator returns the popup.
            GameObject popup = GameObject.Instantiate(Resources.Load("Prefabs/UI/Dialog_alert")) as GameObject;
            popup.GetComponent<DialogBase>().Init(title, context);
            // Setting closeAfterOK to true makes Close destroy the alert after running selectOk.
            popup.GetComponent<DialogBase>().closeAfterOK = true;
            DialogBase dialogComp = popup.GetComponent<DialogBase>();
            dialogComp.selectOK = selectOk;

            return popup;
        }

        /// <summary>
        /// 確認タイプのダイアログを生成する
        /// </summary>
        public void CreateDialogConfirm(string title, string context, DialogBase.SelectOK selectOk = null, DialogConfirm.SelectNO selectNo = null)
        {
            GameObject popup = GameObject.Instantiate(Resources.Load("Prefabs/UI/Dialog_confirm")) as GameObject;
            popup.GetComponent<DialogConfirm>().Init(title, context);
            // Only closeAfterNO is forced to true; closeAfterOK keeps whatever the prefab holds.
            popup.GetComponent<DialogConfirm>().closeAfterNO = true;
            DialogConfirm confirmComp = popup.GetComponent<DialogConfirm>();
            confirmComp.selectNO = selectNo;
            confirmComp.selectOK = selectOk;
        }

        /// <summary>アラートで小さくて鍵穴の着いているダイアログを生成する</summary>
        public void CreateDialogSymbolAlert(string title, string context, DialogBase.SelectOK selectOk = null)
        {
            var popup = GameObject.Instantiate(ObjectLoader.Load("Prefabs/UI/Dialog_Symbolalert", false)) as GameObject;
            popup.GetComponent<DialogBase>().Init(title, context);
            popup.GetComponent<DialogBase>().closeAfterOK = true;
            var component = popup.GetComponent<DialogBase>();
            component.selectOK = selectOk;
        }

        /// <summary>確認で小さくて鍵穴の着いているダイアログを生成する</summary>
        public void CreateDialogSymbolConfirm(string title, string context, DialogBase.SelectOK selectOk = null, DialogConfirm.SelectNO selectNo = null)
        {
            var popup = GameObject.Instantiate(ObjectLoader.Load("Prefabs/UI/Dialog_Symbolconfirm", false)) as GameObject;
            popup.GetComponent<DialogConfirm>().Init(title, context);
            popup.GetComponent<DialogConfirm>().closeAfterNO = true;
            var confirmComponent = popup.GetComponent<DialogConfirm>();
            confirmComponent.selectNO = selectNo;
            confirmComponent.selectOK = selectOk;
        }

        public void CreateDialogExtendInventory(string title, string context, Inventory.InventoryType inventoryType)
        {
            var popup = GameObject.Instantiate(ObjectLoader.Load("Prefabs/UI/DialogExtendInventory", false)) as GameObject;
            DialogExtendInventory component = popup.GetComponent<DialogExtendInventory>();
            // The inventory type is stored before Init, so the assemble label and every button
            // branch match the requested inventory.
            component.SetInventoryType(inventoryType);
            component.Init(title, context);
        }

    }

    public static class UserResourceChecker
    {
        public static void Check(DialogBase.SelectOK selectOk = null)
        {
            StringBuilder builder = new StringBuilder();
            bool isCharInventoryFull = false;
            bool isAccInventoryFull = false;
            bool proceedToGo = false;

            // Each limit that is reached appends a tag starting with ", ". For example, gold at
            // its threshold plus a full character inventory gives ", @GOLD;, Character Inventory".
            if (AccountManager.Instance.Account.gold.Value >= 9999999999)
            {
                proceedToGo = true;
                builder.Append(", @GOLD;");
            }
            if (AccountManager.Instance.Account.gachaPoint.Value >= 999999999)
            {
                proceedToGo = true;
                builder.Append(", @GACHAPOINT;");
            }
            if (AccountManager.Instance.Account.GetStone() >= 99999999)
            {
                proceedToGo = true;
                builder.Append(", @HOKUTOSTONE;");
            }
            if (AccountManager.Instance.Account.CharacterInventory.Count >= AccountManager.Instance.Account.inventory.characterInventoryMaxCount)
            {
                isCharInventoryFull = true;
                proceedToGo = true;
                builder.Append(", Character Inventory");
            }
            if (AccountManager.Instance.Account.AccessoryInventory.Count >= AccountManager.Instance.Account.inventory.accessoryInventoryMaxCount)
            {
                isAccInventoryFull = true;
                proceedToGo = true;
                builder.Append(", Accessory Inventory");
            }

            // Only the first comma is removed, within index 0 count 1, and " Full" is added. The
            // example becomes " @GOLD;, Character Inventory Full". When nothing matched, the text
            // is just " Full" and goes unused.
            builder.Replace(",", "", 0, 1);
            builder.Append(" Full");

            if (proceedToGo == true)
            {
                // Any full inventory takes priority and opens its extension dialog, the character
                // one when both are full; selectOk is then never called.
                if (isCharInventoryFull || isAccInventoryFull)
                {
                    // A full inventory takes priority, and when both are full the character one is
                    // chosen. In that case selectOk is never called.
                    new DialogTools(
                        "InventoryFull",
                        isCharInventoryFull ? "CardInventoryFull" : "AccessoryInventoryFull",
                        DialogType.ExtendInventory,
                        isCharInventoryFull ? Inventory.InventoryType.Character : Inventory.InventoryType.Accessory);
                }
                else
                {
                    // The confirm is built here rather than through DialogTools so that both
                    // button keys can be replaced after Init. The joined text is passed to Init as
                    // the body key.
                    var popup = GameObject.Instantiate(Resources.Load("Prefabs/UI/Dialog_confirm")) as GameObject;
                    DialogConfirm comp = popup.GetComponent<DialogConfirm>();
                    comp.Init(string.Empty, builder.ToString());
                    comp.closeAfterNO = true;
                    comp.selectOK = selectOk;
                    comp.btn_OK.GetComponentInChildren<RecursiveLocalize>().key = "ContinueProgress";
                    comp.btn_Cancel.GetComponentInChildren<RecursiveLocalize>().key = "Return";
                }
            }
            else
            {
                // With no limit reached, the caller's continuation runs at once with no dialog.
                if (selectOk != null)
                {
                    selectOk();
                }
            }
        }
    }
}
