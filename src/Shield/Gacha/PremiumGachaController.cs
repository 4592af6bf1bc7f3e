using System.Collections.Generic;
using UnityEngine;

namespace Shield.Gacha
{
    /// <summary>
    /// Premium draw effect. Its timeline calls Jump, Cloud, Line, Building and MakeGate; each drawn
    /// card then gets its own gate in turn, and the two mascots (GachaZ) react to the gate through
    /// the CharacterActionDelegates. A tap (Jump) skips the running gate, or, once its card is shown,
    /// moves to the next card and after the last one calls the result delegate.
    /// </summary>
    public class PremiumGachaController : GachaControllerBase
    {
        public delegate void CharacterActionDelegate();

        [SerializeField]
        private Camera mainCamera;
        [SerializeField]
        private Camera characterCamera;
        [SerializeField]
        private PremiumGachaGate gateTemplate;
        [SerializeField]
        private GachaZAnimationController[] gachaZ;

        public GameObject youWaShock;

        private PremiumGachaGate gate;
        private int cardIndex;

        public override void Init(GameObject uiRoot, List<CharacterInventoryItem> gachaCharacters, GameObject cardTemplate, GameObject touchScreen, GachaEffector.ResultCall resultDelegate)
        {
            base.Init(uiRoot, gachaCharacters, cardTemplate, touchScreen, resultDelegate);
            this.cardIndex = 0;
        }

        public override void Jump()
        {
            if (this.finished)
            {
                return;
            }

            if (this.gate == null)
            {
                this.MakeGate();
                if (this.gate != null)
                {
                    this.gate.SkipGate();
                }
                return;
            }

            if (this.gate.currentState != GateState.Card)
            {
                this.gate.SkipGate();
                return;
            }

            // The shown card is done: the next card gets a new gate, the last one ends the draw.
            this.touchScreen.SetActive(false);
            this.cardTemplate.SetActive(false);
            Destroy(this.gate.gameObject);
            this.gate = null;
            this.cardIndex++;

            if (this.cardIndex < this.gachaCharacters.Count)
            {
                this.MakeGate();
            }
            else
            {
                this.finished = true;
                this.resultDelegate();
            }
        }

        public override void MakeGate()
        {
            if (this.gate != null || this.cardIndex >= this.gachaCharacters.Count)
            {
                return;
            }

            GameObject parent = this.GateParent;
            this.gate = NGUITools.AddChild(parent, this.gateTemplate.gameObject).GetComponent<PremiumGachaGate>();
            this.gate.gameObject.SetActive(true);
            this.gate.SetEnvironment(this.mainCamera, this.characterCamera, this.gachaCharacters[this.cardIndex],
                                     this.cardTemplate, this.touchScreen, this.Surprise, this.FlyOut);
        }

        private void Surprise()
        {
            foreach (GachaZAnimationController z in this.gachaZ)
            {
                z.ChangeState(GachaZAnimationController.AnimationState.Damaged);
            }
        }

        private void FlyOut()
        {
            foreach (GachaZAnimationController z in this.gachaZ)
            {
                z.ChangeState(GachaZAnimationController.AnimationState.FlyOut);
            }

            if (this.youWaShock != null)
            {
                this.youWaShock.SetActive(true);
            }
        }
    }
}
