/*
 * Counts down the window for the next chain attack: while running it subtracts the physics step on
 * each fixed update and redraws the seconds as three digit labels plus a slider. At zero it stops
 * itself and runs TurnEnd. TurnEnd disables the player buttons and waits for each player's
 * controller to reach ActionEnd, then hands the turn to the wave move. ChainViewer resets, resumes
 * and stops this timer as chains are shown.
 */
using UnityEngine;
using System.Collections;
using Shield.InGame.Character;

namespace Shield.InGame.Core
{
    public class ChainTimer : MonoBehaviour
    {
        const float LIMIT_TIME = 3f;
        [SerializeField]
        private UILabel[]   numberPosition;
        [SerializeField]
        private UISlider    progress;

        private int[]       numberValueStore;
        private float       currentTime;
        private bool        isRunning;

        public bool IsRunning()
        {
            return isRunning;
        }
        
        void    Awake()
        {
            // Caches the digit last written to each label, indexed as units, tens, hundreds;
            // ChangeLabel writes text only when a digit differs, so the ResetTimer call below
            // (digits 3, 0, 0) writes no label text.
            numberValueStore    = new int[3] { 0, 0, 3 };
            ResetTimer();
        }

        void    FixedUpdate()
        {
            if (isRunning)
            {
                // Inside FixedUpdate, Time.deltaTime returns the fixed step, so the 3 s limit
                // drains in physics steps.
                currentTime -= Time.deltaTime;

                // Clamping and stopping before the coroutine starts means the next fixed update
                // sees isRunning false, so each timeout starts TurnEnd once.
                if (currentTime < 0.01f)
                {
                    currentTime = 0;

                    StopTimer();
                    StartCoroutine(TurnEnd());
                }

                SetTimer(currentTime);
            }
        }

        /// <summary>
        /// Ends the player's turn after a timeout: all five button-use flags are set and the player
        /// buttons are disabled before any waiting begins.
        /// </summary>
        IEnumerator TurnEnd()
        {
            GameData.Instance.buttonUse = new bool[5] { true, true, true, true, true };
            for (int i = 0; i < GameData.Instance.playerButtons.Length; ++i)
                GameData.Instance.playerButtons[i].isEnabled = false;

            for (int i = 0; i < GameData.Instance.player.Count; ++i)
            {
                if (null != GameData.Instance.player[i] &&
                    null != GameData.Instance.player[i].GetComponent<Player_Controller>())
                {
                    // Players are waited on one after another in list order, each checked once per
                    // frame until its state is ActionEnd or its controller is gone.
                    while (null != GameData.Instance.player[i].GetComponent<Player_Controller>() &&
                        GameData.Instance.player[i].GetComponent<Player_Controller>().characterState != Character_Controller.Character_state.ActionEnd)
                    {
                        yield return new WaitForEndOfFrame();
                    }
                }
            }

            // These turn and enemy-attack values change only after every waiting loop has exited.
            GameData.Instance.turnState = GameData.TurnState.WaveMove;
            GameData.Instance.enemyAttackActive = false;
            GameData.Instance.enemyAttackEndCount = 0;
        }

        public void StopTimer()
        {
            isRunning = false;
        }

        public void ResumeTimer()
        {
            isRunning = true;
        }

        public void ResetTimer()
        {
            currentTime = LIMIT_TIME;
            SetTimer(LIMIT_TIME);
        }

        public void SetTimer(float count)
        {
            // Time is drawn in hundredths: 2.47 s gives 247, shown as 2, 4, 7 on the hundreds,
            // tens and units labels; anything finer than hundredths is truncated.
            DrawNumber((int) (count * 100));
            DrawProgressBar(count);
        }

        /// <summary>
        /// Splits the value into three digits; anything under 100 shows 0 in the hundreds slot, so
        /// 5 (0.05 s) shows 0, 0, 5.
        /// </summary>
        void DrawNumber(int currentValue)
        {
            int value = currentValue;

            if (currentValue > 99)
            {
                int hundred = currentValue / 100;
                value = currentValue % 100;
                ChangeLabel(2, hundred);
            }
            else
            {
                ChangeLabel(2, 0);
            }

            if ((10 <= value) || value == 0)
            {
                int ten = value / 10;
                value = value % 10;
                ChangeLabel(1, ten);
            }
            else
            {
                ChangeLabel(1, 0);
            }

            if (0 <= value && value < 10)
            {
                ChangeLabel(0, value);
            }
        }

        void DrawProgressBar(float currentValue)
        {
            // Slider fraction of the full limit: 1.5 s shows as 0.5.
            progress.value = currentValue / LIMIT_TIME;
        }

        void ChangeLabel(int index, int number_Value)
        {
            if (numberValueStore[index] != number_Value)
            {
                numberValueStore[index] = number_Value;
                numberPosition[index].GetComponent<UILabel>().text = number_Value.ToString();
            }
        }
    }
}
