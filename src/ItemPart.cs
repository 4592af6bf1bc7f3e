/*
 * BasePart holds the Part that a list entry stands for. ItemPart shows that part's index and title
 * on its labels.
 */
using UnityEngine;
using Shield.StoryLink.Struct;

public class BasePart : MonoBehaviour {
	public Part part {
		get;
		set;
	}
}

public class ItemPart : BasePart
{
	public UILabel partNumberLabel;
	public UILabel partTitleLabel;

	/// <summary>
	/// Init the specified part.
	/// </summary>
	/// <param name="part">Part.</param>
	public void Init(Part part) {
		this.part = part;
		this.partNumberLabel.text = part.partIndex.ToString();
		this.partTitleLabel.text = part.title.ToString();
	}
}
