/*
 * Shows one button per gacha union entry under m_GachaUnionBtnRoot, marks the entry at selectIndex
 * as selected, and gives each button the shared callback. A null list still opens the popup, but
 * with no buttons. OnClickButton plays its own tap sound and closes directly, while ClosePopup
 * also turns off the touch guard.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;
using System.Collections.Generic;

public class PopupGachaUnionChange : PopupBase 
{
	[SerializeField] private Transform m_GachaUnionBtnRoot = null;
	[SerializeField] private GachaUnionChangeBtnItem m_GachaUnionChangeBtnItem = null;

	public PopupGachaUnionChange() {}

	public void Open(string title, int selectIndex, List<Data_GachaUnionParam> gachaUnionParamList, Action<int> callback)
	{
		// With a null list the button setup is skipped and only the popup opens.
		if (gachaUnionParamList != null)
		{
			ItemObjectList<GachaUnionChangeBtnItem> GachaUnionBtnList = new ItemObjectList<GachaUnionChangeBtnItem>(m_GachaUnionChangeBtnItem, gachaUnionParamList.Count, m_GachaUnionBtnRoot, false);
			for (int i = 0; i < GachaUnionBtnList.Count; ++i)
			{
				// Only the button whose index equals selectIndex is marked; a selectIndex outside
				// 0 to Count-1 marks none.
				if (i == selectIndex)
				{ 
					// Each button gets its position, union id and single-pull price.
					GachaUnionBtnList[i].Init(i, gachaUnionParamList[i].MstUnionId, gachaUnionParamList[i].SingleGachaData.PriceValue, callback, true);
				}
				else
				{
					GachaUnionBtnList[i].Init(i, gachaUnionParamList[i].MstUnionId, gachaUnionParamList[i].SingleGachaData.PriceValue, callback, false);
				}
			}
		}

		// Turned off again by ClosePopup.
		ScreenManager.touchGuardEnable = true;
		gameObject.SetActive(true);
		Open(title, ClosePopup);
	}

	/// <summary>
	/// ボタンタップSEを呼ぶのと同時にそくさまInfoのポップアップ演出を呼んでしまっているので
	/// ClosePopupを呼ばない形でボタンタップSEを呼ぶ
	/// </summary>
	protected override void OnClickButton(int num)
	{
		base.OnClickButton(num);
		// Plays sound 2u here, where ClosePopup would play 6u.
		SoundManager.PlaySE(2u);
		Close();
	}

	public void ClosePopup()
	{
		ScreenManager.touchGuardEnable = false;
		SoundManager.PlaySE(6u);
		Close();
	}
}
