/*
 * Drives one character's chain badge: SetChain swaps the sprite on the chain and tweener objects
 * to match the chain step, and SetDied hides the badge and shows the died marker. currentState
 * records the last state passed in, starting at Off after Awake.
 */
using UnityEngine;

namespace Shield.InGame.Core
{
    public class ChainSwitch : MonoBehaviour
    {
        public GameObject    chain;
        public GameObject    chainBack;
        public GameObject    tweener;
        public GameObject    died;

        public ChainState   currentState    { get; private set; }

        public enum ChainState
        {
            Off,
            Chain1,
            Chain2,
            Chain3,
            Chain4,
            Chain5,
            Skill,
            TurnEnd,
            Died,
        }

        void    Awake()   
        {
            currentState = ChainState.Off;
        }

        public void SetChain(ChainState changeChain)               // 연쇄 체인 갯수에 따라서 변경해줌
        {
            // Off hides only the chain object; chainBack, tweener and the sprite names keep their
            // last values.
            if (changeChain == ChainState.Off)
                OffChain();
            else if (changeChain == ChainState.Skill)
            {
                // Skill shows the chain without its back and puts the same sprite on both the
                // chain and its tweener.
                chain.SetActive(true);
                chainBack.SetActive(false);
                chain.GetComponent<UISprite>().spriteName = "Skill";
                tweener.GetComponent<UISprite>().spriteName = "Skill";
            }
            else
            {
                // Chain1 to Chain4 each map to their own sprite name, which is written to both
                // chain and tweener so the tween copy matches the badge.
                string chainImage = string.Empty;

                switch (changeChain)
                {
                    case ChainState.Chain1:
                        chainImage = "CHAIN01";
                        break;
                    case ChainState.Chain2:
                        chainImage = "CHAIN02";
                        break;
                    case ChainState.Chain3:
                        chainImage = "CHAIN03";
                        break;
                    case ChainState.Chain4:
                        chainImage = "CHAIN04MAX";
                        break;
                }
                
                chain.SetActive(true);
                chainBack.SetActive(true);
                chain.GetComponent<UISprite>().spriteName = chainImage;
                tweener.GetComponent<UISprite>().spriteName = chainImage;
            }

            currentState = changeChain;
        }

        /// <summary>
        /// Hides the chain, then shows the died object; nothing in this class hides that object
        /// again.
        /// </summary>
        public void SetDied()
        {
            OffChain();
            died.SetActive(true);
            currentState = ChainState.Died;
        }
        

        public void OffChain()
        {
            chain.SetActive(false);
        }
    }
}
