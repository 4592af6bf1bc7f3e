/*
 * Shows the shared chain counter: ShowChain draws the chain count as a sprite, restarts or stops
 * the ChainTimer, and at Chain5 plays the up effect named for the attacker's type. It registers
 * itself on GameData in Awake, which is how other code reaches it, and TurnOffChain hides the
 * whole display.
 */
using UnityEngine;
using System.Linq;

namespace Shield.InGame.Core
{
    public class ChainViewer : MonoBehaviour
    {
        public GameObject   ChainBody;
        public UISprite     chainNumber;
        public ChainTimer   chainTimer;

        public GameObject chainUp;
        public UISprite chainUpText;
        public UISprite chainUpTextTween;

        public int chainCount { get; private set; }

        void    Awake()
        {
            GameData.Instance.chainViewer = this;
        }

        public void ShowChain(ChainSwitch.ChainState chain, Base_Character.CharacterType characterType)
        {
            if (!ChainBody.activeSelf)
                ChainBody.SetActive(true);

            // The enum value doubles as the count, from Chain1 as 1 to Chain5 as 5, and the sprite
            // name is that number as text.
            SetChainNumber((int)chain);

            // While the chain count differs from the number of non-null players, the timer
            // restarts from full; once the two are equal, the timer is stopped instead.
            if (GameData.Instance.player.Where(it => it != null).Count() != (int)chain)
            {
                chainTimer.ResetTimer();
                chainTimer.ResumeTimer();
            }
            else
                chainTimer.StopTimer();

            if (chain == ChainSwitch.ChainState.Chain5)
                UpEffect(characterType);
        }

        /// <summary>
        /// Types without a case keep whatever sprites they had before; MakePixelPerfect then sizes
        /// both sprites to their current images.
        /// </summary>
        public void UpEffect(Base_Character.CharacterType characterType)
        {
            chainUp.SetActive(true);
            chainUp.GetComponent<Shield.InGame.Effect.UISpriteFillAmountController>().StartFillAmount();
            chainUpText.gameObject.GetComponent<TweenScale>().enabled = true;

            switch (characterType)
            {
                case Base_Character.CharacterType.Power:
                    chainUpText.spriteName = "attackup";
                    chainUpTextTween.spriteName = "attackup";
                    break;
                case Base_Character.CharacterType.Break:
                    chainUpText.spriteName = "breakup";
                    chainUpTextTween.spriteName = "breakup";
                    break;
                case Base_Character.CharacterType.Critical:
                    chainUpText.spriteName = "criticalup";
                    chainUpTextTween.spriteName = "criticalup";
                    break;
                case Base_Character.CharacterType.Heal:
                    chainUpText.spriteName = "healup";
                    chainUpTextTween.spriteName = "healup";
                    break;
            }

            chainUpText.MakePixelPerfect();
            chainUpTextTween.MakePixelPerfect();
        }

        public void SetChainNumber(int chainCount)
        {
            this.chainCount = chainCount;
            chainNumber.spriteName = chainCount.ToString();
            // At five, the number's scale tween is rewound and played again.
            if (chainCount == 5)
            {   
                chainNumber.GetComponent<TweenScale>().ResetToBeginning();
                chainNumber.GetComponent<TweenScale>().enabled = true;
            }
        }

        public void ResetChain()
        {
            // Refills the timer to its limit without changing whether it runs.
            chainTimer.ResetTimer();
        }
        
        /// <summary>
        /// Clears the up effect's fill, rewinds its text tween and hides the chain body; the timer
        /// is left as it is.
        /// </summary>
        public void TurnOffChain()
        {
            chainUp.GetComponent<UISprite>().fillAmount = 0;
            chainUpText.gameObject.GetComponent<TweenScale>().ResetToBeginning();
            chainUpText.gameObject.SetActive(false);
            chainUp.SetActive(false);
            ChainBody.SetActive(false);
        }
    }
}
