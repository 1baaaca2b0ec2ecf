/*
 * Tints a tab button full white when selected and grey (150 of 255 per channel) otherwise, then
 * lets the base class handle the state change.
 */
using UnityEngine;
using UnityEngine.UI;

public class TabItem : BaseTabItem {
    [SerializeField]
    Image m_ButtonImage;

    public override void OnChangeState(bool isSelected) {
        if (isSelected) {
            m_ButtonImage.color = new Color32(255, 255, 255, 255);
        }
        else {
            m_ButtonImage.color = new Color32(150, 150, 150, 255);
        }

        base.OnChangeState(isSelected);
    }
}
