/*
 * Lists the cards from a gacha draw in grids and marks which characters are new. Cards with UR
 * rank get an extra effect. Init fills the grids once. OK, preceded by an inventory-full alert for
 * premium draws with gifts, runs the stored callback and then destroys this popup.
 */
using UnityEngine;
using Shield.Dialog;
using System.Linq;
using System.Collections.Generic;
using UniRx;

namespace Shield.Gacha
{
	public class GachaGettingCharacter : MonoBehaviour
	{
		[SerializeField]
		UIGrid baseGrid;
		[SerializeField]
		UIGrid additionalGrid;
		[SerializeField]
		GameObject cardTemplate;
		[SerializeField]
		GameObject newFlag;

		GachaEffector.ResultCall buttonOKDelegate;
		bool existGift;

		public GachaMode gachaMode { get; private set; }

		public void Init( List<CharacterInventoryItem> gachaCharacters, bool existGift, GachaMode gachaMode,
		                  GachaEffector.ResultCall buttonOKDelegate )
		{
			this.existGift = existGift;
			this.gachaMode = gachaMode;
			this.buttonOKDelegate = buttonOKDelegate;

			int i = 0;

			// The template is kept active while it is cloned so each copy starts active, and it is
			// hidden again after the loop.
			cardTemplate.SetActive( true );

			var characters = CheckNew( gachaCharacters );

			foreach( var character in characters )
			{
				UIGrid grid;
				// Premium draws put cards 0 to 4 in baseGrid and the rest in additionalGrid; a
				// 10-card premium draw splits 5 and 5. All other modes use baseGrid only.
				if( gachaMode == GachaMode.Premium && i >= 5 )
				{
					grid = additionalGrid;
				}
				else
				{
					grid = baseGrid;
				}

				// newFlag is switched to this card's new state just before the template is cloned.
				newFlag.SetActive( character.Item2 );
				MainCardFrame testCard = NGUITools.AddChild(grid.gameObject, cardTemplate).GetComponent<MainCardFrame>();
				testCard.SetCard( character.Item1, true );
				testCard.UpdateDepth(3);
				grid.Reposition();

				CharacterData data = TableManager.Instance.GetDataByKey<CharacterData>(character.Item1.templateId);
				// The rank comes from the table row keyed by templateId. A UR card gets an effect
				// parented to it at zero offset and unit scale.
				if( data.rank == CharacterData.CardRank.UR )
				{
					GameObject effect = Instantiate( ObjectLoader.Load( "effect/Gacha/URback_P", false ) ) as GameObject;
					effect.transform.parent = testCard.gameObject.transform;
					effect.gameObject.transform.localPosition = Vector3.zero;
					effect.gameObject.transform.localScale = Vector3.one;
				}
				i++;
			}

			cardTemplate.SetActive( false );
		}
		
		// 캐릭터 상세 팝업
		public void CharacterDetail( string characterId )
		{
		}
		
		public void OK()
		{
			// Only the premium-with-gift case shows the alert, and the alert's OK runs
			// BackAndDestroy.
			if( gachaMode == GachaMode.Premium && existGift == true )
			{
				new Shield.Dialog.DialogTools( "InventoryFull", "InventoryFullMoveToGiftBox", DialogType.Alert, BackAndDestroy, null );
			}
			else
			{
				BackAndDestroy();
			}
		}
		
		void BackAndDestroy()
		{
			buttonOKDelegate();

			// Unity's overloaded null check skips Destroy when this object has already been
			// destroyed by the time the callback returns.
			if( this != null && gameObject != null )
			{
				Destroy( gameObject );
			}
		}

		List<Tuple<CharacterInventoryItem, bool>> CheckNew( List<CharacterInventoryItem> gachaCharacters )
		{
			List<Tuple<CharacterInventoryItem, bool>> newList = new List<Tuple<CharacterInventoryItem, bool>>();
			foreach( var character in gachaCharacters )
			{
				bool isNew = false;
				int accountCharacterInventoryCount =
					GetCharacterCountByTemplateId( AccountManager.Instance.Account.CharacterInventory.Values,
				                               character.templateId );
				int resultCharacterInventoryCount =
					GetCharacterCountByTemplateId( gachaCharacters,
					                               character.templateId );
				if( accountCharacterInventoryCount == resultCharacterInventoryCount )
				{
					isNew = true;
				}
				newList.Add( new Tuple<CharacterInventoryItem, bool>( character, isNew ) );
			}
			return newList;
		}

		int GetCharacterCountByTemplateId( Dictionary<string, CharacterInventoryItem>.ValueCollection collection, string templateId )
		{
			return	collection.Where( (it) => it.templateId == templateId ).Count();
		}

		int GetCharacterCountByTemplateId( List<CharacterInventoryItem> collection, string templateId )
		{
			return	collection.Where( (it) => it.templateId == templateId ).Count();
		}
	}
}
