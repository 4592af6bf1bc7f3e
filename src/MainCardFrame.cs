using UnityEngine;

/// <summary>
/// Card view that builds a character or empty card and keeps all its parts inside the depth band
/// order*10 to order*10+10.
/// </summary>
public class MainCardFrame : MonoBehaviour
{
	public CardType cardType;														// 제일 처음 어떤 종류의 카드가 추가될지 설정

	public ChangeCardFrame Frame;													// 카드의 프레임
	public ChangeCardRank Rank;														// 카드의 등급(NGUI 이미지)
	public CardBallInitializer Ball;												// 카드의 속성, 타입 이미지
	[SerializeField] private UI2DSprite cardBackImage;								// 카드의 이미지 뒷 배경
	[SerializeField] private UI2DSprite cardForeImage;								// 카드의 이미지 앞 배경
	public UI2DSprite image;														// 카드의 이미지
	[SerializeField] private UISprite shadow;										// 카드 아래 그림자
	[SerializeField] private EmptyCardObjectSet emptyCardObjects;					// 빈 카드의 NGUI 파일
	[SerializeField] private CardTitleObjectSet cardTitleObjects;					// 스토리 카드의 NGUI 파일
	private DepthDelegate UpdateCall;												// 카드 타입에 따라 depth 조정을 위한 delegate

	public enum CardType
	{
		Normal		= 0,
		Empty		= 1,
		WeeklyEvent	= 2,
	}

	private delegate void DepthDelegate(int order);

	public CharacterInventoryItem characterInfo { get; private set; }				// 인벤토리에 있는 카드와 연동되는 Property

	private void Awake() 															// 자기 자신 카드 타입 지정
	{
		SetCardType(cardType);
	}

	public void SetCardType(CardType cardType)
	{
		// The three card types map to three depth routines. UpdateDepth calls UpdateCall without a
		// null check, so a type must be set first.
		switch(cardType)															// 각 카드 타입 별로 depth를 Control 하는 메소드 생성
		{
		case CardType.Normal:
			UpdateCall = AdjustNormalCardDepth;
			break;
		case CardType.WeeklyEvent:
			UpdateCall = AdjustStoryCardDepth;
			break;
		case CardType.Empty:
			UpdateCall = AdjustEmptyCardDepth;
			break;
		}
	}

	public void setCardInfo(CardType cardType, UISprite shadow, ScrollingGrid container, bool isTutorial, CardTitleObjectSet cardTitle = null)
	{
		this.cardType		= cardType;
		this.shadow			= shadow;
		cardTitleObjects	= cardTitle;

		if(cardType == CardType.WeeklyEvent)										// 스토리 컨테이너에만 해당 되며 스토리 카드로 갈 수 있는 버튼 추가
		{
			// Each call adds another delegate to the list, so calling setCardInfo twice on the
			// same card makes one tap fire twice.
			image.gameObject.GetComponent<ExtButton>().onClick.Add(new EventDelegate(delegate()
			{
				if(!isTutorial)
				{
					// The lookup runs at tap time and expects a MainLobby on the root object.
					transform.root.gameObject.GetComponent<MainLobby>().OnEventStory();
				}
			}));
		}
		else																		// 일반 카드일 경우 카드 상세 화면으로 이동 버튼 추가
		{
			image.gameObject.GetComponent<ExtButton>().onClick.Add(new EventDelegate(delegate()
			{
				if(!isTutorial)
				{
					transform.root.gameObject.GetComponent<MainLobby>().CharacterDetail(image.name);
				}
			}));
		}

		DragScrollingGrid dragArea	= image.gameObject.AddComponent<DragScrollingGrid>();	// 스크롤이 상, 아래로 가능하도록 드레그 이벤트 추가

		dragArea.scrollGrid			= container;									// 드레그 이벤트가 일어날 컴포넌트 지정

		SetCardType(cardType);
	}

