/*
 * Prepares the in-game data by running Init as a coroutine through CoroutineHelper, yielding a
 * frame between steps. isLoadComplete turns true at the end for callers to poll. Order matters:
 * the mission must load before the background and the waves that read mission_data, and the waves
 * before the formations indexed by them. The character bundle is refreshed before the characters
 * load, and GameData and its drop table are initialised after the waves are known. Finally it
 * resets the wave and turn state, looks up the main camera and damage viewer, and creates the
 * EventListener object.
 */
using System.Collections;
using Shield.StoryLink.Struct;
using System.Collections.Generic;
using UnityEngine;

namespace Shield.InGame
{
    /// <summary>
    /// 인게임에 필요한 데이터들을 불러오는 클래스입니다.
    /// </summary>
    public class GameLoader
    {
        #region 로드하기
        /// <summary>
        /// 인게임 데이터 로드
        /// </summary>
        public void Initialize()
        {
            // The flag is cleared first, so a repeat call reports loading again until the new Init
            // finishes.
            isLoadComplete = false;

            // 로딩 시작
            CoroutineHelper.Instance.StartCoroutine(Init());
        }

        public bool isLoadComplete { get; private set; }

        // 코루틴 init
        public IEnumerator Init()
        {
            // 데이터 로드
            MissionDataLoad();
            // Each yield defers the next step to a later frame, spreading the work across frames.
            yield return null;

            // 백그라운드 로드
            BackgroundLoad();
            yield return null;

            // 적 전투 데이터 로드
            EnemyWaveDataLoad();
            yield return null;

            // 포메이션 데이터 로드
            FormationDataLoad();
            yield return null;

            // 적 prefab을 불러오기 전에 번들을 최신 상태로 한다.
            if (Configuration.Instance.EnableAssetBundle)
                ObjectLoader.instance.ReLoadCharacterDataBundle();
            yield return null;

            //캐릭터 데이터 로드
            CharacterDataLoad();
            yield return null;

            // 인게임 초기화
            GameData.Instance.Initialize();
            // 드랍 테이블: 적 웨이브와 서버 보상이 정해진 뒤
            GameData.Instance.ItemDrop.Initialize();
            yield return null;

            // Every battle starts at wave 0 in the GameStart turn state.
            GameData.Instance.currentWave = 0;
            GameData.Instance.turnState = GameData.TurnState.GameStart;

            TimeManager.Instance.InitializeInBattle();

            // 데미지 뷰어 찾음
            GameData.Instance.MainCamera_Object = GameObject.Find("Main Camera");
            // Relies on a scene object named "Main Camera" that carries DamageViewer.
            // GameObject.Find returns null when no such object exists, and then this GetComponent
            // call throws.
            GameData.Instance.damageviewer = GameData.Instance.MainCamera_Object.GetComponent<DamageViewer>();
            yield return null;

            // EventListener를 초기화 한다.
            var eventlistener = new GameObject("EventListener");
            eventlistener.AddComponent<EventListener>();
            yield return null;

            // 로딩 완료
            isLoadComplete = true;
        }

        // 1. 미션 데이터 로드
        private void MissionDataLoad()
        {
            // Only Story and Raidboss assign an id; any other selection keeps string.Empty.
            var missionId = string.Empty;

            switch (GameData.Instance.selectedEpisode.selectedGame)
            {
                case SelectedGame.Story:
                    missionId = GameData.Instance.selectedEpisode.GetMissionIdByDifficulty(GameData.Instance.selectedDifficulty);
                    break;

                case SelectedGame.Raidboss:
                    missionId = CServer.Instance.Raidboss.raidMission.raidboss.templateId;
                    break;
            }

            GameData.Instance.mission_data = TableManager.Instance.GetDataByKey<MissionData>(missionId);
        }

        // 2. 적 전투 데이터 로드
        private void EnemyWaveDataLoad()
        {
            GameData.Instance.enemyWaveData = new List<EnemyWaveData>();

            // 각 WaveTable 에서 임의하게 하나의 아이템의 EnemyWaveData 를 가져온다.
            foreach (var WaveTable in GameData.Instance.mission_data.WaveTable)
            {
                // Random.Range with ints excludes the upper bound, so every entry has an equal
                // chance. Example: a length of 3 picks 0, 1 or 2.
                var enemywavedata_template = WaveTable[UnityEngine.Random.Range(0, WaveTable.Length)];

                GameData.Instance.enemyWaveData.Add(TableManager.Instance.GetDataByKey<EnemyWaveData>(enemywavedata_template.ToString()));
            }
        }

        // 3. 포메이션 데이터 로드
        private void FormationDataLoad()
        {
            // 결과 리스트
            GameData.Instance.formation_data = new ArrayList();

            // 전투 개수만큼 돌린다
            for (var battleCount = 0; battleCount < GameData.Instance.enemyWaveData.Count; battleCount++)
            {
                // Entry i of formation_data belongs to wave i, looked up by its formationNumber as
                // a string key.
                GameData.Instance.formation_data.Add(TableManager.Instance.GetDataByKey<FormationData>(GameData.Instance.enemyWaveData[battleCount].formationNumber.ToString()));
            }
        }

        // 4. 백그라운드 로드
        private void BackgroundLoad()
        {
            var backgroundInstance = Object.Instantiate(ObjectLoader.Load("Prefabs/BackGrounds/" + GameData.Instance.mission_data.backGround, false)) as GameObject;
            GameData.Instance.background = backgroundInstance.GetComponent<SpriteChanger>();

            // On tablets the background is scaled uniformly to 19.
            if (DeviceSettings.IsTablet)
                backgroundInstance.transform.localScale = Vector3.one * 19f;
        }

        // 5. 캐릭터 데이터 로드
        private void CharacterDataLoad()
        {
            CharacterInventoryItem[] party = AccountManager.Instance.Account.party.GetParty(GameData.Instance.Select_Party);

            GameData.Instance.characterData = new ArrayList();

            foreach (CharacterInventoryItem unit in party)
            {
                // An empty slot or an empty template id adds null, so each party member keeps its
                // slot index in characterData.
                CharacterData result = null;

                if (unit != null)
                {
                    if (unit.templateId != null && unit.templateId != string.Empty)
                    {
                        result = TableManager.Instance.GetDataByKey<CharacterData>(unit.templateId.ToString());

                        // The table template is combined with this unit's level, attack, HP and
                        // skill level into a new CharacterData.
                        result = new CharacterData(result, unit.level, unit.attackDamage, unit.HP, unit.skillLevel);
                    }
                }
                GameData.Instance.characterData.Add(result);
            }

            {
                var Leader = GameData.Instance.companionInfo.leaderCharacter.characterInfo;

                var data = TableManager.Instance.GetDataByKey<CharacterData>(Leader.templateId.ToString());
                data = new CharacterData(data, Leader.level, Leader.attackDamage, Leader.HP, Leader.skillLevel);
                // The leader goes in at index 4, which needs at least four entries already,
                // because ArrayList.Insert throws past Count. Example: with five party slots the
                // leader takes index 4 and the fifth slot moves to 5.
                GameData.Instance.characterData.Insert(4, data);
            }
        }
        #endregion
    }
}
