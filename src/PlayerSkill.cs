/*
 * Shows a skill cut-in for a player or enemy character while game time is paused. Start pauses
 * time, loads the illustration and voice name from the character or enemy table, and places the
 * skill-name prefab under the animated name object. It also sets how long the cut-in holds: the
 * voice clip's length, or defaultRunTime when there is no voice. Update counts that down and then
 * calls TweenReverse once, which plays the exit tweens, ends the lightning effects and restores
 * time. DestorySkillEffect clears GameData's cut-in reference and destroys the object.
 */
using UnityEngine;

public class PlayerSkill : MonoBehaviour ,IBaseSkill {

    public int templateId;
	public string mainTextImage;

	public GameObject skillNameAniObject;
	public UI2DBreakSprite characterSpriteImage;

	private GameObject skillNameObject;
    
	public Shield.InGame.Effect.UpDownEffect[] upDownEffect;

    private string SkillName = "skill";

	private string voiceName = string.Empty;

    /// <summary>
    /// Cleared by TweenReverse so Update runs the exit sequence once after the countdown reaches
    /// zero.
    /// </summary>
    private bool AnimationActive = true;
    
	public float second;
	private float defaultRunTime = 1.5f;
    
	/// <summary>
	///  캐릭터 스킬의 type - Player, Enemy
	/// </summary>
	public Base_Character.CharacterCategory characterCategory;

	// Use this for initialization
	void Start () {
		TimeManager.Instance.Pause();
        IllustInit();
        SkillNameInit();

		//스킬 음성이 없을 경우 defaultRunTime
		if(string.IsNullOrEmpty(voiceName))
			second = defaultRunTime;
		else
		{
			// The clip is played and its length becomes the hold time, so the cut-in stays up as
			// long as the voice.
			AudioClip clip= ObjectLoader.Load<AudioClip>("voicesound/" + voiceName);
			SoundManager.Instance.VoiceSoundEffectPlay(clip);
			second = clip.length;
		}
	}


	void Update ()
	{
		// Unscaled delta is needed because Start paused scaled time; clamping to zero sends the
		// next frame into the else branch.
		if(0 < second){
			second -= Time.unscaledDeltaTime;

			if(0 > second){
                second = 0;
			}
		}
		else if(AnimationActive){
			TweenReverse();
		}
	}

	public void IllustInit(){
		// The default id is used only when characterCategory matches neither case below.
		string resourceId = "900000";

		switch(characterCategory)
		{
		case Base_Character.CharacterCategory.Player:
			CharacterData data = TableManager.Instance.GetDataByKey<CharacterData>(templateId.ToString());
			resourceId = data.characterImage;
			voiceName = TableManager.Instance.GetDataByKey<SkillData>(data.mainSkillNo).voiceSound;
			break;
		case Base_Character.CharacterCategory.Enemy:
			EnemyData enemyData = TableManager.Instance.GetDataByKey<EnemyData>(templateId.ToString());
			resourceId = enemyData.characterImage;
			voiceName = TableManager.Instance.GetDataByKey<SkillData>(enemyData.mainSkillNo).voiceSound;
			break;
		}

		string illustpath = "Image/Illustration/";
		characterSpriteImage.sprite2D = ObjectLoader.Load(illustpath + resourceId + "/" + SkillName) as Sprite;
	}

	public void SkillNameInit() {
		string skillpath = "Prefabs/Cutin/UISkill_Name/";
		skillNameObject =  Instantiate(ObjectLoader.Load(skillpath + mainTextImage, false)) as GameObject;
		skillNameObject.transform.parent = skillNameAniObject.transform;
		skillNameObject.transform.localPosition = Vector3.zero;
		skillNameObject.transform.localScale = Vector3.one;
		skillNameObject.GetComponent<SpriteAssembler>().depth = 60;
		// The name sprite takes the cut-in's own category instead of a fixed Player value.
		skillNameObject.GetComponent<SpriteAssembler>().characterCategory = characterCategory;
	}

	public void TweenReverse() {
		characterSpriteImage.GetComponent<TweenPosition>().PlayReverse();
		foreach(var upDown in upDownEffect)
		{
			upDown.LightningEnd();
		}
		skillNameAniObject.GetComponent<TweenAlpha>().PlayReverse();
		skillNameAniObject.GetComponent<TweenScale>().PlayReverse();
		skillNameAniObject.GetComponent<TweenPosition>().enabled = true;
		TimeManager.Instance.Restore();
		AnimationActive = false;
        
    }

	public void DestorySkillEffect() {

		GameData.Instance.Character_cutin = null;

		Destroy(this.gameObject);
    }

	/// <summary>
	/// Tween 시스템의 EventDelegate 쪽에 이벤트로 사용하기 위한 함수.
	/// </summary>
	/// <param name="enableObject">Enable가 필요한 함수.</param>
	public void EnableObject(GameObject enableObject)
	{
		if(enableObject != null)
		{
			enableObject.SetActive(true);
		}
	}
}
