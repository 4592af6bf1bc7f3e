/*
 * One pooled combo number that Combo reuses in rotation. SetComboNumber turns on the needed digit
 * objects and picks a UV table, colour and digit size from the number. It also sets the damage
 * ratio badge and starts the move tween. OnFinishTargetPosition releases the leaf and reports its
 * number back to Combo through repositionDelegate. Init must run first, since it supplies the UV
 * tables and sizes.
 */
using UnityEngine;

namespace Shield.InGame.Core
{
    public class    DynamicComboLeaf : MonoBehaviour
    {
        public Combo.ResetPosition repositionDelegate;

        public bool isUsing = false;
        public GameObject[] positionObject;
        public int[] numberValueStore;

        private Rect[] whiteUV;
        private Rect[] blueUV;
        private Rect[] rainbowUV;

        public UI2DSprite addDamageRatio;
        public Sprite[] DamageRatioSprites;

        private DimensionTuple whiteDimension;
        private DimensionTuple blueDimension;
        private DimensionTuple rainbowDimension;
        /// <summary>
        /// Fixed pixel width and height applied to each visible digit of one number style.
        /// </summary>
        public class DimensionTuple
        {
            int width;
            int height;

            public DimensionTuple(int width, int height)
            {
                this.width = width;
                this.height = height;
            }

            public void SetDimension(UIBasicSprite sprite)
            {
                sprite.width = width;
                sprite.height = height;
            }
        }

        public int currentNumber;

        /// <summary>
        /// Starts the scale tween and tells Combo which number this leaf showed, so the leaves for
        /// the two earlier numbers are rewound; repositionDelegate must already be set, as
        /// Combo.Awake does.
        /// </summary>
        public void OnFinishTargetPosition()
        {
            isUsing = false;
            GetComponent<TweenScale>().enabled = true;
            repositionDelegate(currentNumber);
        }

        public void Init(Rect[] whiteUV, Rect[] blueUV, Rect[] rainbowUV)
        {
            this.whiteUV = whiteUV;
            this.blueUV = blueUV;
            this.rainbowUV = rainbowUV;
            whiteDimension = new DimensionTuple(55, 68);
            blueDimension = new DimensionTuple(72, 79);
            rainbowDimension = new DimensionTuple(69, 79);
            numberValueStore = new int[3] { 0, 0, 0 };
        }

        /// <summary>
        /// Set the combo number
        /// </summary>
        /// <param name="number">Number : combo number</param>
        public void SetComboNumber(int number)
        {
            isUsing = true;
            currentNumber = number;
            
            // Digits are switched on before drawing because the colour and size steps skip
            // inactive digit objects.
            TurnOnCipher();
            DrawNumber();
            CheckDamageRatio();

            GetComponent<TweenPosition>().enabled = true;
        }
        /// <summary>
        /// The tens digit shows from 10 and the hundreds digit from 100. Below 10 both are hidden.
        /// Between 10 and 99 the hundreds object is hidden.
        /// </summary>
        void    TurnOnCipher()
        {
            if (currentNumber >= 10)
            {
                positionObject[1].SetActive(true);
                positionObject[2].SetActive(currentNumber >= 100);
            }
            else
            {
                positionObject[1].SetActive(false);
                positionObject[2].SetActive(false);
            }
        }

        Sprite tempSprite;
        /// <summary>
        /// The badge bands match the combo multiplier bands: no badge below 10, then one sprite per
        /// band of ten up to 50 or more, so DamageRatioSprites needs five entries.
        /// </summary>
        void CheckDamageRatio()
        {
            tempSprite = null;
            if (currentNumber < 10)
                tempSprite = null;
            else if (10 <= currentNumber && currentNumber < 20)
                tempSprite = DamageRatioSprites[0];
            else if (20 <= currentNumber && currentNumber < 30)
                tempSprite = DamageRatioSprites[1];
            else if (30 <= currentNumber && currentNumber < 40)
                tempSprite = DamageRatioSprites[2];
            else if (40 <= currentNumber && currentNumber < 50)
                tempSprite = DamageRatioSprites[3];
            else
                tempSprite = DamageRatioSprites[4];

            addDamageRatio.sprite2D = tempSprite;
        }

        void DrawNumber()
        {
            int value = currentNumber;
            
            // Style by size: up to 15 uses the white table, 16 to 20 the blue table, and 21 and
            // above the rainbow table.
            Rect[] uv = (currentNumber <= 15) ? whiteUV
            : (currentNumber <= 20) ? blueUV
            : rainbowUV;

            // Digits go to slots 2, 1, 0 as hundreds, tens and units: 105 gives 1, 0, 5, 42 gives
            // 0, 4, 2, and 0 gives all zeros.
            if (value > 99 || value == 0)
            {
                int hundred = value / 100;
                value = value % 100;
                ChangeNumberTexture(2, hundred, uv);
            }
            else
            {
                ChangeNumberTexture(2, 0, uv);
            }

            if (10 <= value || value == 0)
            {
                int ten = value / 10;
                value = value % 10;
                ChangeNumberTexture(1, ten, uv);
            }
            else
            {
                ChangeNumberTexture(1, 0, uv);
            }

            if (0 <= value && value < 10)
            {
                ChangeNumberTexture(0, value, uv);
            }

            ChangeNumberColor();
            ChangeNumberDimension(currentNumber);
        }

        void ChangeNumberTexture(int index, int numberValue, Rect[] uvRect)
        {
            UITexture texture = null;
            numberValueStore[index] = numberValue;
            texture = positionObject[index].GetComponent<UITexture>();
            // The digit indexes the UV table directly, so it must be 0 to 9.
            texture.uvRect = uvRect[numberValue];
        }

        void ChangeNumberColor()
        {
            Color color = new Color(1f, 1f, 1f, 1f);
            // Up to 5 is white, 6 to 10 and 11 to 15 each get their own tint, and above 15, where
            // the blue and rainbow tables start, it is white again.
            if (currentNumber <= 5) color = Color.white;
            else if (currentNumber <= 10) color = new Color(255f / 255f, 242f / 255f, 118f / 255f);
            else if (currentNumber <= 15) color = new Color(99f/255f, 255f/255f, 110f/255f);
            else color = Color.white;

            for (int i = 0; i < positionObject.Length; i++)
            {
                if (!positionObject[i].activeSelf) continue;

                positionObject[i].GetComponent<UITexture>().color = color;
            }
        }

        void ChangeNumberDimension(int currentNumber)
        {
            // Same thresholds as the UV choice, so the size matches the digit style.
            DimensionTuple dimension = (currentNumber <= 15) ? whiteDimension
            : (currentNumber <= 20) ? blueDimension
            : rainbowDimension;

            for (int i = 0; i < positionObject.Length; i++)
            {
                if (!positionObject[i].activeSelf) continue;

                dimension.SetDimension(positionObject[i].GetComponent<UITexture>());
            }
        }
    }
}
