/*
 * Runs a test cut-in in which the player switches between a leader and a friend break-skill
 * portrait. Awake loads the player character's table data and builds both portraits and both
 * skill-name objects; Start then pauses time and subscribes to the TimeCount end event. Each
 * accepted SelectBreakSkill call swaps which side is drawn in front, half-turns the shared
 * skill-name parent and springs the portraits sideways. MoveAnimationActive blocks further
 * selections until the spring finishes. DestorySkillEffect removes the cut-in and switches
 * Test_Controller into break-skill mode.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Shield.Test
{
    public class TestBreakSkill : MonoBehaviour, IBaseSkill
    {
        /// <summary>
        /// Records which portrait is currently in front; it starts as Leader and flips on each
        /// accepted SelectBreakSkill call.
        /// </summary>
        public BreakSkillState breakSkillState;

        private int leaderCharacter;

        private int friendCharacter = 4;

        private string SkillName = "skill";

        public UI2DBreakSprite leader;

        public UI2DBreakSprite friend;

        public GameObject skillName;

        public GameObject EndAnimation;

        public TimeCount timeCount;

        public Shield.InGame.Effect.UpDownEffect[] upDownEffect;

        public GameObject leaderLeftRightObject;

        public GameObject friendLeftRightObject;

        /// <summary>
        /// While true, SelectBreakSkill ignores input. Awake, ButtonActiveFalse, TweenReverse and
        /// the start of RightSpring set it; ButtonActiveTrue and the end of RightSpring clear it.
        /// </summary>
        private bool MoveAnimationActive;

        /// <summary>
        /// Per-frame step added to the phase counter in RightSpring, LeftSpring and
        /// RotationFunction, each of which stops once the counter reaches 180; it must be positive
        /// for them to end, and a step of 10 takes 18 steps.
        /// </summary>
        public float transSpeed;

        /// <summary>
        /// Peak sideways offset of the spring motion, reached when the phase counter is at 90.
        /// </summary>
        public float transWidth;

        private GameObject leaderskillname;

        private GameObject friendskillname;

        public UILabel SkillDescription;

        public GameObject selectCharacterEffect;

        public GameObject character;

        public Test_Controller testController;

        private CharacterData characterData;

        public enum BreakSkillState
        {
            Leader,
            Friend
        }

        private void Awake()
        {
            // Looks up CharacterData using the templateId of the player character held by the
            // GameManagerTest on the main camera, as a string key; IllustInit and SkillNameInit
            // read it, so this lookup must run first.
            this.characterData = TableManager.Instance.GetDataByKey<CharacterData>((Camera.main.GetComponent<GameManagerTest>().PlayerCharacter.GetComponent<Player_Character>().templateId.ToString()));

            this.breakSkillState = BreakSkillState.Leader;
            this.IllustInit();
            this.SkillNameInit();
            this.MoveAnimationActive = true;
            SoundManager.Instance.SoundEffectPlay("sound/SE_9028", false, false, 0u);
        }

        private void Start()
        {
            // Time stays paused until TweenReverse calls Restore.
            TimeManager.Instance.Pause(null);
            this.timeCount.endBreakSkill += new TimeCount.EndBreakSkill(this.SelectCharacterEffect);
            this.timeCount.skillVoiceName = TableManager.Instance.GetDataByKey<SkillData>(this.character.GetComponent<Player_Character>().breakSkillNo).voiceSound;
        }

        public void SelectBreakSkill()
        {
            // Ignored while a spring is running or once the countdown has reached zero.
            if (this.MoveAnimationActive || this.timeCount.second <= 0f)
                return;

            switch (this.breakSkillState)
            {
                case BreakSkillState.Leader:

                    // Raising the friend side by 10 and lowering the leader side by 10 opens a gap
                    // of 20: two widgets both at depth 5 end at 15 and -5, which puts the friend
                    // in front. The Friend case does the reverse, so two toggles return every
                    // depth to where it started.
                    this.WidgetDepthUp(this.friend.GetComponentsInChildren<UIWidget>());
                    this.WidgetDepthUp(this.friendLeftRightObject.GetComponentsInChildren<UIWidget>());
                    this.WidgetDepthDown(this.leader.GetComponentsInChildren<UIWidget>());
                    this.WidgetDepthDown(this.leaderLeftRightObject.GetComponentsInChildren<UIWidget>());
                    this.breakSkillState = BreakSkillState.Friend;
                    this.TweenResetAndPlay();
                    break;
                case BreakSkillState.Friend:
                    this.WidgetDepthUp(this.leader.GetComponentsInChildren<UIWidget>());
                    this.WidgetDepthUp(this.leaderLeftRightObject.GetComponentsInChildren<UIWidget>());
                    this.WidgetDepthDown(this.friend.GetComponentsInChildren<UIWidget>());
                    this.WidgetDepthDown(this.friendLeftRightObject.GetComponentsInChildren<UIWidget>());
                    this.breakSkillState = BreakSkillState.Leader;
                    this.TweenResetAndPlay();
                    break;
            }
            // The voice always comes from the breakSkillNo of the character object, whichever side
            // was picked.
            this.timeCount.skillVoiceName = TableManager.Instance.GetDataByKey<SkillData>(this.character.GetComponent<Player_Character>().breakSkillNo).voiceSound;
            this.StartMoveAnimation();
        }

        public void EnableObject(GameObject enableObject)
        {
            enableObject.SetActive(true);
        }

        public void EnableObjectarray(GameObject[] enableObject)
        {
            foreach (GameObject i in enableObject)
            {
                i.SetActive(true);
            }
        }

        public void ButtonActiveTrue()
        {
            this.MoveAnimationActive = false;
        }

        public void ButtonActiveFalse()
        {
            this.MoveAnimationActive = true;
        }

        public void IllustInit()
        {
            // Both portraits load the same sprite path, Image/Illustration/<characterImage>/skill,
            // because b and c hold the same value.
            string a = "Image/Illustration/";
            string b = this.characterData.characterImage;
            string c = this.characterData.characterImage;
            this.leader.sprite2D = ObjectLoader.Load(a + b + "/" + this.SkillName, true) as Sprite;
            this.friend.sprite2D = ObjectLoader.Load(a + c + "/" + this.SkillName, true) as Sprite;
        }

        public void SkillNameInit()
        {
            string path = "Prefabs/Cutin/UISkill_Name/";
            // Both names come from the same skill's text image, trimmed of surrounding whitespace
            // before it forms the prefab path.
            string leaderImage = TableManager.Instance.GetDataByKey<SkillData>(this.characterData.breakSkillNo).skillTextImage.Trim();
            string friendImage = TableManager.Instance.GetDataByKey<SkillData>(this.characterData.breakSkillNo).skillTextImage.Trim();
            this.leaderskillname = (UnityEngine.Object.Instantiate(ObjectLoader.Load(path + leaderImage, false)) as GameObject);
            this.friendskillname = (UnityEngine.Object.Instantiate(ObjectLoader.Load(path + friendImage, false)) as GameObject);
            this.SetSkillNameObject(this.leaderskillname);
            this.SetSkillNameObject(this.friendskillname);
            // The friend name starts turned 180 degrees about X, so each half-turn of the shared
            // skillName parent in RotationFunction brings the other name to the front.
            this.friendskillname.transform.localRotation = Quaternion.Euler(180f, 0f, 0f);
        }

        public void SetSkillNameObject(GameObject skillnameObject)
        {
            skillnameObject.transform.parent = this.skillName.transform;
            skillnameObject.transform.localPosition = Vector3.zero;
            skillnameObject.transform.localScale = Vector3.one;
            skillnameObject.GetComponent<SpriteAssembler>().depth = 60;
            skillnameObject.GetComponent<SpriteAssembler>().characterCategory = Base_Character.CharacterCategory.Player;
        }

        private void TweenResetAndPlay()
        {
            base.StartCoroutine("RotationFunction", this.skillName);
        }

        /// <summary>
        /// Plays the tweens backward, stops every UpDownEffect's lightning, re-locks selection,
        /// resumes time and starts the EndAnimation slide.
        /// </summary>
        public void TweenReverse()
        {
            this.leader.GetComponent<TweenPosition>().PlayReverse();
            this.friend.GetComponent<TweenPosition>().PlayReverse();
            this.MoveAnimationActive = true;
            Shield.InGame.Effect.UpDownEffect[] array = this.upDownEffect;
            foreach (Shield.InGame.Effect.UpDownEffect i in array)
            {
                i.LightningEnd();
            }
            this.skillName.GetComponent<TweenAlpha>().PlayReverse();
            this.skillName.GetComponent<TweenScale>().PlayReverse();
            TimeManager.Instance.Restore();
            this.EndAnimation.GetComponent<TweenPosition>().enabled = true;
        }

        /// <summary>
        /// Copies the sprite and local position of the side now in front onto the highlight object,
        /// shows it, and disables this object's BoxCollider.
        /// </summary>
        private void SelectCharacterEffect()
        {
            if (this.breakSkillState == BreakSkillState.Leader)
            {
                this.selectCharacterEffect.GetComponent<UI2DBreakSprite>().sprite2D = this.leader.sprite2D;
                this.selectCharacterEffect.transform.localPosition = this.leader.transform.localPosition;
            }
            else
            {
                this.selectCharacterEffect.GetComponent<UI2DBreakSprite>().sprite2D = this.friend.sprite2D;
                this.selectCharacterEffect.transform.localPosition = this.friend.transform.localPosition;
            }
            this.selectCharacterEffect.SetActive(true);
            base.gameObject.GetComponent<BoxCollider>().enabled = false;
        }

        public void DestorySkillEffect()
        {
            // Destroy takes effect at the end of the frame, so ApplySelectedBreakSkill still runs
            // on this instance.
            UnityEngine.Object.Destroy(base.gameObject);
            this.ApplySelectedBreakSkill();
        }

        private void WidgetDepthUp(UIWidget[] currentwidget)
        {
            foreach (UIWidget i in currentwidget)
            {
                i.depth += 10;
            }
        }

        private void WidgetDepthDown(UIWidget[] currentwidget)
        {
            foreach (UIWidget i in currentwidget)
            {
                i.depth -= 10;
            }
        }

        private void StartMoveAnimation()
        {
            // All four coroutines start in the same frame with the same step, so the leader pieces
            // move right, the friend pieces move left, and all of them finish together.
            base.StartCoroutine("RightSpring", this.leader.gameObject);
            base.StartCoroutine("RightSpring", this.leaderLeftRightObject);
            base.StartCoroutine("LeftSpring", this.friend.gameObject);
            base.StartCoroutine("LeftSpring", this.friendLeftRightObject);
        }

        /// <summary>
        /// The check comes before the step, so the last applied phase can pass 180. With transSpeed
        /// 25 the phases run 25, 50 … 175, 200, and sin(200°) ≈ -0.34 leaves the object about a
        /// third of transWidth to the left of where it began.
        /// </summary>
        private IEnumerator RightSpring(GameObject transObject)
        {
            var xValue = 0f;
            this.MoveAnimationActive = true;
            var startPosition = transObject.transform.localPosition;
            for (;;)
            {
                if (xValue >= 180f)
                {
                    break;
                }
                xValue += this.transSpeed;
                // xValue / 360 * 2π converts the phase from degrees to radians, so the offset
                // rises to transWidth at 90 and falls back to zero at 180.
                transObject.transform.localPosition = startPosition + (Vector3.right * this.transWidth * Mathf.Sin(xValue / 360f * 6.28318548f));
                yield return null;
            }
            this.MoveAnimationActive = false;
            yield return null;
            yield break;
        }

        private IEnumerator LeftSpring(GameObject transObject)
        {
            var xValue = 0f;
            var startPosition = transObject.transform.localPosition;
            for (;;)
            {
                if (xValue >= 180f)
                {
                    break;
                }
                xValue += this.transSpeed;
                transObject.transform.localPosition = startPosition + (Vector3.left * this.transWidth * Mathf.Sin(xValue / 360f * 6.28318548f));
                yield return null;
            }
            yield return null;
            yield break;
        }

        private IEnumerator RotationFunction(GameObject transObject)
        {
            var xValue = 0f;
            var startAngle = transObject.transform.localEulerAngles;
            for (;;)
            {
                // The step is added before the check here. With transSpeed 50 the angle goes to
                // start+50, +100 and +150, and on the fourth step it is clamped to +180.
                xValue += this.transSpeed;
                // Once the step reaches 180 the angle is set to exactly start + 180 and the loop
                // ends.
                if (xValue >= 180f)
                {
                    transObject.transform.localEulerAngles = startAngle + (Vector3.right * 180f);
                    break;
                }
                transObject.transform.localEulerAngles = startAngle + (Vector3.right * xValue);
                yield return null;
            }
            yield break;
        }

        private void ApplySelectedBreakSkill()
        {
            this.AddController();
        }

        /// <summary>
        /// Switches the test controller from move-only to the Move state, with the BreakSkill
        /// attack type and the skill_02 animation.
        /// </summary>
        private void AddController()
        {
            testController.isOnlyMove = false;
            testController.characterState = Shield.InGame.Character.Character_Controller.Character_state.Move;
            testController.useAttackTypes = Shield.InGame.Character.Character_Controller.UseAttackType.BreakSkill;
            testController.skillAnimation = "skill_02";
        }
    }
}
