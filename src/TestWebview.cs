/*
 * On start, opens a titled debug popup web view from the configured path, then loads a fixed page
 * in it.
 */
using UnityEngine;

public class TestWebview : MonoBehaviour
{
    void Start()
    {
        SingletonMonoBehaviour<WebviewManager>.Instance.CreatePopup(
            "Title", Configuration.WEBVIEW_DEBUGWINDOW_PATH, null, () =>
            {
            });
		SingletonMonoBehaviour<WebviewManager>.Instance.LoadUrl("https://www.google.co.jp/", null);
    }
}
