/*
 * Runs a scripted battle tutorial as a chain of numbered steps. Each TutorialForceState value maps
 * to one step method. A step pauses or resumes the battle, shows a talk box by key, and places
 * back boards and lead objects through the TutorialCommon instance built in Start. It also rewires
 * the five character buttons. Update calls the current step only while activeTutorial is false;
 * the step raises the flag so it runs once, FinishTutorial adds one to the state and lowers the
 * flag, and RefreshTutorialState jumps to any state and cleans up.
 */
using UnityEngine;
using Shield.InGame.Core;

internal class ForceTutorialFSM : MonoBehaviour {

	/// <summary>
	/// NONE is 0 and has no case in Update, so it halts the sequence. TUTORIAL1 to TUTORIAL49 run
	/// consecutively from 1, which FinishTutorial relies on when it adds 1 to move to the next
	/// step.
	/// </summary>
	public enum TutorialForceState{
		NONE = 0,
		TUTORIAL1,
		TUTORIAL2,
		TUTORIAL3,
		TUTORIAL4,
		TUTORIAL5,
		TUTORIAL6,
		TUTORIAL7,
		TUTORIAL8,
		TUTORIAL9,
		TUTORIAL10,
		TUTORIAL11,
		TUTORIAL12,
		TUTORIAL13,
		TUTORIAL14,
		TUTORIAL15,
		TUTORIAL16,
		TUTORIAL17,
		TUTORIAL18,
		TUTORIAL19,
		TUTORIAL20,
		TUTORIAL21,
		TUTORIAL22,
		TUTORIAL23,
		TUTORIAL24,
		TUTORIAL25,
		TUTORIAL26,
		TUTORIAL27,
		TUTORIAL28,
		TUTORIAL29,
		TUTORIAL30,
		TUTORIAL31,
		TUTORIAL32,
		TUTORIAL33,
		TUTORIAL34,
		TUTORIAL35,
		TUTORIAL36,
		TUTORIAL37,
		TUTORIAL38,
		TUTORIAL39,
		TUTORIAL40,
		TUTORIAL41,
		TUTORIAL42,
		TUTORIAL43,
		TUTORIAL44,
		TUTORIAL45,
		TUTORIAL46,
		TUTORIAL47,
		TUTORIAL48,
		TUTORIAL49,
	}

	/// <summary>
	/// Parent for the TutorialCommon prefab that Start instantiates, so it must be assigned before
	/// Start runs.
	/// </summary>
	public GameObject UIRoot;
	public TutorialBattle tutorialBattle;
	public ForceTutorialData forceTutorialData;
	/// <summary>
	/// Receiver of the default click that ResetCharacterButtonEvents attaches to every character
	/// button.
	/// </summary>
	public ButtonListener buttonListener;
	/// <summary>
	/// SetEnemyTarget writes this object's currentTargetEnemy. tutorial1 replaces the reference
	/// with the scene object named EventListener.
	/// </summary>
	public EventListener eventListener;

	public delegate void PostEventDelegate();
	public PostEventDelegate postEventDelegate;

	/// <summary>
	/// Gate for Update. Each step raises it so it is not called again every frame. Only
	/// FinishTutorial and RefreshTutorialState lower it.
	/// </summary>
	public bool activeTutorial;

	public GameObject tutorialCommonObject;
	private TutorialCommon tutorialCommon;
	/// <summary>
	/// Filled by GetCharacterButtons. The entries stay null until a scene object named
	/// CharacterButtons is found, yet the steps index them 0 to 4 directly.
	/// </summary>
	private GameObject[] characterButtons = new GameObject[5];
	/// <summary>
	/// Button positions after the offset added in GetCharacterButtons; steps add
	/// DownUIAdditionPosition to them when placing back boards.
	/// </summary>
	private Vector3[] characterButtonPosition = new Vector3[5];

	public TutorialForceState tutorialForceState;

	// Use this for initialization
	void Awake () {
		// Overrides any inspector value, so the sequence starts at TUTORIAL1 unless
		// RefreshTutorialState is called later.
		tutorialForceState = TutorialForceState.TUTORIAL1;
		activeTutorial = false;
	}

	// Use this for initialization
	void Start () {
		// The shared TutorialCommon is created here, so RefreshTutorialState, FinishTutorial and
		// every step need Start to have run first.
		tutorialCommonObject = NGUITools.AddChild(UIRoot, ObjectLoader.Load("prefabs/Tutorial/TutorialCommon", false) as GameObject);
		tutorialCommon = tutorialCommonObject.GetComponent<TutorialCommon>();
	}
	
