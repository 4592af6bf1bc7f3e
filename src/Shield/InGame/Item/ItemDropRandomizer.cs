///
///아이템 드랍 랜덤 함수 스토리 모드와 다르게 , 서버에서 받은 데이터를 내부에서만 셈플로 착길 으로 만들어서 재가공 한 후 ,
/// InitDropTable내에서 보여지는 적들 몹포가 확률을 돌려서 상자 돌려준다
///
using Shield.StoryLink.Struct;
using System.Collections.Generic;

namespace Shield.InGame.Item
{
    /// <summary>
    /// Assigns server rewards to enemy slots: wave index, then slot index, then reward.
    /// </summary>
    public class ItemDropRandomizer
    {
		public struct Item
		{
			public DropItemType type;
			public int value;
		}

        #region 1. 맴버 변수
        int totalPilesCount;

        //보정되어진 전체 드롭 아이템의 갯수
        public int totlaDropCount;

        //드랍 할 아이템 배치도
        private List<bool[]> dropTable;

        //각 스테이지 및 적 위치별 대응되는 보상아이템
        public Dictionary<int, Dictionary<int, RewardData>> dropEpisodeItemTable;
        #endregion

        #region 2. 초기화
        public void Initialize()
        {
            var selectedGameInfo = GameData.Instance.selectedEpisode.selectedGame;

            switch (selectedGameInfo)
            {
                case SelectedGame.Raidboss :
                    InitRaidbossDropTable();
                    break;

                default :
                    InitDropTable();
                    break;
            }
        }

        // 2. 드롭할 아이템 테이블을 초기화
        private void InitDropTable()
        {
            var currentBossRewardIndex = 0;
            var currentDropRewardIndex = 0;

            var rewards = GameData.Instance.Server_Data;
            // Null reward arrays count as empty.
            var extraRewardLength = (rewards.extraRewards == null) ? 0 : rewards.extraRewards.Length;
            var bossRewardLength = (rewards.bossRewards == null) ? 0 : rewards.bossRewards.Length;
            dropEpisodeItemTable = new Dictionary<int, Dictionary<int, RewardData>>();


            // Repeats full passes until every reward is placed. Stops early when a pass finds no
            // free slot for the rewards that are left.
            while (currentDropRewardIndex + currentBossRewardIndex != extraRewardLength + bossRewardLength)
            {
                var slotFree = false;
                for (var battleCount = 0; battleCount < GameData.Instance.enemyWaveData.Count; battleCount++)
                {
                    Dictionary<int, RewardData> battleField = new Dictionary<int, RewardData>();
                    // Later passes reuse earlier wave tables, and occupied slots are skipped, so
                    // one slot never gets two rewards.
                    if(dropEpisodeItemTable.ContainsKey(battleCount))
                    {
                        battleField = dropEpisodeItemTable[battleCount];
                    }

                    var slotCount = GameData.Instance.enemyWaveData[battleCount].GetEnemyTemplateIds();

                    for (var slotIndex = 0; slotIndex < slotCount.Length; slotIndex++)
                    {
						//만약 해당 배틀필트 자리에 아이템이 존재할 경우에는 패쓰
						if(battleField.ContainsKey(slotIndex))
							continue;

                        // Every enemy id must be in the EnemyData table or this lookup fails.
                        if (TableManager.Instance.GetDataByKey<EnemyData>(slotCount[slotIndex].ToString()).boss == false)
                        {
                            //보상그릇의 소비를 다 한 경우에는 패쓰
							if(extraRewardLength == currentDropRewardIndex)
								continue;
							slotFree = true;
							
							//30%의 확률로 해당 자리에 보상을 배치함.
							if (UnityEngine.Random.Range(0, 10) > 6)
                            {
                                    battleField.Add(slotIndex, rewards.extraRewards[currentDropRewardIndex]);
                                    currentDropRewardIndex++;
                            }
                        }
                        else
                        {
                            //보상그릇의 소비를 다 한 경우에는 패쓰
							if(bossRewardLength == currentBossRewardIndex)
								continue;
							slotFree = true;
							
							// Boss slots always take the next boss reward while any remain.
							battleField.Add(slotIndex, rewards.bossRewards[currentBossRewardIndex]);
							currentBossRewardIndex++;
                        }
                    }
					// Remove then Add puts the updated table back under the same key.
					dropEpisodeItemTable.Remove(battleCount);
					dropEpisodeItemTable.Add(battleCount, battleField);
				}
				if (!slotFree)
					break;
			}
        }

        //레이드보스가 있는 위치에 보상 아이템을 배치.
        void InitRaidbossDropTable()
        {
            CStartRaidMission mission = CServer.Instance.Raidboss.raidMission;
            // No raid mission leaves dropEpisodeItemTable null.
            if (mission == null)
                return;
            
            var rewardItem = mission.clearReward;
            var raidboss = mission.raidboss;

            dropEpisodeItemTable = new Dictionary<int, Dictionary<int, RewardData>>();
            for (var battleCount = 0; battleCount < GameData.Instance.enemyWaveData.Count; battleCount++)
            {
                var battleField = new Dictionary<int, RewardData>();
                if(dropEpisodeItemTable.ContainsKey(battleCount))
                {
                    battleField = dropEpisodeItemTable[battleCount];
                }

                var slotCount = GameData.Instance.enemyWaveData[battleCount].GetEnemyTemplateIds();

                for (var slotIndex = 0; slotIndex < slotCount.Length; slotIndex++)
                {
					//만약 해당 배틀필트 자리에 아이템이 존재할 경우에는 패쓰
					if(battleField.ContainsKey(slotIndex))
						continue;

                    // Every slot whose id matches the raid boss gets the same clear reward object.
                    if (raidboss.templateId == slotCount[slotIndex].ToString())
                    {
                        battleField.Add(slotIndex, rewardItem);
                    }
                }
                dropEpisodeItemTable.Remove(battleCount);
                dropEpisodeItemTable.Add(battleCount, battleField);
            }
            #endregion
        }
    }
} // namespace
