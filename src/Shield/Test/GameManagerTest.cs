/*
 * Test scene tool that lists playable characters and enemies from TableManager tables as NGUI
 * buttons, spawns the chosen prefab at a fixed position, and triggers attack, skill and state
 * animations on it. Awake installs a new EventManager and the sound component on GameData, then
 * fills both button grids; SearchObjects rebuilds them filtered by name. Each button stores the
 * templateId as text in a GUIText, which CreateCharacter and CreateEnemy read back to look up
 * table data and load a prefab. At most one Player and one Enemy exist at a time, and
 * SetAnimationCharacter drives the Test_Controller on the spawned child of a position object,
 * targeting the opposite side.
 */
using UnityEngine;
using System.Collections.Generic;
using Spine;
using Shield.InGame;
using Shield.InGame.Character;
using System.Linq;

namespace Shield.Test
{
    public partial class GameManagerTest : MonoBehaviour
    {

        [SerializeField]
        GameObject Player_Position;
        [SerializeField]
        GameObject Enemy_Position;
        [SerializeField]
        GameObject Player;
        [SerializeField]
        GameObject Enemy;
        [SerializeField]
        GameObject playerTemplate;
        [SerializeField]
        GameObject playerGrid;
        [SerializeField]
        GameObject enemyTemplate;
        [SerializeField]
        GameObject enemyGrid;
        [SerializeField]
        InGameSound soundEffect;

        /// <summary>
        /// Full tables kept from Awake so SearchObjects can rebuild the lists without querying
        /// TableManager again.
        /// </summary>
        Dictionary<string, IDataStruct> playerCharacters;
        Dictionary<string, IDataStruct> enemyCharacters;

        [SerializeField]
        GameObject uiRoot;
        [SerializeField]
        GameObject skillCutinButton;
        [SerializeField]
        bool isShowCutin;
        [SerializeField]
        GameObject playerSkills;
        [SerializeField]
        GameObject enemySkills;
        [SerializeField]
        GameObject BreakSkill;

        /// <summary>
        /// Read-only view of the currently spawned player object, null when none exists.
        /// </summary>
        public GameObject PlayerCharacter { get { return this.Player; } }

        void Awake()
        {
            // A fresh EventManager replaces whatever GameData held, so the test scene starts with
            // no leftover listeners.
            GameData.Instance.eventManager = new EventManager();
            GameData.Instance.soundManager = soundEffect;
            this.InitChracterList();
            this.InitEnemyList();
        }

        void InitChracterList()
        {
            // DestroyImmediate is required: Destroy only takes effect at the end of the frame, so
            // childCount would never drop and this loop would not end.
            while (playerGrid.transform.childCount > 0) { DestroyImmediate(playerGrid.transform.GetChild(0).gameObject); }
            playerCharacters = TableManager.Instance.GetTable<CharacterData>();
            // The template is switched on so AddChild clones start active, and switched off again
            // after the loop.
            playerTemplate.SetActive(true);
            foreach (var character in playerCharacters.Values.Cast<CharacterData>().Reverse())
            {
                // Integer division by 10000 skips any id whose leading digits are 18, e.g. 180005
                // / 10000 = 18 is skipped while 190005 / 10000 = 19 is listed.
                if (character.templateId / 10000 == 18)
                {
                    continue;
                }
                else if (TableManager.Instance.GetDataByKey<SkillDistanceData>(character.templateId.ToString()) == null)
                {
                    Debug.LogError("SkillDistanceData is empty!! : " + character.templateId);
                    continue;
                }

                // Table entries are visited in reverse order.
                GameObject characterButton  = NGUITools.AddChild(playerGrid, playerTemplate);
                characterButton.name        = character.characterName;
                // Face icon path is the character image name with an "F" suffix; when missing, the
                // button keeps the template's sprite and only a warning is logged.
                Sprite        characterFace = ObjectLoader.Load ("Image/Illustration/FaceIcon/" + character.characterImage + "F") as Sprite;
                if (characterFace != null) { 
                    characterButton.GetComponentInChildren<UI2DSprite>().sprite2D = characterFace;
                } else { Debug.LogWarning (character.templateId + " hasn't 'face' sprite");
                }
                // The GUIText is a hidden carrier for the id that CreateCharacter parses; the
                // UILabel shows the name.
                characterButton.GetComponentInChildren<GUIText>().text = character.templateId.ToString();
                characterButton.GetComponentInChildren<UILabel>().text = character.characterName;
            }
            playerTemplate.SetActive(false);
            // Asks the NGUI grid to lay out the new children on its next update.
            playerGrid.GetComponent<UIGrid>().repositionNow = true;
        }