	// Update is called once per frame
	void Update () {
		// While a step is shown or a delayed step is pending, nothing is dispatched.
		if(activeTutorial) return;

		switch( tutorialForceState ){
		// tutorial1 may return without raising the flag, so this case can run on many frames until
		// its condition holds.
		case TutorialForceState.TUTORIAL1:
			tutorial1();
			break;
		case TutorialForceState.TUTORIAL2:
			tutorial2();
			break;
		case TutorialForceState.TUTORIAL3:
			tutorial3();
			break;
		case TutorialForceState.TUTORIAL4:
			// The flag is raised at once so the Invoke is scheduled a single time rather than on
			// each frame of the two-second wait. Invoke finds tutorial4 by its name string, so
			// renaming the method breaks this without a compile error.
			activeTutorial = true;
			InGameContinue();
			// During the wait the battle runs with an invisible back board in place.
			tutorialCommon.CreateBackBoard(Vector3.zero);
			tutorialCommon.SetBackBoardAlpha(0);
			Invoke("tutorial4", 2);
			break;
		case TutorialForceState.TUTORIAL5:
			tutorial5();
			break;
		case TutorialForceState.TUTORIAL6:
			// Same delayed pattern as TUTORIAL4, but without InGameContinue. The speed left by the
			// previous FinishTutorial applies during the wait.
			activeTutorial = true;
			tutorialCommon.CreateBackBoard(Vector3.zero);
			tutorialCommon.SetBackBoardAlpha(0);
			Invoke("tutorial6", 2);
			break;
		case TutorialForceState.TUTORIAL7:
			// The delay here creates no back board.
			activeTutorial = true;
			Invoke("tutorial7", 2);
			break;
		case TutorialForceState.TUTORIAL8:
			tutorial8();
			break;
		case TutorialForceState.TUTORIAL9:
			tutorial9();
			break;
		case TutorialForceState.TUTORIAL10:
			tutorial10();
			break;
		case TutorialForceState.TUTORIAL11:
			tutorial11();
			break;
		case TutorialForceState.TUTORIAL12:
			tutorial12();
			break;
		case TutorialForceState.TUTORIAL13:
			tutorial13();
			break;
		case TutorialForceState.TUTORIAL14:
			tutorial14();
			break;
		case TutorialForceState.TUTORIAL15:
			tutorial15();
			break;
		case TutorialForceState.TUTORIAL16:
			tutorial16();
			break;
		case TutorialForceState.TUTORIAL17:
			tutorial17();
			break;
		case TutorialForceState.TUTORIAL18:
			tutorial18();
			break;
		case TutorialForceState.TUTORIAL19:
			tutorial19();
			break;
		case TutorialForceState.TUTORIAL20:
			tutorial20();
			break;
		case TutorialForceState.TUTORIAL21:
			tutorial21();
			break;
		case TutorialForceState.TUTORIAL22:
			tutorial22();
			break;
		case TutorialForceState.TUTORIAL23:
			tutorial23();
			break;
		case TutorialForceState.TUTORIAL24:
			tutorial24();
			break;
		case TutorialForceState.TUTORIAL25:
			tutorial25();
			break;
		case TutorialForceState.TUTORIAL26:
			tutorial26();
			break;
		case TutorialForceState.TUTORIAL27:
			tutorial27();
			break;
		case TutorialForceState.TUTORIAL28:
			tutorial28();
			break;
		case TutorialForceState.TUTORIAL29:
			tutorial29();
			break;
		case TutorialForceState.TUTORIAL30:
			tutorial30();
			break;
		case TutorialForceState.TUTORIAL31:
			tutorial31();
			break;
		case TutorialForceState.TUTORIAL32:
			tutorial32();
			break;
		case TutorialForceState.TUTORIAL33:
			tutorial33();
			break;
		case TutorialForceState.TUTORIAL34:
			tutorial34();
			break;
		case TutorialForceState.TUTORIAL35:
			tutorial35();
			break;
		case TutorialForceState.TUTORIAL36:
			tutorial36();
			break;
		case TutorialForceState.TUTORIAL37:
			tutorial37();
			break;
		case TutorialForceState.TUTORIAL38:
			tutorial38();
			break;
		case TutorialForceState.TUTORIAL39:
			tutorial39();
			break;
		case TutorialForceState.TUTORIAL40:
			tutorial40();
			break;
		case TutorialForceState.TUTORIAL41:
			tutorial41();
			break;
		case TutorialForceState.TUTORIAL42:
			tutorial42();
			break;
		case TutorialForceState.TUTORIAL43:
			tutorial43();
			break;
		case TutorialForceState.TUTORIAL44:
			tutorial44();
			break;
		case TutorialForceState.TUTORIAL45:
			tutorial45();
			break;
		case TutorialForceState.TUTORIAL46:
			tutorial46();
			break;
		case TutorialForceState.TUTORIAL47:
			tutorial47();
			break;
		case TutorialForceState.TUTORIAL48:
			tutorial48();
			break;
		case TutorialForceState.TUTORIAL49:
			tutorial49();
			break;
		}
	}

	/// <summary>
	/// Jumps to any state. It lowers the flag so Update runs that step on the next frame. It also
	/// clears what the current step left behind: objects, the back board, the talk box and extra
	/// button handlers. It then resumes the battle.
	/// </summary>
	public void RefreshTutorialState(TutorialForceState state){
		tutorialForceState = state;
		activeTutorial = false;

		ResetAllObjects();
		tutorialCommon.DestroyBackBoard();
		// Alpha goes back to 1 because several steps set it to 0 and FinishTutorial does the same
		// reset.
		tutorialCommon.SetBackBoardAlpha(1);
		tutorialCommon.HideTalkBox();
		ResetCharacterButtonEvents();
		InGameContinue();

		Debug.Log("RefreshTutorialState : " + state);
	}

	/// <summary>
	/// Every object in forceTutorialData.buttonObject must carry a UIPanel. tutorial21 passes 0,
	/// and tutorial22 and tutorial48 pass 2.
	/// </summary>
	public void SetCharacterButtonDepth(int depth){
		foreach(GameObject go in forceTutorialData.buttonObject){
			go.GetComponent<UIPanel>().depth = depth;
		}
	}
	
	/// <summary>
	/// Advances to the next step, usually through TutorialCommon's postEventDelegate that
	/// SetBasicForceState points here. Unlike RefreshTutorialState, it does not destroy the back
	/// board or hide the talk box.
	/// </summary>
	public void FinishTutorial(){
		InGameContinue();

		// Enum arithmetic: TUTORIAL3 + 1 is TUTORIAL4. From TUTORIAL49 the result is 50, which
		// matches no case, so Update then does nothing.
		tutorialForceState = tutorialForceState + 1;
		activeTutorial = false;
		tutorialCommon.SetBackBoardAlpha(1);
		// Drops the targeting and finishing handlers the step added and restores only the
		// ButtonListener route.
		ResetCharacterButtonEvents();

		Debug.Log("ForceTutorialFSM FinishTutorial() Next : " + tutorialForceState);
	}

