/*
 * Plays an enemy's skill cut-in. Start fills the label with the enemy's main skill name in the
 * current language and hides it, then sizes the frame and background tweens from the label's
 * width. Once the right background finishes widening, the label is shown. When the enemy
 * controller raises endEnemyNormalSkill, TweenReverse hides the label, plays every tween backward
 * and destroys the cut-in after the right background has shrunk.
 */
using UnityEngine;

public class EnemyNormalSkill : MonoBehaviour , IBaseSkill {

	//컷인 이펙트.
	public UILabel label;
	public UI2DSprite leftBg;
	public UI2DSprite rightBg;
	public UI2DSprite leftFrame;
	public UI2DSprite rightFrame;

    public int templateId;

	public Shield.InGame.Character.Enemy_Controller enemyController;

	private string skillName;

	private int bgWidth;
	private int framePos;

	// Use this for initialization
	void Start () {
		enemyController.endEnemyNormalSkill += TweenReverse;
		SkillNameInit();
		IllustInit();
	}

	public void IllustInit(){
		// Integer halving of the label width, e.g. label 200 and frame 40 gives bgWidth 100+40+50
		// = 190 and framePos 150, so the frames sit just outside the text.
		bgWidth = label.width/2 + leftFrame.width + 50;

		framePos = label.width/2 + 50;

		//TweenPosition 값 셋팅.
		leftFrame.GetComponent<TweenPosition>().to = Vector3.left * framePos;
		rightFrame.GetComponent<TweenPosition>().to = Vector3.right * framePos;

		//TweenWidth 값 셋팅
		leftBg.GetComponent<TweenWidth>().to = bgWidth;
		// Only the right background is hooked, so the label appears when that one tween ends.
		rightBg.GetComponent<TweenWidth>().onFinished.Add ( new EventDelegate(()=>{
			label.gameObject.SetActive(true);
		}));
		rightBg.GetComponent<TweenWidth>().to = bgWidth;
    }

	public void SkillNameInit() {
		label.gameObject.SetActive(false);
		string mainskillcode = TableManager.Instance.GetDataByKey<EnemyData>(templateId.ToString()).mainSkillNo;
		skillName = (TableManager.Instance.GetDataByKey<SkillData>(mainskillcode)).skillName[Locale.GetCurrentLanguageCodeint()];
		label.text = skillName;
	}
	
	public void TweenReverse() {
		label.gameObject.SetActive(false);
		leftFrame.GetComponent<TweenPosition>().PlayReverse();
		rightFrame.GetComponent<TweenPosition>().PlayReverse();
		leftBg.GetComponent<TweenWidth>().PlayReverse();
		// Registered just before the reverse play so the object is destroyed once the shrink
		// finishes, not on the earlier forward finish.
		rightBg.GetComponent<TweenWidth>().onFinished.Add( new EventDelegate(DestorySkillEffect));
		rightBg.GetComponent<TweenWidth>().PlayReverse();
    }
    
	public void DestorySkillEffect() {
		Destroy(this.gameObject);
    }

}
