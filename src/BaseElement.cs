/*
 * Base component for a tappable inventory tile. It holds the serialized child objects a tile
 * shows, its identity (template id, object id, rank and element type) and its click and long-press
 * callbacks. OnClick and LongTimePass each hand the tile's GameObject to the single registered
 * delegate of their kind. The state label and the disable board are linked: a centered label greys
 * the tile, and HideStateLabel(true) removes the grey again.
 */
using UnityEngine;
using Shield.Inventory;

public class BaseElement : MonoBehaviour
{
	[SerializeField]
	public ItemFrameMaker frameMaker;
	[SerializeField]
	public GameObject selectCover;
	[SerializeField]
	public GameObject disableBoard;
	[SerializeField]
	public UILabel stateLabel;
	[SerializeField]
	public UILabel countLabel;
	[SerializeField]
	public GameObject costOver;
	[SerializeField]
	public GameObject protectImage;
	[SerializeField]
	public GameObject exist;

	public string templateId { get; protected set; }
	public CharacterData.CardRank rank;
	public ElementType elementType { get; protected set; }
	private string objectId;
	public string ObjectId
	{
		get { return objectId; }
		// The setter renames the GameObject as well, so code that finds tiles by name sees the
		// object id.
		protected set
		{
			objectId = value;
			this.gameObject.name = value;
		}
	}
	public bool isDisabled { get; private set; }

	public OnClickDelegate onClickDelegate;
	public OnLongTimePressDelegate onLongTimePressDelegate;

	public delegate void OnClickDelegate(GameObject selectedObject);
	public delegate void OnLongTimePressDelegate(GameObject selectedObject);

	public enum ElementType { Character, Accessory, MaterialItem }
	public static Color red = Color.red;
	public static Color skyBlue = new Color(66f / 255f, 224f / 255f, 1f);
	public static Color dodgerBlue = new Color(26f / 255f, 113f / 255f, 1f);

	#region : Can support Methods

	/// <summary>
	/// isDisabled changes only when a disable board exists, so a tile without one always reports
	/// enabled.
	/// </summary>
	public void DisableItem()
	{
		if (disableBoard != null)
		{
			this.disableBoard.SetActive(true);
			isDisabled = true;
		}
	}

	public void EnableItem()
	{
		if (disableBoard != null)
		{
			this.disableBoard.SetActive(false);
			isDisabled = false;
		}
	}

	/// <summary>
	/// Assignment replaces any earlier handler, so only one click handler is kept at a time.
	/// </summary>
	public void RegisterOnClickDelegate(OnClickDelegate method)
	{
		this.onClickDelegate = method;
	}

	public void OnClick()
	{
		Debug.Log(name);
		if (onClickDelegate != null)
			onClickDelegate(this.gameObject);
	}

	public void RegisterLongTimePressDelegate(OnLongTimePressDelegate method)
	{
		this.onLongTimePressDelegate = method;
	}

	public void LongTimePass()
	{
		if (onLongTimePressDelegate != null)
			onLongTimePressDelegate(this.gameObject);
	}

	/// <summary>
	/// toCenter puts the label over the disable board, which greys the tile out.
	/// </summary>
	public void ShowStateLabel(string text, Color hintColor, bool toCenter)
	{
		if (stateLabel != null)
		{
			stateLabel.gameObject.SetActive(true);
			stateLabel.text = text;
			stateLabel.color = hintColor;
			if (toCenter)
				DisableItem();
		}
	}

	/// <summary>
	/// With the default false the disable board is left as it is, so a tile greyed by a centered
	/// label stays greyed.
	/// </summary>
	public void HideStateLabel(bool containDisableBoard = false)
	{
		stateLabel.gameObject.SetActive(false);
		if (containDisableBoard)
			EnableItem();
	}

	public void ShowProtectImage()
	{
		protectImage.SetActive(true);
	}

	public void HideProtectImage()
	{
		protectImage.SetActive(false);
	}

	#endregion
}
