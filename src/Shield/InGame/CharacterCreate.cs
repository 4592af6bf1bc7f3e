/*
 * Builds the characters for a battle. CreatePlayerCharacter is a coroutine that fills five player
 * slots from the selected party, with a companion's leader in the last slot. It wires each
 * character into its slot button, face icon, type and colour sprites and rank aura, and
 * isCreatingPlayerCharacter stays true until it ends. CreateUnitedCharacter makes one shared
 * Base_Character whose maximum HP is the sum of the players'. AllCreateEnemyCharacter fills the
 * enemy pool once for every wave. CreateEnemyCharacter runs per wave: it loads the capacity tables
 * the wave names, takes enemies from the pool and sets their stats, position, cut-in and HP bar.
 */
using Shield.InGame.Core;
using Shield.InGame.Character;
using Shield.InGame.Effect;
using Shield.InGame.UI;
using Shield.StoryLink.Struct;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Shield.InGame
{
    public partial class CharacterCreate
    {
        /// <summary>
        /// Lets other code poll whether player building is still running; it is set true on entry
        /// and false only after the last slot and GetPlayerCharacterObject.
        /// </summary>
        public bool isCreatingPlayerCharacter { get; private set; }

        public IEnumerator CreatePlayerCharacter()
        {
            isCreatingPlayerCharacter = true;

            for (int i = 0; i < 5; ++i) {
                TypePropertyChangerUISprite TypeAndProperty = GameData.Instance.playerButtons[i].gameObject.GetComponentInChildren<TypePropertyChangerUISprite>();

                // A null characterData entry leaves the slot empty and takes the else branch.
                if (GameData.Instance.characterData[i] != null) {
                    CharacterData ch_d = GameData.Instance.characterData[i] as CharacterData;
                    GameObject characterObject = UnityEngine.Object.Instantiate(ObjectLoader.Load("Prefabs/PlayerCharacters/" + ch_d.characterName)) as GameObject;
                    characterObject.transform.parent = GameData.Instance.playerPosition[i].transform;
                    characterObject.transform.localPosition = Vector3.zero;

                    yield return null;

                    AddVoiceData(characterObject);

                    characterObject.GetComponentInChildren<TagEffect>().CutIn = ObjectLoader.Load("Prefabs/Cutin/PlayerSkill") as GameObject;
                    characterObject.GetComponentInChildren<TagEffect>().DataSetup(ch_d.templateId.ToString());

                    CharacterInventoryItem characterInventoryItem;
                    // Slot 4 takes the companion's leader character; slots 0 to 3 take the same
                    // index from the selected party, so characterData and the party must line up
                    // by index.
                    if (i >= 4) {
                        characterInventoryItem = GameData.Instance.companionInfo.leaderCharacter.characterInfo;
                    } else {
                        characterInventoryItem = AccountManager.Instance.Account.party.GetParty(GameData.Instance.Select_Party)[i];
                    }

                    Player_Character playerCharacter = characterObject.GetComponent<Player_Character>();
                    // プレイヤーキャラのパラメータのセットアップ
                    playerCharacter.Factory(characterInventoryItem);

                    // Face icons are looked up by the image name plus F; when none loads, the
                    // slot's face sprite and card background are left as they were.
                    Sprite faceSprite = ObjectLoader.Load("Image/Illustration/FaceIcon/" + ch_d.characterImage + "F") as Sprite;
                    if (faceSprite != null) {
                        UI2DSprite face = GameData.Instance.playerButtons[i].transform.FindChild("Face").GetComponent<UI2DSprite>();
                        face.sprite2D = faceSprite;
                        CharacterBackgroundMaker.MakeCardBackground(characterInventoryItem, face, CharacterBackgroundMaker.Type.Face);
                    }

                    GameData.Instance.playerButtons[i].gameObject.GetComponent<SlingButton>().player = characterObject.GetComponent<Player_Character>();

                    TypeAndProperty.ChangePropertySprite(playerCharacter.characterProperties);
                    TypeAndProperty.ChangeTypeSprite(playerCharacter.characterType);
                    TypeAndProperty.ChangeTypeColor(playerCharacter.characterProperties);

                    GameData.Instance.playerButtons[i].GetComponentInChildren<WeaknessViewer>().playerProperty = playerCharacter.characterProperties;

                    // Only SSR and UR cards get an aura, loaded by colour and rank and parented
                    // under the skeleton so it moves with it.
                    if (ch_d.rank == CharacterData.CardRank.SSR || ch_d.rank == CharacterData.CardRank.UR) {
                        GameObject aura = UnityEngine.Object.Instantiate(ObjectLoader.Load("effect/RankAura/" + ch_d.characterProperties + "/" + ch_d.rank)) as GameObject;
                        aura.transform.parent = characterObject.GetComponent<AnimationController>().skeleton.transform;

                        characterObject.GetComponent<AnimationController>().aura = aura;
                    }
                } else {
                    // Empty slots show a placeholder image and hide the type and colour icons.
                    GameData.Instance.playerButtons[i].transform.FindChild("Face").GetComponent<UI2DSprite>().sprite2D = ObjectLoader.Load("Image/Illustration/itembg") as Sprite;

                    TypeAndProperty.typeSprite.gameObject.SetActive(false);
                    TypeAndProperty.propertySprite.gameObject.SetActive(false);
                }

                // Yields once per slot, plus once more for a filled slot, so five filled slots
                // take at least ten frames.
                yield return null;
            }

            GameData.Instance.GetPlayerCharacterObject();

            isCreatingPlayerCharacter = false;
        }

        public void CreateUnitedCharacter()
        {
            GameObject selectCharacterObject = new GameObject("UnitedCharacter");
            selectCharacterObject.transform.position = new Vector3(-35f, -5f, 0f);
            selectCharacterObject.transform.parent = GameData.Instance.unitedPosition.transform;
            GameData.Instance.unitedCharacter = selectCharacterObject.AddComponent<Base_Character>();
            // Adds up maxHp over the non-null player objects; e.g. 1000, 1200 and 800 give 3000.
            // The maxHp setter also fills current and old HP, so the shared bar starts full. The
            // values are read from GameData.Instance.player, so those objects must be set before
            // this call.
            GameData.Instance.unitedCharacter.maxHp = GameData.Instance.player.Where(obj => obj != null).Select(obj => obj.GetComponent<Base_Character>().maxHp).Sum();
            GameData.Instance.unitedHp.SetUnitedHpProgressBar(GameData.Instance.unitedCharacter.maxHp.ToString());
        }

        //ゲームで使われる可能性のある敵をすべて生成するメソッド。
        public void AllCreateEnemyCharacter()
        {
            //全敵キャラクター作成.
            foreach (EnemyWaveData enemyWaveData in GameData.Instance.enemyWaveData) {
                // Makes one instance per wave entry, so a name used N times across all waves is
                // made N times; the pool keeps five per name and destroys the rest.
                foreach (EnemyWaveData.WaveObject waveObject in enemyWaveData.wave) {
                    var enemyData = TableManager.Instance.GetDataByKey<EnemyData>(waveObject.templateId.ToString());
                    // 初期化時に生成
                    GameData.Instance.enemyCharacterObjectPool.Add(enemyData.characterName, UnityEngine.Object.Instantiate(ObjectLoader.Load("Prefabs/EnemyCharacters/" + enemyData.characterName)) as GameObject);
                }
            }
        }

        /// <summary>
        /// Places and sets up every enemy of the current wave from pooled objects;
        /// AllCreateEnemyCharacter pools the copies first; when a name runs out, Get logs an error
        /// and returns null, and a fresh copy is made.
        /// </summary>
        public void CreateEnemyCharacter()
        {
            var formationData = GameData.Instance.formation_data[GameData.Instance.currentWave] as FormationData;

            var enemyCapacityDictionary = new Dictionary<string, Dictionary<string, EnemyCapacityData>>();
            var nameOfUsingTables = GameData.Instance.enemyWaveData[GameData.Instance.currentWave].GetEnemyCapacityTableList();

            // Each capacity table that this wave names is loaded once and keyed by its name;
            // Dictionary.Add throws if the list repeats a name. Raid tables come from their own
            // folder only in raid mode. Tutorial and boss3turn tables come from their own files,
            // and any other name comes from the matching section of the shared EnemyCapacityTable.
            foreach (var tableName in nameOfUsingTables) {
                if (GameData.Instance.selectedEpisode.selectedGame == SelectedGame.Raidboss && tableName.Contains("Raid")) {
                    Debug.Log("RaidResources/data/EnemyCapacityTables/" + tableName);
                    enemyCapacityDictionary.Add(tableName, TableLoader.GetInstantTable<EnemyCapacityData>("RaidResources/data/EnemyCapacityTables/" + tableName));
                } else if (tableName == TableCapacityName.tutorial.ToString()) {
                    enemyCapacityDictionary.Add(tableName, TableLoader.GetInstantTable<EnemyCapacityData>("data/EnemyCapacityTables/" + tableName));
                } else if (tableName == TableCapacityName.boss3turn.ToString()) {
                    enemyCapacityDictionary.Add(tableName, TableLoader.GetInstantTable<EnemyCapacityData>("data/EnemyCapacityTables/" + tableName));
                } else {
                    enemyCapacityDictionary.Add(tableName, TableLoader.GetEnemyCapacityTable<EnemyCapacityData>("data/EnemyCapacityTables/EnemyCapacityTable", tableName));
                }
            }

            EnemyWaveData.WaveObject[] waveObjects = GameData.Instance.enemyWaveData[GameData.Instance.currentWave].wave.ToArray();
            GameData.Instance.enemyData = new List<GameObject>();
            // The entry index picks both the scene slot and the formation point, so a wave must
            // not have more entries than there are enemy positions or formation positions.
            for (int index = 0; index < waveObjects.Length; index++) {
                EnemyWaveData.WaveObject waveObject = waveObjects[index];
                var pos = GameData.Instance.enemyPosition[index];
                pos.transform.position = formationData.position[index].GetVector3();

                var enemyData = TableManager.Instance.GetDataByKey<EnemyData>(waveObject.templateId.ToString());	// 出現させる敵のIDから敵data取得

                // A name that AllCreateEnemyCharacter never pooled throws inside Get instead of
                // reaching the fallback.
                GameObject characterObject = GameData.Instance.enemyCharacterObjectPool.Get(enemyData.characterName)
                    ?? UnityEngine.Object.Instantiate(ObjectLoader.Load("Prefabs/EnemyCharacters/" + enemyData.characterName)) as GameObject;
                characterObject.transform.parent = GameData.Instance.enemyPosition[index].transform;
                characterObject.transform.position = new Vector3(90, 0, 0);

                AddVoiceData(characterObject);

                Enemy_Character enemyCharacter = characterObject.GetComponent<Enemy_Character>();

                enemyCharacter.CharacterPositionValue = index;

                // Counts each spawned enemy (the counter is only incremented here) and lists it
                // for this wave's turns.
                GameData.Instance.liveEnemyCount++;
                GameData.Instance.enemyData.Add(characterObject);

                if (GameData.Instance.selectedEpisode.selectedGame == SelectedGame.Raidboss) {
                    // Only the entry whose template id matches the raid boss gets the raid setup;
                    // other enemies in a raid wave use the capacity row for the raid's enemy
                    // level.
                    if (RaidData.Instance.raidboss.templateId == waveObject.templateId.ToString()) {
                        RaidData.Instance.raidbossObject = characterObject;
                        GameObject aura = null;

                        if (RaidData.Instance.raidboss.RaidbossType == Raidboss.RaidbossTypes.ENEMY) {
                            aura = UnityEngine.Object.Instantiate(ObjectLoader.Load("effect/aura/AuraB_P")) as GameObject;
                        } else {
                            aura = UnityEngine.Object.Instantiate(ObjectLoader.Load("effect/aura/AuraY_P")) as GameObject;
                        }

                        aura.transform.parent = RaidData.Instance.raidbossObject.GetComponent<AnimationController>().skeleton.transform;
                        // Vector3.zero + Vector3.forward places the aura one unit along local z
                        // from the skeleton's origin.
                        aura.transform.localPosition = Vector3.zero + Vector3.forward;

                        // The boss row is keyed by the raid level as a string, e.g. level 12 reads
                        // row "12"; a missing table or row throws KeyNotFoundException.
                        var capacityData = enemyCapacityDictionary[waveObject.enemyCapacityTable][RaidData.Instance.raidboss.level.ToString()];
                        enemyCharacter.RaidbossFactory(RaidData.Instance.raidboss, enemyData, capacityData);
                    } else {
                        var capacityData = enemyCapacityDictionary[waveObject.enemyCapacityTable][RaidData.Instance.raidboss.enemyLevel.ToString()];
                        enemyCharacter.Factory(enemyData, capacityData);
                    }
                } else {
                    // Random.Range with int arguments excludes its maximum, so adding 1 makes the
                    // range inclusive: min 3 and max 5 give 3, 4 or 5.
                    int randomLevel = UnityEngine.Random.Range(waveObject.minLevel, waveObject.maxLevel + 1);
                    var capacityData = enemyCapacityDictionary[waveObject.enemyCapacityTable][randomLevel.ToString()];

                    enemyCharacter.Factory(enemyData, capacityData);
                }

                if (enemyData.boss) {
                    // Multiplies the current scale; e.g. 1 becomes 1.3.
                    characterObject.transform.localScale *= 1.3f;
                }

                // Bosses get the boss cut-in prefab and every other enemy gets the normal one.
                characterObject.GetComponentInChildren<TagEffect>().CutIn = (enemyData.boss ? ObjectLoader.Load("Prefabs/Cutin/EnemyBossSkill") : ObjectLoader.Load("Prefabs/Cutin/EnemyNormalSkill")) as GameObject;
                characterObject.GetComponentInChildren<TagEffect>().DataSetup(enemyData.templateId.ToString());

                GameObject enemyBarObject = null;
                // The raid boss's bar is instantiated on its own, while other enemies get theirs
                // as a child of barPos through NGUITools.AddChild.
                if ((GameData.Instance.selectedEpisode.selectedGame == SelectedGame.Raidboss) && RaidData.Instance.raidboss.templateId == waveObject.templateId.ToString()) {
                    enemyBarObject = UnityEngine.Object.Instantiate(ObjectLoader.Load("Prefabs/UI/RaidBossBar")) as GameObject;
                } else {
                    enemyBarObject = NGUITools.AddChild(characterObject.transform.FindChild("barPos").gameObject, ObjectLoader.Load("Prefabs/UI/EnemyBar") as GameObject);
                }

                enemyBarObject.GetComponent<EnemyBar>().Initialize(characterObject.GetComponent<Enemy_Character>(), enemyData);

                // Stored so that EnemyCharacterObjectPool.CharacterEnd can destroy the bar when
                // the enemy returns to the pool.
                enemyCharacter.enemyBar = enemyBarObject;

                // Tests the EnemyData start count; any enemy in the wave with 0 sets the flag
                // false, and nothing here sets it back to true.
                if ((enemyData.startTurnCount == 0)) {
                    GameData.Instance.playerFirstAttack = false;
                }
            }
        }
    }
}