	public void ResetAllObjects(){
		tutorialCommon.ResetAllObjects();
	}


	private void InGameStop(){
		// Pauses time and also sets the static TutorialBattle.StopUpdate flag; InGameContinue
		// reverses both.
		TimeManager.Instance.Pause(null);
		TutorialBattle.StopUpdate = true;

		Debug.Log("ingame stop.");
	}

	private void InGameContinue(){
		TimeManager.Instance.TutorialNormalSpeed();
		TutorialBattle.StopUpdate = false;

		Debug.Log("ingame continue.");
	}

	/// <summary>
	/// Returns false and leaves both arrays unchanged if the scene has no CharacterButtons object.
	/// Otherwise it requires children named CharacterButton1 to CharacterButton5.
	/// </summary>
	private bool GetCharacterButtons(){
		if(GameObject.Find("CharacterButtons") == null) return false;
		
		GameObject targetGO = GameObject.Find("CharacterButtons").gameObject;
		for(int cnt =0; cnt < characterButtons.Length; ++cnt){
			characterButtons[cnt] = targetGO.transform.FindChild("CharacterButton" + (cnt+1)).gameObject;
			
			Vector3 tempPos = targetGO.transform.FindChild("CharacterButton" + (cnt+1)).transform.localPosition;
			// Worked example: a localPosition of (-400, -460, 0) is stored as (560, 80, 0).
			characterButtonPosition[cnt] = tempPos + Vector3.right*960 + Vector3.up*540;
		}
		return true;
	}
	
	/// <summary>
	/// Replaces each button's handlers with a single click forwarded to ButtonListener. Does
	/// nothing if the buttons are not in the scene.
	/// </summary>
	private void ResetCharacterButtonEvents(){
		if(!GetCharacterButtons()) return;
		
		for(int cnt =0; cnt < characterButtons.Length; ++cnt){
			if(characterButtons[cnt].GetComponent<SlingButton>().onClick.Count > 0)
				characterButtons[cnt].GetComponent<SlingButton>().onClick.Clear();
			
			// The name is copied into a local declared inside the loop, so each closure keeps its
			// own button's name.
			string buttonName = characterButtons[cnt].name;
			characterButtons[cnt].GetComponent<SlingButton>().onClick.Add(
				new EventDelegate(()=>{
					buttonListener.button_click(buttonName, false);
				}));
		}
	}

	/// <summary>
	/// Removes the lead object on the clicked button. Without multiIndex it stops there. Otherwise
	/// the step finishes only when none of the listed GameData playerButtons is still enabled.
	/// </summary>
	private void CheckCharacterButton(int targetIndex, int[] multiIndex = null){
		tutorialCommon.DestroyLeadObject( characterButtons[targetIndex] );

		if(multiIndex == null) return;

		// Example from tutorial6 with {0, 2, 3}: after buttons 0 and 2 are used, button 3 is still
		// enabled and this returns; once all three are disabled, TutorialCommon.FinishTutorial
		// runs.
		for(int cnt = 0; cnt < multiIndex.Length; ++cnt){
			if( GameData.Instance.playerButtons[multiIndex[cnt]].isEnabled == true) return;
		}
		tutorialCommon.FinishTutorial();
	}

	public void SetEnemyTarget(int index){
		// The index is 0-based: index 1 looks up Enemy_2. The slot object must exist, and only an
		// empty slot is handled, by logging and returning.
		GameObject target = GameObject.Find("Enemy(Clone)/" + "Enemy_" + (index + 1)).gameObject;
		if(target.transform.childCount == 0){
			Debug.Log("SetEnemyTarget failed :" + index);
			return;
		}

		// The slot's first child becomes the target that later attacks read from the
		// EventListener.
		eventListener.currentTargetEnemy = target.transform.GetChild(0).gameObject;
		Debug.Log("SetEnemyTarget : " + eventListener.currentTargetEnemy.name);
	}

	private void SetEnemyLayer(int enemyIndex, int layer){
		// Same 0-based slot lookup as SetEnemyTarget. Only the slot's first child changes layer.
		GameObject target = GameObject.Find("Enemy(Clone)/" + "Enemy_" + (enemyIndex + 1)).gameObject;
		if(target.transform.childCount == 0){
			Debug.Log("SetEnemyLayer failed :" + target.name);
			return;
		}

		target.transform.GetChild(0).gameObject.layer = layer;
		Debug.Log("SetEnemyLayer success : " + layer);
	}

	public void SetAllEnemyLayer(){
		// Covers the five slots, Enemy_1 to Enemy_5. Empty slots are skipped silently, whereas
		// SetEnemyLayer logs a failure for each.
		for(int cnt = 0; cnt < 5; ++cnt ){
			GameObject target = GameObject.Find("Enemy(Clone)/" + "Enemy_" + (cnt + 1)).gameObject;
			if(target.transform.childCount == 0){
				continue;
			}else
				target.transform.GetChild(0).gameObject.layer = LayerMask.NameToLayer("Tutorial");
		}

		Debug.Log("SetAllEnemyLayer()");
	}

	private void ResetAllEnemyLayer(){
		int count = 5;
		for(int cnt = 0; cnt < count; ++cnt){
			// Puts each slot's first child on layer 10; each empty slot logs a failure.
			SetEnemyLayer(cnt, 10);
		}
	}

	/// <summary>
	/// Shared step setup. A null or empty key shows no talk box and leaves the next button
	/// untouched. In every case it hooks FinishTutorial as TutorialCommon's post-event delegate and
	/// raises the flag, so the step runs once.
	/// </summary>
	private void SetBasicForceState(string talkBoxKey, string imageFileName, bool isNextButton, bool isSymbolLabel = false){
		if(!string.IsNullOrEmpty(talkBoxKey)){
			tutorialCommon.ShowTalkBox(talkBoxKey, imageFileName, isSymbolLabel);

			if(isNextButton){
				tutorialCommon.ShowNextButton();
			}else
				tutorialCommon.HideNextButton();
		}

		// This assignment links TutorialCommon back to this class's FinishTutorial.
		tutorialCommon.postEventDelegate = FinishTutorial;
		activeTutorial = true;
	}

