/*
 * One row of the stone shop. Init shows the product's name, price and icon and reads the player's
 * spending cap. The purchase button rechecks the stone count limit and the cap before handing the
 * product id to IABManager. A waiting board from PurchaseStonePopup covers the screen from the
 * click until the purchase ends or is refused.
 */
using UnityEngine;
using Shield;
using Shield.Dialog;

public class PurchaseStoneElement : MonoBehaviour
{
    #region Unity
    public PurchaseStonePopup purchaseStonePopup;
    public UILabel title;
    public UILabel price;
    public UI2DSprite stoneIconIamge;
    public GameObject purchaseButton;
    public GameObject newBadge;
    #endregion

    #region Private
    InAppProductData product;
    /// <summary>
    /// Cash cap taken from the stored age range; -1 means no cap.
    /// </summary>
    int limitCash;
    #endregion

    #region Public Method
    public void Init(InAppProductData product, bool isNewProduct = false)
    {
        this.product = product;
        title.text = product.productName;
        price.text = product.price.ToString() + " " + product.currency;

        stoneIconIamge.sprite2D = ObjectLoader.Load("Image/Shop/" + product.imageName) as Sprite;

        newBadge.SetActive(isNewProduct);

        UpdateUserLimitCash();
    }

    public void UpdateUserLimitCash()
    {
        // SelectAgePopup stores the age per nickname; 0 means no answer yet and falls through to
        // the last branch.
        int userAge = PlayerPrefs.GetInt(AccountManager.Instance.Account.nickname + "_UserAge", 0);

        if(userAge == (int)SelectAgePopup.AgeRange.MoreThan20Age)
        {
            limitCash = -1;
        }
        else if(userAge == (int)SelectAgePopup.AgeRange.Between16And19Age)
        {
            limitCash = 20000;
        }
        else if (userAge == (int)SelectAgePopup.AgeRange.LessThan16Age)
        {
            limitCash = 5000;
        }
        else
        {
            limitCash = -1;
        }
    }

    public void onPurchaseButton()
    {
        // Read again here because the age popup may have been answered after Init ran.
        UpdateUserLimitCash();

        //加算カウント検証
        if( AccountManager.Instance.Account.GetStone() + product.productAmount > 99999999)
        {
            // Refuses when the stone count after the purchase would pass 99,999,999.
            new DialogTools("CashStoneMax", "CashStoneMaxContent", DialogType.Alert);
            return;
        }

        purchaseStonePopup.CreateWaitingBoard();

        //年齢制限検証
        CServer.Instance.Shop.GetCumulativePurchasedCash((CResponse response) =>
        {
            // Only a positive cap is checked; with a cap of 5000, cash of 4800 and a price of 300
            // the sum is 5100, so the alert is shown and the board removed.
            if(limitCash > 0 && AccountManager.Instance.Account.cash.Value + product.price > limitCash)
            {
                //天井に達したのでウィンドウ表示
                new DialogTools("PaymentOver", "PaymentOverDescription", DialogType.Alert);
                purchaseStonePopup.DestroyWaitingBoard();
                return;
            }

            //天井に達していないので、APIを叩く
            IABManager.Instance().postEventDelegate = purchaseStonePopup.DestroyWaitingBoard;
            // The delegate set just above lets IABManager remove the waiting board once the
            // purchase flow reports back.
            IABManager.Instance().PurchaseItem(product.productId);
            Debug.Log("onPurchaseButton()");
        });
    }
    #endregion
}
