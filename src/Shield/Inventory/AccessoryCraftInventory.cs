/*
 * Builds a grid with one element per accessory template that the table marks as craftable, and
 * greys out each element the account cannot afford in materials or gold. Initialize loads the
 * accessory table and fills the grid. Clicking an element opens a craft popup, and that popup
 * calls RefreshInventory again after crafting so the enabled states are rebuilt.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Shield.Inventory
{
	public class AccessoryCraftInventory : BaseInventory
	{
		/// <summary>
		/// Keyed by string and filled from the accessory table in Initialize. Every refresh walks
		/// all of its values.
		/// </summary>
		private Dictionary<string, AccessoryData> allAccessory = new Dictionary<string, AccessoryData>();

		private void Awake()
		{
			itemSorter.setLabel = false;
		}

		private void Start()
		{
			sort = Sort.Rank;
			StartCoroutine(InitializeBase());
		}

		public override void Initialize()
		{
			allAccessory = TableManager.Instance.GetTableTypeValue<AccessoryData>();

			sort = Sort.Rank;
			RefreshInventory();
		}

		/// <summary>
		/// Can run more than once. Elements that already exist are matched and reused, and only
		/// templates with no element yet get a new one.
		/// </summary>
		public void RefreshInventory()
		{
			foreach (var accessoryData in allAccessory.Values)
			{
				if (accessoryData.canCraft == false)
				{
					continue;
				}
				// Matches on templateId, so each craftable template gets at most one element.
				GameObject obj = itemList.Find(data => data.GetComponent<AccessoryElement>().accessoryData.templateId == accessoryData.templateId);
				AccessoryElement element = null;

				if (obj == null)
				{
					obj = NGUITools.AddChild(grid.gameObject, ObjectLoader.Load("Prefabs/UI/Inventory/ItemTemplate") as GameObject);
					element = obj.AddComponent<AccessoryElement>();
					element.Factory(obj.GetComponent<BaseElement>());
					// Factory is given the prefab's BaseElement before that component is
					// destroyed, so afterwards only the AccessoryElement remains on the object.
					DestroyImmediate(obj.GetComponent<BaseElement>());
					element.SetData(accessoryData);
					itemList.Add(obj);
					// Count is read after the Add, so the first 41 elements created start active
					// and the 42nd and later start inactive.
					obj.SetActive(itemList.Count < 42);
				}
				else
				{
					element = obj.GetComponent<AccessoryElement>();
				}

				element.RegisterOnClickDelegate(SelectItem);
				element.RegisterLongTimePressDelegate(OpenDetailPopup);

				// The element is re-enabled before the checks, so one that was disabled on an
				// earlier refresh becomes usable once its conditions are met.
				element.EnableItem();
				
				foreach (var material in accessoryData.craftCondition)
				{
					if (string.IsNullOrEmpty(material.templateId))
					{
						continue;
					}

					MaterialInventoryItem item = AccountManager.Instance.Account.inventory.FindMaterialByTemplateId(material.templateId);

					if (item == null || item.count < material.count)
					{
						element.DisableItem();

						// The first short material is enough to disable the element, so the rest
						// are not checked.
						break;
					}
				}

				// Checked even if materials already disabled the element.
				if (AccountManager.Instance.Account.gold.Value < GetCraftGold(accessoryData))
				{
					element.DisableItem();
				}
			}
			maxItemCount = itemList.Count;
		}

		
		public void SelectItem(GameObject item)
		{
			GameObject popup = NGUITools.AddChild(gameObject.transform.parent.gameObject, ObjectLoader.Load("Prefabs/UI/Accessory/Craft") as GameObject);
			popup.GetComponent<Shield.Accessory.AccessoryCraft>()
				.SetAccessories(item.GetComponent<AccessoryElement>().accessoryData);
			popup.GetComponent<Shield.Accessory.AccessoryCraft>().calledAfterCraft = RefreshInventory;
		}

		/// <summary>
		/// The rank adds 10000 to 50000 and a flat 50000 is always added. For example SR gives
		/// 30000 + 50000 = 80000, and a rank with no case gives 50000.
		/// </summary>
		private int GetCraftGold(AccessoryData accessoryData)
		{
			int cost = 0;

			switch (accessoryData.rank)
			{
			case CharacterData.CardRank.N:
				cost = 10000;
				break;
			case CharacterData.CardRank.R:
				cost = 20000;
				break;
			case CharacterData.CardRank.SR:
				cost = 30000;
				break;
			case CharacterData.CardRank.SSR:
				cost = 40000;
				break;
			case CharacterData.CardRank.UR:
				cost = 50000;
				break;
			}

			cost += 50000;

			return cost;
		}
	}
}
