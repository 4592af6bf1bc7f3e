/*
 * Tracks the hit combo and its on-screen display. AddCombo raises the count, writes it to one of
 * five pooled DynamicComboLeaf objects in rotation and restarts a hide timer. When that timer runs
 * out, the moving display is tweened away and StaticCombo shows the total. GetMultipleComboValue
 * turns the count into the damage multiplier that DamageCalculator applies, and the UV tables
 * built in Awake are shared by every leaf and by the static display.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace    Shield.InGame.Core {
    public class    Combo : MonoBehaviour
    {
        /// <summary>
        /// Leaves call this with their combo number when their move finishes, so that older leaves
        /// can be rewound.
        /// </summary>
        public delegate void ResetPosition(int currentNumber);
        public GameObject dynamicComboObject;
        private List<DynamicComboLeaf> dynamicComboPool;
        public float hideDuration = 2f;
        public float hideTimer;

        private bool timerActivate;

        public GameObject staticComboObject;
        private int comboLeafCount;
        private int currentCombo;

        //for showing animation from side to center.
        public Vector3 readyPosition = new Vector3(1200f,0,0);
        public Vector3 targetPosition = new Vector3(730f,0,0);

        //for showing animation from center to side.
        public Vector3 numberReadyPosition = new Vector3(500f,0,0);
        public Vector3 numberTargetPosition = Vector3.zero;
        public Rect[] whiteUV;
        public Rect[] blueUV;
        public Rect[] rainbowUV;

        public int    GetCurrentCombo()                     { return currentCombo;  }

        /// <summary>
        /// Bands of ten: 9 gives 1, 10 to 19 give 1.1, 25 gives 1.2, 45 gives 1.5, and 50 or more
        /// give 2.
        /// </summary>
        public float    GetMultipleComboValue()
        {
            float   multipleComboValue  = 1;
            if (10 <= currentCombo && currentCombo < 20)                    multipleComboValue  = 1.1f;
            else if (20 <= currentCombo && currentCombo < 30)               multipleComboValue  = 1.2f;
            else if (30 <= currentCombo && currentCombo < 40)               multipleComboValue  = 1.3f;
            else if (40 <= currentCombo && currentCombo < 50)               multipleComboValue  = 1.5f;
            else if (50 <= currentCombo)                                    multipleComboValue  = 2f;
            else                                                            multipleComboValue  = 1f;

            return multipleComboValue;
        }

        void Awake()
        {
            dynamicComboPool = new List<DynamicComboLeaf>();
            SetWhiteUV();
            SetBlueUV();
            SetRainbowUV();
            dynamicComboObject.transform.localPosition = readyPosition;

            // Five leaves are created; comboLeafCount ends at 5, and every pool index below uses
            // it as the modulus.
            for (int i = 0; i < 5; i++)
            {
                GameObject comboNumberChild = NGUITools.AddChild(dynamicComboObject, ObjectLoader.Load("Prefabs/UI/DynamicComboLeaf", false) as GameObject) as GameObject;
                
                comboNumberChild.name = "leaf" + i;
                comboNumberChild.GetComponent<DynamicComboLeaf>().Init(this.whiteUV, this.blueUV, this.rainbowUV);
                comboNumberChild.GetComponent<DynamicComboLeaf>().repositionDelegate = new ResetPosition(RepositionOtherObject);
                comboNumberChild.transform.localScale = Vector3.one;
                comboNumberChild.transform.localPosition = numberReadyPosition;

                dynamicComboPool.Add(comboNumberChild.GetComponent<DynamicComboLeaf>());
                comboLeafCount++;
            }

            staticComboObject.GetComponent<StaticCombo>().Init(this.whiteUV);
            GameData.Instance.comboController = this;

            // On tablets the static display sits 180 units lower.
            if (DeviceSettings.IsTablet)
                staticComboObject.transform.localPosition += Vector3.down * 180f;
        }

        public void AddCombo()
        {
            ShowDynamicCombo();
            ResetTimer();

            // The count is raised before a leaf is picked, so combo 7 is drawn by leaf 7 % 5 = 2.
            currentCombo++;
            dynamicComboPool[currentCombo % comboLeafCount].SetComboNumber(currentCombo);
        }

        public void ResetCombo()
        {
            // With a zero combo, the leaves and the static display are left as they are.
            if (currentCombo == 0) return;

            currentCombo = 0;

            for (int i = 0; i < comboLeafCount; i++)
                dynamicComboPool[i].transform.localPosition = numberReadyPosition;

            HideStaticCombo();
        }

        /// <summary>
        /// Rewinds the position and scale tweens of the leaves that drew the two previous numbers:
        /// for 7, leaves 1 and 0 (combos 6 and 5); for 1, only leaf 0.
        /// </summary>
        void RepositionOtherObject(int currentNumber)
        {
            if (currentNumber >= 2)
            {
                int resetPositionIndex = (currentNumber - 2) % comboLeafCount;
                GameObject resetLeaf = dynamicComboPool[resetPositionIndex].transform.gameObject;
                resetLeaf.GetComponent<TweenPosition>().ResetToBeginning();
                resetLeaf.GetComponent<TweenScale>().ResetToBeginning();
            }

            int index = (currentNumber - 1) % comboLeafCount;
            GameObject _res = dynamicComboPool[index].transform.gameObject;
            _res.GetComponent<TweenPosition>().ResetToBeginning();
            _res.GetComponent<TweenScale>().ResetToBeginning();
        }

        /// <summary>
        /// While the coroutine runs, refreshing hideTimer extends it instead of starting a second
        /// one.
        /// </summary>
        void ResetTimer()
        {
            if (timerActivate)
                hideTimer = hideDuration;
            else
                StartCoroutine(Timer());
        }

        /// <summary>
        /// Counts hideTimer down each frame; if it reaches zero with no further AddCombo, the
        /// moving display tweens out and the static display shows the current count.
        /// </summary>
        IEnumerator Timer()
        {
            timerActivate = true;
            hideTimer = hideDuration;
            while (hideTimer > 0f)
            {
                hideTimer -= Time.deltaTime;
                yield return null;
            }

            HideDynamicCombo();
            ShowStaticCombo();
            timerActivate = false;
            yield return null;
        }

        void ShowDynamicCombo()
        {
            // Disabling the tween first keeps it from moving the display off targetPosition.
            dynamicComboObject.GetComponent<TweenPosition>().enabled = false;
            dynamicComboObject.transform.localPosition = targetPosition;
        }

        void HideDynamicCombo()
        {
            // Rewinding before enabling makes the tween replay from its start each time.
            dynamicComboObject.GetComponent<TweenPosition>().ResetToBeginning();
            dynamicComboObject.GetComponent<TweenPosition>().enabled = true;
        }

        void ShowStaticCombo()
        {
            staticComboObject.GetComponent<StaticCombo>().ShowCombo(currentCombo);
        }

        void HideStaticCombo()
        {
            staticComboObject.GetComponent<StaticCombo>().HideCombo();
        }

        /// <summary>
        /// Fills one UV rect per digit 0 to 9, indexed by digit. Rows run from the top down with
        /// nine cells each, so digits 0 to 8 come from the first row and 9 from the start of the
        /// second; the index check ends the fill at ten.
        /// </summary>
        void SetWhiteUV()
        {
            whiteUV = new Rect[10];

            int index = 0;
            for(float i = 0.8672f; i > 0.734f; i -= 0.1328f)
            {
                for(int j=0; j<9; j++)
                {
                    if (index >= whiteUV.Length) break;

                    whiteUV[index] = new Rect(j*0.10742f, i, 0.10742f, 0.1328f);
                    index++;
                }
            }
        }

        /// <summary>
        /// Same fill with seven cells per row: digits 0 to 6 come from the first row and 7 to 9
        /// from the second.
        /// </summary>
        void SetBlueUV()
        {
            blueUV = new Rect[10];

            int index = 0;
            for(float i = 0.5793f; i > 0.424f; i -= 0.1543f)
            {
                for(int j=0; j<7; j++)
                {
                    if (index >= blueUV.Length) break;    

                    blueUV[index] = new Rect(j*0.1406f,i,0.1406f,0.1543f);
                    index++;
                }
            }
        }

        /// <summary>
        /// Seven cells per row again; the loop bound allows a third row, but the index check stops
        /// the fill after digit 9 on the second row.
        /// </summary>
        void SetRainbowUV()
        {
            rainbowUV = new Rect[10];

            int index = 0;
            for(float i = 0.2707f; i > -0.1f; i -= 0.1543f)
            {
                for(int j=0; j<7; j++)
                {
                    if (index >= rainbowUV.Length) break;
                    rainbowUV[index] = new Rect(j*0.1348f, i, 0.1348f, 0.1543f);
                    index++;
                }
            }
        }
    }
}
