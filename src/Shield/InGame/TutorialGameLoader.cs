/*
 * Builds the fixed battle setup for the tutorial and stores all of it on the GameData singleton.
 * Initialize resets isLoadComplete and starts Init on CoroutineHelper. Init runs one load step per
 * frame and sets isLoadComplete to true only after its last step, so callers poll that flag. The
 * steps must run in this order: the mission record feeds the background and the wave picks, and
 * the picked waves feed the formations. The party is read from a bundled JSON file and then topped
 * up with a fixed companion.
 */
using UnityEngine;
using System.Collections;
using Shield;

namespace Shield.InGame
{
    public class TutorialGameLoader
    {
        /// <summary>
        /// Stays false from Initialize until Init reaches its final step.
        /// </summary>
        public bool isLoadComplete { get; private set; }

        public void Initialize()
        {
            this.isLoadComplete = false;
            CoroutineHelper.Instance.StartCoroutine( Init() );
        }
        /// <summary>
        /// Each yield return null hands control back to Unity until the next frame, which spreads
        /// the loading over several frames. Init is public, so running it directly instead of
        /// through Initialize skips the reset of isLoadComplete.
        /// </summary>
        public IEnumerator Init()
        {
            MissionDataLoad();
            yield return null;
            BackgroundLoad();
            yield return null;
            EnemyWaveDataLoad();
            yield return null;
            FormationDataLoad();
            yield return null;
            CharacterDataLoad();
            yield return null;
            // Called only after every data step above has written its GameData fields.
            GameData.Instance.Initialize();
            GameData.Instance.ItemDrop.Initialize();
            yield return null;
            GameData.Instance.currentWave = 0;
            GameData.Instance.turnState = GameData.TurnState.GameStart;
            TimeManager.Instance.InitializeInBattle();
            // The camera is found by its scene object name. If no object has that name, the next
            // line throws on null.
            GameData.Instance.MainCamera_Object = GameObject.Find( "Main Camera" );
            GameData.Instance.damageviewer = GameData.Instance.MainCamera_Object.GetComponent<DamageViewer>();
            yield return null;
            GameObject eventlistener = new GameObject( "EventListener" );
            eventlistener.AddComponent<EventListener>();
            yield return null;
            this.isLoadComplete = true;
        }

        // チュートリアル用ミッションデータをロード
        private void MissionDataLoad()
        {
            // This is the fixed table key for the tutorial mission. BackgroundLoad and
            // EnemyWaveDataLoad both read the record it returns, so this step must run first.
            string id = "00000011";
            GameData.Instance.mission_data = TableManager.Instance.GetDataByKey<MissionData>( id );
        }
        private void EnemyWaveDataLoad()
        {
            // The list is rebuilt from scratch on each load. Every WaveTable row lists candidate
            // wave ids, and one id is drawn per row. Random.Range with int bounds excludes the
            // upper bound, so a row {7, 8, 9} gives index 0, 1 or 2 with equal odds. Rows must be
            // non-empty, because Random.Range(0, 0) returns 0.
            GameData.Instance.enemyWaveData = new System.Collections.Generic.List<EnemyWaveData>();
            foreach( int[] waves in GameData.Instance.mission_data.WaveTable ) {
                int id = waves[ Random.Range( 0, waves.Length ) ];
                GameData.Instance.enemyWaveData.Add( TableManager.Instance.GetDataByKey<EnemyWaveData>( id.ToString() ) );
            }
        }
        private void FormationDataLoad()
        {
            // One formation is added per chosen wave, in wave order, so formation_data[i] pairs
            // with enemyWaveData[i]. Each lookup uses the wave's formationNumber as a string key.
            GameData.Instance.formation_data = new System.Collections.ArrayList();
            for( int i = 0; i < GameData.Instance.enemyWaveData.Count; i++ ) {
                GameData.Instance.formation_data.Add( TableManager.Instance.GetDataByKey<FormationData>( GameData.Instance.enemyWaveData[ i ].formationNumber.ToString() ) );
            }
        }

        private void BackgroundLoad()
        {
            // The prefab path is built from the mission's backGround name, so mission_data must
            // already be set. The SpriteChanger of the new instance is kept on GameData.
            GameObject instance = Object.Instantiate( ObjectLoader.Load( "Prefabs/BackGrounds/" + GameData.Instance.mission_data.backGround, false ) ) as GameObject;
            GameData.Instance.background = instance.GetComponent<SpriteChanger>();
            //タブレットであれば背景を拡大する
            if( DeviceSettings.IsTablet ) {
                // On tablets a uniform scale of 19 on all axes replaces the prefab's own scale.
                instance.transform.localScale = Vector3.one * 19f;
            }
        }