        void InitEnemyList()
        {
            while (enemyGrid.transform.childCount > 0) { DestroyImmediate(enemyGrid.transform.GetChild(0).gameObject); }
            enemyCharacters = TableManager.Instance.GetTable<EnemyData>();
            enemyTemplate.SetActive(true);
            foreach (var character in enemyCharacters.Values.Cast<EnemyData>().Reverse())
            {
                // Same filter as the player list but on the hundred-thousands place, e.g. 700123 /
                // 100000 = 7 is skipped.
                if (character.templateId / 100000 == 7)
                {
                    continue;
                }
                else if (TableManager.Instance.GetDataByKey<SkillDistanceData>(character.templateId.ToString()) == null)
                {
                    Debug.LogError("SkillDistanceData is empty!! : " + character.templateId);
                    continue;
                }

                var characterButton = NGUITools.AddChild(enemyGrid, enemyTemplate);
                characterButton.name = character.characterName;
                Sprite characterFace = ObjectLoader.Load ("Image/Illustration/FaceIcon/" + character.characterImage + "F") as Sprite;
                if (characterFace != null) {
                    characterButton.GetComponentInChildren<UI2DSprite> ().sprite2D = characterFace;
                } else {
                    Debug.LogWarning (character.templateId + " hasn't 'face' sprite");
                }
                characterButton.GetComponentInChildren<GUIText>().text = character.templateId.ToString();
                characterButton.GetComponentInChildren<UILabel>().text = character.characterName;
            }
            enemyTemplate.SetActive(false);
            enemyGrid.GetComponent<UIGrid>().repositionNow = true;
        }

        public void CreateCharacter(GameObject templateIdLabel)
        {
            // templateIdLabel is a button built by InitChracterList or SearchObjects, whose
            // GUIText holds the template id.
            string templateId = templateIdLabel.GetComponent<GUIText>().text;

            if (string.IsNullOrEmpty(templateId))
            {
                Debug.Log("Unkwown templateId");
                return;
            }

            if (Player != null)
            {
                // Pressing the button of the character already on screen does nothing; int.Parse
                // throws if the label text is not numeric.
                if (Player.GetComponent<Player_Character>().templateId == int.Parse(templateId))
                {
                    Debug.Log("It already exist");
                    return;
                }
                else
                {
                    // The old player is destroyed before the new prefab is checked, so a failed
                    // load below leaves no player at all.
                    Destroy(Player);
                    Player = null;
                }
            }
            if (Player == null)
            {
                CharacterData characterData = TableManager.Instance.GetDataByKey<CharacterData>(templateId);
                // The prefab is found by characterName under Prefabs/PlayerCharacters.
                if (ObjectLoader.Load("Prefabs/PlayerCharacters/" + characterData.characterName) == null)
                {
                    Debug.Log("Fail to create character");
                    return;
                }
                var playerObject = Instantiate(ObjectLoader.Load("Prefabs/PlayerCharacters/" + characterData.characterName)) as GameObject;
                // Parenting under Player_Position makes the character the first child that
                // SetAnimationCharacter and FindTestController look up.
                playerObject.transform.parent = Player_Position.transform;
                playerObject.transform.localPosition = Vector3.zero;

                // SpineEventTester exposes the skeleton used below to enable skill buttons, and
                // Test_Controller is what SetAnimationCharacter drives.
                var eventTester = playerObject.AddComponent<SpineEventTester>();
                var eventManager = playerObject.AddComponent<Test_Controller>();

                this.AddVoiceData(playerObject);

                //Player 모션 테스트 관련
                for (int i = 0; i < playerSkills.transform.childCount; ++i)
                {
                    // A skill button stays active only if the skeleton has an animation named
                    // exactly like the button, so buttons must be named after animations.
                    playerSkills.transform.GetChild(i).gameObject.SetActive(
                        eventTester.skeleton.state.Data.SkeletonData.FindAnimation(playerSkills.transform.GetChild(i).name) == null ? false : true
                    );
                }

                Destroy(playerObject.GetComponent<AnimationController>()); //애니메이션 바로가기 방지

                // Factory fills the character's stats from its table row; Player is assigned last,
                // so it is set only after a successful spawn.
                Player_Character playerCharacter = playerObject.GetComponent<Player_Character>();
                playerCharacter.Factory(characterData);
                Player = playerObject;
            }
        }

