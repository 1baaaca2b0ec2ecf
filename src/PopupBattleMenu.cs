/*
 * In-battle menu. Open shows the retire button only for stage battles and makes the back key act
 * like the close button. Each action either closes with the close callback attached to the
 * end-of-close event, or closes and then opens another popup (options or retire confirmation) from
 * that event.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ポップアップバトルメニュー
/// </summary>
public class PopupBattleMenu : PopupBase
{
    [SerializeField]
    private GameObject m_RetireButtonObj;

    private Action CloseCallback;
    private Action speedUpBackKeyCallback;

    public void Open(BattleManager.eBattleType battleType, Action _onCloseCallback, Action _speedUpBackKeyCallback)
    {
        CloseCallback = _onCloseCallback;
        speedUpBackKeyCallback = _speedUpBackKeyCallback;
        if (battleType == BattleManager.eBattleType.StageBattle)
        {
            m_RetireButtonObj.SetActive(true);
        }
        else
        {
            // ストーリー戦闘で無くなったら「降参」ボタンOFF
            m_RetireButtonObj.SetActive(false);
        }
        string description = string.Empty;
        Open(
            description,
            OnScreen);
    }

    /// <summary>
    /// ゲームオプションボタン　タップ、ゲームオプションのポップアップ表示
    /// </summary>
    public void OnGameOption()
    {
        this.onEndCloseEvent += (PopupBase PopupBase) =>
        {
            // The options popup opens once this menu has finished closing and receives the close
            // callback.
            PopupManager.ShowPopupGameOption(CloseCallback);
        };

        Close();
    }

    /// <summary>
    /// 倍速ボタン　戦闘シーンに戻り　倍速モードにする
    /// </summary>
    public void OnHiSpeed()
    {
        //倍速フラグ切り替え
        BattleManager.Instance.ChangeHiSpeedFlag();
        // Closes like the close button, then pushes a back-key action for the sped-up battle and
        // unlocks back-key handling, which Close had locked.
        PopupClose();

        //バトルメニュー閉じた時のバックキーの挙動変更
        InputManager.BackKeyEventPush(speedUpBackKeyCallback);
        //バトルメニュー開ける前に追加されてたバックキーイベントのロック解除
        InputManager.BackKeyEventLock(false);
    }

    /// <summary>
    /// 戦闘終了ボタン　戦闘終了
    /// </summary>
    public void OnSkip()
    {
        // Once the last turn has passed, skipping only closes the menu.
        if (BattleManager.Instance.CheckLastTurnLater())
        {
            PopupClose();
            return;
        }
        BattleManager.Instance.Skip();
        PopupClose();
    }

    /// <summary>
    /// 降参ボタン　戦闘終了　
    /// </summary>
    public void OnRetire()
    {
        //敵の最後のターンが終わってたら降参できない
        if (BattleManager.Instance.CheckLastTurnLater())
        {
            //NOP
            return;
        }
        //最後の敵のターン開始前だったら降参できる
        this.onEndCloseEvent += (PopupBase PopupBase) =>
        {
            // Yes retires, no does nothing, and the close callback is passed on to the
            // confirmation popup.
            PopupManager.ShowPopupBattleRetireConf(() => { BattleManager.Instance.Retire(); }, () =>
            {
            }, CloseCallback);
        };
        Close();
    }

    /// <summary>
    /// 閉じるボタン　戦闘に戻る
    /// </summary>
    public void OnScreen()
    {
        PopupClose();
    }

    private void PopupClose()
    {
        this.onEndCloseEvent += (PopupBase PopupBase) =>
        {
            // Runs the callback given to Open once closing ends.
            CloseCallback();
        };
        Close();
    }


}
