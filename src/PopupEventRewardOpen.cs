/*
 * Shows an event reward result. Open stores the end callback, creates the reward icon only on the
 * first call and reuses it afterwards, and writes the point total with thousands separators. It
 * then starts IconInit, which waits until the reward's icon data is present before filling in the
 * icon and the "name × count" label. Close only runs the stored callback and does not hide the
 * object itself.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class PopupEventRewardOpen : MonoBehaviour
{
	[Header("獎勵獲得點數文字")]
	[SerializeField] private Text m_PointText;

	[Header("獎勵icon prefab")]
	[SerializeField] private RewardItem m_IconPrefab;

	[Header("獎勵icon生成父項")]
	[SerializeField] private Transform m_IconParent;

	[Header("獎勵名稱、數量")]
	[SerializeField] private Text m_ItemText;


	private System.Action m_EndCallback = null;
	private RewardItem m_Icon = null;


	public void Open( Data_BattleEventReward _resultData, System.Action _endCallback )
	{
		m_EndCallback = _endCallback;

		if( m_Icon == null )
		{
			// The icon is created once under m_IconParent; later calls to Open re-initialize this
			// same instance instead of stacking new ones.
			m_Icon = Object.Instantiate<RewardItem>( m_IconPrefab, m_IconParent, false );
		}
		m_PointText.text = string.Format( GlobalText.GetText( GlobalTextID.BATTLE_RESULT_EVENTREWAER_POINT ), Util.ThousandsSep(_resultData.point));

		// The coroutine runs on BattleManager rather than on this component, so it can start even
		// while this object is still inactive, before the SetActive below.
		BattleManager.Instance.StartCoroutine( IconInit( _resultData, m_Icon ) );

		gameObject.SetActive( true );
	}

	private IEnumerator IconInit( Data_BattleEventReward _resultData, RewardItem _icon )
	{
		// Checks once per frame until the reward icon is filled in; the item label is written only
		// after that.
		while( _resultData.reward.icon == null )
		{
			yield return null;
		}
		_icon.Init( _resultData.reward.icon, 0, ( Configuration.eRewardType ) _resultData.reward.present_type, _resultData.reward.present_value );

		m_ItemText.text = _resultData.reward.item_name + " × " + Util.ThousandsSep(_resultData.reward.present_count);
	}

	public void Close()
	{
		if( m_EndCallback != null )
		{
			m_EndCallback();
		}
	}
}
