using UnityEngine;

/// <summary>
/// ガチャやイベントなどのステータスを変更完了したときに表示。
/// 設定で使うのはDialogBaseとDialogConfirmだけ
/// </summary>
public class DialogPopUp : MonoBehaviour 
{
    /// <summary>
    /// タイトル文。
    /// </summary>
    public UILabel Title;

    /// <summary>
    /// 本文。
    /// </summary>
    public UILabel Content;
    
    /// <summary>
    /// Exposed for prefab wiring; Close is what destroys the popup.
    /// </summary>
    public GameObject btn_OK;

    public GameObject btn_Cancel;

    public void Init(string title, string contents)
    {
        this.Title.text = title;
        this.Content.text = contents;
    }

    /// <summary>
    /// ダイアログを閉じる。
    /// </summary>
    public void Close ()
    {
        // Plays the cancel sound here since this class does not derive from DialogBase.
        SoundManager.Instance.CancleSoundPlay();
        Destroy(this.gameObject);
    }

}
