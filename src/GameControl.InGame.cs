using UnityEngine;

public class DimensionsTool {
	
	/// <summary>
	/// 가로(Width)를 기준으로 Ratio를 구해, height를 만든다.
	/// </summary>
	/// <param name="widget">Widget.</param>
	public static void MakeDimensionsOnWidth(UIWidget widget)
	{
		// Read before MakePixelPerfect, which resets the size; the ratio comes from the reset
		// size, e.g. 200x100 with width 300 gives height 150.
		int bestWidth = widget.width;
		widget.MakePixelPerfect();
		
		float ratio = getRatio(widget);
		widget.SetDimensions(bestWidth, Mathf.RoundToInt(bestWidth / ratio));
	}
	
	/// <summary>
	/// 세로(Height)를 기준으로 Ratio를 구해, width를 만든다. 
	/// </summary>
	/// <param name="widget">Widget.</param>
	public static void MakeDimensionsOnHeight(UIWidget widget)
	{
		int bestHeight = widget.height;
		widget.MakePixelPerfect();

		float ratio = getRatio(widget);
		widget.SetDimensions(Mathf.RoundToInt(bestHeight * ratio), bestHeight);
	}
	
	/// <summary>
	/// 대상의 Width와 Height의 비율(Ratio)을 구한다.
	/// </summary>
	/// <returns>The ratio.</returns>
	/// <param name="widget">Widget.</param>
	public static float getRatio(UIWidget widget)
	{
		// 1f forces float division; a zero height yields Infinity or NaN.
		return 1f * widget.width / widget.height;
	}
}
