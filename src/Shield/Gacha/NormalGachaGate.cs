/*
 * Stages the reveal of a normal gacha draw behind a gate. SetEnvironment supplies the camera, the
 * drawn mini cards and their highest rank; Start then picks the closed gate sprite and loads one
 * smoke, door, glow, ball-particle and line effect for that rank, parenting each under its holder
 * object. The public step methods each reveal one holder or card, and some of them update
 * currentState, while SkipGate jumps straight to the finished layout with every card shown.
 * CameraShake runs a short coroutine that jitters the camera and snaps it back to the origin.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Shield.Gacha
{
    /// <summary>
    /// 通常ガチャの門クラス.
    /// </summary>
    public class NormalGachaGate : MonoBehaviour
    {
        [SerializeField]
        private Camera camera;

        [SerializeField]
        private Sprite[] gateCs;                 // gate close アニメーション
        [SerializeField]
        private Sprite[] gateOs;                 // gate open アニメーション

        [SerializeField]
        private GameObject Pgate;               // gate エフェクトの親
        [SerializeField]
        private GameObject Psmoke;              // Smoke エフェクトの親
        [SerializeField]
        private GameObject Pdoor;               // DoorOpen / Pdoor エフェクトの親

        [SerializeField]
        private GameObject PdoorGlow;           // Glow エフェクトの親
        [SerializeField]
        private GameObject Pglow;               // Glow2 エフェクトの親
        [SerializeField]
        private GameObject PballPa;             // BallPa エフェクトの親
        [SerializeField]
        private GameObject Pline;               // Balline エフェクトの親

        [SerializeField]
        private SpriteRenderer gate;            // gateのRenderer

        /// <summary>
        /// Set by SetEnvironment; Card shows these in list order, and SkipGate shows all of them at
        /// once.
        /// </summary>
        private List<GameObject> miniCards;     // 獲得カード.

        /// <summary>
        /// Drives every sprite and effect choice in Start and OpenDoor, so it must be set through
        /// SetEnvironment before Start runs.
        /// </summary>
        private CharacterData.CardRank maxRank; // 獲得カードの最高レアリティ.

        public GateState currentState = GateState.Idle;

        /// <summary>
        /// Index of the next entry of miniCards to reveal; only Card advances it.
        /// </summary>
        private int cardIndex;                  // 獲得カード処理するのindex.

        public void SetEnvironment(Camera camera, List<GameObject> miniCards, CharacterData.CardRank maxRank)
        {
            this.camera = camera;
            this.miniCards = miniCards;
            this.maxRank = maxRank;
        }

        void Start()
        {
            // ガチャの門
            switch (this.maxRank)
            {
                // Sprite index by rank, matching OpenDoor's use of gateOs: SR uses 0, SSR and UR
                // use 2, and every other rank falls to 1.
                case CharacterData.CardRank.SR:
                    this.gate.sprite = this.gateCs[0];
                    break;
                case CharacterData.CardRank.SSR:
                    this.gate.sprite = this.gateCs[2];
                    break;
                case CharacterData.CardRank.UR:
                    this.gate.sprite = this.gateCs[2];
                    break;
                default:     // HR
                    this.gate.sprite = this.gateCs[1];
                    break;
            }

            // 煙のエフェクト
            GameObject Pefect_smoke;
            switch (this.maxRank)
            {
                // Each switch below picks one prefab path per rank, with any unlisted rank taking
                // the default branch. SSR and UR share the smoke and door prefabs, while glow,
                // ball particles and line get separate UR prefabs.
                case CharacterData.CardRank.SR:
                    Pefect_smoke = ObjectLoader.Load("effect/Gacha/Gachasmok_P", false) as GameObject;
                    break;
                case CharacterData.CardRank.SSR:
                    Pefect_smoke = ObjectLoader.Load("effect/Gacha/GachasmokG_P", false) as GameObject;
                    break;
                case CharacterData.CardRank.UR:
                    Pefect_smoke = ObjectLoader.Load("effect/Gacha/GachasmokG_P", false) as GameObject;
                    break;
                default:     // HR
                    Pefect_smoke = ObjectLoader.Load("effect/Gacha/GachasmokB_P", false) as GameObject;
                    break;
            }

            // 開けるのエフェクト
            GameObject Pefect_open;
            switch (this.maxRank)
            {
                case CharacterData.CardRank.SR:
                    Pefect_open = ObjectLoader.Load("effect/Gacha/doorseqS_P", false) as GameObject;
                    break;
                case CharacterData.CardRank.SSR:
                    Pefect_open = ObjectLoader.Load("effect/Gacha/doorseqG_P", false) as GameObject;
                    break;
                case CharacterData.CardRank.UR:
                    Pefect_open = ObjectLoader.Load("effect/Gacha/doorseqG_P", false) as GameObject;
                    break;
                default:     // HR
                    Pefect_open = ObjectLoader.Load("effect/Gacha/doorseqB_P", false) as GameObject;
                    break;
            }

            // 開けたあと背後のエフェクト
            GameObject Pefect_Glow;
            switch (this.maxRank)
            {
                case CharacterData.CardRank.SR:
                    Pefect_Glow = ObjectLoader.Load("effect/Gacha/Glow_Silver_P", false) as GameObject;
                    break;
                case CharacterData.CardRank.SSR:
                    Pefect_Glow = ObjectLoader.Load("effect/Gacha/Glow_Gold_P", false) as GameObject;
                    break;
                case CharacterData.CardRank.UR:
                    Pefect_Glow = ObjectLoader.Load("effect/Gacha/Glow_RainBow_P", false) as GameObject;
                    break;
                default:     // HR
                    Pefect_Glow = ObjectLoader.Load("effect/Gacha/Glow_Bronze_P", false) as GameObject;
                    break;
            }

            // カード前にの非線型パーチクカｰド
            GameObject Pefect_BallPa;
            switch (this.maxRank)
            {
                case CharacterData.CardRank.SR:
                    Pefect_BallPa = ObjectLoader.Load("effect/Gacha/BallPaSilver_P", false) as GameObject;
                    break;
                case CharacterData.CardRank.SSR:
                    Pefect_BallPa = ObjectLoader.Load("effect/Gacha/BallPaGold_P", false) as GameObject;
                    break;
                case CharacterData.CardRank.UR:
                    Pefect_BallPa = ObjectLoader.Load("effect/Gacha/RainBowPa_P", false) as GameObject;
                    break;
                default:     // HR
                    Pefect_BallPa = ObjectLoader.Load("effect/Gacha/BallPaBronze_P", false) as GameObject;
                    break;
            }

            // カード前の線型パーチクカｰド
            GameObject Pefect_line;
            switch (this.maxRank)
            {
                case CharacterData.CardRank.SR:
                    Pefect_line = ObjectLoader.Load("effect/Gacha/BalllineS_P", false) as GameObject;
                    break;
                case CharacterData.CardRank.SSR:
                    Pefect_line = ObjectLoader.Load("effect/Gacha/BalllineG_P", false) as GameObject;
                    break;
                case CharacterData.CardRank.UR:
                    Pefect_line = ObjectLoader.Load("effect/Gacha/RainBowPa_P", false) as GameObject;
                    break;
                default:    // HR
                    Pefect_line = ObjectLoader.Load("effect/Gacha/BalllineB_P", false) as GameObject;
                    break;
            }

            // Instantiates each loaded prefab under its holder, where it shows once a step method
            // activates that holder. PdoorGlow receives no effect here, so DoorGlow only shows
            // whatever that holder already contains.
            NGUITools.AddChild(Psmoke, Pefect_smoke);
            NGUITools.AddChild(Pdoor, Pefect_open);
            NGUITools.AddChild(Pglow, Pefect_Glow);
            NGUITools.AddChild(PballPa, Pefect_BallPa);
            NGUITools.AddChild(Pline, Pefect_line);
        }

        /// <summary>
        /// 煙のエフェクトを表示してる.
        /// </summary>
        public void Smoke()
        {
            SoundManager.Instance.SoundEffectPlay("sound/SE_1003");
            Psmoke.SetActive(true);

            currentState = GateState.Smoke;
        }

        public void OpenDoor()
        {
            this.Pdoor.SetActive(true);
            SoundManager.Instance.SoundEffectPlay("sound/SE_1004");

            currentState = GateState.OpenDoor;
            // Swaps to the open sprite using the same rank-to-index mapping as Start: SR 0, SSR
            // and UR 2, others 1.
            switch (this.maxRank)
            {
                case CharacterData.CardRank.SSR:
                case CharacterData.CardRank.UR:
                    this.gate.sprite = this.gateOs[2];
                    break;
                case CharacterData.CardRank.SR:
                    this.gate.sprite = this.gateOs[0];
                    break;
                default:    // HR
                    this.gate.sprite = this.gateOs[1];
                    break;
            }
        }

        /// <summary>
        /// 門の後のエフェクト.
        /// </summary>
        public void DoorGlow()
        {
            PdoorGlow.SetActive(true);
        }

        public void Glow()
        {
            Pglow.SetActive(true);
        }

        public void BallPa()
        {
            PballPa.SetActive(true);
        }

        public void Line()
        {
            Pline.SetActive(true);
        }

        /// <summary>
        /// 獲得したカードを表示する.
        /// </summary>
        public void Card()
        {
            // Both glows are hidden on every call, even after no cards remain.
            PdoorGlow.SetActive(false);
            Pglow.SetActive(false);
            // Reveals one card per call. Example: with three cards, calls one to three show cards
            // 0, 1 and 2 and play a sound each time; a fourth call shows nothing and plays no
            // sound.
            if (this.miniCards.Count > this.cardIndex)
            {
                this.miniCards[this.cardIndex].SetActive(true);
                this.cardIndex++;

                SoundManager.Instance.SoundEffectPlay("sound/SE_0004");
            }

            currentState = GateState.Card;
        }
        
        /// <summary>
        /// スキップしたとき一括で表示するのための処理.
        /// </summary>
        public void SkipGate()
        {
            // Undoes any shake offset, turns off the Animator so it stops animating this object,
            // then places the gate at z = -1 before opening it.
            this.camera.transform.localPosition = Vector3.zero;
            this.GetComponent<Animator>().enabled = false;
            this.gate.transform.localPosition = Vector3.forward * -1;

            // OpenDoor also plays its sound and sets the open sprite. The glows and ball particles
            // are then hidden, so only the line effect and the cards remain.
            this.OpenDoor();

            this.PdoorGlow.SetActive(false);
            this.Pglow.SetActive(false);
            this.PballPa.SetActive(false);
            this.Line();

            // Activates every card at once, without the per-card sound that Card plays.
            foreach (GameObject card in this.miniCards)
            {
                card.SetActive(true);
            }

            currentState = GateState.Card;
        }

        public void CameraShake()
        {
            StartCoroutine(this.CameraShakeCoroutine());
        }

        /// <summary>
        /// Each frame moves the camera by an offset that starts at (1, 1); range flips sign on odd
        /// seq, so seq 1 to 10 add -2, -2, +2, +2 and so on. From seq 11, range is reset to 0.5
        /// before each flip, so the offsets alternate -1, +1. After the pass with seq 18 (19 frames
        /// in all) the position is set to zero, which assumes the camera rests at the origin.
        /// </summary>
        private IEnumerator CameraShakeCoroutine()
        {
            float range = 1f;
            bool shake = true;
            int seq = 0;

            while (shake)
            {
                if (seq % 2 > 0)
                {
                    range *= -1;
                }

                if (seq == 0)
                {
                    this.camera.transform.localPosition += new Vector3(range * 2f * 0.5f, range * 2f * 0.5f, 0f);
                }
                else
                {
                    this.camera.transform.localPosition += new Vector3(range * 2f, range * 2f, 0f);
                }


                seq++;
                if (seq > 10)
                {
                    range = 0.5f;
                }

                if (seq > 18)
                {
                    shake = false;
                    seq = 0;
                    this.camera.transform.localPosition = Vector3.zero;
                }

                yield return new WaitForEndOfFrame();
            }
        }
    }
}
