/*
 * Displays one present row. Set copies the texts, ID and claim action from a
 * PresentBoxListItemData, shows the claim button only in the unclaimed mode, and starts a
 * coroutine that fills in the icon and name once the data's sprite is ready. Rows are reused by
 * the list, so the icon is created only once and any earlier icon coroutine is stopped before a
 * new one starts. Pressing the button passes the stored ID to the stored action.
 */
using UnityEngine;
using System.Collections;

// プレゼントボックスリスト
public class PresentBoxListItem : MonoBehaviour
{
	#region Const
	private const string TEXT_NAME_FORMAT = "menu_prebox_name";
	private const string	TEXT_BTN = "menu_prebox_btn_recieve";
	#endregion
	#region SerializeField
	[Header("--禮物icon")]											[SerializeField] private RewardItem	m_RewardItem;				// プレゼントアイコン
	[Header("--禮物icon座標")]										[SerializeField] private RectTransform	m_PresentIconTrns;			// プレゼントアイコンの座標
	[Header("--禮物名稱")]											[SerializeField] private UnityEngine.UI.Text		m_TxtName;					// 名前
	[Header("--獎勵內容")]											[SerializeField] private UnityEngine.UI.Text		m_TxtMessage;				// 内容
	[Header("--日期")]											[SerializeField] private UnityEngine.UI.Text		m_TxtDate;					// 日付
	[Header("--領取按鈕")]											[SerializeField] private UnityEngine.UI.Button	m_ButtonRecieve;			// ボタン
	[Header("--按鈕文字")]											[SerializeField] private UnityEngine.UI.Text		m_ButtonText;				// テキスト
	#endregion

	#region MemberVariables

	// プレゼント用ID
	private uint		m_PresentId;

	// ボタン押されたときの処理
	private System.Action<uint>		m_BtnAction;

	// アイコン
	private RewardItem m_PresentIcon;

	// アイコン設定コルーチン
	private Coroutine m_IconRoutine;
	#endregion
	#region LifecycleMethods

	// ボタンに処理登録
	private void Start()
	{
		m_ButtonRecieve.onClick.AddListener( OnReceive );
	}

	#endregion

	#region Functions

	/// <summary>
	/// リスト初期化
	/// </summary>
	/// <param name="data">Data.</param>
	/// <param name="eListMode">List mode.</param>
	public void Set( PresentBoxListItemData data, PresentBoxList.E_LISTMODE eListMode )
	{
		// 初回のみアイコンを生成
		if ( m_PresentIcon == null )
		{
			// The icon prefab is copied, attached to this row, placed at the marker rect's anchors
			// and position, and then hidden.
			m_PresentIcon = Instantiate<RewardItem>( m_RewardItem );
			Util.Attach( gameObject, m_PresentIcon.gameObject );
			
			var rectTransform = m_PresentIcon.GetComponent< RectTransform >();
			rectTransform.anchorMin = m_PresentIconTrns.anchorMin;
			rectTransform.anchorMax = m_PresentIconTrns.anchorMax;
			rectTransform.anchoredPosition = m_PresentIconTrns.transform.localPosition;

			m_PresentIcon.gameObject.SetActive( false );
		}
		m_TxtMessage.text = data.txtMassage;
		m_TxtDate.text = data.txtDate;
		m_PresentId = data.presetnId;
		m_BtnAction = data.btnAction;
		m_ButtonRecieve.gameObject.SetActive( eListMode == PresentBoxList.E_LISTMODE.eLook );
		m_ButtonText.text = GlobalText.GetText( TEXT_BTN );
		// Stopping the old routine keeps a slow sprite from an earlier use of this row from
		// overwriting the new data.
		if ( m_IconRoutine != null )
		{
			StopCoroutine( m_IconRoutine );
		}
		m_IconRoutine = StartCoroutine( SetRewardIcon( data ) );
	}

	private IEnumerator SetRewardIcon(PresentBoxListItemData data ) 
	{
		// Checks each frame until the data's sprite has loaded; the name text is filled and shown
		// only after that.
		while ( data.sprIcon == null )
		{
			yield return null;
		}
		m_PresentIcon.Init( data.sprIcon ,0, data.ePresentType , data.presentTypeValue );
		m_TxtName.text = string.Format( GlobalText.GetText( TEXT_NAME_FORMAT ), data.txtName, data.txtCount );
		m_TxtName.gameObject.SetActive( true );
	}

	/// <summary>
	/// 受取りボタン押下時のイベント
	/// </summary>
	private void OnReceive()
	{
		// m_BtnAction comes from the data, so the click reaches whatever receive handler the list
		// supplied.
		m_BtnAction( m_PresentId );
	}
	#endregion
}
