using UnityEngine;

/// <summary>
/// Plays a sprite sheet of x by y cells by moving the main texture offset at fps.
/// </summary>
public class EnergyEffect : MonoBehaviour
{
	/// <summary>
	/// 画像枚数（横）
	/// </summary>
	public int x = 1;
	/// <summary>
	/// 画像枚数（縦）
	/// </summary>
	public int y = 1;
	/// <summary>
	/// 合計フレーム数
	/// </summary>
	public int fullFrames = 1;
	/// <summary>
	/// fps
	/// </summary>
	public int fps = 10;
	/// <summary>
	/// 1フレームの時間を計算する
	/// </summary>
	private float secondPerFrame;
	
	/// <summary>
	/// 最後にフレームを更新してからの時間
	/// </summary>
	private float delta;
	/// <summary>
	/// 現在のフレーム数（何枚目の画像を表示するか）
	/// </summary>
	public int currentCount = -1;
	
	/// <summary>
	/// 使用するマテリアル
	/// </summary>
	private Material _material;
	/// <summary>
	/// テクスチャのオフセット
	/// </summary>
	private Vector2 _texOffset;
	
	void Start ()
	{
		_material = gameObject.renderer.material;
		// Scale is 0.01 smaller than a cell so neighbouring frames do not bleed in.
		_material.SetTextureScale("_MainTex", new Vector2 (1.0f / x - 0.01f, 1.0f / y - 0.01f));
		secondPerFrame = 1.0f / fps;
		
		_texOffset = _material.GetTextureOffset("_MainTex");
	}
	
	void Update ()
	{
		// Δt計算
		delta += Time.deltaTime;
		
		// フレーム時間を超えたら
		if (delta >= secondPerFrame)
		{
			// currentCount starts at -1 so the first advance shows frame 0; before that it is -1
			// and u, v go off-sheet.
			currentCount++;
			delta -= secondPerFrame;
			
			// 最終フレームを超えたら、最初に戻す
			if (currentCount > (fullFrames - 1))
			{
				currentCount = 0;
			}
		}
		
		//何列目か
		int u = currentCount % x;
		//何行目か
		int v = y - (1 + Mathf.FloorToInt(currentCount / x));
		
		//offset量=今のコマ数/画像の枚数
		_texOffset.x = (float)u / (float)x;
		// Rows are counted from the top but UV y runs from the bottom, hence the flip in v.
		_texOffset.y = (float)v / (float)y;
		
		_material.SetTextureOffset("_MainTex", _texOffset);
	}
}
