using System.Collections.Generic;
using UnityEngine;

namespace Shield.Gacha
{
    /// <summary>
    /// Normal draw effect: one gate for all drawn cards, whose look follows the highest rank drawn.
    /// The cards are small copies of the card template laid out in a grid and shown one by one by
    /// the gate. The first tap (Jump) shows them all at once, the next one calls the result delegate.
    /// </summary>
    public class NormalGachaController : MonoBehaviour, IGachaController
    {
        [SerializeField]
        private Camera camera;
        [SerializeField]
        private GameObject cloud;
        [SerializeField]
        private GameObject line;
        [SerializeField]
        private GameObject building;
        [SerializeField]
        private GameObject gateParent;
        [SerializeField]
        private NormalGachaGate gateTemplate;
        [SerializeField]
        private UIGrid cardGrid;

        private GameObject uiRoot;
        private List<CharacterInventoryItem> gachaCharacters;
        private GameObject cardTemplate;
        private GameObject touchScreen;
        private GachaEffector.ResultCall resultDelegate;

        private NormalGachaGate gate;
        private bool allShown;
        private bool finished;

        public void Init(GameObject uiRoot, List<CharacterInventoryItem> gachaCharacters, GameObject cardTemplate, GameObject touchScreen, GachaEffector.ResultCall resultDelegate)
        {
            this.uiRoot = uiRoot;
            this.gachaCharacters = gachaCharacters;
            this.cardTemplate = cardTemplate;
            this.touchScreen = touchScreen;
            this.resultDelegate = resultDelegate;
            this.allShown = false;
            this.finished = false;
        }

        public void Jump()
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

        public void Cloud()
        {
            Show(this.cloud);
        }

        public void Line()
        {
            Show(this.line);
        }

        public void Building()
        {
            Show(this.building);
        }

        public void MakeGate()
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

            GameObject parent = this.gateParent != null ? this.gateParent : this.gameObject;
            this.gate = NGUITools.AddChild(parent, this.gateTemplate.gameObject).GetComponent<NormalGachaGate>();
            this.gate.gameObject.SetActive(true);
            this.gate.SetEnvironment(this.camera, miniCards, maxRank);
        }

        private static void Show(GameObject target)
        {
            if (target != null)
            {
                target.SetActive(true);
            }
        }
    }
}
