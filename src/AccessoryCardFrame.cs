/*
 * Fills one accessory card widget from a table row, or turns it into an empty placeholder, and
 * keeps every layer's draw depth inside a band picked by the card's slot order. The card type
 * chooses which type-specific depth routine UpdateDepth runs after the shared layers. SetCardType,
 * SetCard and SetEmptyCard each set that routine, and Awake sets it from the serialized type.
 * Depths are order*10 plus a fixed offset per layer, from 4 to 10, so a higher order draws above a
 * lower one.
 */
using UnityEngine;

public class AccessoryCardFrame : MonoBehaviour
{
    /// <summary>
    /// Signature shared by the three Adjust*Depth routines, so UpdateCall can hold whichever one
    /// matches the card type.
    /// </summary>
    private delegate void DepthDelegate(int order);
    public enum CardType { Normal, Empty, WeeklyEvent };

    #region Public Variables

    public CardType cardType;
    public AccessoryInventoryItem characterInfo { get; private set; }
    public ChangeCardFrame Frame;
    public ChangeCardRank Rank;
    public CardBallInitializer Ball;

    [SerializeField]
    private UI2DSprite cardBackImage;
    [SerializeField]
    private UI2DSprite cardForeImage;
    public UI2DSprite image;
    [SerializeField]
    private UISprite shadow;
    [SerializeField]
    private EmptyCardObjectSet emptyCardObjects;
    [SerializeField]
    private CardTitleObjectSet cardTitleObjects;

    #endregion

    #region Private Variable

    /// <summary>
    /// UpdateDepth calls this without a null check, so it must be assigned (Awake does so) before
    /// UpdateDepth runs.
    /// </summary>
    private DepthDelegate UpdateCall;

    #endregion

    #region Unity Event

    private void Awake()
    {
        SetCardType(cardType);
    }

    #endregion

