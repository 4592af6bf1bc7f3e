/*
 * Lists the account's equippable characters as grid tiles and lets the player fill the slots of a
 * deck thumbnail, keeping tiles, slots and cost warnings in step. In multi-select mode a tap goes
 * to the thumbnail's own selection. In single-select mode a tap fills the slot at
 * selectedDeckIndex, marks the tile as in use and puts a tweener marker on it. Tiles are matched
 * to deck entries by GameObject name, which CharacterElement sets to the character id. The back
 * button entry is pushed on enable and popped on disable.
 */
using UnityEngine;
using System.Linq;
using Shield.Dialog;

namespace Shield
{
	namespace Inventory
	{
		public class DeckEditInventory : BaseInventory
		{
			public DeckThumbnail thumbnail;
			public GameObject buttonComplete;

			/// <summary>
			/// The one tweener marker on the grid tile whose character holds the slot being edited;
			/// each replacement destroys the old marker first.
			/// </summary>
			private GameObject currentDeckEditThumbnailTweener = null;
			/// <summary>
			/// Deck contents by slot, where null or id-less entries are empty slots. In
			/// single-select mode selectedDeckIndex must be a valid index into this array.
			/// </summary>
			public CharacterInventoryItem[] existingThumbnailList;
			public int selectedDeckIndex;

			void OnEnable()
			{
				BackButtonManager.Instance.PushPopup(gameObject, new BackButtonManager.Depth.CloseEventDelegate(Back));

				// A leftover marker is removed on enable only in multi-select mode.
				if (currentDeckEditThumbnailTweener != null && isMultiSelect)
				{
					DestroyImmediate(currentDeckEditThumbnailTweener.gameObject);
					currentDeckEditThumbnailTweener = null;
				}

				// A non-null itemDetailObject causes one re-sort with the current sort and is then
				// cleared, so the next enable skips the re-sort.
				if (itemDetailObject != null)
				{
					SortItemList(sort, SortType.None);
					itemDetailObject = null;
				}
			}

			void OnDisable()
			{
				BackButtonManager.Instance.PopPopup();
			}

			void Start()
			{
				maxItemCount = AccountManager.Instance.Account.inventory.characterInventoryMaxCount;
				sort = Sort.Rank;

				StartCoroutine(InitializeBase(true));
			}

			public override void Initialize()
			{
				if (thumbnail == null)
				{
					// The thumbnail is created only once; later Initialize calls only refresh the
					// grid.
					GameObject thumbnailObj = NGUITools.AddChild(this.gameObject, (ObjectLoader.Load("Prefabs/UI/DeckThumbnail", false) as GameObject));

					#region : Set  Thumbnails
					thumbnail = thumbnailObj.GetComponent<DeckThumbnail>();
					thumbnail.deckEditInventory = this;
					thumbnail.buttonClear.GetComponent<ExtButton>().onClick.Add(new EventDelegate(delegate
					{
						ClearThumbnail();
					}));
					#endregion
				}

				RefreshInventory();
			}

