/*
 * Holds the card title's frame, label and label background, whose depths AccessoryCardFrame sets.
 */
using UnityEngine;

public class CardTitleObjectSet : MonoBehaviour
{
	[SerializeField]
	public UISprite frame;
	[SerializeField]
	public UILabel label;
	[SerializeField]
	public UISprite labelBackground;
}
