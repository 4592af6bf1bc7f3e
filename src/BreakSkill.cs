using UnityEngine;
using System.Collections;

/// <summary>
/// Selection screen for the break skill. Game time stays paused from Start until TweenReverse, and
/// the chosen character gets a new Player_Controller only when DestorySkillEffect runs.
/// </summary>
public class BreakSkill : MonoBehaviour ,IBaseSkill {
	/// <summary>
	/// 스킬 시전시 대표, 서포터 플레이어블 캐릭터 선택 상태.
	/// </summary>
	public enum BreakSkillState
	{
		Leader,
		Friend
	}

	/// <summary>
	/// Holds the character currently shown in front. Each click flips it, so after an odd number of
	/// clicks the friend is selected.
	/// </summary>
	public BreakSkillState breakSkillState;

	/// <summary>
	/// 캔버스 위에 위치한 대표 캐릭터 / 프렌드 캐릭터의 문구.
	/// </summary>
	public UI2DBreakSprite leader;
	public UI2DBreakSprite friend;

	public GameObject skillName;

	/// <summary>
	/// 삭제 연출
	/// </summary>
	public GameObject EndAnimation;

	public TimeCount timeCount;

	private int leaderCharacter;
	/// <summary>
	/// Index into both GameData.player and GameData.characterData, so both arrays must hold at
	/// least five entries for the friend lookups.
	/// </summary>
	private int friendCharacter = 4;

	public Shield.InGame.Effect.UpDownEffect[] upDownEffect;


	/// <summary>
	/// 선택되지 않은 캐릭터의 버튼 대역할 (대표-파랑, 서포터-보라)
	/// </summary>
	public GameObject leaderLeftRightObject;
	public GameObject friendLeftRightObject;

	/// <summary>
	/// 매 프레임마다 스킬이 선택되지 않은 캐릭터 이미지가 움직이기 위한 불리언
	/// </summary>
	private bool MoveAnimationActive = true;

	/// <summary>
	/// Move 애니메이션 변수
	/// </summary>
	public float transSpeed;
	public float transWidth;

	private string SkillName = "skill";

	/// <summary>
	/// 캔버스 위에 위치한 스킬 이름
	/// </summary>
	private GameObject leaderskillname;
	private GameObject friendskillname;

	public UILabel SkillDescription;

	public GameObject selectCharacterEffect;

	// Use this for initialization
	void Awake () {
		// Must be set before IllustInit and SkillNameInit run, because Start sets the initial
		// voice from the leader to match this state.
		breakSkillState = BreakSkillState.Leader;
		UIHide ();
		IllustInit ();
		SkillNameInit ();

		MoveAnimationActive = true;
		SoundManager.Instance.SoundEffectPlay ("sound/SE_9028");
	}

	void UIHide()
	{
		GameData.Instance.MainCamera_Object.GetComponent<HideandSeek>().isView = false;
		GameData.Instance.ingamebarmng.GetComponent<HideandSeek>().isView = false;
		GameData.Instance.systemButtonSwitch=false;
	}

	void Start () {
		TimeManager.Instance.Pause();
		timeCount.endBreakSkill += SelectCharacterEffect;
		// The first voice is the leader's to match the starting state. SelectBreakSkill overwrites
		// it on every flip.
		timeCount.skillVoiceName = TableManager.Instance.GetDataByKey<SkillData>(GameData.Instance.player[leaderCharacter].GetComponent<Player_Character>().breakSkillNo).voiceSound;
	}

	/// <summary>
	/// 스킬 선택 문구를 누르는 함수. OnClick 프로퍼티에 쓰임.
	/// </summary>
	public void SelectBreakSkill()
	{
		//1. 움직이는 중에 누른 경우 무시.
		if(MoveAnimationActive == true)
			return;
		// Once the countdown reaches zero, the choice is frozen so that the voice and the applied
		// skill stay the same character.
		if(timeCount.second <= 0)
			return;

		//2. 대표/서포터 캐릭터 각 조건으로 동작
		GameObject selectCharObject = null;

		switch(this.breakSkillState)
		{
			case BreakSkillState.Leader:
			{
				//WidgetDepth를 변경해야 한다.
				WidgetDepthUp(friend.GetComponentsInChildren<UIWidget>());
				WidgetDepthUp(friendLeftRightObject.GetComponentsInChildren<UIWidget>());
				WidgetDepthDown(leader.GetComponentsInChildren<UIWidget>());
				WidgetDepthDown(leaderLeftRightObject.GetComponentsInChildren<UIWidget>());

				// Leader becomes Friend here, so this branch raises the friend's widgets. The
				// state names the side being brought forward, not the side currently shown.
				breakSkillState = BreakSkillState.Friend;
				selectCharObject = GameData.Instance.player[friendCharacter];

				TweenResetAndPlay();
			}break;

			case BreakSkillState.Friend:
			{
				WidgetDepthUp(leader.GetComponentsInChildren<UIWidget>());
				WidgetDepthUp(leaderLeftRightObject.GetComponentsInChildren<UIWidget>());
				WidgetDepthDown(friend.GetComponentsInChildren<UIWidget>());
				WidgetDepthDown(friendLeftRightObject.GetComponentsInChildren<UIWidget>());

				breakSkillState = BreakSkillState.Leader;
				selectCharObject = GameData.Instance.player[leaderCharacter];

				TweenResetAndPlay();
			}break;
		}
		timeCount.skillVoiceName = TableManager.Instance.GetDataByKey<SkillData>(selectCharObject.GetComponent<Player_Character>().breakSkillNo).voiceSound;
		// RightSpring sets MoveAnimationActive to true, so clicks are ignored until that coroutine
		// finishes.
		StartMoveAnimation();
	}
	
