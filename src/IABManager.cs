using UnityEngine;

/// <summary>
/// The game's bridge to the platform store (in-app billing) for stone packs. PurchaseItem asks the
/// store; its answer comes back as a message to OnPurchaseSucceeded (paid, with the store's receipt, which
/// the server checks before crediting the stones) or OnPurchaseFailed, not a button's. Either way postEventDelegate
/// runs once the purchase is over. No store SDK is linked in this build, so the store answers every
/// request as not paid; only a test's own message to OnPurchaseSucceeded marks a purchase paid.
/// </summary>
public class IABManager : MonoBehaviour
{
    public delegate void PostEventDelegate();

    public PostEventDelegate postEventDelegate;

    static IABManager instance;

    bool initialized;

    /// <summary>The product being bought, null when no purchase is in progress.</summary>
    public string pendingProductId { get; private set; }

    public static IABManager Instance()
    {
        if (instance == null)
        {
            GameObject go = new GameObject("IABManager");
            DontDestroyOnLoad(go);
            instance = go.AddComponent<IABManager>();
        }
        return instance;
    }

    /// <summary>
    /// Connects to the store; called once from the title screen.
    /// </summary>
    public void Init()
    {
        if (initialized)
        {
            return;
        }
        initialized = true;
        pendingProductId = null;
        Debug.Log("IABManager.Init()");
    }

    public void PurchaseItem(string productId)
    {
        if (!initialized || pendingProductId != null)
        {
            Debug.LogWarning("IABManager.PurchaseItem refused: " + (initialized ? "a purchase is in progress" : "not initialized"));
            Finish();
            return;
        }
        pendingProductId = productId;
        Debug.Log("IABManager.PurchaseItem : " + productId);
        // The store answers after this call returns.
        Invoke("StoreAnswer", 0f);
    }

    void StoreAnswer()
    {
        if (pendingProductId != null)
        {
            OnPurchaseFailed("not paid");
        }
    }

    /// <summary>
    /// Store answer: paid. The receipt (JSON naming the productId) goes to the server, which
    /// credits the cash stones.
    /// </summary>
    void OnPurchaseSucceeded(string receipt)
    {
        Debug.Log("IABManager.OnPurchaseSucceeded : " + receipt);
        pendingProductId = null;
        CServer.Instance.Shop.BuyStone(receipt, (r) =>
        {
            Finish();
        });
    }

    /// <summary>
    /// Store answer: cancelled or refused; nothing is bought.
    /// </summary>
    void OnPurchaseFailed(string error)
    {
        Debug.Log("IABManager.OnPurchaseFailed : " + error);
        pendingProductId = null;
        Finish();
    }

    void Finish()
    {
        PostEventDelegate callback = postEventDelegate;
        postEventDelegate = null;
        if (callback != null)
        {
            callback();
        }
    }
}
