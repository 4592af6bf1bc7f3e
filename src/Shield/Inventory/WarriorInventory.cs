/*
 * Builds a grid of character entries from the account's character inventory and sets each entry's
 * click behaviour depending on whether multi-select is on. RefreshInventory reuses existing
 * entries matched by characterId, creates missing ones from a template, and rebuilds
 * protectedCharacterList on every pass. OnCharacterDetail stores the clicked entry in
 * itemDetailObject before switching scenes, and OnEnable reads it on return to resync that entry's
 * protect state, then clears it. BlockProtectedCharacter and UnblockProtectedCharacter switch the
 * selectability of the entries gathered by the last refresh.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Shield.Inventory {
	/// <summary>
	/// 英雄仓库的功能类
	/// 包括显示仓库，多选道具，以及详情，方法引用自父类
	/// </summary>
	public class WarriorInventory : BaseInventory {
		/// <summary>
		/// 保护的英雄列表
		/// </summary>
		private List<GameObject> protectedCharacterList = new List<GameObject>();

		/// <summary>
		/// 选择的被动角色物体
		/// </summary>
		private GameObject selectedBaseCharacterObject;

		#region 初始
		/// <summary>
		/// 每次激活时，同步详情界面返回后的保护状态
		/// </summary>
		private void OnEnable() {
			// 初始化显示个数
			itemSelector.SetMaxSelectCount(maxSelectCount);
			// itemDetailObject is set only by OnCharacterDetail, so a non-null value means the
			// view is returning from a detail scene where the protect flag may have changed.
			if (itemDetailObject != null) {
				// 如果是保护的，加入保护列表，否则从中删除
				if (itemDetailObject.GetComponent<CharacterElement>().character.isProtect) {
					// The Exists check keeps an already protected entry from being listed twice.
					if (!protectedCharacterList.Exists(a => a == itemDetailObject))
						protectedCharacterList.Add(itemDetailObject);
					itemDetailObject.GetComponent<CharacterElement>().ShowProtectImage();
				} else {
					protectedCharacterList.Remove(itemDetailObject);
					itemDetailObject.GetComponent<CharacterElement>().HideProtectImage();
				}
				// Refreshing and then re-sorting keeps the labels and the order in step with the
				// new flag.
				RefreshInventory();
				SortItemList(sort);
				// 千万注意，不然可能bug
				itemDetailObject = null;
			}
		}

		/// <summary>
		/// 初始入口
		/// </summary>
		private void Start() {
            // The capacity is read before the base initialisation coroutine starts.
            maxItemCount = AccountManager.Instance.Account.inventory.characterInventoryMaxCount;
			StartCoroutine(InitializeBase());
		}

		/// <summary>
		/// 按获得时间排序并刷新仓库
		/// </summary>
		public override void Initialize() {
			sort = Sort.ObtainTime;
			RefreshInventory();
		}
		#endregion

		/// <summary>
		/// 由于没有任何捷径实现刷新，只能循环遍历了
		/// </summary>
		public void RefreshInventory() {
			// 清空保护列表
			protectedCharacterList.Clear();
			foreach (var character in AccountManager.Instance.Account.CharacterInventory.Values) {
				// 去道具列表寻找，如果已经存在，则不再创建
				var itemObject = itemList.Find(data => data.GetComponent<CharacterElement>().character.characterId == character.characterId);
				CharacterElement element = null;
				if (itemObject == null) {
					itemObject = NGUITools.AddChild(grid.gameObject, ObjectLoader.Load("Prefabs/UI/Inventory/ItemTemplate", false) as GameObject);
					element = itemObject.AddComponent<CharacterElement>();
					element.Factory(itemObject.GetComponent<BaseElement>());
					// The template's BaseElement is handed to Factory first and then destroyed
					// immediately, not at the end of the frame.
					GameObject.DestroyImmediate(itemObject.GetComponent<BaseElement>());
					element.SetData(character);
					itemList.Add(itemObject);
					// Only the first 41 created entries start active: when the 42nd is added,
					// Count is 42 and the entry is hidden.
					itemObject.SetActive(itemList.Count < 42 ? true : false);
				} else {
					element = itemObject.GetComponent<CharacterElement>();
				}
				// The label is reset first, and the branches below decide which label, if any, to
				// show.
				element.HideStateLabel(true);
				if (isMultiSelect) {
					element.RegisterOnClickDelegate(SelectItem);
					element.RegisterLongTimePressDelegate(null);
				} else {
					element.RegisterOnClickDelegate(OnCharacterDetail);
					element.RegisterLongTimePressDelegate(OnCharacterDetail);
				}
				// 如果角色被装备，则显示为正在使用
				if (AccountManager.Instance.Account.party.isEquiped(character.characterId)) {
					// In multi-select an equipped character gets no click handler, so it cannot be
					// picked. In single mode it still opens its details.
					if (isMultiSelect) {
						element.RegisterOnClickDelegate(null);
					}
					element.ShowStateLabel(Localization.Get("Using"), hintColor: BaseElement.skyBlue, toCenter: isMultiSelect);
				} else if (character.isProtect) {
					element.GetComponent<CharacterElement>().ShowProtectImage();
					protectedCharacterList.Add(itemObject);
					if (isMultiSelect) {
						element.RegisterOnClickDelegate(null);
						element.ShowStateLabel(Localization.Get("CannotSelect"), hintColor: BaseElement.red, toCenter: true);
					}
				}
				// In the accessory scene every entry is enabled, and protected entries have their
				// label hidden.
				if (SceneManager.Instance.CurrentSceneName == SceneName.ACCESSORY) {
					// 配件界面全部解除禁用
					element.EnableItem();
					if (character.isProtect) {
						// 隐藏状态标签
						element.HideStateLabel(true);
					}
				}
			}
		}

		/// <summary>
		/// 角色详情
		/// </summary>
		public void OnCharacterDetail(GameObject characterObject) {
			if (characterObject.GetComponent<CharacterElement>().character != null) {
				// The entry is remembered so that OnEnable can resync it after the detail scene
				// returns.
				itemDetailObject = characterObject;
				SceneManager.Instance.SetCharacterDetailData(characterObject.GetComponent<CharacterElement>().character);
				if (SceneManager.Instance.CurrentSceneName == SceneName.ACCESSORY) {
					SceneManager.Instance.GoTo(SceneName.CHARACTERDETAILACCESSORY);
				} else {
					SceneManager.Instance.GoTo(SceneName.CHARACTERDETAILINFO);
				}
			}
		}

		/// <summary>
		/// 排序
		/// </summary>
		public void SortInventory() {
			SortItemList(sort);
		}

		/// <summary>
		/// 选择角色，如果当前处于多选状态，则加入列表，否则进入详情
		/// </summary>
		public void SelectItem(GameObject item) {
			// The entry is remembered so that UnblockProtectedCharacter can restore its click
			// handler.
			selectedBaseCharacterObject = item;
			if (isMultiSelect) {
				itemSelector.Select(item);
			} else {
				OnCharacterDetail(item);
			}
		}
		
		/// <summary>
		/// 禁用已经保护的（王座）
		/// </summary>
		public void BlockProtectedCharacter() {
			foreach (var item in protectedCharacterList) {
				item.GetComponent<CharacterElement>().RegisterOnClickDelegate(null);
				item.GetComponent<CharacterElement>().ShowStateLabel(Localization.Get("CannotSelect"), hintColor: BaseElement.red, toCenter:true);
			}
		}

		/// <summary>
		/// 重置已经保护（王座）
		/// </summary>
		public void UnblockProtectedCharacter() {
			// Only the last selected entry gets SelectItem back. Protected entries keep the null
			// handler set by BlockProtectedCharacter.
			if (selectedBaseCharacterObject != null) {
				selectedBaseCharacterObject.GetComponent<CharacterElement>().RegisterOnClickDelegate(SelectItem);
			}
			foreach (var item in protectedCharacterList) {
				// OnEnable can add an equipped character to the list. Such entries get the Using
				// label back, and all other entries lose their label.
				if (item != null && AccountManager.Instance.Account.party.isEquiped(item.GetComponent<CharacterElement>().character.characterId)) {
					// 显示为正在使用
					item.GetComponent<CharacterElement>().ShowStateLabel(Localization.Get("Using"), hintColor: BaseElement.skyBlue, toCenter: true);
				} else if (item != null) {
					item.GetComponent<CharacterElement>().HideStateLabel(true);
				}
			}
		}
	}
}