        public void CreateEnemy(GameObject templateIdLabel)
        {
            string templateId = templateIdLabel.GetComponent<GUIText>().text;

            if (string.IsNullOrEmpty(templateId))
            {
                Debug.Log("Unkwown templateId");
                return;
            }

            // Same replace-or-keep rule as CreateCharacter, applied to the single enemy slot.
            if (Enemy != null)
            {
                if (Enemy.GetComponent<Enemy_Character>().templateId == int.Parse(templateId))
                {
                    Debug.Log("It already exist");
                    return;
                }
                else
                {
                    Destroy(Enemy);
                    Enemy = null;
                }
            }
            if (Enemy == null)
            {
                EnemyData characterData = TableManager.Instance.GetDataByKey<EnemyData>(templateId);
                if (ObjectLoader.Load("Prefabs/EnemyCharacters/" + characterData.characterName) == null)
                {
                    Debug.Log("Fail to create enemy");
                    return;
                }
                var enemyObject = Instantiate(ObjectLoader.Load("Prefabs/EnemyCharacters/" + characterData.characterName)) as GameObject;
                enemyObject.transform.parent = Enemy_Position.transform;
                enemyObject.transform.localPosition = Vector3.zero;

                var eventTester = enemyObject.AddComponent<SpineEventTester>();
                var eventManager = enemyObject.AddComponent<Test_Controller>();

                this.AddVoiceData(enemyObject);

                //Enemy 모션 테스트 관련
                for (int i = 0; i < enemySkills.transform.childCount; ++i)
                {
                    enemySkills.transform.GetChild(i).gameObject.SetActive(
                        eventTester.skeleton.state.Data.SkeletonData.FindAnimation(enemySkills.transform.GetChild(i).name) == null ? false : true
                    );
                }

                Destroy(enemyObject.GetComponent<AnimationController>()); //애니메이션 바로가기 방지

                Enemy_Character enemyCharacter = enemyObject.GetComponent<Enemy_Character>();
                // Stats are copied field by field from the EnemyData row and the skill table.
                enemyCharacter.characterCategory = Base_Character.CharacterCategory.Enemy;
                enemyCharacter.templateId = characterData.templateId;
                enemyCharacter.characterName = characterData.characterName;
                enemyCharacter.maxHp = characterData.HP;
                enemyCharacter.CurrentHP = characterData.HP;
                enemyCharacter.attackDamage = characterData.attackDamage;
                enemyCharacter.mainSkillNo = characterData.mainSkillNo;
                enemyCharacter.maxSkillTurn = TableManager.Instance.GetDataByKey<SkillData>(enemyCharacter.mainSkillNo).maxSkillTurn;
                enemyCharacter.currentSkillTurn = characterData.maxSkillTurn;
                enemyCharacter.normalSkillLevel = characterData.normalSkillLevel;
                enemyCharacter.Boss = characterData.boss;
                enemyCharacter.BigSize = characterData.bigSize;
                // Every enemy spawned here gets a break value of 10 regardless of its table row.
                enemyCharacter.maxBreakValue = 10;
                enemyCharacter.characterProperties = characterData.characterProperties;
                enemyCharacter.normalAttackDistance = characterData.attackDistance;

                // Skill reach comes from SkillDistanceData for this id and the enemy's main skill
                // animation.
                enemyCharacter.skillAttackDistance = enemyCharacter.GetSkillDistanceData(templateId.ToString(), characterData.mainSkillAnimation);
                Enemy = enemyObject;
            }
        }
        public void SetAnimationCharacter(GameObject buttonName, GameObject self)
        {
            // Without an enemy on screen every button is ignored, player buttons included.
            if (null == Enemy)
            {
                return;
            }
            // self is a position object; its first child is the spawned character, and a
            // Test_Controller is added there if absent.
            Test_Controller testController = this.FindTestController(self);

            var character = self.transform.GetChild(0).GetComponent<Base_Character>();

            // The position object's name selects the target: Player_1 aims at Enemy, Enemy_1 at
            // Player; other names keep whatever target the controller already had.
            if (self.name == "Player_1")
            {
                testController.targetObject = Enemy;
                testController.isAgoon = true;
            }
            else if (self.name == "Enemy_1")
            {
                testController.targetObject = Player;
                testController.isAgoon = false;
            }

            // Covers an empty opposite slot, e.g. the Enemy_1 side pressed while no player is
            // spawned.
            if (testController.targetObject == null)
            {
                Debug.Log("There is No target character");
                return;
            }

            Debug.Log("buttonName.name : " + buttonName.name);
            // Button object names are the commands, and skill buttons must match SkillAnimation
            // enum names.
            switch (buttonName.name)
            {
                #region 공격, 스킬
                case "Attack":
                    {
                        testController.isOnlyMove = false;
                        testController.characterState = Character_Controller.Character_state.Move; //스킬 시전자 자동전투를 멈춘다.
                        testController.useAttackTypes = Character_Controller.UseAttackType.Normal;
                    } break;
                case "skill": case "skill_03": case "skill_04": case "skill_05":
                case "skill_06": case "skill_07": case "skill_08": case "skill_09":
                    {
                        testController.isOnlyMove = false;
                        testController.characterState = Character_Controller.Character_state.Move; //스킬 시전자 자동전투를 멈춘다.
                        testController.useAttackTypes = Character_Controller.UseAttackType.Skill;
                        testController.skillAnimation = buttonName.name;


                        // If the character has no SkillDistanceData the method returns after the
                        // controller is already set to use the skill, leaving the skill distances
                        // unchanged.
                        if (TableManager.Instance.GetDataByKey<SkillDistanceData>(character.templateId.ToString()) == null)
                        {
                            return;
                        }
                        // Enum.Parse throws if the button name is not a SkillAnimation member, so
                        // each listed case name must exist in that enum.
                        character.skillAttackDistance = character.GetSkillDistanceData(character.templateId.ToString(),
                            (Base_Character.SkillAnimation)System.Enum.Parse(typeof(Base_Character.SkillAnimation), buttonName.name));
                        // Break reach is always refreshed from the skill_02 entry alongside the
                        // chosen skill.
                        character.breakSkillAttackDistance =
                            character.GetSkillDistanceData(character.templateId.ToString(), Base_Character.SkillAnimation.skill_02);

                    }
                    break;
                case "skill_02":
                    {
                        // The break flag is set globally on GameData before either path runs.
                        GameData.Instance.BreakSkillActive = true;
                        // With cut-ins on and the player side pressed, the TestBreakSkill prefab
                        // receives the player and its controller; otherwise the controller is told
                        // to use the break skill at once.
                        if (self.name == "Player_1" && isShowCutin) //첫 번째 캐릭터 일경우만 연출이 나온다
                        {
                            var foo = Instantiate(BreakSkill) as GameObject;
                            Debug.LogError(buttonName.name);

                            foo.GetComponent<TestBreakSkill>().character = Player;
                            foo.GetComponent<TestBreakSkill>().testController = testController;

                        }
                        else
                        {
                            testController.isOnlyMove = false;
                            testController.characterState = Character_Controller.Character_state.Move; //스킬 시전자 자동전투를 멈춘다.
                            testController.useAttackTypes = Character_Controller.UseAttackType.BreakSkill;
                            testController.skillAnimation = buttonName.name;
                        }
                    }
                    break;
                // Dash buttons are accepted but do nothing.
                case "Dash":
                    {
                    }
                    break;
                case "MoveDash":
                    {
                        // isOnlyMove makes the controller move without attacking.
                        testController.isOnlyMove = true;
                        testController.characterState = Character_Controller.Character_state.Move;
                    }
                    break;
                #endregion
                #region 현재 땜빵 처리 상태입니다
                case "Sick":
                    {
                        // Sick and Stun bypass Test_Controller and set the animation state on the
                        // SpineEventTester directly.
                        self.GetComponentInChildren<SpineEventTester>().ChangeState(AnimationController.AnimationState.Damaged);
                    } break;
                case "Stun":
                    {
                        self.GetComponentInChildren<SpineEventTester>().ChangeState(AnimationController.AnimationState.Stun);
                    } break;
                #endregion
                case "Die":
                    {
                        // Returns when no Enemy_Character lies under self, as happens when the
                        // player side is pressed.
                        if (self.GetComponentInChildren<Enemy_Character>() == null)
                        {
                            return; //플레이어가 스킬을 사용하면 캐릭터가 삭제되기때문에 스킬을 사용한 후 죽이려고 하면 null참조 에러가 나는 현상 대체
                        }
                        testController.characterState = Character_Controller.Character_state.Die;
                        // Clearing Enemy means the next SetAnimationCharacter returns early and
                        // the next CreateEnemy neither compares against nor destroys the dying
                        // object.
                        Enemy = null;
                    } break;
            }
        }

