using UnityEngine;

/// <summary>
/// The boxes picked up so far, shown on the game-over dialog.
/// </summary>
public class IngameBox : MonoBehaviour
{
    public UILabel goldLabel;
    public UILabel silverLabel;
    public UILabel bronzeLabel;

    public void SetData(int gold, int silver, int bronze)
    {
        goldLabel.text = gold.ToString();
        silverLabel.text = silver.ToString();
        bronzeLabel.text = bronze.ToString();
    }
}