	/// <summary>
	/// Tween 시스템의 EventDelegate 쪽에 이벤트로 사용하기 위한 함수.
	/// </summary>
	/// <param name="enableObject">Enable가 필요한 함수.</param>
	public void EnableObject(GameObject enableObject)
	{
		enableObject.SetActive(true);
	}

	public void EnableObjectarray(GameObject[] enableObject)
	{
		foreach(var enableobj in enableObject)
		{
			enableobj.SetActive(true);
		}
	}
    
	public void ButtonActiveTrue() {
		MoveAnimationActive = false;
	}

	public void ButtonActiveFalse() {
		MoveAnimationActive = true;
	}
	
	/// <summary>
	/// 캐릭터 선택 창에 일러스트, 문구 초기화 함수.
	/// </summary>
	public void IllustInit(){
		//캐릭터 아이디를 받아서 해당 리소스 값을 초기화 해준다.
		string illustpath = "Image/Illustration/";
		string leaderillust = (GameData.Instance.characterData[leaderCharacter] as CharacterData).characterImage;
		string frieldillust = (GameData.Instance.characterData[friendCharacter] as CharacterData).characterImage;
		
		leader.sprite2D = ObjectLoader.Load(illustpath + leaderillust + "/" + SkillName) as Sprite;
		friend.sprite2D = ObjectLoader.Load(illustpath + frieldillust + "/" + SkillName) as Sprite;
    }

	public void SkillNameInit() {
		string skillpath = "Prefabs/Cutin/UISkill_Name/";
		string leaderSkilltext = TableManager.Instance.GetDataByKey<SkillData>((GameData.Instance.characterData[leaderCharacter] as CharacterData).breakSkillNo).skillTextImage.Trim();
		string friendSkilltext = TableManager.Instance.GetDataByKey<SkillData>((GameData.Instance.characterData[friendCharacter] as CharacterData).breakSkillNo).skillTextImage.Trim();

		// The name assets are loaded from the trimmed skillTextImage of each break skill. Both
		// instances are parented under skillName.
		leaderskillname =  Instantiate(ObjectLoader.Load(skillpath + leaderSkilltext, false)) as GameObject;
		friendskillname =  Instantiate(ObjectLoader.Load(skillpath + friendSkilltext, false)) as GameObject;
        
		SetSkillNameObject(leaderskillname);
		SetSkillNameObject(friendskillname);

		// The friend's name starts flipped 180 degrees about X. RotationFunction turns skillName
		// by about 180 degrees on each click, so that only one name faces the camera at a time.
		friendskillname.transform.localRotation =  Quaternion.Euler(180f,0,0f);
	}

	public void SetSkillNameObject(GameObject skillnameObject) {
		skillnameObject.transform.parent = skillName.transform;
		skillnameObject.transform.localPosition = Vector3.zero;
		skillnameObject.transform.localScale = Vector3.one;
		// A fixed depth of 60 keeps the names above the illustration widgets even after the ±10
		// depth changes.
		skillnameObject.GetComponent<SpriteAssembler>().depth = 60;
		skillnameObject.GetComponent<SpriteAssembler>().characterCategory = Base_Character.CharacterCategory.Player;
	}
	
	private void TweenResetAndPlay() {
		//스킬이름 TextImage는 회전 연출.
		//여기는 소스레벨로 해야함.코루틴.

		StartCoroutine("RotationFunction", skillName);
	}

	/// <summary>
	/// 애니메이션을 뒤집어 재생
	/// </summary>
	public void TweenReverse() {
		leader.GetComponent<TweenPosition>().PlayReverse();
		friend.GetComponent<TweenPosition>().PlayReverse();
		this.MoveAnimationActive = true;
		foreach(var upDown in upDownEffect)
		{
			upDown.LightningEnd();
		}
		skillName.GetComponent<TweenAlpha>().PlayReverse();
		skillName.GetComponent<TweenScale>().PlayReverse();
        
        // Matches the Pause in Start. Without this call, game time stays paused after the screen
        // closes.
        TimeManager.Instance.Restore();

		EndAnimation.GetComponent<TweenPosition>().enabled = true;
	}