	public void SetCard(CharacterInventoryItem card, bool activeValue = true)
	{
		cardType		= CardType.Normal;											// 일반 카드 컨테이너에만 해당 되는 카드(일반 카드)
		UpdateCall		= AdjustNormalCardDepth;									// 일반 카드 depth 조절을 위한 delegate 포인터 지정

		characterInfo	= card;														// 카드의 인벤토리 내역을 담을 곳 생성

		CharacterData	carddata	= TableManager.Instance.GetDataByKey<CharacterData>(card.templateId);											// 인벤토리에 있는 카드 Info로 Character Table 읽어 들임

		image.gameObject.SetActive(true);																												// 카드 이미지 오브젝트의 Active가 false 일 경우를 대비해서 true로 설정
		// The cast gives null when the asset is missing or is not a Sprite.
		image.sprite2D			= ObjectLoader.Load("Image/Illustration/" + carddata.characterImage + "/card", true) as Sprite;							// Resources.Load에서 ObjectLoader.Load로 대체하기 위해 Sprite로 Casting

		image.GetComponent<UIButton>().SpriteUpdate(image.sprite2D);												// 카드 이미지 버튼의 Update용 함수
		image.name				= card.characterId;																										// 카드 이미지의 이름을 카드의 characterId로 지정

		if(cardBackImage != null)																													// 카드의 배경 이미지가 Null이 아닐 경우
		{
			// The old background is destroyed before a new child is made, so repeated SetCard
			// calls do not pile up layers.
			Destroy(cardBackImage.gameObject);																										// 카드의 배경 이미지는 변경해야 하므로 삭제
		}

		// The new background takes the image depth minus one at the time it is made; UpdateDepth
		// later sets it to +5.
		cardBackImage			= CharacterBackgroundMaker.MakeCardBackground(card, image, CharacterBackgroundMaker.Type.Full);							// 카드의 배경 이미지 생성 함수 실행

		// Foreground art is added only at full limit break. A card with a maximum of zero never
		// gets it, and other cards lose any earlier foreground.
		if(carddata.maxLimitBreakCount > 0 && carddata.maxLimitBreakCount == card.limitBreakCount)													// 만들어질 카드가 돌파 최대일 경우
		{
			if(cardForeImage != null)																											// 카드의 전면 이미지 존재 시 삭제
			{
				Destroy(cardForeImage.gameObject);
			}

			cardForeImage		= CharacterBackgroundMaker.MakeCardForeground(card, image, CharacterBackgroundMaker.Type.Full);						// 카드의 전면 이미지 생성
		}
		else if(cardForeImage != null)																												// null이 아닌 상황에서 돌파가 최대가 아닌 카드가 만들어 질 경우에는
		{
			// This branch destroys the foreground but keeps the destroyed reference, so the depth
			// code still sees it as non-null until Unity reports it as destroyed.
			Destroy(cardForeImage.gameObject);																										// 카드의 전면 이미지 삭제
		}
		
		Frame.ChangeFrame(carddata.rank);																											// Character Table에서 가져온 등급을 토대로 프레임을 변경
		
		Ball.gameObject.SetActive(true);																											// 카드 속성, 타입 이미지의 Active가 false 일 경우를 대비해서 true로 설정						
		Ball.ChangePropertySprite(carddata.characterProperties);
		Ball.ChangeTypeSprite(carddata.characterType);																								// Character Table에서 가져온 속성과 타입을 토대로 이미지 변경
		Ball.ChangeTypeColor(carddata.characterProperties);
		
		Rank.gameObject.SetActive(true);																											// 카드 등급 이미지의 Active가 false 일 경우를 대비해서 true로 설정 
		Rank.InitRank(carddata.rank);
		Rank.InitBreakCover(carddata.rank);
		Rank.InitBreak(card.limitBreakCount);																										// 등급과 돌파 수를 참조하여 이미지를 변경

		this.gameObject.SetActive(activeValue);																										// 자기 자신의 Active는 설정 변수에 따라 달라짐

		if(emptyCardObjects != null)																												// 빈 카드 이미지(NGUI 파일)가 null이 아닐 경우
		{
			emptyCardObjects.gameObject.SetActive(false);																							// 빈 카드 이미지(NGUI 파일) active false로 비활성화
		}
	}
	

