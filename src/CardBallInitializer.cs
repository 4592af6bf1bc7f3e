/*
 * Places the property sprite at order*10+9 and the type sprite at +10, for example 29 and 30 for
 * order 2.
 */
using UnityEngine;

public class CardBallInitializer : TypePropertyChangerUISprite
{
	public void ChangeTypeDepth(int order)
	{
		int depth = order * 10;
		propertySprite.depth = depth + 9;
		typeSprite.depth = depth + 10;
	}
}
