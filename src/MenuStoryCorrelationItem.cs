/*
 * Shows one union on the relationship screen: its name, description and tinted crest, a row of its
 * characters, and, for the selected character, a standing picture, profile text, favourite state
 * and a row of related characters. The owning screen calls Init with shared data lists and a
 * character lookup, then calls DispUpdate with a union index on each page move. Icons in both rows
 * are pooled and reused across unions, with extras hidden. Favourite and relation clicks send
 * server requests, and a relation read opens a popup whose callback can move to the story
 * selection menu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Firebase.Analytics;

/// <summary>
/// 関係値画面Item.
/// </summary>
public class MenuStoryCorrelationItem : MonoBehaviour
{
	[Header("--軍勢名稱")]
	[SerializeField] Text m_ArmyName;
	[Header("--軍勢說明")]
	[SerializeField] Text m_ArmyDesc;
	[Header("--立繪")]
	[SerializeField] Image m_CharaImage;
	[Header("--家紋")]
	[SerializeField] Image m_CrestImage;
	[Header("--我的最愛按鈕圖像")]
	[SerializeField] Image m_FavoImage;
	[Header("--我的最愛按鈕")]
	[SerializeField] Button m_ButtonFavo;
	[Header("--角色icon")]
	[SerializeField] CharaIcon m_CharaIcon;
	[Header("--我軍icon父項")]
	[SerializeField] MenuButtonGroup m_CharaIconPare;

	[Header("--------------------")]

	[Header("--武將名稱")]
	[SerializeField] Text m_CharaName;
	[Header("--武將說明")]
	[SerializeField] Text m_CharaDesc;
	[Header("--相關武將icon父項")]
	[SerializeField] MenuButtonGroup m_RelationIconPare;

	[Header("--個人資料路徑")]
	[SerializeField] GameObject m_ProfileRoot;
	[Header("--相關武將路徑")]
	[SerializeField] GameObject m_RelationRoot;

	[Header("--個人資料按鈕")]
	[SerializeField] Image m_ButtonProfileImage;
	[Header("--相關武將按鈕")]
	[SerializeField] Image m_ButtonRelatioImage;

	[Header("--個人資料按鈕元件")]
	[SerializeField] Button m_ButtnProfile;
	[Header("--相關武將按鈕元件")]
	[SerializeField] Button m_ButtonRelation;

	[Header("--共通圖表")]
	[SerializeField] UnityUIAtlas m_CommonUIAtlas;

	/// <summary>
	/// Atlas sprite name of a union crest; the ID is padded to three digits, so union 7 reads
	/// com_symbol_007.
	/// </summary>
	private static readonly string CREST_FORMAT = "com_symbol_{0}";
	/// <summary>
	/// Alpha applied to the crest on top of the union colour.
	/// </summary>
	private static readonly float CREST_ALPHA = 0.1f;
	/// <summary>
	/// Tab sprite names end in on or off.
	/// </summary>
	private static readonly string BUTTON_FORMAT = "com_btn_tab_{0}";
	private static readonly string UNION_FORMAT = "correlation_union_format";

	private List<Data_Correlation> m_DataList;
	private List<CharaIcon> m_CorreIconList = new List<CharaIcon>();
	private List<CharaIcon> m_UnionIconList = new List<CharaIcon>();
	private List<MasterUnionData> m_UnionMasterList = new List<MasterUnionData>();

	private MenuStoryCorrelation.CharaData m_NowCharaData;
	private int m_PageIndex;//索引

	//データ取得メソッド.
	private System.Func<uint, MenuStoryCorrelation.CharaData> m_GetCharaData;

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start()
	{
		// The handlers use the number passed by each group as an index into the correlation list
		// or the union character list respectively.
		m_RelationIconPare.onClickEvent += OnClickRelationChara;
		m_CharaIconPare.onClickEvent += OnClickMyChara;
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	public void Init(List<Data_Correlation> _data,List<MasterUnionData> _unionList,System.Func<uint, MenuStoryCorrelation.CharaData> _getData)
	{
		//ページ要素設定
		m_DataList = _data;
		//軍勢
		m_UnionMasterList = _unionList;

		//キャラデータ取得
		m_GetCharaData = _getData;
	}

	/// <summary>
	/// ページ移動のたびの更新.
	/// </summary>
	public void DispUpdate(int _pageIndex)
	{
		// Nothing is drawn until Init has supplied a non-empty union list.
		if (m_UnionMasterList.IsNullOrEmpty())
		{
			return;
		}

		m_PageIndex = _pageIndex;

		//--軍勢表示
		string unionName = m_UnionMasterList[m_PageIndex].UnionName;
		// The union name is split into everything but its last character, plus that last
		// character, so a name ABC fills the format with AB and C.
		m_ArmyName.text = string.Format(GlobalText.GetText(UNION_FORMAT), unionName.Substring(0, unionName.Length - 1), unionName.Substring(unionName.Length - 1, 1));
		//--軍勢説明
		m_ArmyDesc.text = m_UnionMasterList[m_PageIndex].UnionDesc;
		//家紋
		m_CrestImage.sprite = m_CommonUIAtlas.GetSprite(string.Format(CREST_FORMAT, m_DataList[m_PageIndex].mst_union_id.ToString("000")));
		// Only the RGB of the union colour is kept; alpha is replaced by CREST_ALPHA.
		m_CrestImage.color = new Color(m_UnionMasterList[m_PageIndex].main_color.r, m_UnionMasterList[m_PageIndex].main_color.g, m_UnionMasterList[m_PageIndex].main_color.b, CREST_ALPHA);

		//--------------------------

		OnClickRelation(false);

		//自軍アイコン
		UnionCharaIconCreate();

		// Each union opens silently on the relation tab with its first character shown, and
		// OnClickMyCharaInit also marks that icon as selected.
		int num = 0;

		ChangeChara(num);

		//自軍のアイコン見れる状態に
		OnClickMyCharaInit(num);
	}

	/// <summary>
	/// 自軍アイコン作成
	/// </summary>
	void UnionCharaIconCreate()
	{
		// Icons in m_UnionIconList are reused by position and only the shortfall is instantiated;
		// the status argument is fixed at 3 for own-union icons.
		for (int i = 0; i < m_DataList[m_PageIndex].charaList.Count; i++)
		{
			CharaIcon icon = null;

			//持っているなら使いまわす
			if(i < m_UnionIconList.Count)
			{
				icon = m_UnionIconList[i];
			}
			else
			{
				icon = GameObject.Instantiate(m_CharaIcon);
				Util.Attach(m_CharaIconPare.gameObject, icon.gameObject);
				m_UnionIconList.Add(icon);
			}
			icon.Init(i, m_GetCharaData(m_DataList[m_PageIndex].charaList[i].mst_chara_id).icon, m_UnionMasterList[m_PageIndex], 3);
			icon.gameObject.SetActive(true);
		}
		//軍勢数によって非表示にする
		for (int i = m_DataList[m_PageIndex].charaList.Count; i < m_CharaIconPare.contentsCount; i++)
		{
			// Contents past this union's character count are hidden, not destroyed, so a later
			// union with more characters can reuse them.
			m_CharaIconPare.GetContent(i).gameObject.SetActive(false);
		}
		m_CharaIconPare.ResetChildReference();
	}

	/// <summary>
	/// 武将情報設定.
	/// </summary>
	private void ChangeChara(int _index)
	{
		//担当キャラデータ
		m_NowCharaData = m_GetCharaData(m_DataList[m_PageIndex].charaList[_index].mst_chara_id);

		//立ち絵
		m_CharaImage.sprite = m_NowCharaData.stand;
		//--武将名前
		m_CharaName.text = m_NowCharaData.mstChara.CharaName;
		//--武将説明
		m_CharaDesc.text = m_NowCharaData.mstChara.CharaDesc;
		//お気に入りかどうか
		FavoChanged();

		//相関関係作成
		for (int i = 0; i < m_NowCharaData.correlationData.Count; i++)
		{
			CharaIcon icon = null;
			//持っていたら使いまわし
			if (m_CorreIconList.Count > i)
			{
				// Reused icons are reactivated because a previous character with more relations
				// may have hidden them.
				icon = m_CorreIconList[i];
				icon.gameObject.SetActive(true);
			}
			else
			{
				icon = GameObject.Instantiate(m_CharaIcon);
				Util.Attach(m_RelationIconPare.gameObject, icon.gameObject);
				m_CorreIconList.Add(icon);
			}
			//相関キャラデータ取る
			MenuStoryCorrelation.CharaData charaData = m_GetCharaData (m_NowCharaData.correlationData [i].correlation_chara_id);
			// The related character's own union tints its icon; UnionId is one-based, so UnionId 2
			// reads list entry 1.
			icon.Init(i, charaData.icon, m_UnionMasterList[(int)charaData.mstChara.UnionId - 1], m_NowCharaData.correlationData[i].status);
		}
		m_RelationIconPare.ResetChildReference();
		//数を超えてるobj非表示
		for (int i = m_NowCharaData.correlationData.Count; i < m_CorreIconList.Count; i++)
		{
			// Pooled icons beyond this character's relation count stay in the list but are hidden.
			m_CorreIconList[i].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// お気に入りかどうか.
	/// </summary>
	public void FavoChanged()
	{
		//お気に入りボタン
		m_FavoImage.enabled = (m_NowCharaData.mstChara.CharaId == Global.FavoCharaId);
		// The mark and the button are exclusive: the current favourite shows the mark and its
		// button cannot be pressed.
		m_ButtonFavo.enabled = !(m_NowCharaData.mstChara.CharaId == Global.FavoCharaId);
		// Called from ChangeChara as well as after a favourite request, so these analytics calls
		// run on every character display with the current favourite ID.
		FirebaseAnalytics.SetUserProperty("favo_chara", Global.FavoCharaId.ToString());
		FirebaseAnalytics.LogEvent("change_favo_chara", "chara_id", Global.FavoCharaId.ToString());
	}

	/// <summary>
	/// 大将のボタンイベント.
	/// </summary>
	public void OnClickFavo()
	{
		//お気に入りなら押せない
		if (m_FavoImage.enabled)
		{
			return;
		}
		SoundManager.PlaySE(1);
		Hashtable data = new Hashtable();
		data["mstCharaID"] = m_NowCharaData.mstChara.CharaId;
		Api.Request("correlation/favoriteChara", data, (result) =>
		{
			// The global favourite changes only here, in the response callback, and the refresh
			// then shows the mark.
			Global.FavoCharaId = m_NowCharaData.mstChara.CharaId;
			FavoChanged();
		});
	}

	/// <summary>
	/// 自軍キャラクリック.
	/// </summary>
	/// <param name="_num">Number.</param>
	public void OnClickMyCharaInit(int _num)
	{
		for (int i = 0; i < m_UnionIconList.Count; i++)
		{
			m_UnionIconList[i].SetSellect(i == _num);
		}
		ChangeChara(_num);
	}
	public void OnClickMyChara(int _num)
	{
		SoundManager.PlaySE(1);
		for (int i = 0; i < m_UnionIconList.Count; i++)
		{
			m_UnionIconList[i].SetSellect(i == _num);
		}
		ChangeChara(_num);
	}

	/// <summary>
	/// 相関関係キャラクリック.
	/// </summary>
	/// <param name="_num">Number.</param>
	public void OnClickRelationChara(int _num)
	{
		SoundManager.PlaySE(1);

		//解放状態を変更
		if (m_NowCharaData.correlationData[_num].status == 2)
		{
			m_NowCharaData.correlationData[_num].status = 3;
		}

		Hashtable data = new Hashtable();
		//関係値ID
		data["mstCorrelationID"] = m_NowCharaData.correlationData[_num].mst_correlation_id;

		Api.Request("correlation/readCorrelation", data, (result) =>
		{
			Data_CorrelationRead data_CorrelationRead = new Data_CorrelationRead(result);
			// The popup's callback fades out to the story selection menu, with the related union
			// preselected through select_army_id.
			PopupManager.ShowPopupCorreiationRead(data_CorrelationRead
				, () =>
				{
					Dictionary<string, object> dic = new Dictionary<string, object>();
					//キャラクター一覧画面へ遷移
					dic.Add("select_army_id", data_CorrelationRead.mstUnionID);
					ScreenManager.FadeOut(() => { UnitySceneManager.LoadMenu(eMenu.MainStorySelect, dic); });
				});
		});
	}

	/// <summary>
	/// 個人情報の表示.
	/// </summary>
	public void OnClickProfile()
	{
		SoundManager.PlaySE(1);
		m_ButtonProfileImage.sprite = m_CommonUIAtlas.GetSprite(string.Format(BUTTON_FORMAT, "on"));
		m_ButtonRelatioImage.sprite = m_CommonUIAtlas.GetSprite(string.Format(BUTTON_FORMAT, "off"));
		// The active tab's button is disabled so it cannot be pressed again, and only its root is
		// shown.
		m_ButtnProfile.enabled = false;
		m_ButtonRelation.enabled = true;
		//個人情報
		m_ProfileRoot.SetActive(true);
		m_RelationRoot.SetActive(false);
	}

	/// <summary>
	/// 相関表示.
	/// </summary>
	public void OnClickRelation(bool isSound = true)
	{
		// DispUpdate passes false, so a page change resets the tab without a sound.
		if (isSound)
		{
			SoundManager.PlaySE(1);
		}
		m_ButtonProfileImage.sprite = m_CommonUIAtlas.GetSprite(string.Format(BUTTON_FORMAT, "off"));
		m_ButtonRelatioImage.sprite = m_CommonUIAtlas.GetSprite(string.Format(BUTTON_FORMAT, "on"));
		m_ButtnProfile.enabled = true;
		m_ButtonRelation.enabled = false;
		//相関武将
		m_ProfileRoot.SetActive(false);
		m_RelationRoot.SetActive(true);
	}
}
