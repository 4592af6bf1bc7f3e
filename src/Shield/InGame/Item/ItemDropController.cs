/*
 * Spawns reward pickups at startPosition, which must be set before a drop call. DropGold and
 * DropBox both use MakeItems, which splits the amount over the requested number of particles. Gold
 * shares become ItemEatSususuk particles that fly to the gold counter and add to it when they
 * arrive. Box shares and single pickups are created by MakeItem from the prefab for their rank,
 * with an ItemEatHororok attached outside raid boss games. GachaScaleChanger maps a value onto a
 * bounded count.
 */
using UnityEngine;
using Shield;

namespace Shield.InGame.Item
{
    public class ItemDropController
    {
        public Vector3 startPosition;

        public void DropGold(RewardData dropitem , int particleCount)
        {
            MakeItems(dropitem , particleCount , 0.0f);
            // The gold burst effect is spawned at startPosition even when MakeItems returned
            // early.
            Object.Instantiate(ObjectLoader.Load("effect/itemdrop/golddrop_effect"), startPosition, Quaternion.identity);
        }

        public void DropBox(RewardData dropitem, int particleCount , float stayTime)
        {
            MakeItems(dropitem, particleCount,stayTime);
        }

        //아이템으르 ㄹ드롭하는 함수
        void MakeItems(RewardData dropitem , int particleCount , float stayTime)
        {
            if (dropitem.amount == 0 || particleCount == 0)
                return;

            // A single particle skips the split and goes to MakeItem, so a single gold share uses
            // the gold prefab with ItemEatHororok, not a flying ItemEatSususuk particle.
            if (particleCount == 1)
            {
                MakeItem(dropitem , stayTime);
                return;
            }

            //파티클 갯수에 맞게 아이템 별 개수 조정
            int itemValue = dropitem.amount / particleCount;

            //만약 전체 획득 수량을 파티클 수로 나누어 떨어지지 않을 경우 마지막 파티클을 움직일때에는 남은 수량을 한번에 증가 시켜서
            //총 수령 수량이 일치하도록 수정
            for (int i = 1; i <= particleCount; i++)
            {
                // Example: amount 10 over 3 particles gives 3, then 3, and the last takes the
                // remaining 4, so the shares add up to 10.
                if (i == particleCount)
                {
                    itemValue = dropitem.amount;
                }

                dropitem.amount -= itemValue;

                if (dropitem.rewardType == CommonRewardType.Gold)
                {
                    MakeGoldParticle(itemValue);
                }
                else
                {
                    // dropitem.amount holds what is left to share out, so it is set to this box's
                    // share while the box is made, then restored.
                    int remaining = dropitem.amount;
                    dropitem.amount = itemValue;
                    MakeItem(dropitem , stayTime);
                    dropitem.amount = remaining;
                }
            }
        }

        //상자들이 드롭될 때 해당 되는 값 드롭
        void MakeItem(RewardData dropitem , float stayTime)
        {
            GameObject item = null;

            switch (dropitem.rewardType)
            {
                case CommonRewardType.Gold:
                        item = Object.Instantiate(ObjectLoader.Load("Prefabs/UI/itemGold")) as GameObject;
                    break;

                default:
                    switch (dropitem.rank)
                    {
                        case CharacterData.CardRank.N :
                        case CharacterData.CardRank.R :
                            item = Object.Instantiate(ObjectLoader.Load("Prefabs/UI/itemBronzeBox")) as GameObject;
                            break;

                        case CharacterData.CardRank.SR :
                        case CharacterData.CardRank.SSR:
                            item = Object.Instantiate(ObjectLoader.Load("Prefabs/UI/itemSilverBox")) as GameObject;
                            break;

                        case CharacterData.CardRank.UR:
                            item = Object.Instantiate(ObjectLoader.Load("Prefabs/UI/itemGoldBox")) as GameObject;
                            break;

                        default:
                            item = Object.Instantiate(ObjectLoader.Load("Prefabs/UI/itemBronzeBox")) as GameObject;
                            break;
                    }
                    // The drop box sound plays for every reward that is not gold.
                    SoundManager.Instance.SoundEffectPlay(GameData.Instance.soundManager.dropBoxClip);
                    break;
            }

            // In raid boss games the pickup is created without ItemEatHororok, so value,
            // startPosition and stayTime are not set on it.
            if (GameData.Instance.selectedEpisode.selectedGame != Shield.StoryLink.Struct.SelectedGame.Raidboss)
            {
	            var itemeat = item.AddComponent<ItemEatHororok>();
	            itemeat.dropItem = dropitem;
	            itemeat.value = dropitem.amount;
	            itemeat.startPosition = startPosition;
	            itemeat.stayTime = stayTime;
            }
        }

        //골드 파티클 드롭
        void MakeGoldParticle(int value)
        {
            GameObject item = Object.Instantiate(ObjectLoader.Load("Prefabs/UI/itemGold")) as GameObject;
			ItemEatSususuk Goldpartical = item.AddComponent<ItemEatSususuk>();

            Goldpartical.itemType = CommonRewardType.Gold;
            Goldpartical.particleValue = value;
            Goldpartical.Start_position = startPosition;
            // The gold counter's UI position goes through the UI camera to the screen, then into
            // the main camera's world, which gives the point where the particle ends its flight.
            Goldpartical.Target_position = UnityEngine.Camera.main.ScreenToWorldPoint(UICamera.mainCamera.WorldToScreenPoint(GameData.Instance.ingamebarmng.ingamebar.gold.transform.position));

            // The constant converts degrees to radians, and the int Range gives -140 to 34
            // degrees. With (sin, cos), 0 points straight up and -90 points left.
            float angle = 0.01745329f * Random.Range(-140, 35);
            // times becomes the launch speed, and the particle starts homing after 0.2 s.
            Goldpartical.times = Random.Range(0.0f, 3.5f);

            Goldpartical.sususuk_timing = 0.2f;
            Goldpartical.move_direction = new Vector3(Mathf.Sin(angle), Mathf.Cos(angle), 0);
        }

        /// <summary>
        /// Values up to 100, including zero and negatives, give 10. Values from 101 to 200 give
        /// value/10 with integer division, so 150 gives 15 and 101 gives 10. Values above 200 give
        /// 20.
        /// </summary>
        public int GachaScaleChanger(int value)
        {
            int MaxScala;
            int dropboxScala = 10;
            int dropGachaScala = 20;

            MaxScala = dropboxScala;
            if (200 >= value && value > 100)
                MaxScala = value / 10;

            else if (value > 200)
                MaxScala = dropGachaScala;

            return MaxScala;
        }
    }
}
