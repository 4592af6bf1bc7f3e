using UnityEngine;

/// <summary>
/// 確認用のダイアログ用スクリプト。
/// </summary>
public class DialogConfirm : DialogBase
{

    /// <summary>
    /// 【いいえ】ボタン。
    /// </summary>
    public GameObject btn_Cancel;
    /// <summary>
    /// ポップアップの処理内容。
    /// </summary>
    public delegate void SelectNO();

    /// <summary>
    /// NOボタン押下後の処理を指定します。
    /// </summary>
    public SelectNO selectNO;

    /// <summary>
    /// Labels exposed so callers can relabel the yes/no buttons.
    /// </summary>
    public UILocalize okButtonLabel;
    public UILocalize noButtonLabel;

    public bool closeAfterNO = true;

    /// <summary>
    /// YESボタン
    /// </summary>
    public void Yes()
    {
        // Turning off the OK collider blocks a second tap while the callback runs or if
        // closeAfterOK keeps the dialog open.
        btn_OK.GetComponent<BoxCollider>().enabled = false;
        Close();
    }

    /// <summary>
    /// NOボタン
    /// </summary>
    public void No()
    {
      	// Mirrors Close: pop first, then the NO callback, then destroy only if closeAfterNO.
      	BackButtonManager.Instance.PopDialog();

        if (selectNO != null)
        {
            selectNO();
        }

        if (this.closeAfterNO == true)
        {
            Destroy(this.gameObject);
        }
    }
    
    /// <summary>
    /// デリゲートを削除する
    /// </summary>
    public void RemoveDelegate()
    {
        this.selectNO = null;
        this.selectOK = null;
    }
}
