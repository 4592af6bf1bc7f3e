/*
 * Lets the player pick up to 10 owned characters and sends their IDs to the server to sell them,
 * closing the scene when the response arrives. The quick bar is moved under the inventory in Start
 * and again on each enable.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class SellScene : BaseScene
{
	public GameObject inventory;
	private List<string> selectedStuff;

	public override void Start()
	{
		base.Start();

		SceneManager.Instance.QuickBar.transform.parent = inventory.transform;
		inventory.SetActive(true);
		selectedStuff = new List<string>(); 
	}

	private void OnEnable()
	{
		SceneManager.Instance.QuickBar.transform.parent = inventory.transform;
	}

	public override void Close()
	{
		base.Close();
	}

	/// <summary>
	/// Toggles an ID: one already chosen is removed, otherwise it is added; IDs not found in the
	/// account's inventory are ignored.
	/// </summary>
	public void selectedCharacter(string characterId)
	{
		CharacterInventoryItem found = AccountManager.Instance.Account.inventory.FindCharacter(characterId);

		if (found != null)
		{
			if (selectedStuff.Contains(characterId))
			{
				selectedStuff.Remove(characterId);
			}
			else
			{
				// 최대 10개
				if (selectedStuff.Count >= 10)
					return;

				selectedStuff.Add(characterId);
			}
		}
	}

	public void sendSell()
	{
		string sell = string.Empty;

		if (selectedStuff.Count > 0)
		{
			sell = JsonMapper.ToJson(selectedStuff);
		}

		Debug.Log(sell);
		CServer.Instance.Character.SellCharacter(selectedStuff, (r) =>
		                                         { Close(); });
	}
}
