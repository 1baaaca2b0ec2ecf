// Stand-in for the Facebook SDK for Unity (Facebook.Unity.FB): logs each call to standard error and
// sends nothing. Init completes on the next frame; a feed share or a canvas payment answers on the
// next frame with a cancelled result.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UniRx.Operators;

namespace Facebook.Unity
{
    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            Log("Init");
            FrameTimers.Post(() =>
            {
                IsInitialized = true;
                if (onInitComplete != null)
                {
                    onInitComplete();
                }
            });
        }

        /// <summary>
        /// Like every call here, this only logs, even before Init has run. In the Facebook SDK, a
        /// call made before FB.Init has loaded the SDK throws.
        /// </summary>
        public static void ActivateApp()
        {
            Log("ActivateApp");
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            Log("LogAppEvent " + logEvent
                + (valueToSum.HasValue ? " " + valueToSum.Value.ToString(CultureInfo.InvariantCulture) : string.Empty)
                + Describe(parameters));
        }

        public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null)
        {
            Log("LogPurchase " + logPurchase.ToString(CultureInfo.InvariantCulture) + " " + currency + Describe(parameters));
        }

        public static void FeedShare(string toId, Uri link, string linkName, string linkCaption, string linkDescription,
            Uri picture, string mediaSource, FacebookDelegate<IShareResult> callback = null)
        {
            Log("FeedShare " + link + " (cancelled)");
            FrameTimers.Post(() =>
            {
                if (callback != null)
                {
                    callback(new CancelledResult());
                }
            });
        }

        public static class Canvas
        {
            public static void Pay(string product, string action = "purchaseitem", int quantity = 1, int? quantityMin = null,
                int? quantityMax = null, string requestId = null, string pricepointId = null, string testCurrency = null,
                FacebookDelegate<IPayResult> callback = null)
            {
                Log("Canvas.Pay " + product + " (cancelled)");
                FrameTimers.Post(() =>
                {
                    if (callback != null)
                    {
                        callback(new CancelledResult());
                    }
                });
            }
        }

        static string Describe(Dictionary<string, object> parameters)
        {
            if (parameters == null || parameters.Count == 0)
            {
                return string.Empty;
            }
            return " " + string.Join(" ", parameters.Select(p => p.Key + "=" + p.Value));
        }

        static void Log(string text)
        {
            Console.Error.WriteLine("[Facebook] " + text);
        }

        /// <summary>
        /// The answer of a dialog that the user closed: cancelled, no error.
        /// </summary>
        sealed class CancelledResult : IPayResult, IShareResult
        {
            public string Error { get { return null; } }
            public bool Cancelled { get { return true; } }
            public string RawResult { get { return "{\"cancelled\":true}"; } }
        }
    }
}
