/*
 * Rescales its sprite so that its size matches spriteSize, working from the sprite's own bounds.
 */
using UnityEngine;
public class SpriteSize : MonoBehaviour
{
	public Vector2 spriteSize;

	private SpriteRenderer SpriteRenderer;

	private void Awake()
	{
		this.SpriteRenderer = base.GetComponent<SpriteRenderer>();
	}

	public Vector2 getSpriteBounds()
	{
		// The position is added to both corners and then cancels in the subtraction, so the result
		// is the sprite's own bounds size, unaffected by the transform's scale.
		Vector2 zero = Vector2.zero;
		Vector3[] array = new Vector3[2];
		Vector3 position = base.transform.position;
		Sprite sprite = this.SpriteRenderer.sprite;
		array[0] = position + sprite.bounds.min;
		array[1] = position + sprite.bounds.max;
		zero.x = array[1].x - array[0].x;
		zero.y = array[1].y - array[0].y;
		return zero;
	}

	public void ResizeSprite()
	{
		// A zero on either axis turns resizing off and prevents a zero scale.
		if (this.spriteSize.x == 0f || this.spriteSize.y == 0f)
		{
			return;
		}
		Vector2 spriteBounds = this.getSpriteBounds();
		// Example: target (2, 1) with bounds (4, 2) gives factors 0.5 and 0.5, which multiply the
		// current localScale; z is left unchanged.
		float scaleX = this.spriteSize.x / spriteBounds.x;
		float scaleY = this.spriteSize.y / spriteBounds.y;
		Vector3 localScale = base.transform.localScale;
		localScale.x *= scaleX;
		localScale.y *= scaleY;
		base.transform.localScale = localScale;
	}
}
