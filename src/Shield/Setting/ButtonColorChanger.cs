/*
 * Setting state stores it and recolors the first UIButton among the children, using one color for
 * normal, pressed and hover: green for Selected, white otherwise.
 */
using UnityEngine;

namespace Shield.Setting
{
	public class ButtonColorChanger : MonoBehaviour {
		[SerializeField] public State buttonType;

		SelectionState _state;
		public SelectionState state {
			get {
				return _state;
			}
			set {
				_state = value;
				SetColor(value);
			}
		}

		void SetColor(SelectionState selectionState) {
			var uiButton = gameObject.GetComponentInChildren<UIButton>();
			// Color channels run from 0 to 1, so 255f/255f is full green.
			var color = selectionState == SelectionState.Selected ? new Color(0, 255f/255f, 149f/255f) : Color.white;

            uiButton.defaultColor = color;
            uiButton.pressed = color;
            uiButton.hover = color;
            uiButton.UpdateColor(false);
		}
	}

}
