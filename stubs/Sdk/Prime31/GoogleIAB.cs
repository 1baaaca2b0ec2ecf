// Stand-in for the Prime31 Google In-App Billing plugin (Prime31.GoogleIAB): a store that answers
// unpaid. Billing is supported and the inventory is empty; every purchase ends in
// GoogleIABManager.purchaseFailedEvent as cancelled by the user. Only a test's own call to
// TestSucceedNextPurchase makes the next purchase go through. Answers come on the next frame.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UniRx.Operators;

namespace Prime31
{
    public static class GoogleIAB
    {
        const int ResponseUserCanceled = 1;

        static readonly List<GooglePurchase> owned = new List<GooglePurchase>();
        static string packageName = "app";
        static bool succeedNextPurchase;
        static int orderCount;

        public static void init(string publicKey)
        {
            Log("init");
            FrameTimers.Post(GoogleIABManager.RaiseBillingSupported);
        }

        /// <summary>
        /// Ignored here; in Prime31 this switches the plugin's own logging on or off.
        /// </summary>
        public static void enableLogging(bool shouldLog)
        {
        }

        /// <summary>
        /// Ignored here, and no signature is ever checked. With this on, Prime31 checks each
        /// purchase's signature against the key given to init.
        /// </summary>
        public static void setAutoVerifySignatures(bool shouldVerify)
        {
        }

        public static void unbindService()
        {
            Log("unbindService");
        }

        public static void queryInventory(string[] skus)
        {
            Log("queryInventory " + (skus == null ? string.Empty : string.Join(",", skus)));
            List<GooglePurchase> purchases = owned.ToList();
            // The requested skus only reach the log. The SKU details list is always empty here,
            // while Prime31 answers with the details of the skus asked for.
            FrameTimers.Post(() => GoogleIABManager.RaiseQueryInventorySucceeded(purchases, new List<GoogleSkuInfo>()));
        }

        public static void purchaseProduct(string sku, string developerPayload)
        {
            if (!succeedNextPurchase)
            {
                Log("purchaseProduct " + sku + ": not paid (user canceled)");
                FrameTimers.Post(() => GoogleIABManager.RaisePurchaseFailed("User canceled (response: 1:User Canceled)", ResponseUserCanceled));
                return;
            }

            succeedNextPurchase = false;
            GooglePurchase purchase = MakePurchase(sku, developerPayload);
            owned.Add(purchase);
            Log("purchaseProduct " + sku + ": paid by the test hook, order " + purchase.orderId);
            FrameTimers.Post(() =>
            {
                GoogleIABManager.RaisePurchaseCompleteAwaitingVerification(purchase.originalJson, purchase.signature);
                GoogleIABManager.RaisePurchaseSucceeded(purchase);
            });
        }

        public static void consumeProduct(string sku)
        {
            GooglePurchase purchase = owned.FirstOrDefault(p => p.productId == sku);
            if (purchase == null)
            {
                Log("consumeProduct " + sku + ": not owned");
                FrameTimers.Post(() => GoogleIABManager.RaiseConsumePurchaseFailed("Item not owned (response: 8:Item not owned)"));
                return;
            }

            owned.Remove(purchase);
            Log("consumeProduct " + sku);
            FrameTimers.Post(() => GoogleIABManager.RaiseConsumePurchaseSucceeded(purchase));
        }

        /// <summary>
        /// Test hook: the next purchaseProduct call is paid (purchaseSucceededEvent with a new
        /// purchase) instead of cancelled. Only tests call this; no setting or start does.
        /// </summary>
        public static void TestSucceedNextPurchase()
        {
            succeedNextPurchase = true;
        }

        static GooglePurchase MakePurchase(string sku, string developerPayload)
        {
            orderCount++;
            long time = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            string orderId = "TEST.ORDER." + orderCount.ToString(CultureInfo.InvariantCulture);
            string token = "test-token-" + orderCount.ToString(CultureInfo.InvariantCulture);
            Dictionary<string, object> json = new Dictionary<string, object>();
            json["packageName"] = packageName;
            json["orderId"] = orderId;
            json["productId"] = sku;
            json["developerPayload"] = developerPayload ?? string.Empty;
            json["purchaseTime"] = time;
            json["purchaseState"] = 0;
            json["purchaseToken"] = token;
            string originalJson = System.Text.Json.JsonSerializer.Serialize(json);

            Dictionary<string, object> dict = new Dictionary<string, object>(json);
            dict["type"] = "inapp";
            dict["signature"] = "test-signature";
            dict["originalJson"] = originalJson;
            return new GooglePurchase(dict);
        }

        static void Log(string text)
        {
            Console.Error.WriteLine("[GoogleIAB] " + text);
        }
    }
}