			public void RefreshInventory()
			{
				foreach (CharacterInventoryItem character in AccountManager.Instance.Account.CharacterInventory.Values)
				{
					#region : show just canEquip chracters.

					// Characters without an id, or whose table row forbids equipping, are not
					// listed.
					if (string.IsNullOrEmpty(character.characterId))
						continue;

					if (TableManager.Instance.GetDataByKey<CharacterData>(character.templateId).canEquip == false)
						continue;

					#endregion

					#region : Show itemList

					// Existing tiles are reused by character id, so a refresh creates tiles only
					// for characters not yet in the grid.
					GameObject itemObj = itemList.Find(delegate (GameObject data)
					{
						return data.GetComponent<CharacterElement>().character.characterId == character.characterId;
					});

					CharacterElement element = null;
					if (itemObj == null)
					{
						itemObj = NGUITools.AddChild(grid.gameObject, (ObjectLoader.Load("Prefabs/UI/Inventory/ItemTemplate", false) as GameObject));
						element = itemObj.AddComponent<CharacterElement>();
						element.Factory(itemObj.GetComponent<BaseElement>());
						// Factory has already copied the template's wiring into the new
						// CharacterElement, so the template's BaseElement is removed at once,
						// leaving one element component on the tile.
						DestroyImmediate(itemObj.GetComponent<BaseElement>());
						element.SetData(character);
						itemList.Add(itemObj);
						// A tile starts active only while the list holds fewer than 42 items: the
						// tile that brings the count to 41 is shown, and the one that brings it to
						// 42 is hidden.
						itemObj.SetActive((itemList.Count < 42));
					}
					else
						element = itemObj.GetComponent<CharacterElement>();

					// Every listed tile's label and disable board are reset here, so
					// RefreshThumbnail can mark the in-use tiles afresh.
					element.HideStateLabel(true);
					element.RegisterOnClickDelegate(SelectItem);
					element.RegisterLongTimePressDelegate(OpenDetailPopup);

					#region : Draw DeckEditThumbnailTweener

					if (isMultiSelect == false)
					{
						if (existingThumbnailList != null && existingThumbnailList[selectedDeckIndex] != null)
						{
							// The marker is placed only while none exists, on the tile whose
							// character already fills the slot being edited.
							if (currentDeckEditThumbnailTweener == null)
							{
								if (character.characterId == existingThumbnailList[selectedDeckIndex].characterId)
								{
									currentDeckEditThumbnailTweener = NGUITools.AddChild(itemObj, ((ObjectLoader.Load("Prefabs/UI/DeckEditThumbnailTweener", false) as GameObject)));
								}
							}
						}
					}
					#endregion

					if (AccountManager.Instance.Account.tutorialProgress < 7)
					{
						// While tutorialProgress is below 7, the tile's drag-scroll is turned off.
						itemObj.GetComponent<UIDragScrollView>().enabled = false;
					}
					#endregion
				}
				ResetGridPosition();
				RefreshThumbnail();
			}

			private void RefreshThumbnail()
			{
				thumbnail.itemSelector = itemSelector;
				thumbnail.userMaxCost = AccountManager.Instance.Account.cost;
				thumbnail.SetData(existingThumbnailList, selectedDeckIndex, isMultiSelect);

				if (existingThumbnailList != null)
				{
					for (int i = 0; i < existingThumbnailList.Length; i++)
					{
						if (existingThumbnailList[i] == null || string.IsNullOrEmpty(existingThumbnailList[i].characterId))
							continue;

						// Find runs its delegate straight away, so reading the loop variable i
						// inside it sees the current slot.
						GameObject selectItem = itemList.Find(delegate (GameObject it)
						{
							return it.GetComponent<CharacterElement>().character.characterId == existingThumbnailList[i].characterId;
						});

						if (selectItem != null)
						{

							// In multi-select mode the tile goes to itemSelector with the slot's
							// cover string; in single-select mode it only shows the Using label
							// and is not greyed.
							if (isMultiSelect)
							{
								selectItem.GetComponent<CharacterElement>().HideStateLabel(true);
								itemSelector.Select(selectItem, thumbnail.coverStrings[i]);
							}
							else
								selectItem.GetComponent<CharacterElement>().ShowStateLabel(Localization.Get("Using"), BaseElement.skyBlue, false);
						}
					}
					ViewCostOver();
				}
			}

			public void ThumbnailsRemoveItem(GameObject selectItem)
			{
				if (selectItem == null)
					return;

				// Tiles are named by character id, so a matching name finds the grid tile for a
				// thumbnail entry, and that tile is then handled exactly like a tap.
				GameObject item = itemList.Find(
					delegate (GameObject it)
					{
						return it.name.Equals(selectItem.name);
					}
				);

				if (item != null)
					SelectItem(item);
			}

