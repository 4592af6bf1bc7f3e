/*
 * Fills one shop row from an ItemData: name, price, currency icon, picture and purchase handler.
 * For items with a purchase limit it also shows a badge with the end date and the purchases left,
 * and greys out the button once none remain. The last two public methods only log the string they
 * receive.
 */
using System;
using UnityEngine;

public class ShopItemElement : MonoBehaviour
{
    [SerializeField]
    private UI2DSprite itemImage;

    [SerializeField]
    private UILabel itemName;

    [SerializeField]
    private UILabel itemCount;

    [SerializeField]
    private UILabel itemPrice;

    [SerializeField]
    private UI2DSprite itemBuyType;

    [SerializeField]
    private GameObject purchaseButton;

    [SerializeField]
    private GameObject limitedBadge;

    [SerializeField]
    private UILabel limitedDate;

    [SerializeField]
    private UILabel remainCount;

    public void Init(ShopBundleList.ItemData data)
    {
        // A null product name shows as "noname".
        this.itemName.text = ((data.productName != null) ? data.productName : "noname");
        this.itemPrice.text = data.price.ToString();
        // Only the four known buy types map to an icon name; any other type gives an empty name,
        // so the path becomes just "Image/icon_".
        this.itemBuyType.sprite2D = ObjectLoader.Load("Image/icon_" + this.GetBuyTypeImageName(data.buyType), false) as Sprite;
        // A sprite already set on the data wins; only without one is the image loaded from
        // Image/Shop plus iconImagePath.
        this.itemImage.sprite2D = ((!((UnityEngine.Object)data.spriteImage != null)) ? (ObjectLoader.Load("Image/Shop/" + data.iconImagePath, false) as Sprite) : data.spriteImage);
        this.purchaseButton.GetComponent<ExtButton>().onClick.Add(data.buttonEvent);
        // A limit of zero or less means unlimited: the badge is hidden and the button's touchable
        // state is left as it was.
        if (data.buyLimit > 0)
        {
            this.limitedBadge.SetActive(true);
            // The end date shows as month/day hour:minute, followed by the localized EndDate text.
            this.limitedDate.text = data.endDate.ToString("MM/dd HH:mm") + Localization.Get("EndDate");
            // Remaining count is clamped at zero; a limit of 3 with 1 bought shows 2, while 5
            // bought shows 0 and the button turns grey.
            int num = (data.buyLimit - data.boughtCount <= 0) ? 0 : (data.buyLimit - data.boughtCount);
            this.remainCount.text = Localization.Get("RemainCount") + " " + num.ToString() + Localization.Get("COUNT");
            if (num > 0)
            {
                GameButtons.SetButtonTouchable(this.purchaseButton, true, Color.white, true);
            }
            else
            {
                GameButtons.SetButtonTouchable(this.purchaseButton, false, Color.gray, true);
            }
        }
        else
        {
            this.limitedBadge.SetActive(false);
        }
    }

    private string GetBuyTypeImageName(string buyType)
    {
        string result = string.Empty;
        switch (buyType)
        {
            case "gold":
                result = "gold";
                break;
            case "stone":
                result = "cashStone";
                break;
            case "gachaPoint":
                result = "gachaPoint";
                break;
            case "raidPoint":
                result = "raidPoint";
                break;
        }
        return result;
    }

    public void onFinishedGoogleIAB(string sku)
    {
        Debug.Log("onFinishedGoogleIAB(sku) : " + sku);
    }

    public void GetProductList(string json)
    {
        Debug.Log("GetProductList(json) : " + json);
    }
}
