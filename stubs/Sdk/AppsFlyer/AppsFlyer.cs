// Stand-in for the AppsFlyer SDK (AppsFlyer): logs each call to standard error and sends nothing.
using System;
using System.Collections.Generic;
using System.Linq;

public class AppsFlyer
{
    /// <summary>
    /// The key is ignored and not even logged, here and in setAppsFlyerKey, while the AppsFlyer
    /// plugin hands it to its SDK to identify the app.
    /// </summary>
    public static void init(string devKey)
    {
        Log("init");
    }

    public static void setAppsFlyerKey(string key)
    {
        Log("setAppsFlyerKey");
    }

    public static void setAppID(string appleAppId)
    {
        Log("setAppID " + appleAppId);
    }

    public static void setCurrencyCode(string currencyCode)
    {
        Log("setCurrencyCode " + currencyCode);
    }

    public static void setCustomerUserID(string id)
    {
        Log("setCustomerUserID " + id);
    }

    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
    {
        string text = eventValues == null ? string.Empty
            : string.Join(" ", eventValues.Select(p => p.Key + "=" + p.Value));
        Log("trackRichEvent " + eventName + (text.Length > 0 ? " " + text : string.Empty));
    }

    static void Log(string text)
    {
        Console.Error.WriteLine("[AppsFlyer] " + text);
    }
}
