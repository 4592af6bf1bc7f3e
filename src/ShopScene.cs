/*
 * Runs a shop screen. On start it downloads a banner texture and an icon sprite for each shop
 * bundle that lacks one, then starts the base scene and the item list. A bundle purchase goes from
 * a popup button through a stone balance check to a server call, and success reloads the item
 * list. Inventory extension and AP/BP recovery each show a confirm dialog whose callback needs at
 * least one stone before calling the server; too few stones leads to the stone purchase popup. The
 * inventoryType field carries the inventory chosen by an Extend method into GoExtension's server
 * callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Shield.Account;

public class ShopScene : BaseScene
{
	//--------------------------
	// define.
	//--------------------------

	//--------------------------
	// valiable.
	//--------------------------
	[SerializeField]
	List<GameObject>		TabList;
	[SerializeField]
	List<GameObject>		ViewList;
	[SerializeField]
	ShopItemList		shopItemList;
	[SerializeField]
	GameObject			bannerObject;
	/// <summary>
	/// Static, so the banner is downloaded once and reused by later ShopScene instances; Init only
	/// fetches it while it is still null.
	/// </summary>
	static Texture shopBanner;

    /// <summary>
    /// Set by ExtendCharacterInventory or ExtendAccessoryInventory and read later inside
    /// GoExtension's response callback, so it holds whichever Extend call ran last before the
    /// response arrives.
    /// </summary>
    Shield.Inventory.InventoryType inventoryType;

	//--------------------------
	//	method.
	//--------------------------
	void Start()
	{
		// Init waits on downloads with yield, so it must run as a coroutine rather than a plain
		// call.
		StartCoroutine( Init() );
	}

	IEnumerator Init()
	{
		if( shopBanner == null )
		{
			WWW www = new WWW( Configuration.Instance.GetUrl( Configuration.Instance.CommonConfig.shopBannerPath ) );
			yield return www;
			shopBanner = www.texture;
		}
		bannerObject.GetComponent<UITexture>().mainTexture = shopBanner;

		var shopBundleList = AccountManager.Instance.Account.shopBundleList.getShopBundleList();
		int shopBundleCount = shopBundleList.Count;
		// Bundles that already hold a sprite are skipped, so each bundle object downloads its icon
		// at most once; downloads are awaited one after another, not in parallel.
		for( int i = 0; i < shopBundleCount; ++i )
		{
			var bundleData = shopBundleList[i];
			if( bundleData.spriteImage != null )
			{
				continue;
			}
			var bundleWWW = new WWW( Configuration.Instance.GetUrl( bundleData.iconImagePath ) );
			yield return bundleWWW;
			// The sprite spans the whole downloaded texture with a centered pivot, e.g. a 128x64
			// texture gives rect (0,0,128,64) and pivot (0.5,0.5).
			bundleData.spriteImage = Sprite.Create( bundleWWW.texture, new Rect( 0, 0, bundleWWW.texture.width, bundleWWW.texture.height ), new Vector2( 0.5f, 0.5f ) );
		}

		// Runs only after every download above has finished, so the base scene and item list start
		// with the banner and all bundle icons in place.
		base.Start();
        shopItemList.Init();
	}

	// convert a sprite to a Texture2D
	Texture2D textureFromSprite(Sprite sprite){
		// Comparing widths finds a sprite cut from a larger texture, such as an atlas: e.g. a
		// 64-pixel-wide sprite in a 256-wide texture gets its pixels copied into a new texture
		// sized to the sprite rect; otherwise the sprite's own texture is returned unchanged.
		if( sprite.rect.width != sprite.texture.width ){
			var newText = new Texture2D( (int)( sprite.rect.width ), (int)sprite.rect.height );
			var newColors = sprite.texture.GetPixels( (int)sprite.textureRect.x,  (int)sprite.textureRect.y, (int)sprite.textureRect.width, (int)sprite.textureRect.height );
			newText.SetPixels(newColors);
			newText.Apply();
			return newText;
		} else
			return sprite.texture;
	}

	//--------------------------
	//	método.
	//--------------------------
	public void ShowItemList( GameObject obj )
	{
	}

	//--
	/// <summary>
	/// Raises the bundle item button event.
	/// </summary>
	/// <param name="bundleShopItemId">Bundle shop item identifier.</param>
	public void onBundleItemButton( string bundleShopItemId )
	{
		Debug.Log( "onBundleItemButton()" );

		// The popup is instantiated as a child of this scene's object, so it lives under the
		// shop's hierarchy.
		var obj = NGUITools.AddChild( base.gameObject, ObjectLoader.Load( "Prefabs/UI/BundleItemPopup" ) as GameObject );

		obj.GetComponent<BundleItemPopup>().SetData( bundleShopItemId );
		// The lambda captures the id; it sends the purchase request and closes the popup at once,
		// without waiting for the server's response.
		obj.GetComponent<BundleItemPopup>().purchaseButton.GetComponent<ExtButton>().onClick.Add ( new EventDelegate(() =>
		{
			PurchaseBundleItem( bundleShopItemId );
			obj.GetComponent<BundleItemPopup>().Close();
		}));
	}

	//--
	/// <summary>
	/// Purchases the bundle item.
	/// </summary>
	/// <param name="bundleShopItemId">Bundle shop item identifier.</param>
	public void PurchaseBundleItem( string bundleShopItemId )
	{
		//--
		// get list of bundled packages
		var pBundlePackage = AccountManager.Instance.Account.ShopBundleList.Find( ( ShopBundleList.ItemData a ) =>
		{
			return a.bundleShopItemId == bundleShopItemId;
		});
		if( null == pBundlePackage )
		{
			// An id with no matching bundle ends the purchase silently, with no dialog.
			return;
		}

		// if using a stone for payment, The required number of stone is confirmed.
		if( 0 == string.Compare( pBundlePackage.buyType, "stone" ) )
		{
			if( AccountManager.Instance.Account.GetStone() < pBundlePackage.price )
			{
				// Confirming this dialog calls onPurchaseStoneButton, which opens the stone
				// purchase popup.
				new Shield.Dialog.DialogTools( string.Empty, "StoneNotEnoughGoToShop", Shield.Dialog.DialogType.Confirm, onPurchaseStoneButton );
				return;
			}
		}

		// shop API call..
		Debug.Log("PurchaseBundleItem(bundleShopItemId) : " + bundleShopItemId );
		// On response a completion alert is shown, and its callback runs shopItemList.Init to
		// rebuild the item list.
		CServer.Instance.Shop.BuyBundleShopItem( bundleShopItemId, ( CResponse r ) =>
		{
			Debug.Log( "Succeed Purchase BundleItem." );
			// reload commodity list.
			new Shield.Dialog.DialogTools( "PurchaseComplete", "PurchaseCompleteDescription", Shield.Dialog.DialogType.Alert, shopItemList.Init );
		});

	}

	//--
	public void onPurchaseStoneButton()
	{
		Debug.Log("onPurchaseStoneButton()");
		OpenPurchaseStonePopup( this.gameObject );
	}
	
	//--
	/// <summary>
	/// Opens the purchase stone popup.
	/// </summary>
	public static void OpenPurchaseStonePopup( GameObject parent, PurchaseStonePopup.CloseEventDelegate closeEventDelegate = null )
	{
		var obj = NGUITools.AddChild( parent, ObjectLoader.Load( "Prefabs/UI/PurchaseStonePopup" ) as GameObject );
		// Placed at the world origin regardless of where the parent sits.
		obj.transform.position = Vector3.zero;
		obj.GetComponent<PurchaseStonePopup>().Init();
		// The popup's closeEventDelegate is replaced only when a delegate is passed, so a null
		// argument leaves its own value in place.
		if( closeEventDelegate != null )
		{
			obj.GetComponent<PurchaseStonePopup>().closeEventDelegate = closeEventDelegate;
		}
		// Registered with the back button manager so the back button closes this popup via its
		// Close method.
		BackButtonManager.Instance.PushPopup( parent, obj.GetComponent<PurchaseStonePopup>().Close );
	}

	//--
	/// <summary>
	/// Close this instance.
	/// </summary>
	public override void Close()
	{
		base.Close();
	}

	//--
	/// <summary>
	/// Extends the character inventory.
	/// </summary>
	public void ExtendCharacterInventory()
	{
		// At or above the configured limit the extension is refused with an alert and
		// inventoryType is left unchanged.
		if( AccountManager.Instance.Account.inventory.characterInventoryMaxCount >= Configuration.Instance.CommonConfig.limitCharacterInventoryCount )
		{
			new Shield.Dialog.DialogTools( string.Empty, "CanNotExtendInventory", Shield.Dialog.DialogType.Alert );
			return;
		}

        inventoryType = Shield.Inventory.InventoryType.Character;

		string sCieMessage = Localization.Get( "ConfirmExtendCardInventory" );
        if( sCieMessage.Contains( "^value" ) )
        {
			// The dialog shows the new capacity as the current max plus 5, e.g. a max of 50
			// replaces "^value" with "55".
			int nValue = AccountManager.Instance.Account.inventory.characterInventoryMaxCount + 5;
			sCieMessage = sCieMessage.Replace( "^value", nValue.ToString() );
        }

		new Shield.Dialog.DialogTools( "ExtendCardInventory", sCieMessage, Shield.Dialog.DialogType.SymbolConfirm, ConfirmExtension );
	}

	//--
	/// <summary>
	/// Extends the accessory inventory.
	/// </summary>
	public void ExtendAccessoryInventory()
	{
		if( AccountManager.Instance.Account.inventory.accessoryInventoryMaxCount >= Configuration.Instance.CommonConfig.limitAccessoryInventoryCount )
		{
			new Shield.Dialog.DialogTools( string.Empty, "CanNotExtendInventory", Shield.Dialog.DialogType.Alert );
			return;
		}

        inventoryType = Shield.Inventory.InventoryType.Accessory;

		string sCieMessage = Localization.Get( "ConfirmExtendAccessoryInventory" );
        if( sCieMessage.Contains( "^value" ) )
        {
			int nValue = AccountManager.Instance.Account.inventory.accessoryInventoryMaxCount + 5;
			sCieMessage = sCieMessage.Replace( "^value", nValue.ToString() );
        }

		new Shield.Dialog.DialogTools( "ExtendAccessoryInventory", sCieMessage, Shield.Dialog.DialogType.SymbolConfirm, ConfirmExtension );
	}

	//--
	/// <summary>
	/// Confirms the extension.
	/// </summary>
	private void ConfirmExtension()
	{
		// if extends of a inventory then required stone is 1.
		if( AccountManager.Instance.Account.GetStone() >= 1 )
		{
			GoExtension();
		}
		//--
		// if there is no stone of the required extension.
		else
		{
			new Shield.Dialog.DialogTools( string.Empty, "StoneNotEnoughGoToShop", Shield.Dialog.DialogType.Confirm, onPurchaseStoneButton );
		}

    }

    //--
    /// <summary>
    /// /extension execute.
    /// </summary>
    private void GoExtension()
    {
        CServer.Instance.Inventory.ExtendInventory(inventoryType, (CResponse r) =>
        {
            // The result message is chosen by inventoryType at response time.
            switch (inventoryType)
            {
                case Shield.Inventory.InventoryType.Character:
                    new Shield.Dialog.DialogTools("ExtendCardInventory", "ExtendedCardInventory", Shield.Dialog.DialogType.Alert);
                    break;
                case Shield.Inventory.InventoryType.Accessory:
                    new Shield.Dialog.DialogTools("ExtendAccessoryInventory", "ExtendedAccessoryInventory", Shield.Dialog.DialogType.Alert);
                    break;
            }
        });
    }

    //--
    /// <summary>
    /// The purchase AP.
    /// </summary>
    private void PurchaseAP()
    {
		//--
		// if there is no stone of the required extension.
		if( AccountManager.Instance.Account.GetStone() < 1 )
		{
			new Shield.Dialog.DialogTools( string.Empty, "StoneNotEnoughGoToShop", Shield.Dialog.DialogType.Confirm, onPurchaseStoneButton );
            return;
		}

		// liberation execution.
        int previousAP = AccountManager.Instance.Account.AP.Value;
        CServer.Instance.User.ChargeAP( "stone", ( CResponse r ) =>
        {
            // The success message and Close run only when the response has no error; on error
            // nothing is shown.
            if ( false == r.isError )
            {
                string szDemandWeight = "UseSomethingForRecoveryAP";
                string szVarString = Localization.Get( szDemandWeight );
                if ( szVarString.Contains( "^name" ) )
                {
                    // "^name" is filled with the localized stone name before "^previousAP" is
                    // replaced.
                    szVarString = szVarString.Replace( "^name", Localization.Get("HOKUTOSTONE") );
                }
				if( szVarString.Contains( "^previousAP" ) )
				{
					szVarString = szVarString.Replace( "^previousAP", previousAP.ToString() );
				}
                new Shield.Dialog.DialogTools( string.Empty, szVarString, Shield.Dialog.DialogType.SymbolAlert );

				// Closes the shop scene once the recovery alert is raised.
				Close();
            }
        } );
    }

    //--
    /// <summary>
    /// The purchase BP.
    /// </summary>
    private void PurchaseBP()
    {
		//--
		// if there is no stone of the required extension.
		if( AccountManager.Instance.Account.GetStone() < 1 )
		{
			new Shield.Dialog.DialogTools( string.Empty, "StoneNotEnoughGoToShop", Shield.Dialog.DialogType.Confirm, onPurchaseStoneButton );
			return;
		}
		
		// liberation execution.
        int previousBP = AccountManager.Instance.Account.BP.Value;
		CServer.Instance.User.ChargeBP( "stone", ( CResponse r ) =>
		{
			// Same flow as PurchaseAP, with "^previousBP" as the placeholder.
			if( false == r.isError )
			{
                string szDemandWeight = "UseSomethingForRecoveryBP";
                string szVarString = Localization.Get( szDemandWeight );
                if ( szVarString.Contains( "^name" ) )
                {
                    szVarString = szVarString.Replace( "^name", Localization.Get("HOKUTOSTONE") );
                }
				if( szVarString.Contains( "^previousBP" ) )
				{
					szVarString = szVarString.Replace( "^previousBP", previousBP.ToString() );
				}
				new Shield.Dialog.DialogTools( string.Empty, szVarString, Shield.Dialog.DialogType.SymbolAlert );

				Close();
			}
		} );
	}

    //--
    /// <summary>
    /// Create AP Shortage Popup.
    /// </summary>
    public void CreateAPShortagePopup()
    {
		// Confirming runs PurchaseAP, which checks the stone balance before charging.
		new Shield.Dialog.DialogTools( "USECONFIRM", "UseStoneForRecoveryAP", Shield.Dialog.DialogType.SymbolConfirm, PurchaseAP );
    }

    //--
    /// <summary>
    /// Create BP Shortage Popup.
    /// </summary>
    public void CreateBPShortagePopup()
    {
		// Confirming runs PurchaseBP, which checks the stone balance before charging.
		new Shield.Dialog.DialogTools( "USECONFIRM", "UseStoneForRecoveryBP", Shield.Dialog.DialogType.SymbolConfirm, PurchaseBP );
    }

    //--
    /// <summary>
    /// Raises the banner button event.
    /// </summary>
    public void OnBannerButton()
    {
        // Only logs the press.
        Debug.Log ("OnBannerButton()");
    }

}