    #region TutorialForceState
    private void tutorial1(){
		// Waits until the wave label exists and has stopped moving. Until then nothing is set up
		// and the flag stays down.
		if(tutorialBattle.waveLabel != null && !tutorialBattle.waveLabel.isMoving){
			// Replaces the inspector reference, so SetEnemyTarget writes to the EventListener
			// found in the scene.
			eventListener = GameObject.Find("EventListener").GetComponent<EventListener>();
			// The first step caches the buttons that every later step indexes.
			GetCharacterButtons();
			InGameStop();

			SetBasicForceState("1011", null, true);
			tutorialCommon.CreateBackBoard(Vector3.zero);
		}
	}

	private void tutorial2(){
		InGameStop();
		SetBasicForceState("1012", null, true);

		// Places an arrow over all five buttons.
		for(int cnt = 0; cnt < characterButtons.Length; ++cnt){
			tutorialCommon.CreateLeadObject(characterButtons[cnt], "leadobject:arrow:top:50:0:0", false);
		}

		// The board is centred on the middle button, index 2, raised by 6. For example, a position
		// of (960, 80, 0) gives (960, 86, 0) before the DownUIAdditionPosition offset. The 1328 by
		// 164 size is used by every wide board in this class.
		Vector3 temp = new Vector3(characterButtonPosition[2].x, characterButtonPosition[2].y + 6, characterButtonPosition[2].z);
		tutorialCommon.CreateBackBoard(temp + tutorialCommon.DownUIAdditionPosition, 1328, 164);
		// Touches on this board are ignored.
		tutorialCommon.IgnoreBackBoardTouch(true);
	}

	private void tutorial3(){
		SetBasicForceState("1013", null, false);
		tutorialCommon.CreateBackBoard(characterButtonPosition[4] + tutorialCommon.DownUIAdditionPosition, 244, 164);
		tutorialCommon.SetBackBoardAlpha(0);

		tutorialCommon.CreateLeadObject(characterButtons[4], "leadobject:finger:top:50:0:0:45", false);
		// Inserting at 0 puts the target (Enemy_2) in place before the ButtonListener click that
		// follows in the list.
		characterButtons[4].GetComponent<SlingButton>().onClick.Insert(0, new EventDelegate(()=>{
			SetEnemyTarget(1);
		}));
		// Appended last, so the step ends only after the normal click has run.
		characterButtons[4].GetComponent<SlingButton>().onClick.Add(new EventDelegate(()=>{
			tutorialCommon.FinishTutorial();
		}));
	}

	private void tutorial4(){
		InGameStop();
		SetBasicForceState("1021", null, true);
		// Fixed board position, shifted by DownUIAdditionPosition.
		tutorialCommon.CreateBackBoard(new Vector3(960, 290, 0) + tutorialCommon.DownUIAdditionPosition, 320, 110);
	}

	private void tutorial5(){
		InGameStop();
		SetBasicForceState("1022", null, false);

		// Same single-button pattern as tutorial3, applied to button index 1.
		tutorialCommon.CreateBackBoard(characterButtonPosition[1] + tutorialCommon.DownUIAdditionPosition, 244, 164);
		tutorialCommon.SetBackBoardAlpha(0);

		tutorialCommon.CreateLeadObject(characterButtons[1], "leadobject:finger:top:50:0:0:45", false);
		characterButtons[1].GetComponent<SlingButton>().onClick.Insert(0, new EventDelegate(()=>{
			SetEnemyTarget(1);
		}));
		characterButtons[1].GetComponent<SlingButton>().onClick.Add(new EventDelegate(()=>{
			tutorialCommon.FinishTutorial();
		}));
	}

	private void tutorial6(){
		InGameStop();
		SetBasicForceState("1023", null, false);

		Vector3 temp = new Vector3(characterButtonPosition[2].x, characterButtonPosition[2].y + 6, characterButtonPosition[2].z);
		tutorialCommon.CreateBackBoard(temp + tutorialCommon.DownUIAdditionPosition, 1328, 164);
		tutorialCommon.SetBackBoardAlpha(0);

		// Buttons 0, 2 and 3 each get a finger, a target of Enemy_2 and a CheckCharacterButton
		// call. The step finishes only after all three are used.
		tutorialCommon.CreateLeadObject(characterButtons[0], "leadobject:finger:top:50:0:0:45", false);
		tutorialCommon.CreateLeadObject(characterButtons[2], "leadobject:finger:top:50:0:0:45", false);
		tutorialCommon.CreateLeadObject(characterButtons[3], "leadobject:finger:top:50:0:0:45", false);

		characterButtons[0].GetComponent<SlingButton>().onClick.Insert(0, new EventDelegate(()=>{
			SetEnemyTarget(1);
		}));
		characterButtons[2].GetComponent<SlingButton>().onClick.Insert(0, new EventDelegate(()=>{
			SetEnemyTarget(1);
		}));
		characterButtons[3].GetComponent<SlingButton>().onClick.Insert(0, new EventDelegate(()=>{
			SetEnemyTarget(1);
		}));

		characterButtons[0].GetComponent<SlingButton>().onClick.Add(new EventDelegate(()=>{
			CheckCharacterButton(0, new int[]{0, 2, 3});
		}));
		characterButtons[2].GetComponent<SlingButton>().onClick.Add(new EventDelegate(()=>{
			CheckCharacterButton(2, new int[]{0, 2, 3});
		}));
		characterButtons[3].GetComponent<SlingButton>().onClick.Add(new EventDelegate(()=>{
			CheckCharacterButton(3, new int[]{0, 2, 3});
		}));
	}

