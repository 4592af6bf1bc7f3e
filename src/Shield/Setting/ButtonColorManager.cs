/*
 * Shows which option of a setting is active by recoloring a group of buttons.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Shield.Setting
{
    public class ButtonColorManager : MonoBehaviour
    {
        #region UNITY
        [SerializeField]List<ButtonColorChanger> buttons;
        #endregion

        #region Public
        //	ボタンを指定したStateに変更する
		public void SetButtonColors(State state)
		{
            foreach (var button in buttons)
            {
                // Every button of the given state is marked Selected and every other one None, so
                // each call fully replaces the previous highlight.
                if (button.buttonType == state)
                {
                    button.state = SelectionState.Selected;  // Selectedにすると対象のColorになる
                }
                else
                {
                    button.state = SelectionState.None;		// Noneにすると灰色になる
                }
            }
		}
        #endregion
    }
}
