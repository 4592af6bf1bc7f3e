/*
 * Controls the background's appearance. It swaps layer sprites between alternate sets, and tints
 * layers and child sprites for blackout, dark and fever states. The sprite arrays are indexed in
 * step with background_layer, so each must be at least as long. Darkchanger records whether dark
 * mode is on, so that leaving a blackout re-applies dark mode instead of the normal tint. Every
 * Child_Object needs a SpriteRenderer.
 */
using UnityEngine;
public class SpriteChanger : MonoBehaviour
{
	public SpriteRenderer[] background_layer;

	public GameObject[] Child_Object;

	public Sprite[] sprite;

	public Sprite[] daytime;

	public Sprite[] nighttime;

	public GameObject[] active_object;

	private bool Darkchanger;

	private int count;

	public Color currentColor;

	public Color DarkColor = new Color(0.7f, 0.7f, 0.7f);

	private Color Fever_Color = new Color(0.5f, 0.25f, 0.1f);

	private Color blackOutColor = new Color(0.5f, 0.5f, 0.5f);

	private void Awake()
	{
		this.currentColor = Color.white;
	}

	public void ChangeSprite()
	{
		for (int i = 0; i < this.background_layer.Length; i++)
		{
			this.background_layer[i].sprite = this.sprite[i];
		}
	}

	public void BlackOut(bool black)
	{
		if (black)
		{
			for (int i = 0; i < this.background_layer.Length; i++)
			{
				this.background_layer[i].color = this.blackOutColor;
			}
			for (int j = 0; j < this.Child_Object.Length; j++)
			{
				this.Child_Object[j].GetComponent<SpriteRenderer>().color = this.blackOutColor;
			}
		}
		else if (this.Darkchanger)
		{
			// With dark mode on, this restores night sprites and the child tint, but leaves the
			// background layer colors as they are.
			this.Dark_changer(true);
		}
		else
		{
			for (int k = 0; k < this.background_layer.Length; k++)
			{
				this.background_layer[k].color = this.currentColor;
			}
			for (int l = 0; l < this.Child_Object.Length; l++)
			{
				this.Child_Object[l].GetComponent<SpriteRenderer>().color = this.currentColor;
			}
		}
	}

	public void Child_BlackOut(bool black)
	{
		if (black)
		{
			for (int i = 0; i < this.Child_Object.Length; i++)
			{
				this.Child_Object[i].GetComponent<SpriteRenderer>().color = this.blackOutColor;
			}
		}
		else
		{
			for (int j = 0; j < this.Child_Object.Length; j++)
			{
				this.Child_Object[j].GetComponent<SpriteRenderer>().color = this.currentColor;
			}
		}
	}

	/// <summary>
	/// The flag is set first so that a later BlackOut(false) knows which state to restore.
	/// </summary>
	public void Dark_changer(bool black)
	{
		if (black)
		{
			this.Darkchanger = true;
			this.change_Dark();
			this.Child_BlackOut(true);
		}
		else
		{
			this.Darkchanger = false;
			this.change_bright();
			this.Child_BlackOut(false);
		}
	}

	public bool Dark_Use_Check()
	{
		return this.Darkchanger;
	}

	public void change_Dark()
	{
		for (int i = 0; i < this.background_layer.Length; i++)
		{
			this.background_layer[i].sprite = this.nighttime[i];
		}
	}

	public void change_bright()
	{
		for (int i = 0; i < this.background_layer.Length; i++)
		{
			this.background_layer[i].sprite = this.daytime[i];
		}
	}

	/// <summary>
	/// Only the background layers take the fever tint, and turning it off sets them back to
	/// currentColor, whatever tint they had before.
	/// </summary>
	public void TurnOnFeverSymtom()
	{
		for (int i = 0; i < this.background_layer.Length; i++)
		{
			this.background_layer[i].color = this.Fever_Color;
		}
	}

	public void TurnOffFeverSymtom()
	{
		for (int i = 0; i < this.background_layer.Length; i++)
		{
			this.background_layer[i].color = this.currentColor;
		}
	}

	public void setActive_false()
	{
		// The check covers an array that was never assigned.
		if (this.active_object != null)
		{
			foreach (GameObject gameObject in this.active_object)
			{
				gameObject.SetActive(false);
			}
		}
	}

	public void setActive_true()
	{
		if (this.active_object != null)
		{
			foreach (GameObject gameObject in this.active_object)
			{
				gameObject.SetActive(true);
			}
		}
	}
}
