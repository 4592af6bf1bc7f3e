/*
 * Scene class derived from BaseScene that holds one serialized header object reference.
 */
using UnityEngine;

using Shield;
using Shield.Dialog;
using Shield.Setting;

public class SettingScene : BaseScene {

    #region UNITY
    [SerializeField]
    GameObject headerDescription;
    #endregion
}
