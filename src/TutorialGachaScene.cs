/*
 * Runs the tutorial's single gacha pull and closes the scene when its effect ends. Start skips the
 * base scene start and calls GoTutorialGacha. That method shows an alert if an effect is already
 * running, and otherwise asks the server for the tutorial pull. base.Start runs only after that
 * call succeeds. The result array becomes a character list for the effect, whose callback hides
 * the effect and closes the scene, and a progress save of 3 is sent alongside.
 */
using UnityEngine;
using System.Collections.Generic;
using UniLinq;
using LitJson;
using Shield;
using Shield.Gacha;
using Shield.Dialog;

/// <summary>
/// チュートリアルガチャクラス
/// </summary>
public class TutorialGachaScene : BaseScene
{
    [SerializeField]
    private GameObject gachaEffect;

    //独自処理用
    [SerializeField]private UILabel stoneCountLable;
    private int havingStone;
    /// <summary>
    /// Setting this count, or the gacha point count below, also writes the value to its label. The
    /// serialized label must therefore be assigned before either setter runs.
    /// </summary>
    public int HavingStone
    {
        get
        {
            return havingStone;
        }

        set
        {
            havingStone = value;
            stoneCountLable.text = havingStone.ToString();
        }
    }

    [SerializeField]private UILabel gachaPointCountLable;
    private int havingGachaPoint;
    public int HavingGachaPoint
    {
        get
        {
            return havingGachaPoint;
        }

        set
        {
            havingGachaPoint = value;
            gachaPointCountLable.text = havingGachaPoint.ToString();
        }
    }
    
    private void OnEnable()
    {
        base.OnEnable();
    }

    /// <summary>
    /// base.Start is not called here. It waits for a successful server reply in GoTutorialGacha.
    /// </summary>
    public override void Start()
    {
        GoTutorialGacha();
    }


    public override void Update()
    {
    
    }

    //ガチャに進む処理
    private void GoTutorialGacha()
    {
        //ガチャ中なら処理させない
        if( gachaEffect.GetComponent<GachaEffector>().isProgressing ) {
            // Only an alert is shown, and no request is sent while an effect is progressing.
            new DialogTools( string.Empty, "AlreadyProgressing", DialogType.Alert, null, null );
        }
        else {
            Debug.Log( "Start Tutorial Gacha." );
            // Everything in this callback runs only when the reply has no error. A failed reply
            // leaves the scene as it is and shows no message.
            CServer.Instance.Tutorial.TutorialGacha( r => {
                //Errorが無ければ
                if( !r.isError ) {
                    //ノーマルガチャに行く前に、ガチャシーンの初期化.
                    base.Start();
                    // The server's result array is mapped through LitJson into
                    // CharacterInventoryItem objects. They are handed to the effect with
                    // AfterGachaEffect as its end callback.
                    Debug.Log( "Tutorial Gacha Success." );
                    //ここから指定のガチャに直行
                    gachaEffect.SetActive( true );
                    //Get Result
                    JsonData resultJson = r.json.FirstArrayData( "result" );
                    //Create list
                    List<CharacterInventoryItem> resultDataList = JsonMapper.ToObject<CharacterInventoryItem[]>( resultJson.ToJson() ).ToList();
                    //Character Gacha.
                    gachaEffect.GetComponent<GachaEffector>().MakeEffector( GachaMode.Normal, resultDataList, false, AfterGachaEffect );

                    //ガチャ終了時にチュートリアル進捗を保存してから.
                    CServer.Instance.Tutorial.SaveTutorialProgress( 3, rr => {
                        // The save request goes out as soon as the effect has started, not from
                        // AfterGachaEffect. On success, the account's tutorialProgress takes the
                        // value the server returns instead of the 3 that was sent.
                        if( !rr.isError ) {
                            JsonData result_json = rr.json.FirstArrayData( "result" );
                            AccountManager.Instance.Account.tutorialProgress = (int)result_json["tutorialProgress"];
                        }
                    } );
                }
            } );
        }
    }

    //ガチャ終了後の処理
    private void AfterGachaEffect()
    {
		// The effect object is deactivated before the scene closes.
		gachaEffect.SetActive( false );
        Close();
    }

    public override void Close()
    {
        base.Close();
    }

}
