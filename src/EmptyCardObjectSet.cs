/*
 * Holds the empty-card sprites that MainCardFrame shows, hides and layers by depth.
 */
using UnityEngine;

public class EmptyCardObjectSet : MonoBehaviour
{
	[SerializeField] public UISprite crashSprite;									// "NO Card" sprite.obj
	[SerializeField] public UISprite background;
	[SerializeField] public UISprite labelSprite;
}