			public void SelectItem(GameObject selectedItem)
			{
				SoundManager.Instance.OKSoundPlay();
				if (isMultiSelect)
				{
					thumbnail.Select(selectedItem);
					ViewCostOver();
				}
				else
				{
					// The chosen character already sits in a deck slot, and the branches below
					// either keep it, refuse it, swap it or move it.
					if (thumbnail.IsAlreadySelected(selectedItem))
					{
						GameObject previousThumbnail = thumbnail.itemFrames[selectedDeckIndex];

						// The slot being edited already holds this tile, so nothing changes.
						if (previousThumbnail.name.Equals(selectedItem.name))
							return;

						// 썸네일에 있는 리소스가 없으면, 선택할 수 없다.
						if (previousThumbnail.GetComponentInChildren<CharacterElement>() == null)
						{
							DialogTools dialog = new DialogTools();
							dialog.CreateDialogAlert("Warning", "CharacterAlreadyUse", null);
							return;
						}

						// 같은 덱 안에 선택한 아이템이 있으면 두 썸네일의 정보(CharacterElement)를 서로 바꿔준다.
						if (GetSelectedThumbnailIndex(selectedItem) != -1)
						{
							SwapThumbnail(selectedDeckIndex, GetSelectedThumbnailIndex(selectedItem));
							return;
						}
						else
						{
							//Enable thumbnail's character in list.
							GameObject item = itemList.Find(delegate (GameObject it)
							{
								return it.name.Equals(previousThumbnail.GetComponentInChildren<CharacterElement>().character.characterId);
							});

							// The marker is found by the "(Clone)" suffix Unity gives instantiated
							// prefabs, here the tweener added under the tile.
							if (item.transform.FindChild("DeckEditThumbnailTweener(Clone)") != null)
							{
								DestroyImmediate(item.transform.FindChild("DeckEditThumbnailTweener(Clone)").gameObject);
							}
							item.GetComponent<CharacterElement>().HideStateLabel(true);
							// Delete DeckEditThumbnailTweener.
							if (currentDeckEditThumbnailTweener != null)
								DestroyImmediate(currentDeckEditThumbnailTweener.gameObject);
							// thumbnail.tweener is the marker on the thumbnail slot; it is
							// destroyed here and recreated below on the slot given by
							// GetThumbnailIndex.
							DestroyImmediate(thumbnail.tweener);
							//Refresh thumbnail.
							thumbnail.AddThumbnailAt(selectedItem.GetComponent<CharacterElement>().character, thumbnail.GetThumbnailIndex(selectedItem));
							//Disable selected item and add tweener.
							selectedItem.GetComponent<CharacterElement>().ShowStateLabel(Localization.Get("Using"), BaseElement.skyBlue, false);
							currentDeckEditThumbnailTweener = NGUITools.AddChild(selectedItem, ((ObjectLoader.Load("Prefabs/UI/DeckEditThumbnailTweener", false) as GameObject)));
							thumbnail.tweener = NGUITools.AddChild(thumbnail.thumbnails[thumbnail.GetThumbnailIndex(selectedItem)], ((ObjectLoader.Load("Prefabs/UI/DeckEditThumbnailTweener", false) as GameObject)));
						}
					}
					else
					{
						// Delete previous tweener.
						if (thumbnail.itemFrames[selectedDeckIndex].GetComponentInChildren<CharacterElement>() != null)
						{
							GameObject item = itemList.Find(delegate (GameObject it)
							{
								return it.name.Equals(thumbnail.itemFrames[selectedDeckIndex].GetComponentInChildren<CharacterElement>().character.characterId);
							});

							if (item.transform.FindChild("DeckEditThumbnailTweener(Clone)") != null)
							{
								DestroyImmediate(item.transform.FindChild("DeckEditThumbnailTweener(Clone)").gameObject);
							}
							item.GetComponent<CharacterElement>().HideStateLabel(true);
						}

						// Delete DeckEditThumbnailTweener.
						if (currentDeckEditThumbnailTweener != null)
							DestroyImmediate(currentDeckEditThumbnailTweener.gameObject);

						// The new character replaces whatever held selectedDeckIndex, and its tile
						// gets the Using label and the marker.
						thumbnail.AddThumbnailAt(selectedItem.GetComponent<CharacterElement>().character, selectedDeckIndex);
						//Disable selected item and add tweener.
						selectedItem.GetComponent<CharacterElement>().ShowStateLabel(Localization.Get("Using"), BaseElement.skyBlue, false);
						currentDeckEditThumbnailTweener = NGUITools.AddChild(selectedItem, ((ObjectLoader.Load("Prefabs/UI/DeckEditThumbnailTweener", false) as GameObject)));
					}
				}
			}

