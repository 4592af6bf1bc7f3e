/*
 * Fills a confirm dialog with gold, silver and bronze box counts, zeroing each counter before
 * Update_Count moves it to the given value.
 */
using UnityEngine;

public class EndCheckDialog : DialogConfirm
{
	public DynamicNumbering goldBox;

	public DynamicNumbering silverBox;

	public DynamicNumbering bronzeBox;

	public void SetData(int goldBoxCount, int silverBoxCount, int bronzeBoxCount)
	{
		goldBox.SetNumberNoDororo(0);
		silverBox.SetNumberNoDororo(0);
		bronzeBox.SetNumberNoDororo(0);
		goldBox.Update_Count(goldBoxCount);
		silverBox.Update_Count(silverBoxCount);
		bronzeBox.Update_Count(bronzeBoxCount);
	}
}
