/*
 * Shows the settled combo total once the moving display has gone. Combo calls Init with the white
 * UV table, and ShowCombo and HideCombo draw the number, then fade the body in or out with its
 * alpha tween. Digits are drawn into three textures as hundreds, tens and units.
 */
using UnityEngine;

namespace Shield.InGame.Core
{
    public class StaticCombo : MonoBehaviour
    {
        public GameObject comboBody;
        public GameObject tweenObject;

        private Rect[] uv;
        public GameObject[] positionObject;
        // Sized here as well: Combo.Awake calls Init, and the order of Awake between objects is not fixed.
        public int[] numberValueStore = new int[3];

        void Awake()
        {
            numberValueStore = new int[3] { 0, 0, 0 };
        }

        public void Init(Rect[] uv)
        {
            this.uv = uv;
            // Draws 0 right away, which leaves only the units digit switched on.
            SetComboNumber(0);
        }

        public void ShowCombo(int currentCombo)
        {
            SetComboNumber(currentCombo);

            tweenObject.SetActive(true);
            // Setting from and to before enabling makes the fade run from 0 to 1 whichever way the
            // tween played last.
            comboBody.GetComponent<TweenAlpha>().from = 0;
            comboBody.GetComponent<TweenAlpha>().to = 1f;
            comboBody.GetComponent<TweenAlpha>().enabled = true;
        }

        public void HideCombo()
        {
            tweenObject.SetActive(false);
            comboBody.GetComponent<TweenAlpha>().from = 1f;
            comboBody.GetComponent<TweenAlpha>().to = 0;
            comboBody.GetComponent<TweenAlpha>().enabled = true;
        }

        public void SetComboNumber(int number)
        {
            // Tens show from 10 and hundreds from 100; the hidden digits are still given a UV for
            // 0.
            if (10 <= number)
            {
                positionObject[1].SetActive(true);
                positionObject[2].SetActive(100 <= number);
            }
            else
            {
                positionObject[1].SetActive(false);
                positionObject[2].SetActive(false);
            }

            int value = number;

            // Same split as DynamicComboLeaf: 230 gives 2, 3, 0.
            if (value > 99 || value == 0)
            {
                int hundred = value / 100;
                value = value % 100;
                ChangeNumberTexture(2, hundred);
            }
            else
            {
                ChangeNumberTexture(2, 0);
            }

            if (10 <= value || value == 0)
            {
                int ten = value / 10;
                value = value % 10;
                ChangeNumberTexture(1, ten);
            }
            else
            {
                ChangeNumberTexture(1, 0);
            }

            if (0 <= value && value < 10)
            {
                ChangeNumberTexture(0, value);
            }
        }

        void ChangeNumberTexture(int index, int numberValue)
        {
            UITexture texture = null;
            numberValueStore[index] = numberValue;
            texture = positionObject[index].GetComponent<UITexture>();
            texture.uvRect = uv[numberValue];
        }
    }
}