        /// <summary>
        /// Returns the Character_Controller on self's first child, adding one when absent, so
        /// repeated calls reuse the same component.
        /// </summary>
        Character_Controller FindCharacterController(GameObject self)
        {
            var character = self.transform.GetChild(0).gameObject;

            Character_Controller fooController;
            if (character.GetComponent<Character_Controller>() == null)
            {
                fooController = character.AddComponent<Character_Controller>(); //컴포넌트생성
            }
            else
            {
                fooController = character.GetComponent<Character_Controller>();
            }

            return fooController;
        }

        /// <summary>
        /// Same get-or-add pattern for Test_Controller; self must have at least one child or
        /// GetChild(0) throws.
        /// </summary>
        Test_Controller FindTestController(GameObject self)
        {
            var character = self.transform.GetChild(0).gameObject;

            Test_Controller fooController;
            if (character.GetComponent<Test_Controller>() == null)
            {
                fooController = character.AddComponent<Test_Controller>(); //컴포넌트생성
            }
            else
            {
                fooController = character.GetComponent<Test_Controller>();
            }

            return fooController;
        }

        /// <summary>
        /// Button handlers that switch game speed through TimeManager.
        /// </summary>
        public void NormalTimeScale()
        {
            TimeManager.Instance.NormalSpeed(); 
        }

