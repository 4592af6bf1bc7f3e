/*
 * Animates a dropped reward flying to its counter in the in-game bar, then credits it. Start picks
 * the destination: gold goes to the gold counter, and other rewards go to the bronze box (N, R),
 * the silver box (SR, SSR) or the gold box (UR). Update runs the motion. Non-gold items first hop
 * once and spawn a drop effect, then wait until stayTime has passed since the first Update, and
 * only then fly; gold flies at once. On arrival, Hororok calls UpdateBar and destroys the object.
 * startPosition must be set before Start runs.
 */
using UnityEngine;

namespace Shield.InGame.Item
{
    public class ItemEatHororok : EventIO
    {
        public bool cardUpDown_Bool = true;
        public bool gachaPointUpDown_Bool = true;
        public RewardData dropItem;
        public int value;
        public float speed;

        public Vector3 startPosition;
        Vector3 targetPosition;
        Vector3 transformPosition;
        public float totalDistance;
        public float moving_timer;
        public float stayTime;
        float current_time;


        void Awake()
        {
            // Awake overwrites any inspector value, so the flight takes about 1/4 second.
            speed = 4f;
        }
        void Start()
        {
            transformPosition = startPosition;
            transform.position = startPosition;

            Vector3 target = Vector3.zero;
            switch (dropItem.rewardType)
            {
                case CommonRewardType.Gold:
                    target = GameData.Instance.ingamebarmng.ingamebar.gold.transform.position;
                    break;
                default:
                    switch (dropItem.rank)
                    {
                        case CharacterData.CardRank.N:
                        case CharacterData.CardRank.R:
                            target = GameData.Instance.ingamebarmng.ingamebar.bronzeBox.transform.position;
                            break;
                        case CharacterData.CardRank.SR:
                        case CharacterData.CardRank.SSR:
                            target = GameData.Instance.ingamebarmng.ingamebar.silverBox.transform.position;
                            break;
                        case CharacterData.CardRank.UR:
                            target = GameData.Instance.ingamebarmng.ingamebar.goldBox.transform.position;
                            break;
                    }
                    break;
            }
            // Converts the counter's position from the NGUI camera into the main camera's world
            // space.
            targetPosition = Camera.main.ScreenToWorldPoint(UICamera.mainCamera.WorldToScreenPoint(target));
        }

        void Update()
        {
            current_time += Time.deltaTime;

            switch (dropItem.rewardType)
            {
                case CommonRewardType.Gold:
                    Hororok();
                    break;
                default:
                    if (cardUpDown_Bool == true)
                    {
                        CardUpDown();
                    }
                    else if (current_time > stayTime)
                    {
                        Hororok();
                    }
                    break;
            }
        }

        /// <summary>
        /// The timer runs at double rate, so the hop lasts about half a second. It drifts one unit
        /// right and peaks 16 units up at t = 0.5. When it ends, the current position becomes the
        /// flight's start point and moving_timer is reset for Hororok.
        /// </summary>
        void CardUpDown()
        {
            moving_timer += Time.deltaTime * 2;
            if (moving_timer > 1) moving_timer = 1;
            if (moving_timer < 1)
            {
                transform.position = startPosition + new Vector3(moving_timer, 16 * (float)Mathf.Sin((float)Mathf.PI * moving_timer), 0);
            }
            else
            {
                MakeDropEffect();
                startPosition = transform.position;
                moving_timer = 0;
                cardUpDown_Bool = false;
            }
        }

        void MakeDropEffect()
        {
            GameObject go = Instantiate(ObjectLoader.Load("effect/itemdrop/Itemdrop_effect"), transform.position + new Vector3(0, -3f) + Vector3.back, Quaternion.identity) as GameObject;
            go.SetActive(true);
        }

        /// <summary>
        /// Same hop as CardUpDown, but it drifts two units left, peaks at 15, and clears
        /// gachaPointUpDown_Bool.
        /// </summary>
        void GachaPointUpDown()
        {
            moving_timer += Time.deltaTime * 2;
            if (moving_timer > 1) moving_timer = 1;
            if (moving_timer < 1)
            {
                transform.position = startPosition + new Vector3(-moving_timer * 2, 15 * (float)Mathf.Sin((float)Mathf.PI * moving_timer), 0);
            }
            else
            {
                MakeDropEffect();
                startPosition = transform.position;
                moving_timer = 0;
                gachaPointUpDown_Bool = false;
            }
        }

        /// <summary>
        /// Moves in a straight line with a sine dip of 10*sin(pi*(t-1)), which is 10 units down at
        /// t = 0.5. Progress is measured from transformPosition of the previous frame.
        /// </summary>
        void Hororok()
        {
            moving_timer += Time.deltaTime * speed;
            if (moving_timer > 1) moving_timer = 1;

            Vector3 v3 = targetPosition - startPosition;
            totalDistance = Vector3.Distance(targetPosition, startPosition);
            float currentDistance = (totalDistance - Vector3.Distance(targetPosition, transformPosition)) / totalDistance;

            // Arrival is declared at 98 percent of the distance. For example, with a distance of
            // 100, a remaining 1.5 gives 0.985 and the item snaps to the target. If start and
            // target coincide, 0/0 gives NaN, this test fails, and the item arrives at once.
            if (currentDistance < 0.98f)
            {
                transformPosition = startPosition + v3 * moving_timer;
                transform.position = transformPosition + new Vector3(0, 10 * (float)Mathf.Sin((float)Mathf.PI * (moving_timer - 1)), 0);
            }
            else
            {
                transform.position = targetPosition;
                moving_timer = 0f;
                GameData.Instance.ingamebarmng.UpdateBar(dropItem);

                Destroy(gameObject);
            }
        }

    }
}
