/*
 * Plays SoundManager's OK or cancel sound each time OnClick runs, picking between the two by the
 * playType set on this component.
 */
using UnityEngine;
/// <summary>
/// ボタンのクリック時に音を鳴らすためのものだよ
/// </summary>
public class ClickSoundPlayer : MonoBehaviour {
	public enum PlayType
	{
		OK,
		Cancle,
	}
	public PlayType playType;//オーケーかキャンセルの音か


	//押された
	private void OnClick()
	{
		if(playType == PlayType.OK)
		{
			SoundManager.Instance.OKSoundPlay();
		}
		else
		{
			SoundManager.Instance.CancleSoundPlay();
		}

	}
}