	private void tutorial7(){
		InGameStop();
		SetBasicForceState("1031", null, true);
		// The remaining calls in tutorial7 through tutorial10 are plain talk pages; 1032 to 1034
		// add the image named "chain".
		tutorialCommon.CreateBackBoard(Vector3.zero);
	}

	private void tutorial8(){
		InGameStop();
		SetBasicForceState("1032", "chain", true);
		tutorialCommon.CreateBackBoard(Vector3.zero);
	}

	private void tutorial9(){
		InGameStop();
		SetBasicForceState("1033", "chain", true);
		tutorialCommon.CreateBackBoard(Vector3.zero);
	}

	private void tutorial10(){
		InGameStop();
		SetBasicForceState("1034", "chain", true);
		tutorialCommon.CreateBackBoard(Vector3.zero);
	}

	private void tutorial11(){
		InGameStop();
		SetBasicForceState("1041", null, true);

		tutorialCommon.CreateBackBoard(new Vector3(1568, 590, 0.0f), 150, 80);
		// A lead object with no target object. The placement comes only from the lead string.
		tutorialCommon.CreateLeadObject(null, "leadobject:arrow:top:30:0:0", false);
	}

	private void tutorial12(){
		InGameStop();
		SetBasicForceState("1042", null, true);
		tutorialCommon.CreateBackBoard(Vector3.zero);
		// Pressing next clears the step's objects and resumes the battle behind an invisible
		// board. It does not advance the state.
		tutorialCommon.SetNextButtonEvent( new EventDelegate(()=>{
			ResetAllObjects();
			InGameContinue();

			tutorialCommon.CreateBackBoard(Vector3.zero);
			tutorialCommon.SetBackBoardAlpha(0);
		}));

	}
	
	private void tutorial13(){
		// Removes the next-button event set in tutorial12, so later next presses do not repeat it.
		tutorialCommon.SetNextButtonEvent(null);
		// This is TutorialBattle's own flag, separate from this class's activeTutorial.
		tutorialBattle.activeTutorial = true;

		InGameStop();
		SetBasicForceState("1043", null, true);
		tutorialCommon.CreateBackBoard(new Vector3(960, 214, 0) + tutorialCommon.DownUIAdditionPosition, 1500, 120);
		tutorialCommon.IgnoreBackBoardTouch(true);
	}


	private void tutorial14(){
		// There is no InGameStop, so the speed set by the previous FinishTutorial's InGameContinue
		// stays in effect.
		SetBasicForceState("1051", null, true);
		tutorialCommon.CreateBackBoard(new Vector3(1206, 873, 0), 120, 120);
		tutorialCommon.IgnoreBackBoardTouch(true);
		tutorialCommon.CreateLeadObject(null, "leadobject:arrow:left:-30:0:0", false);
	}

	private void tutorial15(){
		// The fourth argument passes true as isSymbolLabel to ShowTalkBox.
		SetBasicForceState("1052", "attribute", true, true);
		tutorialCommon.CreateBackBoard(Vector3.zero);
	}

	private void tutorial16(){
		SetBasicForceState("1053", null, false, true);
		// Moves the talk box down so it does not cover the tall board placed above the enemy.
		tutorialCommon.SetTalkBoxPosition(0, -250);
		tutorialCommon.CreateBackBoard(new Vector3(1296, 681, 0), 270, 500);
		tutorialCommon.CreateLeadObject(null, "leadobject:finger:top:50:0:0", false);

		// Slot index 3 (Enemy_4) is moved to the Tutorial layer, the same enemy that tutorial17
		// targets.
		SetEnemyLayer(3, LayerMask.NameToLayer("Tutorial"));
	}
	
	private void tutorial17(){
		SetBasicForceState("1054", null, false, true);
		tutorialCommon.CreateBackBoard(characterButtonPosition[2] + tutorialCommon.DownUIAdditionPosition, 244, 164);
		tutorialCommon.CreateLeadObject(null, "leadobject:finger:top:50:0:0:45", false);
		// Clicking button index 2 targets Enemy_4 before the normal click.
		characterButtons[2].GetComponent<SlingButton>().onClick.Insert(0, new EventDelegate(()=>{
			SetEnemyTarget(3);
		}));
		// After the click, the guide and talk box are cleared and the board becomes invisible, but
		// the state is not advanced here.
		characterButtons[2].GetComponent<SlingButton>().onClick.Add(new EventDelegate(()=>{
			tutorialCommon.DestroyAllLeadObjects();
			tutorialCommon.HideTalkBox();
			tutorialCommon.SetBackBoardAlpha(0);
		}));
	}
	
	private void tutorial18(){
		tutorialCommon.SetNextButtonEvent(null);
		tutorialBattle.activeTutorial = true;

		SetBasicForceState("1055", null, true);
		tutorialCommon.CreateBackBoard(Vector3.zero);
		tutorialCommon.SetBackBoardAlpha(0);
	}

	private void tutorial19(){
		// No talk box: a null key only hooks FinishTutorial and raises the flag behind an
		// invisible wide board.
		SetBasicForceState(null, null, false);

		Vector3 temp = new Vector3(characterButtonPosition[2].x, characterButtonPosition[2].y + 6, characterButtonPosition[2].z);
		tutorialCommon.CreateBackBoard(temp + tutorialCommon.DownUIAdditionPosition, 1328, 164);
		tutorialCommon.SetBackBoardAlpha(0);

	}

