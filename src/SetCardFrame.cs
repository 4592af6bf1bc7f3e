/*
 * Keeps a card type, shadow and title set on the object and passes them, with the scrolling grid,
 * to MainCardFrame.setCardInfo.
 */
using UnityEngine;

public class SetCardFrame : MonoBehaviour
{
	public MainCardFrame.CardType cardType;											// 제일 처음 어떤 종류의 카드가 추가될지 설정
	public UISprite shadow;
	public CardTitleObjectSet cardTitle;

	public void SetCardProperty(MainCardFrame mainCardFrame, ScrollingGrid scrollingGrid, bool isTutorial)
	{
		mainCardFrame.setCardInfo(cardType, shadow, scrollingGrid, isTutorial, cardTitle);
	}
}
