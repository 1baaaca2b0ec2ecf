/*
 * Builds a card's personal-parameter map screen. Names, bonus thresholds (as percentages of each
 * category's max), unlocked-bonus flags and status names are read from master data into parallel
 * per-category lists. The map polygon is drawn from the card's values, and UpdateStart can animate
 * it from old to new values. Init or InitUpdate must run first, because OnCategoryDown,
 * UpdateStart and the parameter category read the lists they fill. m_IsMapSkip is shared between
 * UpdateStart and MapUpdateSkip, so a skip ends the running animation after its current frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PersonalMapMenu : MonoBehaviour
{
	private const float MAP_UPDATE_INTERVAL_TIME = 0.05f;

	private const float POINT_UPDATE_INTERVAL_TIME = 0.15f;

	/// <summary>
	/// Number of on/off sprite pairs loaded; m_CategoryBtnImgs must not be longer, since the sprite
	/// arrays are indexed by button index.
	/// </summary>
	private static readonly int CATEGORY_BTN_SPRITE_CREATE_INIT = 5;

	[SerializeField]
	private DeformationalImage m_personalMap;

	[SerializeField]
	private DeformationalImage m_AfterPersonalMap;

	private List<string> m_PersonalNameList;

	[SerializeField]
	private Text[] m_TextLbls;

	[SerializeField]
	private Image[] m_CategoryBtnImgs;

	[SerializeField]
	private Button[] m_CategoryButtons;

	[SerializeField]
	private PersonalParameterCategory m_PersonalMapParameterCategory;

	private List<int> m_IntPersonalPointList;

	private List<int> m_IntAfterPersonalPointList;

	private List<int> m_CategoryWindowPointList;

	[SerializeField]
	private PersonalCategoryWindow m_PersonalCategoryWindow;

	[SerializeField]
	private UnityUIAtlas m_SkinShipAtlas;

	private Sprite[] m_CategoryOnBtnsSprites = new Sprite[CATEGORY_BTN_SPRITE_CREATE_INIT];

	private Sprite[] m_CategoryOffBtnSprites = new Sprite[CATEGORY_BTN_SPRITE_CREATE_INIT];

	private int m_NowCategoryIndex = -1;

	[SerializeField]
	private AnimationCurve m_MapCurve;

	[SerializeField]
	private AnimationCurve m_ColorCurve;

	/// <summary>
	/// Outer index follows the order in which master entries match the card, the same order as
	/// m_PersonalNameList.
	/// </summary>
	private List<List<int>> m_PersonalBonusValueList;

	/// <summary>
	/// Parallel to m_PersonalBonusValueList; true when that bonus id appears in the card's unlocked
	/// list.
	/// </summary>
	private List<List<bool>> m_PersonalCompleteBonusFlgList;

	/// <summary>
	/// One name is added per matching status master row, so it stays parallel to the bonus lists
	/// only if each status id matches exactly one row.
	/// </summary>
	private List<List<string>> m_PersonalStatusNameList;

	private static readonly Color32 BEFORE_MAP_COLOR = new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, 120);

	private static readonly Color32 AFTER_MAP_COLOR = new Color32(byte.MaxValue, 135, 135, 51);

	private const string CATEGORY_BTN_ON_BASE_NAME = "skp_btn_skpmap_{0}_on";

	private const string CATEGORY_BTN_OFF_BASE_NAME = "skp_btn_skpmap_{0}_off";

	private bool m_IsMapSkip;

	private const float MAP_ANIM_END_TIME = 2f;

	private const string TWO_DIGIT_FORMAT = "00";

	private Action<bool> m_CategoryWindowCloseCallback;

	private void InitCommon(Data_CardParam userCardParam)
	{
		m_IsMapSkip = false;
		m_PersonalBonusValueList = new List<List<int>>();
		m_PersonalCompleteBonusFlgList = new List<List<bool>>();
		m_PersonalStatusNameList = new List<List<string>>();
		for (int i = 0; i < CATEGORY_BTN_SPRITE_CREATE_INIT; i++)
		{
			// Names use a two-digit one-based index, e.g. i = 0 formats as "01".
			m_CategoryOnBtnsSprites[i] = m_SkinShipAtlas.GetSprite(string.Format(CATEGORY_BTN_ON_BASE_NAME, (i + 1).ToString(TWO_DIGIT_FORMAT)));
			m_CategoryOffBtnSprites[i] = m_SkinShipAtlas.GetSprite(string.Format(CATEGORY_BTN_OFF_BASE_NAME, (i + 1).ToString(TWO_DIGIT_FORMAT)));
		}
		m_PersonalNameList = new List<string>();
		MasterPersonalData[] personalMasters = MasterBase<MasterPersonalData>.ToArray();
		for (int j = 0; j < personalMasters.Length; j++)
		{
			if (personalMasters[j].CardId == userCardParam.MstCardId)
			{
				m_PersonalNameList.Add(personalMasters[j].PersonalName);
			}
		}
		if (m_PersonalNameList.Count != 0)
		{
			// When any names exist, label k takes name k, so there must be at least as many names
			// as labels.
			for (int k = 0; k < m_TextLbls.Length; k++)
			{
				m_TextLbls[k].text = m_PersonalNameList[k];
			}
		}
		List<uint> unlockedBonusIds = new List<uint>(userCardParam.PersonalBonusIdList);
		List<uint> personalIds = new List<uint>();
		List<int> personalMaxValues = new List<int>();
		// Second pass over the same array in the same order, so personalIds and personalMaxValues
		// line up index-for-index with m_PersonalNameList.
		for (int l = 0; l < personalMasters.Length; l++)
		{
			if (personalMasters[l].CardId == userCardParam.MstCardId)
			{
				personalIds.Add(personalMasters[l].PersonalId);
				personalMaxValues.Add(personalMasters[l].PersonalMaxValue);
			}
		}
		List<List<uint>> statusIdsPerPersonal = new List<List<uint>>();
		List<List<uint>> bonusIdsPerPersonal = new List<List<uint>>();
		MasterPersonalBonusData[] bonusMasters = MasterBase<MasterPersonalBonusData>.ToArray();
		for (int m = 0; m < personalIds.Count; m++)
		{
			List<int> bonusPercents = new List<int>();
			List<uint> statusIds = new List<uint>();
			List<uint> bonusIds = new List<uint>();
			for (int n = 0; n < bonusMasters.Length; n++)
			{
				if (personalIds[m] == bonusMasters[n].PersonalId)
				{
					// Example: value 30 with max 80 gives 37.5, rounding to one decimal keeps
					// 37.5, and the floor stores 37. A max of zero throws, since decimal division
					// is used.
					decimal bonusRate = (decimal)bonusMasters[n].PersonalBonusValue / (decimal)personalMaxValues[m] * 100;
					decimal roundedRate = Math.Round(bonusRate, 1);
					int flooredRate = Mathf.FloorToInt((float)roundedRate);
					bonusPercents.Add(flooredRate);
					statusIds.Add(bonusMasters[n].PersonalStatusId);
					bonusIds.Add(bonusMasters[n].PersonalBonusId);
				}
			}
			m_PersonalBonusValueList.Add(bonusPercents);
			statusIdsPerPersonal.Add(statusIds);
			bonusIdsPerPersonal.Add(bonusIds);
		}
		for (int i = 0; i < bonusIdsPerPersonal.Count; i++)
		{
			List <bool> completeFlags = new List<bool>();
			for (int j = 0; j < bonusIdsPerPersonal[i].Count; j++)
			{
				bool isComplete = false;
				// Linear search; a bonus is complete as soon as any unlocked id equals it.
				for (int k = 0; k < unlockedBonusIds.Count; k++)
				{
					if (bonusIdsPerPersonal[i][j] == unlockedBonusIds[k])
					{
						isComplete = true;
						break;
					}
				}
				completeFlags.Add(isComplete);
			}
			m_PersonalCompleteBonusFlgList.Add(completeFlags);
		}
		MasterPersonalStatusData[] statusMasters = MasterBase<MasterPersonalStatusData>.ToArray();
		for (int i = 0; i < statusIdsPerPersonal.Count; i++)
		{
			List <string> statusNames = new List<string>();
			for (int j = 0; j < statusIdsPerPersonal[i].Count; j++)
			{
				for (int k = 0; k < statusMasters.Length; k++)
				{
					// There is no break here, so duplicate status rows add several names and an
					// unknown id adds none.
					if (statusIdsPerPersonal[i][j] == statusMasters[k].PersonalStatusId)
					{
						statusNames.Add(statusMasters[k].PersonalStatusName);
					}
				}
			}
			m_PersonalStatusNameList.Add(statusNames);
		}
		// Each init starts with every button off and no category window shown.
		CategoryBtnImgsAllOff();
		m_PersonalCategoryWindow.gameObject.SetActive(false);
	}

	/// <summary>
	/// Map polygon and category lists both come from the same card.
	/// </summary>
	public void Init(Data_CardParam paramData, Action<bool> categoryWindowCloseCallback)
	{
		InitCommon(paramData);
		CreateMap(paramData);
		m_CategoryWindowPointList = paramData.PersonalValueList;
		m_CategoryWindowCloseCallback = categoryWindowCloseCallback;
		m_PersonalMapParameterCategory.Init(m_CategoryWindowPointList, m_PersonalBonusValueList);
	}

	/// <summary>
	/// The polygon shows the before values, while the names, bonus data and window points come from
	/// the after card. m_IntPersonalPointList then holds the before values that UpdateStart
	/// animates from.
	/// </summary>
	public void InitUpdate(Data_CardParam afterCardParam, Data_CardParam beforeCardParam, Action<bool> categoryWindowCloseCallback)
	{
		InitCommon(afterCardParam);
		CreateMap(beforeCardParam);
		m_CategoryWindowPointList = afterCardParam.PersonalValueList;
		m_CategoryWindowCloseCallback = categoryWindowCloseCallback;
		m_PersonalMapParameterCategory.Init(m_CategoryWindowPointList, m_PersonalBonusValueList);
	}

	private void CreateMap(Data_CardParam cardParam)
	{
		// The list reference is kept as given. Adjustment runs on a copy, so whatever it does to
		// its argument leaves the stored values untouched.
		m_IntPersonalPointList = cardParam.PersonalValueList;
		List<int> list = new List<int>(m_IntPersonalPointList);
		PersonalMapConverter.MapAdjustmenValue(list);
		List<Vector2> vertices = PersonalMapConverter.ConvertCoordinateList(list, PersonalMapConverter.SKINSHIP_PERSONAL_MAP_RADIUS);
		m_personalMap.SetVertices(vertices);
		// Both images start with the same shape; only m_AfterPersonalMap is animated later.
		m_AfterPersonalMap.SetVertices(vertices);
	}

	public IEnumerator UpdateStart(Data_CardParam afterCardParam, Action endCallback = null)
	{
		List<int> beforePersonalPointList = m_IntPersonalPointList;
		m_IntAfterPersonalPointList = new List<int>(afterCardParam.PersonalValueList);

		List<Vector2> afterVectorList = new List<Vector2>();
		List<Vector2> beforeVectorList = new List<Vector2>();
		// Unlike CreateMap, each point is converted directly by its index, without
		// MapAdjustmenValue.
		for(int i = 0; i < m_IntAfterPersonalPointList.Count; ++i)
		{
			afterVectorList.Add(PersonalMapConverter.ConvertCoordinate(m_IntAfterPersonalPointList[i], i, PersonalMapConverter.SKINSHIP_PERSONAL_MAP_RADIUS, PersonalMapConverter.SKINSHIP_PERSONAL_MAP_POINT_ADJUST));
		}
		for (int j = 0; j < beforePersonalPointList.Count; ++j)
		{
			beforeVectorList.Add(PersonalMapConverter.ConvertCoordinate(beforePersonalPointList[j], j, PersonalMapConverter.SKINSHIP_PERSONAL_MAP_RADIUS, PersonalMapConverter.SKINSHIP_PERSONAL_MAP_POINT_ADJUST));
		}

		// Progress follows scaled level time; for example, 1 second in gives rate 0.5.
		float startTime = Time.timeSinceLevelLoad;
		float endTime = MAP_ANIM_END_TIME;
		float diffTime = 0f;
		m_AfterPersonalMap.color = BEFORE_MAP_COLOR;
		m_AfterPersonalMap.IsSetUpdate(true);
		// On the last frame rate can exceed 1, so the curves are evaluated past their end.
		while (true)
		{
			diffTime = Time.timeSinceLevelLoad - startTime;
			float rate = diffTime / endTime;
			float mapCurve = m_MapCurve.Evaluate(rate);
			float colorCurve = m_ColorCurve.Evaluate(rate);

			// Only indices 0 to 4 are read, so both lists need at least five points.
			m_AfterPersonalMap.SetVerticesNoUpdate(new List<Vector2>{
				Vector2.Lerp(beforeVectorList[0], afterVectorList[0], mapCurve),
				Vector2.Lerp(beforeVectorList[1], afterVectorList[1], mapCurve),
				Vector2.Lerp(beforeVectorList[2], afterVectorList[2], mapCurve),
				Vector2.Lerp(beforeVectorList[3], afterVectorList[3], mapCurve),
				Vector2.Lerp(beforeVectorList[4], afterVectorList[4], mapCurve)
			});

			m_AfterPersonalMap.color = Color.Lerp(BEFORE_MAP_COLOR, AFTER_MAP_COLOR, colorCurve);

			// The frame that passes the end time is still drawn. The loop then exits after that
			// frame's yield, or earlier if MapUpdateSkip set the flag during a yield.
			if (diffTime > endTime)
			{
				m_IsMapSkip = true;
			}
            yield return null;
			if (m_IsMapSkip)
			{
				break;
			}
		}
		// Runs after either a natural end or a skip, then waits one second before the callback.
		SoundManager.PlaySE(65u);
		m_AfterPersonalMap.IsSetUpdate(false);
		yield return new WaitForSeconds(1f);
		if (endCallback != null)
		{
			endCallback();
		}
	}

	/// <summary>
	/// Sets the flag that stops a running UpdateStart and snaps the after map to its final adjusted
	/// shape and color. It depends on UpdateStart having already set m_IntAfterPersonalPointList.
	/// </summary>
	public void MapUpdateSkip()
	{
		m_IsMapSkip = true;
		List<int> list = new List<int>(m_IntAfterPersonalPointList);
		PersonalMapConverter.MapAdjustmenValue(list);
		List<Vector2> vertices = PersonalMapConverter.ConvertCoordinateList(list, PersonalMapConverter.SKINSHIP_PERSONAL_MAP_RADIUS);
		m_AfterPersonalMap.SetVertices(vertices);
		m_AfterPersonalMap.color = AFTER_MAP_COLOR;
	}

	public void OnCategoryDown(int windowNum)
	{
		// Pressing the category that is already open does nothing.
		if (m_NowCategoryIndex == windowNum)
		{
			return;
		}
		m_NowCategoryIndex = windowNum;
		SoundManager.PlaySE(8u);
		// With no bonus data, the index is still recorded and the sound played, but no window
		// opens.
		if (m_PersonalBonusValueList.Count == 0)
		{
			return;
		}
		if (m_CategoryWindowCloseCallback != null)
		{
			// The callback gets false when a category opens and true when its window closes.
			m_CategoryWindowCloseCallback(false);
		}
		for (int i = 0; i < m_CategoryBtnImgs.Length; i++)
		{
			if (i == windowNum)
			{
				m_CategoryBtnImgs[i].SetSprite(m_CategoryOnBtnsSprites[i]);
				// Disabling the selected button stops it from being pressed again while its window
				// is open.
				m_CategoryButtons[i].enabled = false;
			}
			else
			{
				m_CategoryBtnImgs[i].SetSprite(m_CategoryOffBtnSprites[i]);
				m_CategoryButtons[i].enabled = true;
			}
		}
		// The close delegate resets all buttons, so the same category can be opened again.
		m_PersonalCategoryWindow.Init(m_PersonalNameList[windowNum], m_CategoryWindowPointList[windowNum], m_PersonalBonusValueList[windowNum], m_PersonalStatusNameList[windowNum], m_PersonalCompleteBonusFlgList[windowNum], delegate
		{
			CategoryBtnImgsAllOff();
			if (m_CategoryWindowCloseCallback != null)
			{
				m_CategoryWindowCloseCallback(true);
			}
		});
		m_PersonalCategoryWindow.gameObject.SetActive(true);
	}

	private void CategoryBtnImgsAllOff()
	{
		// -1 means no category is open, so any index passes the check in OnCategoryDown.
		m_NowCategoryIndex = -1;
		for (int i = 0; i < m_CategoryBtnImgs.Length; i++)
		{
			m_CategoryBtnImgs[i].SetSprite(m_CategoryOffBtnSprites[i]);
			m_CategoryButtons[i].enabled = true;
		}
	}

	public void CategoryWindowClose()
	{
		m_PersonalCategoryWindow.WindowClose();
	}
}
