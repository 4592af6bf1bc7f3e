/*
 * Two character-card inventory screens. LimitBreakInventory builds a grid of cards from the
 * account's character inventory and tracks which cards are protected so they can be labelled
 * unselectable. When a card is picked it becomes the base character, the registered selection-end
 * listener receives it, and the window hides. Start launches the base class's InitializeBase
 * coroutine. MiniTransmissionInventory shows the chosen material characters as scaled-down cards,
 * padded with empty cards up to maxItemCount.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


namespace Shield.Inventory
{
	public class LimitBreakInventory : BaseInventory
	{
		/// <summary>
		/// Card picked last; SelectItem restores its label before replacing it, and OnEnable
		/// re-sorts when it is set.
		/// </summary>
		private GameObject selectedBaseCharacterObject = null;
		/// <summary>
		/// Card objects whose character is protected; rebuilt by Initialize, updated by OnEnable,
		/// and read by BlockProtectedCharacter and UnblockProtectedCharacter.
		/// </summary>
		private List<GameObject> protectedCharacterList = new List<GameObject>() ;  // 저장된 카드(아군은 잠금카드)
		// The listener the scene registers through SetSelectionEndDelegate.
		private SelectionEndDelegate selectItemCallback { get { return this.onSelectionEnd; } }
		
		//--------------------------------------------------
		// 초기 설정
		//--------------------------------------------------
		void Awake()
		{
			this.itemSelector = new ItemSelector();
		}
		
		void OnEnable()
		{
			// Pairs with PopPopup in OnDisable, so each enable and disable cycle pushes and pops
			// exactly one back-button entry.
			BackButtonManager.Instance.PushPopup(this.gameObject, new BackButtonManager.Depth.CloseEventDelegate(this.Back));
			// When a detail card is pending, its protect flag may have changed, so list membership
			// and the protect icon are synced to character.isProtect; the Exists check keeps the
			// card from being added twice.
			if( this.itemDetailObject != null ){
				if(this.itemDetailObject.GetComponent<CharacterElement>().character.isProtect){
					if( !this.protectedCharacterList.Exists(a=>a==this.itemDetailObject) )
						this.protectedCharacterList.Add(this.itemDetailObject);
					this.itemDetailObject.GetComponent<CharacterElement>().ShowProtectImage();
				}
				else {
					this.protectedCharacterList.Remove(this.itemDetailObject);
					this.itemDetailObject.GetComponent<CharacterElement>().HideProtectImage();
				}
				SortItemList(this.sort, SortType.None);
				// Cleared so the same card is not synced again on the next enable.
				this.itemDetailObject = null;
			}
		   
		   if( this.selectedBaseCharacterObject != null )
				SortItemList(this.sort, SortType.None) ;
		}
		
		void OnDisable()
		{
			BackButtonManager.Instance.PopPopup();
		}
		
		void Start()
		{
			this.maxItemCount = AccountManager.Instance.Account.inventory.characterInventoryMaxCount;
			this.sort = Sort.ObtainTime;
			StartCoroutine(this.InitializeBase(true));
		}
		
		public void TurnOnInventory()
		{
			this.gameObject.SetActive(true);
		}
		//--------------------------------------------------
		// 초기화.
		//--------------------------------------------------
		public override void Initialize()
		{
			// Cleared first so a repeated Initialize does not keep stale card objects.
			protectedCharacterList.Clear() ;
		
			foreach(CharacterInventoryItem item in AccountManager.Instance.Account.CharacterInventory.Values)
			{
				// templateId가 없는 경우가 존재.
				if( item.characterId == string.Empty || !TableManager.Instance.GetDataByKey<CharacterData>(item.templateId).canEquip ) continue;
				
				// UI Prefab 생성.
				GameObject obj = NGUITools.AddChild(this.grid.gameObject, ObjectLoader.Load("Prefabs/UI/Inventory/ItemTemplate", false) as GameObject);
				// Factory is given the prefab's BaseElement, so this call must stay before
				// DestroyImmediate removes that component.
				CharacterElement component = obj.AddComponent<CharacterElement>();
				component.Factory(obj.GetComponent<BaseElement>());
				Object.DestroyImmediate(obj.GetComponent<BaseElement>());
			   
				// information setting
				component.SetData(item);
				
				// event handler setting
				component.RegisterOnClickDelegate(this.SelectItem);
				component.RegisterLongTimePressDelegate(this.OpenDetailPopup);
				
				// 사용중인 캐릭의 경우
				if( AccountManager.Instance.Account.party.isEquiped(item.characterId) )
					component.ShowStateLabel(Localization.Get("Using"), BaseElement.skyBlue, false);
				
				// 장기간 보존캐릭의 경우
				if( item.isProtect )
					protectedCharacterList.Add(obj) ;
				
				// Count is taken after adding, so cards 1 to 41 stay active and the 42nd card
				// onward starts inactive.
				itemList.Add(obj);
				
				// 최적화 장치
				obj.SetActive( itemList.Count < 42 );
			}
		}
		
		//--------------------------------------------------
		// 개별 아이템 선택 시 수행되는 내용
		//--------------------------------------------------
		public void SelectItem( GameObject item )
		{
			SoundManager.Instance.OKSoundPlay();
			
			// The previous selection's label goes back to "Using" if the character is in the
			// party, otherwise it is hidden.
			if( this.selectedBaseCharacterObject != null && this.selectedBaseCharacterObject.GetComponent<CharacterElement>() != null ) {
				// 사용중인 경우
				if( AccountManager.Instance.Account.party.isEquiped(this.selectedBaseCharacterObject.GetComponent<CharacterElement>().character.characterId))
					this.selectedBaseCharacterObject.GetComponent<CharacterElement>().ShowStateLabel(Localization.Get("Using"), BaseElement.skyBlue, false);
				else
					this.selectedBaseCharacterObject.GetComponent<CharacterElement>().HideStateLabel(true);
			}
			// The new card is taken out of itemSelector, passed to the listener if one is
			// registered, labelled "Selecting", and then Back hides the window.
			this.selectedBaseCharacterObject = item;
			this.itemSelector.RemoveItem(item);
			
			if( this.selectItemCallback != null )
				this.selectItemCallback(item);
			item.GetComponent<CharacterElement>().ShowStateLabel(Localization.Get("Selecting"),BaseElement.dodgerBlue, false);
				
			Back();
		}
		
		//--------------------------------------------------
		// 컨텐츠 윈도우에서 역할 배치 윈도우로 돌아가기
		//--------------------------------------------------
		public override void Back()
		{			
			this.gameObject.SetActive(false);
		}
		
		public void RefreshElement(CharacterInventoryItem newItem)
		{
			// Finds the card by characterId; nothing happens if no card matches.
			GameObject component = FindElementObjectByObjectId(newItem.characterId) ;
			if( component != null )
				component.GetComponent<CharacterElement>().SetData(newItem) ;
		}
		
		public void BlockProtectedCharacter()
		{
			foreach (GameObject item in this.protectedCharacterList) {
				// Every protected card gets a red "CannotSelect" label, whether or not it is in
				// the party.
				item.GetComponent<CharacterElement>().ShowStateLabel(Localization.Get("CannotSelect"), BaseElement.red, true);
			}
		}
		//--------------------------------------------------
		// 보존 캐릭에 대한 잠금 제거.
		//--------------------------------------------------
		public void UnblockProtectedCharacter()
		{
			foreach (GameObject item in this.protectedCharacterList) {
				// Undoes BlockProtectedCharacter with the same rule SelectItem uses: "Using" for
				// party members, otherwise the label is hidden.
				if( AccountManager.Instance.Account.party.isEquiped(item.GetComponent<CharacterElement>().character.characterId))
					item.GetComponent<CharacterElement>().ShowStateLabel(Localization.Get("Using"), BaseElement.skyBlue, false);
				else
					item.GetComponent<CharacterElement>().HideStateLabel(true);
			}
		}
	}
	
	
	//--------------------------------------------------
	// 전이 재료 선택 인벤토리
	//--------------------------------------------------
	public class MiniTransmissionInventory : BaseMiniInventory
	{
		public TransmissionInventory enhanceInven ;
		/// <summary>
		/// Cards whose CharacterElement supplies the characters shown; replaced by
		/// ResetMaterialCharacter.
		/// </summary>
		public List<GameObject> selectedMaterialCharacterList ;
	
		public GameObject itemTemplate;
		
		//--------------------------------------------------
		// Init part.
		//--------------------------------------------------
		void Start()
		{
			StartCoroutine(this.Init());
		}
		
		//--------------------------------------------------
		// 강화 할 때 선택된 캐릭에 대한 리스트 생성.
		//--------------------------------------------------
		public IEnumerator Initialize()
		{
			// Initialize. Selected item
			foreach(GameObject selectedItemObj in this.selectedMaterialCharacterList)
			{
				// Entries with no character or an empty characterId get no card.
				CharacterInventoryItem selectedItem = selectedItemObj.GetComponent<CharacterElement>().frameMaker.character ;
				if( selectedItem == null || string.IsNullOrEmpty(selectedItem.characterId) ) continue;
				
				GameObject temp = NGUITools.AddChild(this.grid.gameObject, this.itemTemplate);
				temp.SetActive(true);
				temp.transform.localScale = new Vector3( 0.7f, 0.7f, 0.7f ) ;
				temp.name = selectedItem.characterId ;
				MainCardFrame itemElement = temp.GetComponent<MainCardFrame>();
				itemElement.SetCard( selectedItem, true );     
				itemList.Add(temp);
			}
			
			// The yields spread the card creation over several frames.
			yield return null;
			
			// Initialize. empty element
			if( itemList.Count < maxItemCount ) {
				// itemList does not grow inside this loop, so with maxItemCount 5 and 2 selected
				// cards it adds 3 empty cards.
				for( int i=0; i<maxItemCount-itemList.Count; i++ ) {
					GameObject temp = NGUITools.AddChild(this.grid.gameObject, this.itemTemplate);
					temp.SetActive(true);
					temp.transform.localScale = new Vector3( 0.7f, 0.7f, 0.7f ) ;
					temp.GetComponent<MainCardFrame>().SetEmptyCard();
					emptyList.Add(temp);
				}
			}
			
			yield return null;
			
			// Runs after all children are added, so the grid lays out both filled and empty cards.
			this.grid.Reposition();
			
			yield return null;
		}
		
		// UI Refresh
		public void ResetMaterialCharacter(List<GameObject> selectedCharacterList)
		{
			// Clears the old cards before the list is swapped and Initialize is restarted, so the
			// grid is rebuilt from the new selection.
			ClearList();
			this.selectedMaterialCharacterList = selectedCharacterList;					
			StartCoroutine(Initialize());
		}
	}

}
