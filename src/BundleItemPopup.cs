/*
 * Lists the contents of one shop bundle. SetData finds the bundle with the matching id in the
 * account's ShopBundleList and clones the template under the grid once per reward. Each clone gets
 * its reward through BundleItemElement.SetData, and the scroll view is reset afterwards.
 */
using UnityEngine;
using Shield;

public class BundleItemPopup : MonoBehaviour {
    #region Unity
    [SerializeField] UIScrollView scrollview;
    [SerializeField] UIGrid grid;
    [SerializeField] GameObject itemTemplate;
    #endregion

    #region Public
    public GameObject purchaseButton;
    #endregion

    #region Private
    RewardData[] bundleItems;
    #endregion

    #region Public Method
    public void SetData(string bundleShopItemId)
    {
        foreach (ShopBundleList.ItemData item in AccountManager.Instance.Account.ShopBundleList)
        {
            if(string.Compare(bundleShopItemId, item.bundleShopItemId) == 0)
            {
                Debug.Log("bundleShopItemId : " + bundleShopItemId);
                bundleItems = item.itemList;
                break;
            }
        }

        for (int i = 0; i < bundleItems.Length; i++)
        {
            GameObject go = NGUITools.AddChild(grid.gameObject, itemTemplate);
            go.SetActive(true);
            // Rewards without a template id, such as currency rewards, are named by their type
            // instead.
            go.name = bundleItems[i].templateId == null ? bundleItems[i].type : bundleItems[i].templateId;
            go.GetComponent<BundleItemElement>().SetData(bundleItems[i]);
        }

        // Runs after all children are added, so the view is repositioned for the filled list.
        scrollview.ResetPosition();
    }

    public void Close()
    {
        Destroy(this.gameObject);
    }
    #endregion
}
