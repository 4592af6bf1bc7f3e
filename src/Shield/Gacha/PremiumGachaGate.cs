/*
 * Stages the reveal of a single premium gacha character behind a gate, with effects chosen by that
 * character's rank. SetEnvironment must come first: it supplies both cameras, the drawn character,
 * the card and touch-screen objects and two callbacks, and records the character camera's resting
 * z. Start looks up the rank in table data, picks the closed gate sprite and instantiates smoke,
 * door, glow, ball-particle and line effects under their holders. The public step methods reveal
 * these in turn, hand the character's surprise and fly-out to the callbacks, and end with Card
 * showing the card template. SkipGate jumps to that end state directly, and Update keeps the line
 * effect scaled to the character camera's field of view.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Shield.Gacha
{
    public class PremiumGachaGate : MonoBehaviour
    {
        [SerializeField]
        private Camera mainCamera;

        [SerializeField]
        private Camera characterCamera;

        /// <summary>
        /// Resting z of the character camera, captured in SetEnvironment; SkipGate and the shake
        /// restore it with x and y set to zero.
        /// </summary>
        private float characterCameraZPosition;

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

        private GameObject cardTemplate;

        private GameObject touchScreen;

        private CharacterInventoryItem character;   // 獲得カード.

        private GameObject gachaCharacterParent;    // Scene上のガチャZの親オブジェクト.

        private CharacterData.CardRank rank;        // 獲得カードのランク.

        /// <summary>
        /// surpriseDelegate is invoked by SurpriseGachaZ for every rank, while flyOutDelegate is
        /// invoked only for SSR and UR.
        /// </summary>
        private PremiumGachaController.CharacterActionDelegate surpriseDelegate;

        private PremiumGachaController.CharacterActionDelegate flyOutDelegate;

        public GateState currentState = GateState.Idle;

        public void SetEnvironment(
            Camera mainCamera,
            Camera characterCamera,
            CharacterInventoryItem character,
            GameObject cardTemplate,
            GameObject touchScreen,
            PremiumGachaController.CharacterActionDelegate surpriseDelegate,
            PremiumGachaController.CharacterActionDelegate flyOutDelegate)
        {
            this.mainCamera = mainCamera;
            this.characterCamera = characterCamera;
            this.characterCameraZPosition = this.characterCamera.transform.localPosition.z;
            this.character = character;
            this.cardTemplate = cardTemplate;
            this.touchScreen = touchScreen;

            this.surpriseDelegate = surpriseDelegate;
            this.flyOutDelegate = flyOutDelegate;
        }

        void Awake()
        {
            // The gate starts 20 units above its final spot; SkipGate moves it to (0, 0, -1).
            this.gate.transform.localPosition = new Vector3(0.0f, 20.0f, -1.0f);
        }

        void Start()
        {
            // The rank is read from table data keyed by the character's templateId, so
            // SetEnvironment must have run before Start.
            CharacterData characterData = TableManager.Instance.GetDataByKey<CharacterData>(this.character.templateId);
            this.rank = characterData.rank;

            // ガチャの門
            switch (this.rank)
            {
                // SSR and UR use gateCs[0]; SR and every other rank use gateCs[1].
                case CharacterData.CardRank.SR:
                    this.gate.sprite = this.gateCs[1];
                    break;
                case CharacterData.CardRank.SSR:
                    this.gate.sprite = this.gateCs[0];
                    break;
                case CharacterData.CardRank.UR:
                    this.gate.sprite = this.gateCs[0];
                    break;
                default:     // HR
                    this.gate.sprite = this.gateCs[1];
                    break;
            }

            // 煙のエフェクト
            GameObject Pefect_smoke;
            // In each switch below, the default branch loads the same prefab as SR. SSR and UR
            // share the smoke and door prefabs but differ for glow, ball particles and line.
            switch (this.rank)
            {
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
                    Pefect_smoke = ObjectLoader.Load("effect/Gacha/Gachasmok_P", false) as GameObject;
                    break;
            }

            // 開けるのエフェクト
            GameObject Pefect_open;
            switch (this.rank)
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
                    Pefect_open = ObjectLoader.Load("effect/Gacha/doorseqS_P", false) as GameObject;
                    break;
            }

            // 開けたあと背後のエフェクト
            GameObject Pefect_Glow;
            switch (this.rank)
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
                    Pefect_Glow = ObjectLoader.Load("effect/Gacha/Glow_Silver_P", false) as GameObject;
                    break;
            }

            // カード前にの非線型パーチクカｰド
            GameObject Pefect_BallPa;
            switch (this.rank)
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
                    Pefect_BallPa = ObjectLoader.Load("effect/Gacha/BallPaSilver_P", false) as GameObject;
                    break;
            }

            // カード前の線型パーチクカｰド
            GameObject Pefect_line;
            switch (this.rank)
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
                    Pefect_line = ObjectLoader.Load("effect/Gacha/BalllineS_P", false) as GameObject;
                    break;
            }

            // Each prefab is instantiated under its holder and shows when its step method
            // activates that holder; Update later rescales Pline's first child.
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
        
        /// <summary>
        /// Runs the callback for every rank.
        /// </summary>
        public void SurpriseGachaZ()
        {
            this.surpriseDelegate.Invoke();
        }

        public void BreakDoor()
        {
            // Only UR spawns the break effect under this object and hides the door effect holder;
            // other ranks do nothing here.
            if (this.rank == CharacterData.CardRank.UR)
            {
                NGUITools.AddChild(this.gameObject, ObjectLoader.Load("effect/Gacha/Gacha_DoorBreak_P", false) as GameObject);
                this.Pdoor.SetActive(false);
            }
        }

        public void OpenDoor()
        {
            SoundManager.Instance.SoundEffectPlay("sound/SE_1004");
            this.Pdoor.SetActive(true);

            currentState = GateState.OpenDoor;
            // SSR and UR switch to gateOs[0]; SR falls to the default with HR and uses gateOs[1].
            switch (this.rank)
            {
                case CharacterData.CardRank.SSR:
                case CharacterData.CardRank.UR:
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
            this.PdoorGlow.SetActive(true);
        }

        public void Glow()
        {
            this.Pglow.SetActive(true);
        }

        public void FlyOutGachaZ()
        {
            // Ranks other than SSR and UR skip the fly-out. SkipGate calls this too, so the
            // fly-out still happens when the reveal is skipped.
            if (this.rank == CharacterData.CardRank.UR || this.rank == CharacterData.CardRank.SSR)
            {
                this.flyOutDelegate.Invoke();
            }
        }

        public void BallPa()
        {
            // UR shows no ball particles; its line effect loads the same rainbow particle prefab
            // instead.
            if (this.rank == CharacterData.CardRank.UR)
            {
                return;
            }

            this.PballPa.SetActive(true);
        }

        public void Line()
        {
            this.Pline.SetActive(true);
        }

        /// <summary>
        /// 獲得したカードを表示する.
        /// </summary>
        public void Card()
        {
            // Hides the glows and fills the card template with the character. It then sets the
            // scale to 0.1 and resets the TweenScale, so the tween replays from its start on every
            // call.
            this.PdoorGlow.SetActive(false);
            this.Pglow.SetActive(false);

            this.cardTemplate.GetComponent<MainCardFrame>().SetCard(this.character, true);
            this.cardTemplate.transform.localScale = Vector3.one * 0.1f;
            this.cardTemplate.GetComponent<TweenScale>().enabled = true;
            this.cardTemplate.GetComponent<TweenScale>().ResetToBeginning();
            this.cardTemplate.SetActive(true);
            // The touch screen is activated together with the card.
            this.touchScreen.SetActive(true);

            // UR adds a rain effect under the card template's parent and plays a different sound
            // from the other ranks.
            if (this.rank == CharacterData.CardRank.UR)
            {
                NGUITools.AddChild(this.cardTemplate.transform.parent.gameObject, ObjectLoader.Load("effect/Gacha/Rain_pa_P", false) as GameObject);

                SoundManager.Instance.SoundEffectPlay("sound/SE_1006");
            }
            else
            {
                SoundManager.Instance.SoundEffectPlay("sound/SE_1005");
            }

            this.currentState = GateState.Card;
        }

        private void Update()
        {
            // For SSR and UR, Pline's first child is scaled by fieldOfView / 47 whenever the field
            // of view is not 47. For example, a field of view of 94 gives scale 2, and 23.5 gives
            // 0.5.
            if (this.rank == CharacterData.CardRank.UR || this.rank == CharacterData.CardRank.SSR)
            {
                // 演出スキップ時、ライン演出の拡大率を調整する.
                if (this.characterCamera.fieldOfView != 47.0f)
                {
                    this.Pline.transform.GetChild(0).transform.localScale = Vector3.one * this.characterCamera.fieldOfView / 47.0f;
                }
            }
        }

        /// <summary>
        /// スキップしたとき一括で表示するのための処理.
        /// </summary>
        public void SkipGate()
        {
            // Restores both cameras to their rest positions, turns off the Animator so it stops
            // animating this object, then sets the gate at z = -1.
            this.mainCamera.transform.localPosition = Vector3.zero;
            this.characterCamera.transform.localPosition = Vector3.forward * this.characterCameraZPosition;

            this.GetComponent<Animator>().enabled = false;
            this.gate.transform.localPosition = Vector3.forward * -1;

            // Replays the reveal steps instantly: open sprite and sound, no ball particles,
            // fly-out for SSR and UR, the line effect, then the card. Card also hides the glows.
            this.OpenDoor();

            this.PballPa.SetActive(false);
            this.FlyOutGachaZ();
            this.Line();
            this.Card();

            this.currentState = GateState.Card;
        }

        public void CameraShake()
        {
            StartCoroutine(this.CameraShakeCoroutine());
        }

        /// <summary>
        /// Uses the same offset sequence as NormalGachaGate's shake but moves both cameras: (1, 1)
        /// on the first frame, then pairs of -2 and +2 up to seq 10, then alternating -1 and +1.
        /// After the seq 18 pass, the main camera returns to zero and the character camera to (0,
        /// 0, characterCameraZPosition), so any x or y it had before is dropped.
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
                    this.mainCamera.transform.localPosition += new Vector3(range * 2f * 0.5f, range * 2f * 0.5f, 0f);
                    this.characterCamera.transform.localPosition += new Vector3(range * 2f * 0.5f, range * 2f * 0.5f, 0f);
                }
                else
                {
                    this.mainCamera.transform.localPosition += new Vector3(range * 2f, range * 2f, 0f);
                    this.characterCamera.transform.localPosition += new Vector3(range * 2f, range * 2f, 0f);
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
                    this.mainCamera.transform.localPosition = Vector3.zero;
                    this.characterCamera.transform.localPosition = Vector3.forward * this.characterCameraZPosition;
                }

                yield return new WaitForEndOfFrame();
            }
        }
    }
}
