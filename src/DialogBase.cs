/*
 * Runs the shared behaviour of the NGUI pop-up dialogs. Awake pushes the dialog's GameObject onto
 * the BackButtonManager dialog stack as soon as it is instantiated. Init then sets the
 * localization keys of the title and body, hides an empty title and calls ResizeDialog, which
 * stretches the frame pieces when the body runs past three lines. Close pops the stack entry, runs
 * the selectOK callback and destroys the object when closeAfterOK allows it. ReplaceDialog swaps
 * this dialog for a freshly loaded alert or confirm prefab that keeps the same text, layer, parent
 * and panel depth.
 */
using UnityEngine;

public class DialogBase : MonoBehaviour
{
    /// <summary>
    /// ページ先頭
    /// </summary>
    public GameObject top;
    /// <summary>
    /// ページ終端
    /// </summary>
    public GameObject bottom;
    /// <summary>
    /// ページ左
    /// </summary>
    public GameObject side_left;
    /// <summary>
    /// ページ右
    /// </summary>
    public GameObject side_right;
    /// <summary>
    /// 背景。
    /// </summary>
    public UISprite background;
    /// <summary>
    /// グラデーション。
    /// </summary>
    public UISprite gradient;
    /// <summary>
    /// 背景のコライダー
    /// </summary>
    public BoxCollider backCollider;
    /// <summary>
    /// ダイアログのタイトル。
    /// </summary>
    public GameObject title;
    /// <summary>
    /// ダイアログの本文。
    /// </summary>
    public UILabel content;
    /// <summary>
    /// 【はい】ボタン。
    /// </summary>
    public GameObject btn_OK;
    /// <summary>
    /// OKボタン押下後の処理を指定します。
    /// </summary>
    public delegate void SelectOK();

    /// <summary>
    /// When true, Init disables backCollider before it sets any text.
    /// </summary>
    public bool offBackCollider = false;

    /// <summary>
    /// Close invokes this after popping the back-button entry and before any destroy; when it is
    /// null, Close only pops and destroys.
    /// </summary>
    public SelectOK selectOK = null;

    /// <summary>
    /// When false, Close leaves the GameObject alive even though its back-button entry has already
    /// been popped.
    /// </summary>
    public bool closeAfterOK = true;

    public void Awake()
    {
        // Awake runs inside Instantiate, so every dialog, including each replacement made in
        // ReplaceDialog, is on the stack before its Init is called.
        BackButtonManager.Instance.PushDialog(this.gameObject);
    }

    /// <summary>
    /// ダイアログの初期化を行う。
    /// </summary>
    /// <param name="title">ダイアログのタイトル。</param>
    /// <param name="contents">ダイアログの内容。</param>
    public void Init(string title, string contents)
    {
        if (offBackCollider == true)
        {
            this.backCollider.enabled = false;
        }

        this.title.GetComponentInChildren<RecursiveLocalize>().key = title;

        // An empty title hides the whole title object; any other title is localized through the
        // key set just above.
        if (title == string.Empty && this.title != null)
        {
            this.title.SetActive(false);
        }
        else
        {
            this.title.GetComponentInChildren<RecursiveLocalize>().OnLocalize();
        }

        this.content.gameObject.GetComponent<RecursiveLocalize>().key = contents;
        this.content.gameObject.GetComponent<RecursiveLocalize>().OnLocalize();

        // ResizeDialog reads content.height, so it runs only after the body text has been set.
        ResizeDialog();
    }

    /// <summary>
    /// Works like the two-argument Init, but also tints the body label before it is localized.
    /// </summary>
    public void Init(string title, string contents, Color contentsColor)
    {
        if (offBackCollider == true)
        {
            this.backCollider.enabled = false;
        }

        this.title.GetComponentInChildren<RecursiveLocalize>().key = title;

        if (title == string.Empty && this.title != null)
        {
            this.title.SetActive(false);
        }
        else
        {
            this.title.GetComponentInChildren<RecursiveLocalize>().OnLocalize();
        }

        this.content.color = contentsColor;
        this.content.gameObject.GetComponent<RecursiveLocalize>().key = contents;
        this.content.gameObject.GetComponent<RecursiveLocalize>().OnLocalize();

        ResizeDialog();
    }