	public void SetEmptyCard()
	{
		cardType		= CardType.Empty;																											// 빈 카드 컨테이너에만 해당 되는 카드(빈 카드)
		UpdateCall		= AdjustEmptyCardDepth;																										// 빈 카드  depth 조절을 위한 delegate 포인터 지정

		characterInfo	= null;																														// 카드의 인벤토리 내역 초기화

		if(cardBackImage != null)																													// 카드의 배경 이미지가 Null이 아닐 경우
		{
			Destroy(cardBackImage.gameObject);																										// 카드의 배경 이미지는 변경해야 하므로 삭제
		}

		Frame.ChangeFrame(CharacterData.CardRank.None);																								// 등급을 None으로 설정하여 빈 프레임을 생성

		Rank.gameObject.SetActive(false);																											// 카드 등급 이미지가 필요 없으므로 Active를 false로 비활성화
		Ball.gameObject.SetActive(false);																											// 카드 속성 이미지가 필요 없으므로 Active를 false로 비활성화
		image.gameObject.SetActive(false);																											// 카드 이미지가 필요 없으므로 Active를 false로 비활성화

		// emptyCardObjects is used here without the null check that SetCard does, so empty cards
		// must have it assigned.
		emptyCardObjects.gameObject.SetActive(true);																								// 빈 카드 이미지(NGUI 파일) 활성화
	}

	public void InitCardData(CharacterInventoryItem card)															// 빈 카드일 경우 이 함수에서 인벤토리 내역 복귀
	{
		characterInfo = card;
	}

	public void UpdateDepth(int order)																				// 카드가 드레그 될 때 depth 조정을 위한 함수
	{
		Frame.ChangeFrameDepth(order);																				// 카드의 프레임 depth 변경

		// Depth bands for order 2: shadow 24, background 25, image 26, frame 27, foreground 27,
		// break marks 30.
		image.depth = order * 10 + 6;																				// 카드의 이미지 depth 변경

		if(shadow != null)																							// 카드의 그림자의 depth를 변경
		{
			shadow.depth = order * 10 + 4;																			
		}

		UpdateCall(order);																							// 여러가지 Control 용도로 사용할 수 도 있으므로 delegate 포인터 이용

		// Only the card at order 3 keeps its tap button enabled; all other orders turn it off.
		if(order != 3)																								// 드레그 되는 카드(front container)일 경우
	   	{
			if(image.GetComponent<ExtButton>() != null)																// image에 ExtButton이 Attach 된 경우(스토리 카드를 클릭해서 넘어올 때 중복클릭을 막기 위한 조건)
			{
				image.GetComponent<ExtButton>().enabled = false;													// ExtButton 비활성화
			}
	   	}
	   	else																										// 드레그 되는 카드가 아닐 경우
		{
			if(image.GetComponent<ExtButton>() != null)																// image에 ExtButton이 Attach 된 경우(스토리 카드를 클릭해서 넘어올 때 중복클릭을 막기 위한 조건)
			{
				image.GetComponent<ExtButton>().enabled = true;														// ExtButton 활성화
			}
	   	}
	}

	private void AdjustNormalCardDepth(int order)																	// 일반 카드일 경우 depth 조절
	{
		Rank.ChangeTypeDepth(order);

		Ball.ChangeTypeDepth(order);

		if(cardBackImage != null)
		{
			cardBackImage.depth = order * 10 + 5;
		}

		if(cardForeImage != null)
		{
			cardForeImage.depth = order * 10 + 7;
		}

		if(cardTitleObjects != null)
		{
			// The title pieces go from +8 to +10, which shares depths with the rank sprites and
			// break marks of the same card.
			cardTitleObjects.frame.depth			= order * 10 + 9;
			cardTitleObjects.labelBackground.depth	= order * 10 + 8;
			cardTitleObjects.label.depth			= order * 10 + 10;
		}
	}

	private void AdjustStoryCardDepth(int order)																	// 스토리 카드일 경우 depth 조절
	{
		// Used without a null check, so story cards need cardTitleObjects set through setCardInfo.
		cardTitleObjects.frame.depth			= order * 10 + 9;
		cardTitleObjects.labelBackground.depth	= order * 10 + 8;
		cardTitleObjects.label.depth			= order * 10 + 10;
	}

	private void AdjustEmptyCardDepth(int order)																	// 빈 카드일 경우 depth 조절
	{
		emptyCardObjects.background.depth	= order * 10 + 5;
		emptyCardObjects.crashSprite.depth	= order * 10 + 6;
		emptyCardObjects.labelSprite.depth	= order * 10 + 7;
	}
}