	private void tutorial20(){
		// Restores the united character to max HP before the next fight segment; tutorial30 and
		// tutorial48 do the same.
		GameData.Instance.HPEffector.SetCurrentHP(GameData.Instance.unitedCharacter, GameData.Instance.unitedCharacter.maxHp);
		GameData.Instance.HPEffector.ApplyHPEffect(GameData.Instance.unitedCharacter);

		for(int cnt = 0; cnt < 5; ++cnt ){
			// Each slot goes to the Tutorial layer via SetEnemyLayer, so empty slots log a
			// failure.
			SetEnemyLayer(cnt, LayerMask.NameToLayer("Tutorial"));
		}
		

		tutorialCommon.SetNextButtonEvent(null);
		tutorialBattle.activeTutorial = true;

		SetBasicForceState(null, null, false);

		Vector3 temp = new Vector3(characterButtonPosition[2].x, characterButtonPosition[2].y + 6, characterButtonPosition[2].z);
		tutorialCommon.CreateBackBoard(temp + tutorialCommon.DownUIAdditionPosition, 1328, 164);
		tutorialCommon.SetBackBoardAlpha(0);

		for(int cnt =0; cnt < characterButtons.Length; ++cnt){
			// Every button is prefixed to target Enemy_5. These handlers last until the next
			// FinishTutorial or RefreshTutorialState.
			characterButtons[cnt].GetComponent<SlingButton>().onClick.Insert(0, new EventDelegate(()=>{
				SetEnemyTarget(4);
			}));
		}
	}

	private void tutorial21(){
		tutorialCommon.SetNextButtonEvent(null);
		tutorialBattle.activeTutorial = true;

		SetBasicForceState(null, null, false);

		Vector3 temp = new Vector3(characterButtonPosition[2].x, characterButtonPosition[2].y + 6, characterButtonPosition[2].z);
		// Unlike tutorial19, DownUIAdditionPosition is not added to this board.
		tutorialCommon.CreateBackBoard(temp, 1328, 164);
		tutorialCommon.SetBackBoardAlpha(0);

		// Depth 0 here; tutorial22 sets it back to 2.
		SetCharacterButtonDepth(0);
	}

	private void tutorial22(){
		SetBasicForceState("1071", "skill", true);
		tutorialCommon.CreateBackBoard(Vector3.zero);

		SetCharacterButtonDepth(2);
	}

	private void tutorial23(){
		SetBasicForceState("1072", "skill", true);
		tutorialCommon.CreateBackBoard(Vector3.zero);
	}

	private void tutorial24(){
		tutorialCommon.SetNextButtonEvent(null);
		tutorialBattle.activeTutorial = true;

		SetBasicForceState("1074", null, false);
		tutorialCommon.CreateBackBoard(characterButtonPosition[4] + tutorialCommon.DownUIAdditionPosition, 244, 164);
		tutorialCommon.SetBackBoardAlpha(0);
		// A skill turn of 0 on player index 4, followed by the label refresh, is what the swipe
		// guide at that button is paired with.
		GameData.Instance.player[4].GetComponent<Player_Character>().currentSkillTurn = 0;
		tutorialBattle.skillLabelViewer.SkillLabelViewerChecker();

		tutorialCommon.CreateSwipeObject(characterButtonPosition[4] + tutorialCommon.DownUIAdditionPosition);
		
		SetAllEnemyLayer();
		SetEnemyTarget(4);

		// Clearing removes the ButtonListener route, so a click on this button in this step only
		// retargets Enemy_5.
		characterButtons[4].GetComponent<SlingButton>().onClick.Clear();
		characterButtons[4].GetComponent<SlingButton>().onClick.Add(new EventDelegate(()=>{
			SetEnemyTarget(4);
		}));
	}

	private void tutorial25(){
		tutorialCommon.SetNextButtonEvent(null);
		tutorialBattle.activeTutorial = true;

		SetBasicForceState("1061", null, true);
		tutorialCommon.CreateBackBoard(new Vector3(960, 214, 0) + tutorialCommon.DownUIAdditionPosition, 1500, 120);
		tutorialCommon.IgnoreBackBoardTouch(true);
		tutorialCommon.CreateLeadObject(null, "leadobject:arrow:top:50:0:0", false);
	}

	private void tutorial26(){
		SetBasicForceState("1062", null, true);
		tutorialCommon.CreateBackBoard(new Vector3(960, 214, 0) + tutorialCommon.DownUIAdditionPosition, 1500, 120);
		tutorialCommon.IgnoreBackBoardTouch(true);
		tutorialCommon.CreateLeadObject(null, "leadobject:arrow:top:50:0:0", false);
	}
	
	private void tutorial27(){
		SetBasicForceState("1073", null, false);
		tutorialCommon.CreateBackBoard(characterButtonPosition[3] + tutorialCommon.DownUIAdditionPosition, 244, 164);
		tutorialCommon.SetBackBoardAlpha(0);
		GameData.Instance.player[3].GetComponent<Player_Character>().currentSkillTurn = 0;
		tutorialBattle.skillLabelViewer.SkillLabelViewerChecker();

		tutorialCommon.CreateSwipeObject(characterButtonPosition[3] + tutorialCommon.DownUIAdditionPosition);
		// All click handlers are removed, so clicking button index 3 does nothing until the next
		// state change restores them.
		characterButtons[3].GetComponent<SlingButton>().onClick.Clear();
	}

	private void tutorial28(){
		tutorialCommon.SetNextButtonEvent(null);
		tutorialBattle.activeTutorial = true;

		SetBasicForceState("1075", null, true);
		Vector3 temp = new Vector3(characterButtonPosition[2].x, characterButtonPosition[2].y + 6, characterButtonPosition[2].z);
		tutorialCommon.CreateBackBoard(temp + tutorialCommon.DownUIAdditionPosition, 1328, 164);
		tutorialCommon.SetBackBoardAlpha(0);
	}

