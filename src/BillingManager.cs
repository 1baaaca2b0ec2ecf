/*
 * Wraps Google in-app billing in a persistent hidden singleton that turns the plugin's static
 * events into per-request callbacks. Callers assign publicKey, call Install to initialize the
 * service, then start a purchase, an inventory query or a consume. Each request stores its success
 * and failure callbacks in shared fields, overwriting those of any earlier request, so only one
 * outstanding request is tracked. A purchase finishes in two steps: the purchase-succeeded event
 * triggers a consume of the same product, and only the consume result reaches the caller. Query
 * and consume requests also raise a flag that a coroutine waits on until a result event clears it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Prime31;

public class BillingManager : SingletonMonoBehaviour<BillingManager>
{
    public static string publicKey { get; set; }

    /// <summary>
    /// Runs once before the type is first used and, when isInstance is false, creates a hidden host
    /// object carrying the component, so the manager exists without being placed in a scene.
    /// </summary>
    static BillingManager()
    {
        if (!isInstance)
        {
            GameObject instance = new GameObject("BillingManager");
            instance.hideFlags = HideFlags.HideInHierarchy;
            instance.AddComponent<BillingManager>();
        }
    }

    private System.Action<object> mOnSuccess;
    private System.Action<string, bool> mOnFailed;
    private System.Action<object> mOnTransactionSuccess;
    private System.Action mOnRefreshReceiptSuccess;
    private System.Action<string, bool> mOnRefreshReceiptFailed;
    private bool mExitAsyncProccess;

    /// <summary>
    /// DontDestroyOnLoad keeps the host object, its event subscriptions and any pending callbacks
    /// alive across scene loads.
    /// </summary>
    void Awake()
    {
        base.Awake();
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Only the registered instance unbinds the billing service, so destroying a duplicate
    /// component does not disconnect the live one.
    /// </summary>
    protected override void OnDestroy()
    {
        if (this == Instance)
        {
            Uninstall();
        }
        base.OnDestroy();
    }

    /// <summary>
    /// Each subscription here is matched by a removal in OnDisable; without that pairing a
    /// re-enabled component would receive every event twice.
    /// </summary>
    private void OnEnable()
    {
        GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
        GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
        GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
        GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
        GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
        GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
        GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
        GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
    }

    private void OnDisable()
    {
        // Remove all event handlers
        GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
        GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
        GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
        GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompleteAwaitingVerificationEvent;
        GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
        GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
        GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
        GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
    }

    /// <summary>
    /// publicKey must be assigned before this call, since init receives its current value.
    /// </summary>
    public static void Install()
    {
        GoogleIAB.init(publicKey);
        // Enables/disables the IAB debug log
        GoogleIAB.enableLogging(false);
        // auto verify receipt signatures
        GoogleIAB.setAutoVerifySignatures(true);
    }

    public static void Uninstall()
    {
        GoogleIAB.unbindService();
    }

    /// <summary>
    /// Replaces any stored callbacks. onSuccess fires only after the bought product has been
    /// consumed, and it receives the consumed purchase.
    /// </summary>
    public void BuyItem(string productId, string developerPayload, System.Action<object> onSuccess, System.Action<string, bool> onFailed)
    {
        this.mOnSuccess = onSuccess;
        this.mOnFailed = onFailed;

        GoogleIAB.purchaseProduct(productId, developerPayload);
    }

    void billingSupportedEvent()
    {
    }

    /// <summary>
    /// The bool passed to the failure callback is false here and on query failure, and true on
    /// purchase and consume failure.
    /// </summary>
    void billingNotSupportedEvent(string error)
    {
        if (this.mOnFailed != null)
        {
            this.mOnFailed("billingNotSupportedEvent: " + error, false);
        }
    }

    /// <summary>
    /// Only the purchase list reaches the success callback; the SKU details are just logged.
    /// </summary>
    private void queryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
    {
        Utils.logObject(purchases);
        Utils.logObject(skus);

        this.mExitAsyncProccess = false;

        if (this.mOnSuccess != null)
        {
            this.mOnSuccess(purchases);
        }
    }

    /// This function is called when an attempt to query the inventory fails
    void queryInventoryFailedEvent(string error)
    {
        this.mExitAsyncProccess = false;

        if (this.mOnFailed != null)
        {
            this.mOnFailed("queryInventoryFailedEvent: " + error, false);
        }
    }

    /// This function is called after a successful purchase with verification completes
    void purchaseCompleteAwaitingVerificationEvent(string purchaseData, string signature)
    {
    }


    /// <summary>
    /// The caller's result for a purchase comes from the consume events that this call leads to.
    /// </summary>
    void purchaseSucceededEvent(GooglePurchase purchase)
    {
        GoogleIAB.consumeProduct(purchase.productId);
    }

    /// <summary>
    /// Only the error text is forwarded; the response code is dropped.
    /// </summary>
    void purchaseFailedEvent(string error, int response)
    {
        if (this.mOnFailed != null)
        {
            this.mOnFailed("purchaseFailedEvent: " + error, true);
        }
    }

    /// <summary>
    /// The success callback runs before the wait flag is cleared, whereas the failure path clears
    /// the flag first.
    /// </summary>
    void consumePurchaseSucceededEvent(GooglePurchase purchase)
    {
        if (this.mOnSuccess != null)
        {
            this.mOnSuccess(purchase);
        }

        this.mExitAsyncProccess = false;
    }

    void consumePurchaseFailedEvent(string error)
    {
        this.mExitAsyncProccess = false;

        if (this.mOnFailed != null)
        {
            this.mOnFailed("consumePurchaseFailedEvent: " + error, true);
        }
    }

    /// <summary>
    /// The flag is set before the coroutine starts, so its first check sees true and it stays alive
    /// until a query result event clears the flag.
    /// </summary>
    public void QueryInventory(string[] productIds, System.Action<object> onSuccess = null, System.Action<string, bool> onFailed = null)
    {
        this.mOnFailed = onFailed;
        this.mOnSuccess = onSuccess;

        this.mExitAsyncProccess = true;
        StartCoroutine(WaitAsyncProcess());

        GoogleIAB.queryInventory(productIds);
    }

    public void ConsumePurchase(string productId, System.Action<object> onSuccess = null, System.Action<string, bool> onFailed = null)
    {
        this.mOnFailed = onFailed;
        this.mOnSuccess = onSuccess;

        this.mExitAsyncProccess = true;
        StartCoroutine(WaitAsyncProcess());

        GoogleIAB.consumeProduct(productId);
    }

    /// <summary>
    /// Yields one frame at a time and ends on the first frame where the flag is false.
    /// </summary>
    private IEnumerator WaitAsyncProcess()
    {
        while (this.mExitAsyncProccess)
        {
            yield return null;
        }
    }
}
