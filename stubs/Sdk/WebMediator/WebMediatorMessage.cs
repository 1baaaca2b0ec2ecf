// Stand-in for unity-webview-integration (WebMediatorMessage): a message from the device web view,
// "path?key=value&key2=value2", split into its path and its unescaped arguments.
using System;
using System.Collections;

public class WebMediatorMessage
{
    public string path;
    public Hashtable args;

    public WebMediatorMessage(string rawMessage)
    {
        string[] split = (rawMessage ?? string.Empty).Split(new[] { '?' }, 2);
        path = split[0];
        args = new Hashtable();
        if (split.Length > 1)
        {
            foreach (string pair in split[1].Split('&'))
            {
                if (pair.Length == 0)
                {
                    continue;
                }
                string[] elems = pair.Split(new[] { '=' }, 2);
                args[elems[0]] = elems.Length > 1 ? Uri.UnescapeDataString(elems[1].Replace('+', ' ')) : string.Empty;
            }
        }
    }
}
