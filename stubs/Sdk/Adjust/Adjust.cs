// Stand-in for the Adjust SDK (com.adjust.sdk.Adjust): logs each tracked event to standard error and
// sends nothing. The rest of com.adjust.sdk is in src/com/adjust/sdk.
using System;

namespace com.adjust.sdk
{
    public class Adjust
    {
        public static void trackEvent(AdjustEvent adjustEvent)
        {
            Console.Error.WriteLine("[Adjust] trackEvent " + (adjustEvent == null ? "null" : adjustEvent.ToString()));
        }
    }
}
