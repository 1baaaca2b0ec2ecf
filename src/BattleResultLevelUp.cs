/*
 * Shows the player level-up notice: the new level, the rise in max BP and max follow count, a BP
 * heal message and a reward line. Init only fills in the texts. disp shows the object, sets isDisp
 * and runs the tutorial process; hide hides the object and clears isDisp.
 */
using UnityEngine;
using UnityEngine.UI;

//武将レベルUP通知
public class BattleResultLevelUp : MonoBehaviour
{
	private const string TXT_KEY_PLUS = "result_busho_plus_lv";
	private const string TXT_KEY_TITLE = "result_lvup_title";
	private const string TXT_KEY_UPBP = "result_lvup_upbp_info";
	private const string TXT_KEY_UPFOLLOW = "result_lvup_upfollow_info";
	private const string TXT_KEY_BPHEAL = "result_lvup_bpheal_info";
	private const string TXT_KEY_GET = "result_lvup_get_num";


	[SerializeField] private Text	 m_Title;
	[SerializeField] private Text	 m_UserLvText;
	[SerializeField] private Text	 m_BPTitleText;
	[SerializeField] private Text	 m_BeforeBPText;
	[SerializeField] private Text	 m_AfterBPText;
	[SerializeField] private Text	 m_UpBPText;
	[SerializeField] private Text	 m_FollowTitleText;
	[SerializeField] private Text	 m_BeforeFollowText;
	[SerializeField] private Text	 m_AfterFollowText;
	[SerializeField] private Text	 m_UpFollowText;
	[SerializeField] private Text	 m_BPHealMsgText;
	[SerializeField] private Text	 m_RewardMsgText;

	/// <summary>
	/// Lets callers check whether the notice is on screen.
	/// </summary>
	public bool isDisp { get; private set; }

	//--------------------------------------------
	void	Start()
	{
		isDisp = false;
	}

	//------------------------------------
	public void Init(uint userLv, uint beforeMaxBP , uint afterMaxBP,
		uint beforeMaxFallow, uint afterMaxFallow, uint keyNum)
	{
		// Each rise is after minus before; for example, max BP going from 120 to 125 is shown as 5
		// through the plus format.
		uint BPFluctuation = afterMaxBP - beforeMaxBP;
		uint followFluctuation = afterMaxFallow - beforeMaxFallow;
		m_Title.text = GlobalText.GetText(TXT_KEY_TITLE);
		m_UserLvText.text = userLv.ToString();
		string plusText = GlobalText.GetText(TXT_KEY_PLUS);
		m_BPTitleText.text = GlobalText.GetText(TXT_KEY_UPBP);
		m_BeforeBPText.text = beforeMaxBP.ToString();
		m_AfterBPText.text = afterMaxBP.ToString();
		m_UpBPText.text = string.Format(plusText, BPFluctuation);
		m_FollowTitleText.text = GlobalText.GetText(TXT_KEY_UPFOLLOW);
		m_BeforeFollowText.text = beforeMaxFallow.ToString();
		m_AfterFollowText.text = afterMaxFallow.ToString();
		m_UpFollowText.text = string.Format(plusText, followFluctuation);
		m_BPHealMsgText.text = GlobalText.GetText(TXT_KEY_BPHEAL);
		// A nonzero keyNum shows "× count"; zero shows the text from TXT_KEY_GET.
		if (keyNum != 0)
		{
			m_RewardMsgText.text = "× " + keyNum.ToString();
		}
		else
		{
			m_RewardMsgText.text = GlobalText.GetText(TXT_KEY_GET);
		}
	}

	//----------------------
	public void disp( )
	{
		gameObject.SetActive(true);

		isDisp = true;

		// Runs the tutorial process each time the notice is shown.
		TutorialManager.TutorialProcessRun();
	}

	//----------------------
	public void hide()
	{
		gameObject.SetActive(false);
		isDisp = false;
	}
}
