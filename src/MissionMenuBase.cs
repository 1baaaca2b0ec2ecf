/*
 * Shared base for the mission menus. It adds a tutorial-driven exit to the main menu and a helper
 * for the reward popup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MissionMenuBase : BaseMenu {
    public override void Init(Dictionary<string, object> hash) {
        base.Init(hash);
    }

    protected override void OnBack() {
        base.OnBack();
        // When the beginner mission tutorial check returns true, going back also fades out and
        // loads the main menu.
        if(TutorialManager.BeginnerMissionEndTutorial())
        {
            ScreenManager.FadeOut(() =>
            {
                UnitySceneManager.LoadMenu(eMenu.MainMenu);
            });
        }
    }

    protected PopupMultiSelect ShowGetRewardPopup(string message, System.Action onClose) {
        return PopupManager.ShowMessage("任務達成", message, (c) => {
            // onClose runs before c, the popup's own callback.
            if (onClose != null) { onClose(); }
            c();
        });
    }
}
