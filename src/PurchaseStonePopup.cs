/*
 * Stone shop window. Init adds one PurchaseStoneElement per row of the in-app product table and,
 * when needed, opens the age selection popup as a child. Elements call CreateWaitingBoard and
 * DestroyWaitingBoard around a purchase. The other buttons open legal pages in a web view or show
 * an alert, and Close runs the optional close callback before leaving the back-button stack.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Shield;
using Shield.Dialog;

public class PurchaseStonePopup : MonoBehaviour
{
    #region Unity
    [SerializeField]UIScrollView scrollview;
    [SerializeField]UIGrid grid;
    [SerializeField]GameObject itemTemplate;
    #endregion

    #region EventDellegate
    public delegate void CloseEventDelegate();
    #endregion
    
    #region Private
    GameObject waitingBoard;
    #endregion

    #region Public
    public CloseEventDelegate closeEventDelegate;
    #endregion

    #region Public Method
    public void Init()
    {
        Dictionary<string, IDataStruct> table = TableManager.Instance.GetTable<InAppProductData>();
        // Rows appear in the table's enumeration order, and each clone is named by its product id.
        foreach(InAppProductData product in table.Values)
        {
            GameObject go = NGUITools.AddChild(grid.gameObject, itemTemplate);
            go.SetActive(true);
            go.name = product.productId.ToString();
            go.GetComponent<PurchaseStoneElement>().Init(product, false);
        }

        const int SAVE_MONTH_ZERO = 0;
        // Asks again when the stored month number differs from the current month or no age is
        // stored for this nickname; SelectAgePopup saves both values.
        if(PlayerPrefs.GetInt("AgeSavedMonth", SAVE_MONTH_ZERO) != DateTime.Now.Month || 
            PlayerPrefs.GetInt(AccountManager.Instance.Account.nickname + "_UserAge", 0) == 0)
        {
            //年齢確認ウィンドウ表示
            GameObject go = NGUITools.AddChild(this.gameObject, ObjectLoader.Load("Prefabs/UI/SelectAgePopup") as GameObject);
            go.GetComponent<SelectAgePopup>().Init();
        }
    }

    public void Close()
    {
        // The callback is optional, and a null one is skipped.
        if (closeEventDelegate != null)
        {
            closeEventDelegate();
        }

        BackButtonManager.Instance.PopPopup();
        Destroy(this.gameObject);
    }

    //アイテム購入履歴のメソッド
    public void OnPurchaseHistoryButton()
    {
        new DialogTools("PurchaseHistoryTitle", "PurchaseHistoryContent", DialogType.Alert);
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

    public void CreateWaitingBoard()
    {
        if (waitingBoard == null)
        {
            // Parented to this popup's parent; no second board is made while one exists.
            waitingBoard = NGUITools.AddChild(transform.parent.gameObject, ObjectLoader.Load("Prefabs/UI/WaitingBoard") as GameObject);
        }
    }

    public void DestroyWaitingBoard()
    {
        if(waitingBoard != null)
        {
            // DestroyImmediate removes it at once, and the field then compares equal to null under
            // Unity's object equality, so a later CreateWaitingBoard builds a new one.
            DestroyImmediate(waitingBoard);
        }
    }

    #endregion
}