	void SelectCharacterEffect()
	{
		if(breakSkillState == BreakSkillState.Leader)
		{
			selectCharacterEffect.GetComponent<UI2DBreakSprite>().sprite2D = leader.sprite2D;
			selectCharacterEffect.transform.localPosition = leader.transform.localPosition;
		}
		else
		{
			selectCharacterEffect.GetComponent<UI2DBreakSprite>().sprite2D = friend.sprite2D;
			selectCharacterEffect.transform.localPosition = friend.transform.localPosition;
		}
		selectCharacterEffect.SetActive(true);
		// Turning off the collider blocks any further clicks once the choice is locked.
		gameObject.GetComponent<BoxCollider>().enabled = false;
	}

	public void DestorySkillEffect() {
		// Destroy is deferred to the end of the frame, so ApplySelectedBreakSkill still runs with
		// valid fields.
		Destroy(this.gameObject);

		//2. 선택된 캐릭터를 저장해 준다.
		ApplySelectedBreakSkill();
	}

	/// <summary>
	/// 스킬 선택 문구를 누르게 되면 하이어라키 상 depth를 변경 현재 State에 뎁스를 올려주어 보이게 한다.
	/// </summary>
	void WidgetDepthUp(UIWidget[] currentwidget)
	{
		foreach(var widget in currentwidget)
		{
			widget.depth += 10;
		}
	}

	/// <summary>
	/// 반대로 선택되지 않은 Target의 Widget를 내린다.
	/// </summary>
	void WidgetDepthDown(UIWidget[] currentwidget)
	{
		foreach(var widget in currentwidget)
		{
			widget.depth -= 10;
		}
	}

	/// <summary>
	/// 각 캐릭터일러스트 및 대표/서포터 버튼의 움직임을 처리하기 위한 함수.
	/// </summary>
	void StartMoveAnimation()
	{
		StartCoroutine ("RightSpring", leader.gameObject);
		StartCoroutine ("RightSpring", leaderLeftRightObject);
		StartCoroutine ("LeftSpring", friend.gameObject);
		StartCoroutine ("LeftSpring", friendLeftRightObject);
	}

	IEnumerator RightSpring(GameObject transObject)
	{
		float xValue = 0;
		// Only RightSpring drives the busy flag. The LeftSpring coroutines are assumed to run for
		// the same number of frames because they share transSpeed.
		MoveAnimationActive = true;
		Vector3 startPosition = transObject.transform.localPosition;

		while(true)
		{
			if(xValue >= 180)
				break;
			xValue += transSpeed;
			// The offset follows a half sine wave from 0 up to transWidth and back to 0 over 180
			// steps of x. For example, with transSpeed 10, the move takes 18 frames, and the
			// object ends back near startPosition.
			transObject.transform.localPosition =  startPosition + Vector3.right * (transWidth *  Mathf.Sin (xValue/360 * 2 * Mathf.PI));
			yield return null;
		}
		MoveAnimationActive = false;
		yield return null;
	}
	
	IEnumerator LeftSpring(GameObject transObject)
	{
		float xValue = 0;
		Vector3 startPosition = transObject.transform.localPosition;
        
        while(true)
		{
			if(xValue >= 180)
				break;

			xValue += transSpeed;
			transObject.transform.localPosition =  startPosition + Vector3.left * (transWidth *  Mathf.Sin (xValue/360 * 2 * Mathf.PI));
			
			yield return null;
		}
		yield return null;
	}



	IEnumerator RotationFunction(GameObject transObject)
	{
		float x = 0;
		Vector3 startAngle = transObject.transform.localEulerAngles;
		while(true)
		{
			x += transSpeed;
			// Here the increment comes before the check, so the loop stops short of 180.
			// For example, with transSpeed 10 the last angle set in the loop is startAngle + 170.
			if(x >= 180)
				break;
			transObject.transform.localEulerAngles = startAngle + Vector3.right * x;
			yield return null;

        }
		transObject.transform.localEulerAngles = startAngle + Vector3.right * 180f;
	}

	void ApplySelectedBreakSkill()
	{
		GameObject playerObj = null;
		switch(breakSkillState)
		{
			case BreakSkillState.Leader:
				playerObj = GameData.Instance.player[leaderCharacter];
				break;
			case BreakSkillState.Friend:
				playerObj = GameData.Instance.player[friendCharacter];
				break;
		}

		AddController(playerObj);
		GameData.Instance.breakSkillBadge.TurnOffBadge();
	}

	void AddController(GameObject Player) {
		// An existing controller is removed so that only the new break-skill controller takes
		// effect. Destroy is deferred, so both controllers exist until the end of the frame.
		if(null != Player.GetComponent<Shield.InGame.Character.Player_Controller>()) {
			Destroy(Player.GetComponent<Shield.InGame.Character.Player_Controller>());
		}
		var controller = Player.AddComponent<Shield.InGame.Character.Player_Controller>();
		controller.useAttackTypes = Shield.InGame.Character.Character_Controller.UseAttackType.BreakSkill;
		controller.characterState = Shield.InGame.Character.Character_Controller.Character_state.Move;
	}
	
}
