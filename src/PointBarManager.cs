/*
 * Registers itself on GameData as Pointbarmng when it awakes, so other code can reach it.
 */
using UnityEngine;
using Shield.InGame;

public class PointBarManager : InGameBarManager
{
    void Awake()
    {
        GameData.Instance.Pointbarmng = this;
    }

    #region 대박(코드)

    public void UpdateBar(DropItemType itemType, int value)
    {
    }

    public void SetBar(DropItemType itemType, int value)
    {
    }

    #endregion


}
