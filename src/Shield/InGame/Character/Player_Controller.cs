/*
 * Runs a player unit's action as a state machine on characterState each frame: entry move,
 * approach, attack or skill, return, and cleanup. The approach and return are coroutines that
 * drive CharacterMove. CharacterMove's end callbacks switch the state to an attack state or
 * ActionEnd, which Update then handles. moveStart guards each phase so its setup or coroutine
 * starts once; JumpMove clears it on arrival and ActionEnd clears it too. Skills add a CameraZoom
 * to the main camera, spawn a background and hide shadows, and Attacking undoes this when the
 * skill animation ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Shield.InGame.Core;
using Shield.InGame.Skill;
using Shield.InGame.Character;
using Shield.InGame.Effect;
namespace Shield.InGame.Character {
	public class Player_Controller : Character_Controller {

		/// <summary>
		/// When this is 0 at the start of the return, the chain display is turned off and the HUD
		/// and system buttons come back.
		/// </summary>
		public int chainCnt;
		public GameData.TurnState state;

		/// <summary>
		/// Set by StartSkillEffect; while it is non-null, a Skill attack returns before starting
		/// another effect.
		/// </summary>
		Shield.InGame.Effect.CameraZoom cameraEffect;

		public bool isChain = false;

		GameObject radialline = null;

		public DamageCalculator damageCalculator;

		/// <summary>
		/// When true, the return resets the camera shake.
		/// </summary>
		public bool lastChainOne = false;

		GameObject SkillBG;

		// Use this for initialization
		void Start () {
			// The break-skill flag is raised on start and cleared at ActionEnd, just before this
			// controller destroys itself.
			if(useAttackTypes == UseAttackType.BreakSkill)
			{
				GameData.Instance.BreakSkillActive = true;
			}

			damageCalculator = new DamageCalculator();
			characterShadow = new CharacterShadow();
		}
		
		// Update is called once per frame
		void Update () {	
			state = GameData.Instance.turnState;

			stateInfo = animator.currentState;

			switch (characterState) {
			case Character_state.Idle:
				break;
			// Setup runs once, then the jump advances each frame; the First end callback destroys
			// this controller.
			case Character_state.FristMove:
				FirstMoveInit();
				characterMove.Move();
				break;
			case Character_state.Move:
				Move();
				break;
			case Character_state.Attack:
				Attack (useAttackTypes);
				break;
			case Character_state.Attacking:
				Attacking();
				break;
			case Character_state.SkillAttack:
				Attack (useAttackTypes);
				break;
			case Character_state.BreakSkillAttack:
				Attack (useAttackTypes);
				break;
			case Character_state.BackMove:
				BackMove();
				break;
			// moveStart is cleared just before ActionEndInit, so its guard passes on every frame
			// spent here. Repeat passes skip enemies that already have a CharacterDie.
			case Character_state.ActionEnd:
				moveStart = false;
				ActionEndInit();

				// The controller stays only on a player turn with a normal attack. Otherwise it is
				// destroyed, which also runs the OnDisable sweep.
				if(GameData.Instance.turnState != GameData.TurnState.PlayerTurn || useAttackTypes != UseAttackType.Normal)
				{
					if(useAttackTypes == UseAttackType.BreakSkill)
					{
						GameData.Instance.BreakSkillActive = false;
					}

					Destroy (this);
				}
				break;
			case Character_state.Die:
				break;
			}
		}

		void boom()
		{
			Instantiate(
				ObjectLoader.Load("effect/boomboom/boomboom_new", false),
				transform.position + new Vector3 ( 0f, 13f, 0f ),
				Quaternion.identity
				);
		}

		void Attack (UseAttackType useAttackType)
		{
			// Each call shifts the unit one unit along -z and schedules the boom effect 0.1
			// seconds later.
			gameObject.transform.position += new Vector3(0f,0f,-1);

			Invoke ("boom", 0.1f);


			animator.skeleton.timeScale = 1f;

			switch ( useAttackType )
			{
			case UseAttackType.Normal:
				animator.ChangeState ( AnimationController.AnimationState.Attack );
				break;
			// Returning here skips the change to Attacking, so the state stays SkillAttack.
			case UseAttackType.Skill:
				//스킬이 중복으로 발동되는 현상때문에 추가
				if (cameraEffect != null)
				{
					return;
				}
				StartSkillEffect ( useAttackType );
				break;
			case UseAttackType.BreakSkill:
				StartSkillEffect ( useAttackType );
				break;
			}
			characterState = Character_state.Attacking;
		}
		/// <summary>
		/// stateInfo is read at the start of Update. attackingStatus records that an attack
		/// animation was seen, so the unit moves to BackMove only after the animation leaves these
		/// four states.
		/// </summary>
		void Attacking()
		{
			if ( stateInfo == AnimationController.AnimationState.Attack ) {
				attackingStatus = true;
				animator.isPlaying( Character_state.BackMove );
			}else if ( stateInfo == AnimationController.AnimationState.SkillReady ) {
				attackingStatus = true;
				
				// The skill's ready animation must finish before the Skill animation begins.
				if ( animator.isPlaying() == false ){
					animator.ChangeState ( AnimationController.AnimationState.Skill );
				}
			}else if ( stateInfo == AnimationController.AnimationState.Skill ) {
				attackingStatus = true;
				// Once the skill animation ends, the skill presentation is undone: the background
				// is removed, shadows come back and the camera zooms out.
				if ( animator.isPlaying( Character_state.BackMove ) == false && useAttackTypes == UseAttackType.Skill) {
					Instantiate(ObjectLoader.Load ("Prefabs/UI/skill/box01_P", false));
					Destroy(SkillBG);
					characterShadow.CharacterShodowTurnOn();


					cameraEffect.current_state = CameraZoom.Camera_state.Zoom_out;
				GameData.Instance.CameraZoom_Use = false;
				}
			}else if ( stateInfo == AnimationController.AnimationState.BreakSkill ) {
				attackingStatus = true;
				if ( animator.isPlaying( Character_state.BackMove ) == false && useAttackTypes == UseAttackType.BreakSkill) {
					Instantiate(ObjectLoader.Load ("Prefabs/UI/skill/box01_P", false));
					Destroy(SkillBG);
					Destroy(radialline);
					characterShadow.CharacterShodowTurnOn();


					cameraEffect.current_state = CameraZoom.Camera_state.Zoom_out;
					GameData.Instance.CameraZoom_Use = false;
				}
			}else if ( attackingStatus ) {
				characterState = Character_state.BackMove;
				if ( useAttackTypes == UseAttackType.Skill ) {
					Destroy(radialline);
					characterShadow.CharacterShodowTurnOn();


					cameraEffect.current_state = CameraZoom.Camera_state.Zoom_out;
					GameData.Instance.CameraZoom_Use = false;
				}
			}
		}
		/// <summary>
		/// Jumps to targetObject with the First direction; this needs characterMove and
		/// targetObject to be assigned already.
		/// </summary>
		private void FirstMoveInit() {
			if ( moveStart == false ) {
					characterMove.SetMove ( gameObject.GetComponent<Base_Character>() , CharacterMove.MovingShape.Jump, transform.position, targetObject.transform.position, CharacterMove.MovingDirection.First );
				animator.ChangeState( AnimationController.AnimationState.Move);
				moveStart = true;
			}
		}

		void Move(){
			if ( moveStart == false ) {

				StartCoroutine ( MoveCoroutine () );
				moveStart = true;
			}
		}
		/// <summary>
		/// Picks a new enemy when the target is missing or has 0 or less HP, unless selectUsing is
		/// set. If none is found, the coroutine ends with the unit still in Move and moveStart set.
		/// </summary>
		IEnumerator MoveCoroutine() {
			if (targetObject == null || targetObject.GetComponent<Enemy_Character>().CurrentHP <= 0)
			{
				if(!selectUsing)
				{
					targetObject = CharacterAI.FindEnemyObject ( GameData.Instance.enemyPosition );
				}
			}
			if (targetObject != null)
			{
				CharacterDie dieEffect = targetObject.GetComponent<CharacterDie>();
				if(dieEffect != null)
				{
					// DestroyImmediate removes the death effect now, so the end-of-action sweep
					// treats the target as having none.
					DestroyImmediate(dieEffect);
				}
			}


			if (targetObject != null)
			{
				enemyCharacter = targetObject.GetComponent<Base_Character>();
				enemyCharacter.Destroyer = gameObject;
				// BackMoveCoroutine later removes this unit from the Attacker list.
				enemyCharacter.Attacker.Add(gameObject);
				
				GameData.Instance.Player_active_count ++;


				// The target is the parent's position; CharacterMove then offsets it by the attack
				// distance.
				characterMove.SetMove ( gameObject.GetComponent<Base_Character>() , CharacterMove.MovingShape.Jump, transform.position, targetObject.transform.parent.transform.position, CharacterMove.MovingDirection.Forward );

				animator.ChangeState( AnimationController.AnimationState.MoveReady );
				while ( animator.isPlaying () ) {
					yield return new WaitForEndOfFrame();
				}
				animator.ChangeState( AnimationController.AnimationState.Move );
				// Move returns true only after it has called MoveForwardEnd, which has already set
				// the attack state.
				while ( characterMove.Move () == false ) {
					yield return new WaitForEndOfFrame();
				}


			}
		}

		void BackMove(){
			if ( moveStart == false ) {
				StartCoroutine ( BackMoveCoroutine () );
				moveStart = true;
			}
		}
		/// <summary>
		/// Relies on the enemyCharacter set in MoveCoroutine.
		/// </summary>
		IEnumerator BackMoveCoroutine() {
			if(enemyCharacter.Attacker.Contains(this.gameObject))
			{
				enemyCharacter.Attacker.Remove(this.gameObject);
			}

			if(chainCnt == 0)
			{
				GameData.Instance.chainViewer.TurnOffChain();
				GameData.Instance.MainCamera_Object.GetComponent<HideandSeek>().isView = true;
				GameData.Instance.ingamebarmng.GetComponent<HideandSeek>().isView = true;
				GameData.Instance.systemButtonSwitch = true;
			}

			if(lastChainOne)
			{
				GetComponent<Shield.InGame.Effect.CameraShake> ().ResetCamera ();
			}

			// Returns to originalPosition, saved by the Forward SetMove; the Backward callback
			// sets ActionEnd.
			characterMove.SetMove ( gameObject.GetComponent<Base_Character>() , CharacterMove.MovingShape.Jump, transform.position, characterMove.originalPosition, CharacterMove.MovingDirection.Backward );
			animator.ChangeState( AnimationController.AnimationState.BackMoveReady );
			while ( animator.isPlaying () ) {
				yield return new WaitForEndOfFrame();
			}
			animator.ChangeState ( AnimationController.AnimationState.BackMove );
			while ( characterMove.Move () == false ) {
				yield return new WaitForEndOfFrame();
			}		
			animator.ChangeState( AnimationController.AnimationState.BackMoveEnd);		
			while ( animator.isPlaying(Character_state.ActionEnd) ) {
				yield return new WaitForEndOfFrame();
			}		
			animator.ChangeState ( AnimationController.AnimationState.Idle );
			
			yield return null;
		}

		/// <summary>
		/// Runs once per action; marks every enemy still on the field (not back in the pool) with
		/// zero or less HP and no death effect for removal and credits this unit.
		/// </summary>
		void ActionEndInit(){
			if ( moveStart == false ) {
				foreach ( GameObject enemy in GameData.Instance.enemyData ){
					// Unlike MoveBackwardEnd, entries are not null-checked here.
					if ( enemy.activeInHierarchy && enemy.GetComponent<Base_Character>().CurrentHP <= 0 && enemy.GetComponent<CharacterDie>() == null) {
						CharacterDie die;
						die = enemy.AddComponent<CharacterDie>();
						enemy.GetComponent<Base_Character>().Destroyer = gameObject;
						die.Owner = gameObject;
					}
				}
				moveStart = true;
			}
		}

		/// <summary>
		/// A regular skill goes through SkillReady first, while a break skill goes straight to
		/// BreakSkill. The skill's targetType is looked up from mainSkillNo or breakSkillNo.
		/// </summary>
		void StartSkillEffect ( UseAttackType useAttackType) {
			int type = 0;
			
			cameraEffect = GameData.Instance.MainCamera_Object.AddComponent<CameraZoom>();
			cameraEffect.SetUp(this.gameObject.transform, CameraZoom.CharacterType.player);
			

			
			Instantiate (ObjectLoader.Load("Prefabs/UI/skill/box01_P", false));
			SkillBG = Instantiate(ObjectLoader.Load("Prefabs/UI/skill/skillBG01_P1", false)) as GameObject;
			SkillBG.transform.parent = GameData.Instance.MainCamera_Object.transform;
			cameraEffect.radialline = SkillBG.transform;
			
			if ( useAttackType == UseAttackType.Skill ) {
				SkillData skill = TableManager.Instance.GetDataByKey<SkillData>(GetComponent<Player_Character>().mainSkillNo);
				type = skill.targetType;
			}else {
				SkillData skill = TableManager.Instance.GetDataByKey<SkillData>(GetComponent<Player_Character>().breakSkillNo);
				type = skill.targetType;
			}
			// targetType 2 or 4 turns the shared zoom flag off; any other value turns it on.
			if(type == 2 || type == 4)
			{
				GameData.Instance.CameraZoom_Use = false;
			}else
			{
				GameData.Instance.CameraZoom_Use = true;
			}
			
			if(useAttackType == UseAttackType.Skill)
			{
				animator.ChangeState ( AnimationController.AnimationState.SkillReady );
			}else
			{
				animator.ChangeState ( AnimationController.AnimationState.BreakSkill );
			}
			Shield.InGame.Skill.Skill skillcontrol = new Shield.InGame.Skill.Skill();
			skillcontrol.SkillActive(gameObject, enemyCharacter.gameObject);
			
			//스킬 발동시 캐릭터 그림자 비활성화

			
			characterShadow.CharacterShadowTurnOff(characterShadow.GetCharacterList(gameObject, enemyCharacter.gameObject));
			
			// Clears the Destroyer set in MoveCoroutine; the end-of-action sweep assigns it again
			// to defeated enemies.
			enemyCharacter.Destroyer = null;

		}
		/// <summary>
		/// Runs the same sweep as ActionEndInit when this controller is disabled or destroyed,
		/// except when the game has ended.
		/// </summary>
		void OnDisable()
		{
			if(GameData.Instance.turnState == GameData.TurnState.GameEnd)
				return;
			foreach ( GameObject enemy in GameData.Instance.enemyData )
			{
				if(enemy.activeInHierarchy && enemy.GetComponent<Base_Character>().CurrentHP <= 0 && enemy.GetComponent<CharacterDie>() == null) {
					CharacterDie die;
					die = enemy.AddComponent<CharacterDie>();
					enemy.GetComponent<Base_Character>().Destroyer = gameObject;
					die.Owner = gameObject;
				}
			}
		}

	}
}
