/*
 * Prompt to continue after a defeat, built on the retire confirmation. Open passes a 0.8 scale to
 * the shared _Open, and SetMessage shows the stone count before and after spending one stone, with
 * the wording chosen by whether the player holds enough stones.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PopupBattleContinue : PopupBattleRetireConf
{
	[HeaderAttribute("--說明文字2下方文字")]
	[SerializeField]
	private Text m_Message2;

    private int CONSUME_STONE_COUNT = 1;

    public override void Open(Action yesCallback, Action noCallback, Action _onCloseCallback)
    {
        _Open(new Vector3(0.8f, 0.8f, 1f),yesCallback, noCallback, _onCloseCallback);                
    }

    protected override void SetMessage(int rewardListCount)
    {
        string message = string.Empty;
        if(Global.TotalStoneCount >= CONSUME_STONE_COUNT)
        { 
            message = GlobalText.GetText(eTextFileId.Menu, GlobalTextID.BATTLE_LOSE_MESSAGE2, "-要消耗持有的戰刻石繼續嗎？\n持有戰刻石：{0}個→<color=#ff3c3c>{1}個</color>");
        }
        else
        {
            message = GlobalText.GetText(eTextFileId.Menu, GlobalTextID.BATTLE_LOSE_MESSAGE2_NOT_HAVE_STONE, "-要消耗持有的戰刻石繼續嗎？\n持有戰刻石：{0}個");
        }
        // Both values are always passed even though the not-enough text uses only {0}; holding 3
        // stones gives "3" and "2".
        message = string.Format(message, Global.TotalStoneCount.ToString(),(Global.TotalStoneCount - CONSUME_STONE_COUNT).ToString());
        m_Message2.text = message;

		// With rewards, the upper line warns that they will be lost and the two texts sit at top
		// and bottom; without rewards the upper line is cleared and the stone line is centered.
		if (rewardListCount != 0)
		{
			m_Message.text = GlobalText.GetText(eTextFileId.Menu, GlobalTextID.BATTLE_LOSE_MESSAGE1, "-將會失去目前獲得的下述獎勵。");
			m_Message.alignment = TextAnchor.UpperCenter;
			m_Message2.alignment = TextAnchor.LowerCenter;
		}
		else
		{
			m_Message.text = string.Empty;
			m_Message2.alignment = TextAnchor.MiddleCenter;
		}
    }
}
