/*
 * Passes straight through on Init: it shows the battle common UI, blocks touches and loads
 * MenuCoopMain at once; Back fades out to MenuBattleSelect.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuEventBattleSelect : BaseMenu
{
    public override void Init(Dictionary<string, object> hash)
    {
        base.Init (hash);
        CommonUI.Show(CommonUI.eMenuType.Battle);

        ScreenManager.touchGuardEnable = true;
        UnitySceneManager.LoadMenu(eMenu.MenuCoopMain, null);
    }

    protected override void OnBack()
    {
        base.OnBack();

        ScreenManager.touchGuardEnable = true;
        ScreenManager.FadeOut(()=>
            {
                // ユーザ情報は再度取得しないと戻れないので。
                UnitySceneManager.LoadMenu(eMenu.MenuBattleSelect, null, true);
            }
        );
    }
}