	private void tutorial29(){
		SetBasicForceState(null, null, false);

		Vector3 temp = new Vector3(characterButtonPosition[2].x, characterButtonPosition[2].y + 6, characterButtonPosition[2].z);
		tutorialCommon.CreateBackBoard(temp + tutorialCommon.DownUIAdditionPosition, 1328, 164);
		tutorialCommon.SetBackBoardAlpha(0);
	}

	private void tutorial30(){
		GameData.Instance.HPEffector.SetCurrentHP(GameData.Instance.unitedCharacter, GameData.Instance.unitedCharacter.maxHp);
		GameData.Instance.HPEffector.ApplyHPEffect(GameData.Instance.unitedCharacter);
		
		for(int cnt = 0; cnt < 5; ++cnt ){
			SetEnemyLayer(cnt, LayerMask.NameToLayer("Tutorial"));
		}

		tutorialCommon.SetNextButtonEvent(null);
		tutorialBattle.activeTutorial = true;

		SetBasicForceState("1081", null, true);

		// Takes the combo object's local position and adds (1020, 550). For example, (-200, -100,
		// 0) becomes (820, 450, 0).
		Vector3 temp = GameData.Instance.comboController.staticComboObject.transform.localPosition;
		temp = temp + Vector3.right*1020 + Vector3.up*550;
		tutorialCommon.CreateBackBoard(temp, 205, 68);

		// The last argument, true, differs from most lead objects in this class; the arrow is
		// attached to the combo object itself.
		tutorialCommon.CreateLeadObject(GameData.Instance.comboController.staticComboObject, "leadobject:arrow:top:50:50:0", true);
	}

	private void tutorial31(){
		SetBasicForceState("1082", "combo", true);
		tutorialCommon.CreateBackBoard(Vector3.zero);
	}

	private void tutorial32(){
		SetBasicForceState("1083", "combo", true);
		tutorialCommon.CreateBackBoard(Vector3.zero);
	}

	private void tutorial33(){
		SetBasicForceState(null, null, false);

		Vector3 temp = new Vector3(characterButtonPosition[2].x, characterButtonPosition[2].y + 6, characterButtonPosition[2].z);
		tutorialCommon.CreateBackBoard(temp + tutorialCommon.DownUIAdditionPosition, 1328, 164);
		tutorialCommon.SetBackBoardAlpha(0);
	}

	private void tutorial34(){
		tutorialCommon.SetNextButtonEvent(null);
		tutorialBattle.activeTutorial = true;

		SetBasicForceState(null, null, false);

		Vector3 temp = new Vector3(characterButtonPosition[2].x, characterButtonPosition[2].y + 6, characterButtonPosition[2].z);
		tutorialCommon.CreateBackBoard(temp, 1328, 164);
		tutorialCommon.SetBackBoardAlpha(0);
	}

	private void tutorial35(){
		tutorialCommon.SetNextButtonEvent(null);
		tutorialBattle.activeTutorial = true;

		SetBasicForceState("1091", null, true);
		tutorialCommon.SetTalkBoxPosition(0, -100);
		tutorialCommon.CreateBackBoard(new Vector3(1156, 709, 0.0f), 300, 100);
		
		// The arrow points at the barPos child of Enemy_5's first child, which must exist.
		GameObject target = GameObject.Find("Enemy_5").transform.GetChild(0).FindChild("barPos").gameObject;
		tutorialCommon.CreateLeadObject(target, "leadobject:arrow:top:50:200:110", true);
	}

	private void tutorial36(){
		SetBasicForceState("1101", "break", true);
		tutorialCommon.CreateBackBoard(Vector3.zero);
	}

	private void tutorial37(){
		SetBasicForceState("1102", "break", true);
		tutorialCommon.CreateBackBoard(Vector3.zero);
	}

	private void tutorial38(){
		SetBasicForceState("1103", null, false);

		// Talk box and tall board positions match tutorial41.
		tutorialCommon.SetTalkBoxPosition(0, -340);
		tutorialCommon.CreateBackBoard(new Vector3(1156, 590, 0.0f), 300, 400);

		// Leaves every enemy one point short of its maximum break value. For example, a maximum of
		// 10 gives 9.
		foreach(GameObject obj in GameData.Instance.enemyData){
			Enemy_Character ec = obj.GetComponent<Enemy_Character>();
			ec.CurrentBreakValue = ec.maxBreakValue - 1;
		}

		GameObject target = GameObject.Find("Enemy_5").transform.GetChild(0).gameObject;
		tutorialCommon.CreateLeadObject(target, "leadobject:finger:top:50:196:0", false);
	}

	private void tutorial39(){
		SetBasicForceState("1131", null, false);

		Vector3 temp = new Vector3(characterButtonPosition[2].x, characterButtonPosition[2].y + 6, characterButtonPosition[2].z);
		tutorialCommon.CreateBackBoard(temp + tutorialCommon.DownUIAdditionPosition, 1328, 164);
		tutorialCommon.SetBackBoardAlpha(0);

		for(int cnt = 0; cnt < characterButtons.Length; ++cnt ){
			tutorialCommon.CreateLeadObject(characterButtons[cnt], "leadobject:arrow:top:50:0:0", false);
			// Any button click first clears the guide and talk box, then targets Enemy_5 before
			// the normal click.
			characterButtons[cnt].GetComponent<SlingButton>().onClick.Insert(0, new EventDelegate(()=>{
				tutorialCommon.DestroyAllLeadObjects();
				tutorialCommon.HideTalkBox();
				SetEnemyTarget(4);
			}));
		}
	}

	private void tutorial40(){
		tutorialCommon.SetNextButtonEvent(null);
		tutorialBattle.activeTutorial = true;

		SetBasicForceState(null, null, false);
		tutorialCommon.CreateBackBoard(Vector3.zero);
		tutorialCommon.SetBackBoardAlpha(0);

		// Forces every enemy into the Break state directly.
		foreach(GameObject obj in GameData.Instance.enemyData){
			Enemy_Character ec = obj.GetComponent<Enemy_Character>();
			ec.enemyState = Enemy_Character.EnemyState.Break;
		}
	}