        public void DoubleTimeScale()
        {
            TimeManager.Instance.TwiceSpeed();
        }

        public void ToggleShowCutin()
        {
            // The flag is read by the skill_02 case, and the button label reflects the new state.
            isShowCutin = !isShowCutin;

            if (isShowCutin)
            {
                skillCutinButton.GetComponentInChildren<UILabel>().text = "CutIn\n(On)";
            }
            else
            {
                skillCutinButton.GetComponentInChildren<UILabel>().text = "CutIn\n(Off)";
            }

        }

        public void RefreshScrollView() //스크롤뷰 포지션 리포지션
        {
            // Both scroll panels are put back to the same fixed position and clip offset, showing
            // the top of each list after a rebuild.
            this.playerGrid.transform.parent.transform.localPosition = new Vector3(0, -104f, 0);
            this.playerGrid.transform.parent.GetComponent<UIPanel>().clipOffset = new Vector2(0, -196);

            this.enemyGrid.transform.parent.transform.localPosition = new Vector3(0, -104f, 0);
            this.enemyGrid.transform.parent.GetComponent<UIPanel>().clipOffset = new Vector2(0, -196);
        }

        public void SearchObjects(string word)
        {
            // Same rebuild as InitChracterList, adding a button only when the name starts with
            // word.
            while (playerGrid.transform.childCount > 0) { DestroyImmediate(playerGrid.transform.GetChild(0).gameObject); }
            

            Debug.Log("SearchObjects : " + word);

            playerTemplate.SetActive(true);
            foreach (var character in playerCharacters.Values.Cast<CharacterData>().Reverse())
            {
                if (character.templateId / 10000 == 18)
                {
                    continue;
                }
                else if (TableManager.Instance.GetDataByKey<SkillDistanceData>(character.templateId.ToString()) == null)
                {
                    Debug.LogError("SkillDistanceData is empty!! : " + character.templateId);
                    continue;
                }

                // Matching is a case-insensitive prefix test, so an empty word lists every
                // character and a null word throws ArgumentNullException.
                if (character.characterName.StartsWith (word, System.StringComparison.OrdinalIgnoreCase)) {
                    var characterButton = NGUITools.AddChild (playerGrid, playerTemplate);
                    characterButton.name = character.characterName;
                    Sprite characterFace = ObjectLoader.Load ("Image/Illustration/FaceIcon/" + character.characterImage + "F") as Sprite;
                    if (characterFace != null) {
                        characterButton.GetComponentInChildren<UI2DSprite> ().sprite2D = characterFace;
                    } else {
                        Debug.LogWarning (character.templateId + " hasn't 'face' sprite");
                    }
                    characterButton.GetComponentInChildren<GUIText> ().text = character.templateId.ToString ();
                    characterButton.GetComponentInChildren<UILabel> ().text = character.characterName;
                }
            }
            playerTemplate.SetActive(false);
            playerGrid.GetComponent<UIGrid>().repositionNow = true;




            // The enemy grid is rebuilt with the same word.
            while (enemyGrid.transform.childCount > 0) { DestroyImmediate(enemyGrid.transform.GetChild(0).gameObject); }

            enemyTemplate.SetActive(true);
            foreach (var character in enemyCharacters.Values.Cast<EnemyData>().Reverse())
            {
                // Enemy rows are filtered by name prefix and SkillDistanceData only.
                if (character.characterName.StartsWith (word, System.StringComparison.OrdinalIgnoreCase)) {

                    if (TableManager.Instance.GetDataByKey<SkillDistanceData>(character.templateId.ToString()) == null) {
                        Debug.LogError("SkillDistanceData is empty!! : " + character.templateId);
                        continue;
                    }

                    var characterButton = NGUITools.AddChild (enemyGrid, enemyTemplate);
                    characterButton.name = character.characterName;
                    Sprite characterFace = ObjectLoader.Load ("Image/Illustration/FaceIcon/" + character.characterImage + "F") as Sprite;
                    if (characterFace != null) {
                        characterButton.GetComponentInChildren<UI2DSprite> ().sprite2D = characterFace;
                    } else {
                        Debug.LogWarning (character.templateId + " hasn't 'face' sprite");
                    }
                    characterButton.GetComponentInChildren<GUIText> ().text = character.templateId.ToString ();
                    characterButton.GetComponentInChildren<UILabel> ().text = character.characterName;
                }
            }
            enemyTemplate.SetActive(false);
            enemyGrid.GetComponent<UIGrid>().repositionNow = true;

        }
    }
}
