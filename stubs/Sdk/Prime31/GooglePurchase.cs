// Stand-in for the Prime31 Google In-App Billing plugin (Prime31.GooglePurchase): one purchase as
// the store reports it.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Prime31
{
    public class GooglePurchase
    {
        public enum GooglePurchaseState
        {
            Purchased,
            Canceled,
            Refunded
        }

        public string packageName { get; private set; }
        public string orderId { get; private set; }
        public string productId { get; private set; }
        public string developerPayload { get; private set; }
        public string type { get; private set; }
        public long purchaseTime { get; private set; }
        public GooglePurchaseState purchaseState { get; private set; }
        public string purchaseToken { get; private set; }
        public string signature { get; private set; }
        public string originalJson { get; private set; }

        public GooglePurchase(Dictionary<string, object> dict)
        {
            packageName = Text(dict, "packageName");
            orderId = Text(dict, "orderId");
            productId = Text(dict, "productId");
            developerPayload = Text(dict, "developerPayload");
            type = Text(dict, "type");
            long time;
            if (long.TryParse(Text(dict, "purchaseTime"), NumberStyles.Integer, CultureInfo.InvariantCulture, out time))
            {
                purchaseTime = time;
            }
            int state;
            if (int.TryParse(Text(dict, "purchaseState"), NumberStyles.Integer, CultureInfo.InvariantCulture, out state))
            {
                purchaseState = (GooglePurchaseState)state;
            }
            purchaseToken = Text(dict, "purchaseToken");
            signature = Text(dict, "signature");
            originalJson = Text(dict, "originalJson");
        }

        static string Text(Dictionary<string, object> dict, string key)
        {
            object value;
            if (dict != null && dict.TryGetValue(key, out value) && value != null)
            {
                return Convert.ToString(value, CultureInfo.InvariantCulture);
            }
            return null;
        }

        public override string ToString()
        {
            return "<GooglePurchase> productId: " + productId + ", orderId: " + orderId + ", purchaseState: " + purchaseState;
        }
    }
}
