/*
 * Fills one gacha page of the gacha screen from a Data_GachaListParam: title, description,
 * end-of-period text, key visual, frame, stone counts, and the single, multi or scout buttons.
 * Init must run first. It stores the param, subscribes UpdateStoneCountLbl to
 * Global.onStoneCountUpdate (removed again only by StoneItemUpdateEventDelete) and, for union
 * gachas, allocates per-union arrays that UnionChange and the rate handlers index by
 * m_UnionSelectIndex. Draw buttons route through GachaManager.GachaCheck. The rate button calls
 * the Api, caches the parsed list and keeps its popup so later presses reopen it without a new
 * request. m_GachaSetId, m_MultiGachaSetId and m_GachaType, set in Init and UnionChange, decide
 * which set id each request sends.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Globalization;

/// <summary>
/// Unity component for one gacha page; the serialized references below are assigned in the
/// inspector.
/// </summary>
public class GachaPageItem : MonoBehaviour
{
	[SerializeField]
	private Text m_DescriptionTitleLbl;

	[SerializeField]
	private Text m_DescriptionLbl;

	[SerializeField]
	private Text m_PeriodLbl;
	
	[SerializeField]
	private Image m_DescriptionLeftArrowIcon;

	[SerializeField]
	private Image m_DescriptionRightArrowIcon;

	[SerializeField]
	private Image m_GachaFlameImg;

	[SerializeField]
	private Image m_GachaKeyVisualImg;

	[SerializeField]
	private GachaBtnItem m_SingleGachaBtnItem;

	[SerializeField]
	private GachaBtnItem m_MultiGachaBtnItem;

	[SerializeField]
	private GachaScoutBtnItem m_ScoutGachaBtnItem;

	[SerializeField]
	private GameObject m_FukidashiObject;

	[SerializeField]
	private Text m_FukidashiText;

	[SerializeField]
	private GameObject m_GachaPeriodRoot;

	[SerializeField]
	private GameObject m_UnionChangeBtnObj;

	[SerializeField]
	private RectTransform m_GachaExplainInFlame;

	[SerializeField]
	private RectTransform m_GachaExplainOutFlame;

	[SerializeField]
	private Image m_UnionFlameImg;

	[SerializeField]
	private Text m_UnionNameLbl;

	[SerializeField]
	private GameObject m_DisChargeBtn;

	[SerializeField]
	private GameObject m_UnionDisChargeBtn;

	[SerializeField]
	private UnityUIAtlas m_GachaAtlas;

	[SerializeField]
	private Text m_BillingItemCountLbl;

	[SerializeField]
	private Text m_NotBillingItemCountLbl;

	/// <summary>
	/// Rate list for non-union gachas; stays null until the first successful gachaEmissions
	/// response.
	/// </summary>
	private Data_GachaDisCharge m_DisChargeData;
	/// <summary>
	/// Same list object as the param's UnionGachaList; it stays null for non-union gachas, which
	/// makes OnUnionChangePopup return early.
	/// </summary>
	private List<Data_GachaUnionParam> m_GachaUnionDataList;
	/// <summary>
	/// True while the detail webview is open; GachaDetailOnClick flips it on open and on delete,
	/// and the webview's close callback flips it back.
	/// </summary>
	private bool m_DispWebViewFlg;
	private Data_GachaListParam m_GachaListParam;
	private string m_DetailUrl;
	/// <summary>
	/// Index into UnionGachaList of the union shown, or -1 for non-union gachas. For union gachas
	/// it keeps the field default 0 unless Init is given a display index. It is passed to
	/// GachaCheck and indexes both union arrays.
	/// </summary>
	private int m_UnionSelectIndex;

	private PopupGachaDisChargeList m_DisChargePopup;
	private PopupGachaScoutList m_ScoutListPopup;

	/// <summary>
	/// True until a non-union rate list has been fetched; while true the rate button sends a
	/// request instead of reopening the cached popup.
	/// </summary>
	private bool m_IsDisChargeConnectInit = true;

	static readonly Vector3 WEBVIEW_SIZE_TOP = new Vector3(-477.4f, 177.6f);
	static readonly Vector3 WEBVIEW_SIZE_BOTTOM = new Vector3(477.6f, -185.1f);
	/// <summary>
	/// Sprite name patterns in m_GachaAtlas; the union frame takes the master union id, the gacha
	/// frame one of the two suffix constants below.
	/// </summary>
	const string UNION_FLAME_BASE_NAME = "gch_base_army_{0}";
	const string GACHA_FLAME_BASE_NAME = "gch_frame_{0}";
	uint m_GachaSetId;
	uint m_MultiGachaSetId;
	int m_GachaType;
	/// <summary>
	/// Per-character shift of each title arrow, so the arrows move outward as the title gets
	/// longer.
	/// </summary>
	const int GACHA_EXPLAIN_ARROW_ADJUST_VALUE = 12;
	/// <summary>
	/// Height removed from both explain frames, and upward shift given to them, when the page is
	/// set up as a union gacha.
	/// </summary>
	const int GACHA_EXPLAIN_FLAME_SIZE_ADJUST_VALUE = 65;
	const int GACHA_EXPLAIN_FLAME_POS_ADJUST_VALUE = 33;
	/// <summary>
	/// Date, then the time in a tinted color with the seconds at a smaller size, then a fixed
	/// suffix.
	/// </summary>
	const string GACHA_PERIOD_CONVERT_FORMAT = "{0} <color=#A8932C>{1}<size=14>{2}</size></color>為止";
	const string GACHA_LIMIT_REMAINING_FORMAT = "gacha_limit_remaining";
	const string POINTGACHA_FRAME_PURPLE = "purple";
	const string PAYGACHA_FRAME = "paid_only";

	/// <summary>
	/// Arrow positions as first read from the scene; Vector3.zero marks them as not yet captured,
	/// so each Init shifts from the same start and the offset does not build up over repeated
	/// calls.
	/// </summary>
	private Vector3 m_GachaExplainLeftArrowPos = Vector3.zero;
	private Vector3 m_GachaExplainRightArrowPos = Vector3.zero;

	/// <summary>
	/// One slot per union entry, filled on demand, so each union keeps its own fetched rate list
	/// and popup.
	/// </summary>
	private PopupGachaDisChargeList[] m_UnionDisChargePopups;
	private Data_GachaDisCharge[] m_UnionDisChargeDatas;

	/// <summary>
	/// unionDisplayIndex selects a union entry directly; -1 leaves the first union shown.
	/// </summary>
	public void Init(Data_GachaListParam gachaListParam, Sprite keyVisual, int unionDisplayIndex = -1)
	{
		m_GachaListParam = gachaListParam;
		m_DetailUrl = gachaListParam.DetailUrl;
		string gachaName = string.Empty;
		
		// Each call adds one more handler; StoneItemUpdateEventDelete removes one, so the two
		// calls pair up.
		Global.onStoneCountUpdate += UpdateStoneCountLbl;

		m_DescriptionTitleLbl.text = gachaListParam.GachaDisplayName;
		gachaName = gachaListParam.GachaDisplayName;

		if(m_GachaExplainLeftArrowPos == Vector3.zero)
			m_GachaExplainLeftArrowPos = m_DescriptionLeftArrowIcon.transform.localPosition;
		if (m_GachaExplainRightArrowPos == Vector3.zero)
			m_GachaExplainRightArrowPos = m_DescriptionRightArrowIcon.transform.localPosition;

		m_DescriptionLeftArrowIcon.transform.localPosition = m_GachaExplainLeftArrowPos;
		m_DescriptionRightArrowIcon.transform.localPosition = m_GachaExplainRightArrowPos;

		var leftArrowPos = m_DescriptionLeftArrowIcon.transform.localPosition;
		var rightArrowPos = m_DescriptionRightArrowIcon.transform.localPosition;

		// Example: a 5-character name moves each arrow (5 - 1) * 12 = 48 units outward from its
		// captured position; a 1-character name leaves them in place.
		leftArrowPos.x = leftArrowPos.x - (gachaName.Length - 1) * GACHA_EXPLAIN_ARROW_ADJUST_VALUE;
		rightArrowPos.x = rightArrowPos.x + (gachaName.Length - 1) * GACHA_EXPLAIN_ARROW_ADJUST_VALUE;

		m_DescriptionLeftArrowIcon.transform.localPosition = leftArrowPos;
		m_DescriptionRightArrowIcon.transform.localPosition = rightArrowPos;

		m_DescriptionLbl.text = gachaListParam.Description;
		SetPeriodLbl(gachaListParam);
		m_GachaKeyVisualImg.SetSprite(keyVisual, true);
		SetFrame(gachaListParam);
		UpdateStoneCountLbl();

		if (gachaListParam.GachaType == (int)Data_GachaList.eGachaType.UNION)
		{
			SetUnionGacha(gachaListParam);

			if(unionDisplayIndex != -1)
			{
				UnionChange(unionDisplayIndex);
			}
		}
		else
		{
			// A button is built only when its data payload casts to a dictionary; otherwise null
			// is passed and GachaBtnInit hides that button and shifts the other.
			var multiGacca = gachaListParam.MultiGachaData.data as Dictionary<string, object>;
			var singleGacca = gachaListParam.SingleGachaData.data as Dictionary<string, object>;
			GachaBtnInit(singleGacca == null ? null : gachaListParam.SingleGachaData, multiGacca == null ? null : gachaListParam.MultiGachaData, gachaListParam.GachaType);

			m_UnionSelectIndex = -1;
			// The set id comes from the single data when it parsed, else from the multi data.
			m_GachaSetId = singleGacca == null ? gachaListParam.MultiGachaData.GachaSetId : gachaListParam.SingleGachaData.GachaSetId;
		}
		// Set for every type; scout rate requests send this instead of m_GachaSetId.
		m_MultiGachaSetId = gachaListParam.MultiGachaData != null ? gachaListParam.MultiGachaData.GachaSetId : 0;
		m_GachaType = gachaListParam.GachaType;
	}
	private void SetPeriodLbl(Data_GachaListParam _gachaListParam)
	{
		// A default DateTime stands for no end time; in that case the whole period row is hidden.
		DateTime nullTime = new DateTime();
		if (_gachaListParam.EndTime.CompareTo(nullTime) != 0)
		{
			var convertPeriod = GetConvertPeriod(_gachaListParam.EndTime);
			m_PeriodLbl.text = convertPeriod;
		}
		else
		{
			m_GachaPeriodRoot.SetActive(false);
		}
	}

	private void UpdateStoneCountLbl()
	{
		if (m_BillingItemCountLbl != null)
		{
			// Group separators are added, e.g. 12345 shows as 12,345. Either label may be
			// unassigned on a page, hence the null checks.
			m_BillingItemCountLbl.text = Global.PayStoneCount.ToString("#,0");
		}

		if (m_NotBillingItemCountLbl != null)
		{
			m_NotBillingItemCountLbl.text = Global.StoneCount.ToString("#,0");
		}
	}

	private void SetFrame(Data_GachaListParam _gachaListParam)
	{
		// Only POINT and PAY change the frame; other types keep the sprite already on the image.
		switch (_gachaListParam.GachaType)
		{
			case (int)Data_GachaList.eGachaType.POINT:
				m_GachaFlameImg.SetSprite(m_GachaAtlas.GetSprite(string.Format(GACHA_FLAME_BASE_NAME, POINTGACHA_FRAME_PURPLE)));
				break;
			case (int)Data_GachaList.eGachaType.PAY:
				m_GachaFlameImg.SetSprite(m_GachaAtlas.GetSprite(string.Format(GACHA_FLAME_BASE_NAME, PAYGACHA_FRAME)));
				break;
		}
	}

	private void SetUnionGacha(Data_GachaListParam _gachaListParam)
	{
		// With no union list nothing happens, leaving m_GachaUnionDataList null and the union
		// arrays unallocated.
		if (_gachaListParam.UnionGachaList != null)
		{
			m_UnionDisChargePopups = new PopupGachaDisChargeList[_gachaListParam.UnionGachaList.Count];
			m_UnionDisChargeDatas = new Data_GachaDisCharge[_gachaListParam.UnionGachaList.Count];

			// The page starts on the first union: name, set id, buttons and frame all come from
			// entry 0.
			var union = MasterBase<MasterUnionData>.Get(_gachaListParam.UnionGachaList[0].MstUnionId.ToString());
			m_UnionNameLbl.text = union.UnionName;
			m_GachaUnionDataList = _gachaListParam.UnionGachaList;
			m_GachaSetId = _gachaListParam.UnionGachaList[0].SingleGachaData.GachaSetId;
			var multiGacca = m_GachaListParam.UnionGachaList[0].MultiGachaData.data as Dictionary<string, object>;
			GachaBtnInit(m_GachaListParam.UnionGachaList[0].SingleGachaData, multiGacca == null ? null : m_GachaListParam.UnionGachaList[0].MultiGachaData, m_GachaListParam.GachaType);


			// Both explain frames lose 65 units of height and move up 33; the change is relative
			// to their current size and position, so it applies once per call.
			Vector2 size = m_GachaExplainOutFlame.sizeDelta;
			size.y = size.y - GACHA_EXPLAIN_FLAME_SIZE_ADJUST_VALUE;
			m_GachaExplainOutFlame.sizeDelta = size;
			Vector3 pos = m_GachaExplainOutFlame.gameObject.transform.localPosition;
			pos.y = pos.y + GACHA_EXPLAIN_FLAME_POS_ADJUST_VALUE;
			m_GachaExplainOutFlame.gameObject.transform.localPosition = pos;

			size = m_GachaExplainInFlame.sizeDelta;
			size.y = size.y - GACHA_EXPLAIN_FLAME_SIZE_ADJUST_VALUE;
			m_GachaExplainInFlame.sizeDelta = size;
			pos = m_GachaExplainInFlame.gameObject.transform.localPosition;
			pos.y = pos.y + GACHA_EXPLAIN_FLAME_POS_ADJUST_VALUE;
			m_GachaExplainInFlame.gameObject.transform.localPosition = pos;

			// Swaps the shared rate button for the union one and shows the union frame and the
			// union change button.
			m_DisChargeBtn.SetActive(false);
			m_UnionDisChargeBtn.SetActive(true);
			m_UnionFlameImg.gameObject.SetActive(true);

			UnionFlameChage(_gachaListParam.UnionGachaList[0].MstUnionId);
			m_UnionChangeBtnObj.SetActive(true);
		}
	}

	public void GachaDetailOnClick()
	{
		// Touch guard goes on here; the webview close callback below turns it off.
		ScreenManager.touchGuardEnable = true;
		SoundManager.PlaySE(2u);

		string gachaName = m_GachaListParam.GachaDisplayName;
		
		if(!m_DispWebViewFlg)
		{
			m_DispWebViewFlg = !m_DispWebViewFlg;
			SingletonMonoBehaviour<WebviewManager>.Instance.CreatePopup(WEBVIEW_SIZE_TOP, WEBVIEW_SIZE_BOTTOM,
				string.Format(GlobalText.GetText(GlobalTextID.GACHA_DETAIL_POPUP_TITLE), gachaName), Configuration.WEBVIEW_COMMON_PATH, null,
					() => {
						m_DispWebViewFlg = !m_DispWebViewFlg;
						ScreenManager.touchGuardEnable = false;
						return;
					});
			SingletonMonoBehaviour<WebviewManager>.Instance.DirectLoadUrl(m_DetailUrl, null);
		}
		else
		{
			m_DispWebViewFlg = !m_DispWebViewFlg;
			SingletonMonoBehaviour<WebviewManager>.Instance.Delete();
		}
	}

	public void DischargeRateOnClick()
	{
		ScreenManager.touchGuardEnable = true;
		SoundManager.PlaySE(2u);
		// Union pages fetch per union: a request is sent only when the selected union has neither
		// data nor popup yet.
		if(m_GachaType == (int)Data_GachaList.eGachaType.UNION)
		{
			if(m_UnionDisChargePopups[m_UnionSelectIndex] == null && m_UnionDisChargeDatas[m_UnionSelectIndex] == null)
			{
				ApiGachaEmissions(m_GachaSetId);
			}
			else
			{
				ShowDisChargeListPopup();
			}
		}
		else if (m_IsDisChargeConnectInit)
		{
			// Scout pages request rates with the multi set id, other types with m_GachaSetId.
			if (m_GachaType == (int)Data_GachaList.eGachaType.SCOUT)
			{
				ApiGachaEmissions(m_MultiGachaSetId);
			}
			else
			{
				ApiGachaEmissions(m_GachaSetId);
			}
		}
		else
		{
			ShowDisChargeListPopup();
		}
	}

	private void ApiGachaEmissions(uint gachaSetId)
	{
		Hashtable request = new Hashtable();
		request["userID"] = Global.UserId;
		request["gachaSetID"] = gachaSetId;
		// Success is handled by GetDischargeListSuccess, which ignores a null result.
		Api.Request("gacha/gachaEmissions", request, result => GetDischargeListSuccess(result), () => GetDischargeListFaild());
	}

	private void GetDischargeListSuccess(object result)
	{
		if (result != null)
		{
			if (m_GachaType == (int)Data_GachaList.eGachaType.UNION)
			{
				// Stored under the union selected when the response arrives, so the cache and
				// popup belong to that union.
				m_UnionDisChargeDatas[m_UnionSelectIndex] = new Data_GachaDisCharge(result);
			}
			else
			{
				m_DisChargeData = new Data_GachaDisCharge(result);
				// Cleared so later presses reopen the cached popup without another request.
				m_IsDisChargeConnectInit = false;
			}
			ShowDisChargeListPopup();
		}
	}

	private void ShowDisChargeListPopup()
	{
		// Creates the popup on first show and reuses it through Open afterwards; nothing happens
		// while the matching data is still null.
		if (m_GachaType == (int)Data_GachaList.eGachaType.UNION)
		{
			if(m_UnionDisChargeDatas[m_UnionSelectIndex] != null)
			{
				if (m_UnionDisChargePopups[m_UnionSelectIndex] == null)
				{
					m_UnionDisChargePopups[m_UnionSelectIndex] = PopupManager.ShowPopupGachaDisChargeList(GlobalText.GetText(GlobalTextID.GACHA_DISCHARGE), m_UnionDisChargeDatas[m_UnionSelectIndex]);
				}
				else
				{
					m_UnionDisChargePopups[m_UnionSelectIndex].Open(m_UnionDisChargeDatas[m_UnionSelectIndex]);
				}
			}
		}
		else
		{
			if (m_DisChargeData != null)
			{
				if (m_DisChargePopup == null)
				{
					m_DisChargePopup = PopupManager.ShowPopupGachaDisChargeList(GlobalText.GetText(GlobalTextID.GACHA_DISCHARGE), m_DisChargeData);
				}
				else
				{
					m_DisChargePopup.Open(m_DisChargeData);
				}
			}
		}
	}

	IEnumerator GetDischargeListFaild()
	{
		yield return null;
	}

	private void ApiScoutGachaLineup(Data_GachaTypeParam gachaTypeParam)
	{
		Hashtable request = new Hashtable();
		request["userID"] = Global.UserId;
		// Sends m_GachaSetId, which for scout pages is the single data's set id, or the multi
		// data's if single did not parse.
		request["gachaSetID"] = m_GachaSetId;
		Api.Request("gacha/scoutGachaLineup", request, result => GetScoutGachaLineupSuccess(result, gachaTypeParam), () => GetScoutGachaLineupFaild());
	}

	private void GetScoutGachaLineupSuccess(object result, Data_GachaTypeParam gachaTypeParam)
	{
		if (result != null)
		{
			Data_GachaScoutList gachaScoutList = new Data_GachaScoutList(result);
			// A new popup is made on each successful response; ScoutListPopupDelete is passed as
			// its callback and closes the latest one kept here.
			m_ScoutListPopup = PopupManager.ShowPopupGachaScoutList(GlobalText.GetText(GlobalTextID.GACHA_SCOUT_LIST_TITLE), gachaScoutList, m_GachaListParam, gachaTypeParam, ScoutListPopupDelete);
		}
	}

	IEnumerator GetScoutGachaLineupFaild()
	{
		yield return null;
	}

	public void OnUnionChangePopup()
	{
		SoundManager.PlaySE(2u);
		// Non-union pages have no list, so the button only plays the sound.
		if (m_GachaUnionDataList == null)
			return;
		// The popup starts at the current index and hands the chosen one to UnionChange.
		PopupManager.ShowPopupGachaUnionChange(GlobalText.GetText(GlobalTextID.GACHA_UNION_CHANGE_POPUP_TITLE), m_UnionSelectIndex, m_GachaUnionDataList, UnionChange);

	}

	private void GachaBtnInit(Data_GachaTypeParam singleGachaTypeParam, Data_GachaTypeParam multiGachaTypeParam, int gachaType)
	{
		// On scout pages the single button is driven by the multi data and the scout button by the
		// single data, which fetches the lineup before any draw.
		if (gachaType == (int)Data_GachaList.eGachaType.SCOUT)
		{
			m_MultiGachaBtnItem.gameObject.SetActive(false);
			m_ScoutGachaBtnItem.gameObject.SetActive(true);
			if (multiGachaTypeParam != null)
			{
				// WithinCount of zero or more shows m_FukidashiObject with the remaining count; a
				// negative count leaves it as it was.
				if (multiGachaTypeParam.WithinCount >= 0)
				{
					m_FukidashiObject.SetActive(true);
					m_FukidashiText.text = string.Format(GlobalText.GetText(GACHA_LIMIT_REMAINING_FORMAT), multiGachaTypeParam.WithinCount);
				}
				m_SingleGachaBtnItem.Init(multiGachaTypeParam, gachaType, () =>
				{
					GachaManager.GachaCheck(m_GachaListParam, multiGachaTypeParam, m_UnionSelectIndex, UpdateStoneCountLbl);
				});
			}
			else
			{
				m_SingleGachaBtnItem.gameObject.SetActive(false);
				m_FukidashiObject.SetActive(false);
				m_DisChargeBtn.SetActive(false);
				// Without multi data only the scout button remains, moved 110 left and 35 up from
				// its current place.
				var pos = m_ScoutGachaBtnItem.transform.localPosition;
				pos.x = pos.x - 110;
				pos.y = pos.y + 35;
				m_ScoutGachaBtnItem.transform.localPosition = pos;
			}
			if (singleGachaTypeParam != null)
			{
				m_ScoutGachaBtnItem.Init(singleGachaTypeParam, () =>
				{
					ApiScoutGachaLineup(singleGachaTypeParam);
				});
			}
		}
		else
		{
			m_ScoutGachaBtnItem.gameObject.SetActive(false);
			m_FukidashiObject.SetActive(false);

			if (singleGachaTypeParam != null)
			{
				m_SingleGachaBtnItem.Init(singleGachaTypeParam, gachaType, () =>
				{
					GachaManager.GachaCheck(m_GachaListParam, singleGachaTypeParam, m_UnionSelectIndex, UpdateStoneCountLbl);
				});
			}
			else
			{
				// Without single data the multi button moves 130 left; without multi data the
				// single button moves 135 right.
				var pos = m_MultiGachaBtnItem.transform.localPosition;
				pos.x = pos.x - 130;
				m_MultiGachaBtnItem.transform.localPosition = pos;
				
				m_SingleGachaBtnItem.gameObject.SetActive(false);
			}

			if (multiGachaTypeParam != null)
			{
				m_MultiGachaBtnItem.Init(multiGachaTypeParam, gachaType, () =>
				{
					GachaManager.GachaCheck(m_GachaListParam, multiGachaTypeParam, m_UnionSelectIndex, UpdateStoneCountLbl);
				});
			}
			else
			{
				var pos = m_SingleGachaBtnItem.transform.localPosition;
				pos.x = pos.x + 135;
				m_SingleGachaBtnItem.transform.localPosition = pos;

				m_MultiGachaBtnItem.gameObject.SetActive(false);
			}
		}
	}

	private void UnionChange(int index)
	{
		// index must lie within UnionGachaList; name, frame, buttons and set id all switch to that
		// entry.
		if (m_GachaListParam.UnionGachaList != null)
		{
			m_UnionSelectIndex = index;
			var union = MasterBase<MasterUnionData>.Get(m_GachaListParam.UnionGachaList[index].MstUnionId.ToString());
			m_UnionNameLbl.text = union.UnionName;
			UnionFlameChage(m_GachaListParam.UnionGachaList[index].MstUnionId);
			var multiGacca = m_GachaListParam.UnionGachaList[index].MultiGachaData.data as Dictionary<string, object>;
			GachaBtnInit(m_GachaListParam.UnionGachaList[index].SingleGachaData, multiGacca == null ? null : m_GachaListParam.UnionGachaList[index].MultiGachaData, m_GachaListParam.GachaType);
			m_GachaSetId = m_GachaListParam.UnionGachaList[index].SingleGachaData.GachaSetId;
		}
	}

	private void UnionFlameChage(uint mstUnionId)
	{
		// Example: union id 3 loads sprite gch_base_army_3 from m_GachaAtlas.
		m_UnionFlameImg.SetSprite(m_GachaAtlas, string.Format(UNION_FLAME_BASE_NAME, mstUnionId));
	}

	/// <summary>
	/// Releases resources of all three buttons, whether or not they were shown.
	/// </summary>
	public void GachaBtnResourceUnload()
	{
		m_SingleGachaBtnItem.ItemResourceUnload();
		m_MultiGachaBtnItem.ItemResourceUnload();
		m_ScoutGachaBtnItem.ItemResourceUnload();
	}

	public void StoneItemUpdateEventDelete()
	{
		Global.onStoneCountUpdate -= UpdateStoneCountLbl;
	}

	/// <summary>
	/// Each popup first releases its thumbnail resources, and its object is destroyed 0.1 seconds
	/// after that callback runs; union slots never opened are skipped.
	/// </summary>
	public void DisChargePopupDelete()
	{
		if(m_GachaType == (int)Data_GachaList.eGachaType.UNION)
		{
			for (int i = 0; i < m_UnionDisChargePopups.Length; i++)
			{
				if (m_UnionDisChargePopups[i] != null)
				{
					m_UnionDisChargePopups[i].DisChargeThumnailResource(() =>
					{
						Destroy(m_UnionDisChargePopups[i].gameObject, 0.1f);
					});
				}
			}
		}
		else
		{
			if (m_DisChargePopup != null)
			{
				m_DisChargePopup.DisChargeThumnailResource(() =>
				{
					Destroy(m_DisChargePopup.gameObject, 0.1f);
				});
			}
		}
	}

	/// <summary>
	/// Closes only the popup from the latest lineup response.
	/// </summary>
	public void ScoutListPopupDelete()
	{
		if (m_ScoutListPopup != null)
		{
			m_ScoutListPopup.Close();
		}
	}

	public string GetConvertPeriod(DateTime dateTime)
	{
		// A fixed culture keeps the '/' date separator the same whatever the device locale;
		// seconds are split off so the format can draw them smaller.
		CultureInfo culture = new CultureInfo("ja-JP");
		string date = dateTime.ToString("yyyy/MM/dd", culture);
		string time = dateTime.ToString("HH:mm", culture);
		string seconds = dateTime.ToString(":ss", culture);

		return string.Format(GACHA_PERIOD_CONVERT_FORMAT, date, time, seconds);
	}
}
