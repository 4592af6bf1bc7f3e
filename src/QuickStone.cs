/*
 * Shows the sum of the free and cash stone counts in one label.
 */
using UnityEngine;

public class QuickStone : MonoBehaviour
{
    public UILabel stone;

    public void UpdateStone(int free, int cash)
    {
        stone.text = (free + cash).ToString();
    }
}