			/// <summary>
			/// Swaps the occupants of two thumbnail frames by reparenting their CharacterElement
			/// objects. Each is then placed at its new frame's origin. Both frames must hold a
			/// CharacterElement, and equal indexes return early.
			/// </summary>
			private void SwapThumbnail(int index1, int index2)
			{
				if (index1 == index2)
					return;

				GameObject thumbnail1 = thumbnail.itemFrames[index1].GetComponentInChildren<CharacterElement>().gameObject;
				GameObject thumbnail2 = thumbnail.itemFrames[index2].GetComponentInChildren<CharacterElement>().gameObject;

				thumbnail1.transform.parent = thumbnail.itemFrames[index2].transform;
				thumbnail1.transform.localPosition = Vector3.zero;
				thumbnail2.transform.parent = thumbnail.itemFrames[index1].transform;
				thumbnail2.transform.localPosition = Vector3.zero;
			}

			/// <summary>
			/// Returns the first frame whose first child carries the tile's name, or -1 if no frame
			/// holds it. Empty frames are skipped by the child-count check.
			/// </summary>
			private int GetSelectedThumbnailIndex(GameObject selectedItem)
			{
				for (int i = 0; i < thumbnail.itemFrames.Length; i++)
				{
					if (thumbnail.itemFrames[i].transform.childCount > 0
						&& selectedItem.name.Equals(thumbnail.itemFrames[i].transform.GetChild(0).name))
						return i;

				}
				return -1;
			}

			private void ViewCostOver()
			{
				// In single-select mode, the cost of the character already in the edited slot is
				// subtracted, because the chosen tile would replace it. Multi-select compares
				// against the full current cost.
				int costOfSelected = 0;
				if (isMultiSelect == false)
				{
					if (existingThumbnailList[selectedDeckIndex] != null && string.IsNullOrEmpty(existingThumbnailList[selectedDeckIndex].templateId) == false)
						costOfSelected = TableManager.Instance.GetDataByKey<CharacterData>(existingThumbnailList[selectedDeckIndex].templateId).characterCost;
				}

				// Tiles whose ItemCover is checked are skipped and keep their current cost-over
				// state.
				var selectableItemList = itemList
							.Where(item => item.GetComponent<ItemCover>().isChecked == false)
							.Select(item => item.GetComponent<CharacterElement>());

				// Example: currentCost 30, userMaxCost 40 and a slot holding a cost-5 character. A
				// cost-12 character gives 12 + 30 − 5 = 37 and stays selectable, while a cost-16
				// one gives 41 and is marked over cost.
				var overCostList = selectableItemList.Where(item => (item.characterData.characterCost + thumbnail.currentCost - costOfSelected) > thumbnail.userMaxCost);
				foreach (CharacterElement character in overCostList)
					character.TurnOnCostOver();

				var lessCostList = selectableItemList.Except(overCostList);
				foreach (CharacterElement character in lessCostList)
					character.TurnOffCostOver();
			}

			public void ClearThumbnail()
			{
				SoundManager.Instance.CancleSoundPlay();
				thumbnail.ClearThumbnail();
				ViewCostOver();
			}

			override public void Back()
			{
				if (currentDeckEditThumbnailTweener != null)
					DestroyImmediate(currentDeckEditThumbnailTweener.gameObject);

				// Deactivating runs OnDisable, which pops the back-button entry pushed in
				// OnEnable.
				this.gameObject.SetActive(false);
			}
		}
	}
}