    /// <summary>
    /// Only picks the depth routine. The parameter hides the field, so the stored cardType is left
    /// unchanged here.
    /// </summary>
    public void SetCardType(CardType cardType)
	{
		switch (cardType)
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

	/// <summary>
	/// Stores the shadow and title set, replacing the title with null when none is passed. It wires
	/// the click and drag handlers and then picks the depth routine for the new type.
	/// </summary>
	public void setCardInfo(CardType cardType, UISprite shadow, ScrollingGrid container, bool isTutorial, CardTitleObjectSet cardTitle = null)
	{
		this.cardType = cardType;
		this.shadow = shadow;
		this.cardTitleObjects = cardTitle;

		// Weekly-event cards get no click handler. The handler passes image.name, which SetCard
		// sets to the accessory id, and it uses the isTutorial value captured when it was wired.
		if (cardType != CardType.WeeklyEvent)
			image.gameObject.GetComponent<ExtButton>().onClick.Add(new EventDelegate(delegate () {
				if (!isTutorial)
				{
					transform.root.gameObject.GetComponent<MainLobby>().CharacterDetail(image.name);
				}
			}));

		// The drag component is added to the image and pointed at the owning grid.
		DragScrollingGrid drag = image.gameObject.AddComponent<DragScrollingGrid>();
		drag.scrollGrid = container;

        SetCardType(cardType);
    }

	/// <summary>
	/// Always switches to a Normal card, whatever the type was before. With activeValue false the
	/// card is filled but left hidden.
	/// </summary>
	public void SetCard(AccessoryInventoryItem card, bool activeValue = true)
	{
		cardType = CardType.Normal;
		UpdateCall = AdjustNormalCardDepth;
		this.characterInfo = card;
		AccessoryData character = TableManager.Instance.GetDataByKey<AccessoryData>(card.templateId);

		image.gameObject.SetActive(true);
        image.sprite2D = (ObjectLoader.Load("Image/Illustration/" + character.templateId + "/card", true) as Sprite);

        image.GetComponent<UIButton>().SpriteUpdate(image.sprite2D);
        // The lobby click handler reads this name, so it is the id that CharacterDetail receives.
        image.gameObject.name = card.accessoryId;

        Frame.ChangeFrame(character.rank);
        Ball.gameObject.SetActive(true);
        Rank.gameObject.SetActive(true);
        Rank.InitRank(character.rank);
        Rank.InitBreakCover(character.rank);
        gameObject.SetActive(activeValue);

		// The empty-card set is optional here, but SetEmptyCard uses it without a check.
		if(emptyCardObjects != null)
		{
			emptyCardObjects.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Destroys the back image for good, so a later SetCard does not restore it.
	/// AdjustNormalCardDepth then skips it, because a destroyed Unity object compares equal to
	/// null.
	/// </summary>
	public void SetEmptyCard()
	{
		this.cardType = CardType.Empty;
		UpdateCall = AdjustEmptyCardDepth;
		this.characterInfo = null;

		if(cardBackImage != null)
		{
			Destroy(cardBackImage.gameObject);
		}

		Frame.ChangeFrame(CharacterData.CardRank.None);
		Rank.gameObject.SetActive(false);
		Ball.gameObject.SetActive(false);

		image.gameObject.SetActive(false);

		emptyCardObjects.gameObject.SetActive(true);
	}

	/// <summary>
	/// Stores the data only and changes no sprite.
	/// </summary>
	public void InitCardData(AccessoryInventoryItem card)
	{
		this.characterInfo = card;
	}

	/// <summary>
	/// Example for order 3: image depth 36 and shadow depth 34. Only the card at order 3 gets its
	/// ExtButton enabled, so it is the only clickable card.
	/// </summary>
	public void UpdateDepth(int order)
	{
		Frame.ChangeFrameDepth(order);
        
		image.depth = order * 10 + 6;

		if(shadow != null)
		{
			shadow.depth = order * 10 + 4;
		}

		UpdateCall(order);

		if (order == 3)
		{
			if (image.GetComponent<ExtButton>() != null)
				image.GetComponent<ExtButton>().enabled = true;
		}
		else
		{
			if (image.GetComponent<ExtButton>() != null)
				image.GetComponent<ExtButton>().enabled = false;
		}
	}

	/// <summary>
	/// Example for order 2: back 25, image 26 (from UpdateDepth), fore 27, title background 28,
	/// title frame 29, title label 30.
	/// </summary>
	private void AdjustNormalCardDepth(int order)
	{
		Rank.ChangeTypeDepth(order);
		Ball.ChangeTypeDepth(order);

		if (cardBackImage != null)
		{
			cardBackImage.depth = order * 10 + 5;
		}

		if(cardForeImage != null)
		{
			cardForeImage.depth = order * 10 + 7;
		}

		if (cardTitleObjects != null)
		{
			cardTitleObjects.frame.depth = order * 10 + 9;
			cardTitleObjects.labelBackground.depth = order * 10 + 8;
			cardTitleObjects.label.depth = order * 10 + 10;
		}
	}

	/// <summary>
	/// No null check, so a weekly-event card needs a title set passed through setCardInfo.
	/// </summary>
	private void AdjustStoryCardDepth(int order)
	{
		cardTitleObjects.frame.depth = order * 10 + 9;
		cardTitleObjects.labelBackground.depth = order * 10 + 8;
		cardTitleObjects.label.depth = order * 10 + 10;
	}

	/// <summary>
	/// For order 1: background 5, crash sprite 6, label sprite 7. Offset 6 is shared with the
	/// image, which is inactive on an empty card.
	/// </summary>
	private void AdjustEmptyCardDepth(int order)
	{
		emptyCardObjects.background.depth = order * 10 + 5;
		emptyCardObjects.crashSprite.depth = order * 10 + 6;
		emptyCardObjects.labelSprite.depth = order * 10 + 7;
	}
}