    /// <summary>
    /// ダイアログのタイプに応じたプレハブに差し替える
    /// </summary>
    /// <param name="dialogType">処理方法を指定します</param>
    /// <returns></returns>
    public GameObject ReplaceDialog(Shield.Dialog.DialogType dialogType)
    {
        // Alert selects the "alert" prefab, and every other type falls back to "confirm".
        string typeName = dialogType == Shield.Dialog.DialogType.Alert ? "alert" : "confirm";

        BackButtonManager.Instance.PopDialog();
        GameObject replaceDialog = Instantiate(
            Resources.Load("Prefabs/UI/Dialog_" + typeName)) as GameObject;
        // The replacement receives the texts already displayed here, which it then uses as its own
        // localization keys.
        replaceDialog.GetComponent<DialogBase>().Init(
            this.title.GetComponentInChildren<UILabel>().text,
            this.content.text);
        // Passing true to GetComponentsInChildren includes inactive descendants, so the whole new
        // hierarchy moves to this dialog's layer.
        SetLayerOnAll(replaceDialog, this.gameObject.layer);
        replaceDialog.transform.parent = this.gameObject.transform.parent.transform;
        // Copying the panel depth keeps the replacement at the same draw order as the dialog it
        // replaces.
        replaceDialog.GetComponent<UIPanel>().depth =
            this.gameObject.GetComponent<UIPanel>().depth;

        // The old object's back-button entry was popped before the replacement pushed its own.
        Destroy(this.gameObject);

        return replaceDialog;
    }

    /// <summary>
    /// ダイアログの高さを調整する。
    /// </summary>
    public void ResizeDialog()
    {
        // The line height is fontSize plus spacingY, and limit counts the whole lines that fit in
        // the label. For example, font 20 with spacing 4 gives 24, and a height of 120 gives 5
        // lines.
        int contentHeight = content.fontSize + content.spacingY;
        int limit = this.content.height / contentHeight;

        // Continuing the example, add is 2. The top and bottom move to ±(190+44)=234, the sides
        // grow to 345+48=393, the background to 389 and the gradient to 272. With three lines or
        // fewer, the prefab layout is left unchanged.
        if (limit > 3)
        {
            int add = limit - 3;
            int overY = 190 + (22 * add);

            top.transform.localPosition = Vector3.up * overY;
            bottom.transform.localPosition = Vector3.down * overY;
            side_left.GetComponent<UISprite>().SetDimensions(
                side_left.GetComponent<UISprite>().width, 345 + (contentHeight * add));
            side_right.GetComponent<UISprite>().SetDimensions(
                side_right.GetComponent<UISprite>().width, 345 + (contentHeight * add));
            background.SetDimensions(
                background.width, 341 + (contentHeight * add));
            gradient.SetDimensions(
                gradient.width, 224 + (contentHeight * add));
        }
    }

    /// <summary>
    /// ダイアログを閉じる。
    /// </summary>
    public void Close()
    {
		// The stack entry is popped before the callback runs, so a dialog that selectOK opens
		// pushes its own entry cleanly on top.
		BackButtonManager.Instance.PopDialog();

        if (this.selectOK != null)
        {
            this.selectOK();
        }

        if (this.closeAfterOK == true)
        {
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// GameObjectall配下のGameObjectのレイヤーを変更する。
    /// </summary>
    /// <param name="obj">GameObject。</param>
    /// <param name="layer">レイヤー番号。</param>
    public void SetLayerOnAll(GameObject obj, int layer)
    {
        // The obj's own Transform is in the result too, so obj itself also gets the layer.
        foreach (Transform trans in obj.GetComponentsInChildren<Transform>(true))
        {
            trans.gameObject.layer = layer;
        }
    }

    void OnDestroy()
    {
        // This runs on every destruction, including the old object that ReplaceDialog destroys.
        SoundManager.Instance.CancleSoundPlay();
    }
}
