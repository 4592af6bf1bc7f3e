using UnityEngine;

/// <summary>
/// Skillを実装するインタフェース.
/// </summary>
public interface IBaseSkill
{
	/// <summary>
	/// イラストの初期化
	/// </summary>
	void IllustInit();
	/// <summary>
	/// スキル名を実装する時に使う
	/// </summary>
	void SkillNameInit();
	/// <summary>
	/// オブジェクトのアニメーションを逆再生
	/// </summary>
	void TweenReverse();
	/// <summary>
	/// 発動時に使用するSkillObjectの削除
	/// </summary>
	void DestorySkillEffect();
}