        //キャラクターデータを取得.
        private void CharacterDataLoad()
        {
            // The party has four slots, and the JSON entries fill them from index 0. A slot the
            // file does not cover stays null, and the file must hold at most four entries.
            CharacterInventoryItem[] characterInventoryItems = new CharacterInventoryItem[ 4 ];

            #region Jsonから最初の4キャラのインベントリを構築  (チュートリアルなので固定)
            string path = "data/TutorialCharacterData";
            TextAsset text = ObjectLoader.Load( path, false ) as TextAsset;
            LitJson.JsonData inventoryJson = LitJson.JsonMapper.ToObject<LitJson.JsonData>( text.text );
            LitJson.JsonData dataJson = inventoryJson[ "data" ];

            for( int i = 0; i < dataJson.Count; i++ ) {
                LitJson.JsonData item = dataJson[ i ];
                // Each element is serialized back to text and mapped again, so that LitJson can
                // fill a typed CharacterInventoryItem.
                CharacterInventoryItem characterInventoryItem = LitJson.JsonMapper.ToObject<CharacterInventoryItem>( item.ToJson() );
                characterInventoryItems[ i ] = characterInventoryItem;
            }
            // The four slots are stored as party 0 on the account, null slots included, before the
            // lookups below.
            AccountManager.Instance.Account.party.SaveParty( 0, characterInventoryItems );
            #endregion

            #region パーティのキャラクター固有情報を取得する
            GameData.Instance.characterData = new System.Collections.ArrayList();
            foreach( CharacterInventoryItem charaItem in characterInventoryItems ) {
                CharacterData data = null;
                // An empty slot still adds a null entry, so characterData keeps slot order: party
                // slot i is always characterData[i].
                if( charaItem == null || charaItem.templateId == null || charaItem.templateId == string.Empty ) {
                    //nullか存在しないものは取得できない
                }
                else {
                    data = TableManager.Instance.GetDataByKey<CharacterData>( charaItem.templateId.ToString() );
                    // The table record works as a template. A new CharacterData is built from it
                    // with the inventory's level, attack, HP and skill level.
                    CharacterData realData = new CharacterData( data, charaItem.level, charaItem.attackDamage, charaItem.HP, charaItem.skillLevel );
                    data = realData;
                }
                GameData.Instance.characterData.Add( data );
            }
            #endregion

            #region フレンドキャラクターの追加
            //フレンドキャラを作成
            CharacterInventoryItem companionCharaInventoryInfo = new CharacterInventoryItem();
            companionCharaInventoryInfo.templateId = "159999";  //id9はフレンドでドロップしない記念キャラ ギルフォード
            companionCharaInventoryInfo.level = 30;             //なるべく高めに
            companionCharaInventoryInfo.attackDamage = 6500;    //攻撃力
            companionCharaInventoryInfo.HP = 6000;              //体力
            companionCharaInventoryInfo.skillLevel = 1;         //スキルもちょっとだけ使える
            companionCharaInventoryInfo.breakAttackDamage = 50; //ブレイク攻撃力

            CharacterData data_n = TableManager.Instance.GetDataByKey<CharacterData>( companionCharaInventoryInfo.templateId.ToString() );
            CharacterData realData_n = new CharacterData( data_n, companionCharaInventoryInfo.level, companionCharaInventoryInfo.attackDamage, companionCharaInventoryInfo.HP, companionCharaInventoryInfo.skillLevel );

            // At this point characterData always holds exactly four entries, one per slot. Index 4
            // therefore appends the companion as the fifth member, the one covered by index 4 in
            // Next_Turn's liveness checks.
            GameData.Instance.characterData.Insert( 4, realData_n );

            //フレンド情報を表示して操作画面が固まるのを防ぐ為に、フレンド用のデータを擬似的に作る
            GameData.Instance.companionInfo = new FriendListItem();
            // The placeholder friend holds the same inventory item used for the companion above,
            // so its leader carries the companion's stats.
            GameData.Instance.companionInfo.SetTutorialFriendType();
            GameData.Instance.companionInfo.leaderCharacter = new LeaderCharacterComponent();
            GameData.Instance.companionInfo.leaderCharacter.characterInfo = companionCharaInventoryInfo;
            #endregion
        }
    }
}
