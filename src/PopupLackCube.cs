/*
 * Shows a shortage count built from a format text id and closes on either button; button 1 also
 * opens the shop once closing has finished. The callback given to Open routes to OnClickButton(0),
 * which only closes.
 */
using UnityEngine;
using UnityEngine.UI;


public class PopupLackCube : PopupBase {
    [HeaderAttribute("--不足數量")]
    [SerializeField] private Text m_LackText = null;

    private static System.Action<PopupBase> bnd;

    private static readonly string LACK_FORMAT = "common_item_count_ko";

    public void Init(string _title, int _lackNum) {
        m_LackText.text = string.Format(GlobalText.GetText(LACK_FORMAT), _lackNum);
        Open(_title, () => {
            OnClickButton(0);
        });
    }

    protected override void OnClickButton(int num) {
        SoundManager.PlaySE(2u);
        base.OnClickButton(num);

        if (num == 1) {
            // Subscribed to the end of closing, so the shop opens only after this popup is gone.
            onEndCloseEvent += (PopupBase _) => {
                ShopManager.OpenShop();

            };
        }

        OnEnter();
    }

    public void OnEnter() {
        SoundManager.PlaySE(6u);
        Close();
    }

}
