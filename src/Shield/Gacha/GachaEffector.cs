/*
 * Plays a gacha reveal animation and then shows the result. MakeEffector stores the mode, the
 * drawn characters, the gift flag and a callback. It instantiates a premium or normal effect
 * prefab whose controller receives PopupGachaResult as its finish call. Touch starts the prefab's
 * Animator, Jump forwards to the controller, and Skip goes straight to the result.
 * PopupGachaResult tears the effect down and either shows one character's detail or hands
 * everything to GachaGettingCharacter. Disabling the object destroys any effect that is still
 * alive.
 */
using UnityEngine;
using System.Collections.Generic;
using Spine;

namespace Shield.Gacha
{
	public class GachaEffector : MonoBehaviour
	{
		GameObject gachaEffector;

		[SerializeField]
		BoxCollider collider;
		[SerializeField]
		GameObject touch;
		[SerializeField]
		GameObject touchScreen;
		[SerializeField]
		GameObject skipButton;
		[SerializeField]
		CharacterDetailPrefab characterDetail;
		[SerializeField]
		GameObject gachaCard;
		[SerializeField]
		GameObject youWaShock;
		[SerializeField]
		GameObject miniCardTemplate;

		public GachaMode gachaMode { get; private set; }
		public List<CharacterInventoryItem> gachaCharacters;
		public bool existGift { get; private set; }
		public bool isProgressing { get; private set; }

		ResultCall AfterOKDelegate;

		public delegate void ResultCall();

		public void MakeEffector( GachaMode gachaMode, List<CharacterInventoryItem> gachaCharacters, bool existGift,
		                          ResultCall AfterOKDelegate )
		{
			// isProgressing is set only here and cleared only in OnDisable.
			isProgressing = true;

			this.gachaMode = gachaMode;
			this.gachaCharacters = gachaCharacters;
			this.existGift = existGift;
			this.AfterOKDelegate = AfterOKDelegate;

			touch.SetActive( true );
			skipButton.SetActive( true );

			if( gachaMode == GachaMode.Premium )
			{
				gachaEffector = Instantiate( ObjectLoader.Load( "Prefabs/UI/Gacha/PremiumGachaEffect", false ) ) as GameObject;
				PremiumGachaController controller = gachaEffector.GetComponent<PremiumGachaController>();
				controller.Init( gameObject, gachaCharacters, gachaCard, touchScreen, PopupGachaResult );
				controller.youWaShock = youWaShock;

				// A premium draw of a single character gets no skip button.
				if( gachaCharacters.Count == 1 )
				{
					skipButton.SetActive( false );
				}
			}
			else
			{
				gachaEffector = Instantiate( ObjectLoader.Load( "Prefabs/UI/Gacha/NormalGachaEffect", false ) ) as GameObject;
				NormalGachaController controller = gachaEffector.GetComponent<NormalGachaController>();
				controller.Init( gameObject, gachaCharacters, miniCardTemplate, touchScreen, PopupGachaResult );
			}

			// The new instance's local scale, position and rotation are reset to identity.
			Transform t = gachaEffector.transform;
			t.localScale = Vector3.one;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
		}

		void OnDisable()
		{
			isProgressing = false;
			if( gachaEffector != null )
			{
				Destroy(gachaEffector);
			}
		}

		public void Skip()
		{
			PopupGachaResult();
		}
		
		public void Touch()
		{
			StartGachaEffect();
			touch.SetActive( false );
		}
		
		void StartGachaEffect()
		{
			// The Animator and collider are switched on together here, and PopupGachaResult
			// switches the collider off again.
			Animator animator = gachaEffector.GetComponent<Animator>();
			animator.enabled = true;
			collider.enabled = true;
		}
		
		public void Jump()
		{
			if( gachaMode == GachaMode.Premium )
			{
				gachaEffector.GetComponent<PremiumGachaController>().Jump();
			}
			else
			{
				gachaEffector.GetComponent<NormalGachaController>().Jump();
			}
		}
		
		public void PopupGachaResult()
		{
			skipButton.SetActive( false );
			youWaShock.SetActive( false );
			gachaCard.SetActive( false );
			touchScreen.SetActive( false );
			collider.enabled = false;
			Destroy( gachaEffector );

			// 프리미엄 가챠 확정이 아니면서 뽑은 캐릭터가 1개라면 결과화면을 띄워준다.
			if( gachaMode == GachaMode.Premium && gachaCharacters.Count == 1 )
			{
				// In this branch the callback runs at once, before the detail opens. In the other
				// branch GachaGettingCharacter calls it later, when its OK is pressed. The back
				// button is wired to CloseCharacterDetail, and an alert follows if some characters
				// went to the gift box.
				AfterOKDelegate();

				characterDetail.ShowCharacterDetail( gachaCharacters[0], true, CharacterDetailPrefab.TabType.Character );
				BackButtonManager.Instance.PushPopup( gameObject, CloseCharacterDetail );

				if( existGift == true )
				{
					new Shield.Dialog.DialogTools("InventoryFull", "InventoryFullMoveToGiftBox", Shield.Dialog.DialogType.Alert,
					                              null,
					                              null );
				}
			}
			// 프리미엄 가챠가 3개라면 3개와 함께 결과화면을 띄워준다.
			// 스톤 가챠이면 무조건 이어서 띄워준다.
			else
			{
				GameObject prefab = NGUITools.AddChild(gameObject, ObjectLoader.Load("Prefabs/UI/Gacha/GachaGettingCharacter", false) as GameObject);
				GachaGettingCharacter showPopUp = prefab.GetComponent<GachaGettingCharacter>();
				showPopUp.Init( gachaCharacters, existGift, gachaMode, AfterOKDelegate );
			}
		}

		void CloseCharacterDetail()
		{
			// The back-button entry is popped first, then the detail view is closed.
			BackButtonManager.Instance.PopPopup();
			characterDetail.Close();
		}
	}
}		