	private void tutorial41(){
		tutorialCommon.SetNextButtonEvent(null);
		tutorialBattle.activeTutorial = true;

		SetBasicForceState("1104", null, false);
		tutorialCommon.SetTalkBoxPosition(0, -340);
		tutorialCommon.CreateBackBoard(new Vector3(1156, 590, 0.0f), 300, 400);

		GameObject target = GameObject.Find("Enemy_5").transform.GetChild(0).gameObject;
		tutorialCommon.CreateLeadObject(target, "leadobject:finger:top:50:196:0", false);
	}

	private void tutorial42(){
		SetBasicForceState("1111", null, false);

		tutorialCommon.CreateBackBoard(characterButtonPosition[1] + tutorialCommon.DownUIAdditionPosition, 244, 164);
		GameData.Instance.player[1].GetComponent<Player_Character>().currentSkillTurn = 0;
		tutorialBattle.skillLabelViewer.SkillLabelViewerChecker();

		tutorialCommon.CreateSwipeObject(characterButtonPosition[1] + tutorialCommon.DownUIAdditionPosition);

		// Undoes tutorial40 and primes every enemy one point short of a break again.
		foreach(GameObject obj in GameData.Instance.enemyData){
			Enemy_Character ec = obj.GetComponent<Enemy_Character>();
			ec.enemyState = Enemy_Character.EnemyState.Normal;
			ec.CurrentBreakValue = ec.maxBreakValue - 1;
		}

		// As in tutorial27, button index 1 loses all its handlers for this step.
		characterButtons[1].GetComponent<SlingButton>().onClick.Clear();
	}

	private void tutorial43(){
		tutorialCommon.SetNextButtonEvent(null);
		tutorialBattle.activeTutorial = true;

		SetBasicForceState("1112", "allbreak", true);
		tutorialCommon.CreateBackBoard(Vector3.zero);
	}

	private void tutorial44(){
		SetBasicForceState("1113", "allbreak", true);
		tutorialCommon.CreateBackBoard(Vector3.zero);
	}

	private void tutorial45(){
		SetBasicForceState("1114", null, false);

		Vector3 temp = new Vector3(characterButtonPosition[2].x, characterButtonPosition[2].y + 6, characterButtonPosition[2].z);
		tutorialCommon.CreateBackBoard(temp + tutorialCommon.DownUIAdditionPosition, 1328, 164);
		tutorialCommon.SetBackBoardAlpha(0);

		for(int cnt = 0; cnt < characterButtons.Length; ++cnt ){
			tutorialCommon.CreateLeadObject(characterButtons[cnt], "leadobject:arrow:top:50:0:0", false);
			// Each click hides the talk box and removes the arrows before the normal click runs.
			characterButtons[cnt].GetComponent<SlingButton>().onClick.Insert(0, new EventDelegate(()=>{
				tutorialCommon.HideTalkBox();
				tutorialCommon.DestroyAllLeadObjects();
			}));
		}
	}

	private void tutorial46(){
		tutorialCommon.SetNextButtonEvent(null);
		tutorialBattle.activeTutorial = true;
		
		// Shows talk box 1115 without a next button and creates no new board.
		SetBasicForceState("1115", null, false);
	}

	private void tutorial47(){
		tutorialCommon.SetNextButtonEvent(null);
		tutorialBattle.activeTutorial = true;
		
		SetBasicForceState(null, null, false);


		Vector3 temp = new Vector3(characterButtonPosition[2].x, characterButtonPosition[2].y + 6, characterButtonPosition[2].z);
		// Same board as tutorial34, without the DownUIAdditionPosition offset.
		tutorialCommon.CreateBackBoard(temp, 1328, 164);
		tutorialCommon.SetBackBoardAlpha(0);
	}

	private void tutorial48(){
		GameData.Instance.HPEffector.SetCurrentHP(GameData.Instance.unitedCharacter, GameData.Instance.unitedCharacter.maxHp);
		GameData.Instance.HPEffector.ApplyHPEffect(GameData.Instance.unitedCharacter);

		tutorialCommon.SetNextButtonEvent(null);
		tutorialBattle.activeTutorial = true;

		SetBasicForceState("1121", null, true);

		Vector3 temp = new Vector3(characterButtonPosition[2].x, characterButtonPosition[2].y + 6, characterButtonPosition[2].z);
		tutorialCommon.CreateBackBoard(temp + tutorialCommon.DownUIAdditionPosition, 1328, 164);
		tutorialCommon.SetBackBoardAlpha(0);

		GameObject target = null;
		// Enemy 0's barPos is moved to a y of 35, keeping its x and z.
		target = GameData.Instance.enemyData[0];
		Vector3 tempPos = target.transform.FindChild("barPos").transform.localPosition;
		target.transform.FindChild("barPos").transform.localPosition = new Vector3(tempPos.x, 35.0f, tempPos.z);

		// Sets every player's skill turn to 4, then refreshes the labels once after the loop.
		for(int cnt = 0; cnt < GameData.Instance.player.Count; ++cnt){
			GameData.Instance.player[cnt].GetComponent<Player_Character>().currentSkillTurn = 4;
		}
		tutorialBattle.skillLabelViewer.SkillLabelViewerChecker();

		SetCharacterButtonDepth(2);
	}

	private void tutorial49(){
		// The final step shows nothing and only hooks FinishTutorial and raises the flag, the same
		// as SetBasicForceState with a null key. After it finishes, the state is 50 and has no
		// case.
		tutorialCommon.postEventDelegate = FinishTutorial;
		activeTutorial = true;
	}
    #endregion

}
