using System.Collections.Generic;
using UnityEngine;

namespace Shield.Gacha
{
    /// <summary>
    /// Normal draw effect: one gate for all drawn cards, whose look follows the highest rank drawn.
    /// The cards are small copies of the card template laid out in a grid and shown one by one by
    /// the gate. The first tap (Jump) shows them all at once, the next one calls the result delegate.
    /// </summary>
    public class NormalGachaController : GachaControllerBase
    {
        [SerializeField]
        private Camera camera;
        [SerializeField]
        private NormalGachaGate gateTemplate;
        [SerializeField]
        private UIGrid cardGrid;

        private NormalGachaGate gate;
        private bool allShown;

        public override void Init(GameObject uiRoot, List<CharacterInventoryItem> gachaCharacters, GameObject cardTemplate, GameObject touchScreen, GachaEffector.ResultCall resultDelegate)
        {
            base.Init(uiRoot, gachaCharacters, cardTemplate, touchScreen, resultDelegate);
            this.allShown = false;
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
            }

            if (!this.allShown)
            {
                this.gate.SkipGate();
                this.allShown = true;
                this.touchScreen.SetActive(true);
                return;
            }

            this.finished = true;
            this.resultDelegate();
        }

        public override void MakeGate()
        {
            if (this.gate != null)
            {
                return;
            }

            List<GameObject> miniCards = new List<GameObject>();
            CharacterData.CardRank maxRank = CharacterData.CardRank.UNKNOWN;
            GameObject grid = this.cardGrid != null ? this.cardGrid.gameObject : this.gameObject;
            foreach (CharacterInventoryItem character in this.gachaCharacters)
            {
                GameObject card = NGUITools.AddChild(grid, this.cardTemplate);
                card.GetComponent<MainCardFrame>().SetCard(character, true);
                card.SetActive(false);
                miniCards.Add(card);

                CharacterData data = TableManager.Instance.GetDataByKey<CharacterData>(character.templateId);
                if (data != null && data.rank > maxRank)
                {
                    maxRank = data.rank;
                }
            }

            if (this.cardGrid != null)
            {
                this.cardGrid.Reposition();
            }

            GameObject parent = this.GateParent;
            this.gate = NGUITools.AddChild(parent, this.gateTemplate.gameObject).GetComponent<NormalGachaGate>();
            this.gate.gameObject.SetActive(true);
            this.gate.SetEnvironment(this.camera, miniCards, maxRank);
        }
    }
}
