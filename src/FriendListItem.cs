/*
 * Fills one row of a friend list from a Data_FriendListParam: name, level, last-login text, a
 * follow-type sprite from the common atlas, the leader card thumbnail and up to two equipped honor
 * badges. Init must run first, since SetUpdateThumnailCallback reads the param and index it
 * stores. The thumbnail latches once a non-null sprite is shown. Honor textures load in
 * coroutines, and their resource keys are kept so OnDestroy can unload them. A click plays a sound
 * and passes the friend's user id to the callback.
 */
using UnityEngine;
using UnityEngine.UI;

using System;
using System.Collections.Generic;

public class FriendListItem : MonoBehaviour
{
	[SerializeField]
	private Text m_UserNameLbl = null;
	[SerializeField]
	private Text m_UserLevelLbl = null;
	[SerializeField]
	private Text m_LastLoginLbl = null;
	[SerializeField]
	private Image m_FriendTypeImg = null;
	[SerializeField]
	private BattleCardThum m_CardThumnail = null;
	[SerializeField]
	private UnityUIAtlas m_CommonUIAtlas = null;

	[SerializeField]
	private GameObject[] m_HonorObj = null;
	[SerializeField]
	private Image[] m_HonorImg = null;
	[SerializeField]
	private Text[] m_HonorText = null;

	private Action<uint> m_OnClickCallback = null;

	private uint m_UserId = 0;
	/// <summary>
	/// Set once a non-null sprite has been shown and reset by Init, so a reused row can take a new
	/// thumbnail.
	/// </summary>
	private bool isDoneReadThumnail = false;
	/// <summary>
	/// Filled from the texture-load callbacks, one key per finished load, and read by OnDestroy.
	/// </summary>
	private List<ulong> m_HonorResourceKeyList = new List<ulong>();
	private int m_Index = 0;

	private Data_FriendListParam m_FriendListParam = null;
	/// <summary>
	/// One flag per entry of m_HonorObj, telling whether that slot holds an equipped honor; the
	/// load callback activates the slot from this flag.
	/// </summary>
	private List<bool> m_IsHonorObjActitveList = new List<bool>();


	public void Init(Data_FriendListParam friendListParam, Sprite cardImg, int index, Action<uint> clickCallback)
	{
		this.isDoneReadThumnail = false;
		this.m_Index = index;
		this.m_FriendListParam = friendListParam;
		m_UserId = m_FriendListParam.UserId;
		m_UserNameLbl.text = m_FriendListParam.UserName;
		m_UserLevelLbl.text = m_FriendListParam.UserLevel.ToString();
		m_LastLoginLbl.text = m_FriendListParam.LastLoginDisp;

		string imgName = SenkokuUtil.GetFollowTypeImgName(m_FriendListParam.FriendType);
		m_FriendTypeImg.SetSprite(m_CommonUIAtlas, imgName);

		this.SetThumnail(cardImg, false, Global.GetCardType(m_FriendListParam.LeaderCardId), m_FriendListParam.LeaderCardId, m_FriendListParam.iconType);

		// Every slot is hidden and its flag reset before the equipped honors are applied, so a
		// reused row shows no badges from its previous friend.
		m_IsHonorObjActitveList.Clear();
		for(int i = 0; i < m_HonorObj.Length; ++i)
		{
			if (m_HonorObj[i])
			{
				m_HonorObj[i].SetActive(false);
			}

			m_IsHonorObjActitveList.Add(false);
		}

		for (int i = 0; i < m_FriendListParam.equippedHonorList.Count; ++i)
		{
			// honorEquippedOrder counts from 1: order 1 goes to slot 0, order 2 to slot 1, and an
			// order of 3 or more gives an index the next check skips.
			int honorIdx = (int)m_FriendListParam.equippedHonorList[i].honorEquippedOrder - 1;
			if (honorIdx < 2 && m_HonorObj[honorIdx] && m_HonorImg[honorIdx] && m_HonorText[honorIdx])
			{
				m_IsHonorObjActitveList[honorIdx] = true;
				// The badge object is activated only when its texture arrives, so no empty badge
				// shows while loading; the description text is set at once.
				StartCoroutine(ResourceLoad.LoadHonorTexture(m_FriendListParam.equippedHonorList[i].masterHonorId, (uKey, obj, spr) =>
				{
					 m_HonorResourceKeyList.Add(uKey);
					 m_HonorImg[honorIdx].SetSprite(spr);
					 m_HonorObj[honorIdx].SetActive(m_IsHonorObjActitveList[honorIdx]);
				}));

				var masterHonorData = MasterBase<MasterHonorData>.Get(m_FriendListParam.equippedHonorList[i].masterHonorId.ToString());
				if (masterHonorData != null)
				{
					m_HonorText[honorIdx].text = masterHonorData.HonorDescription;
				}
			}
		}

		m_OnClickCallback = clickCallback;
	}

	private void SetThumnail(Sprite _sp, bool _isEnemy, int _cardType, uint _cardId, int iconType)
	{
		// After a real sprite has been shown, later calls such as the one from
		// SetUpdateThumnailCallback leave the thumbnail alone.
		if(isDoneReadThumnail)
		{
			return;
		}

		m_CardThumnail.Init(_sp, _isEnemy, _cardType, _cardId);
		m_CardThumnail.ShowSpecialSkillIcon(iconType);

		// A null sprite still initialises the thumbnail but leaves the latch open, so a later call
		// can supply the image.
		if(_sp != null)
		{
			isDoneReadThumnail = true;
		}
	}

	public void OnClickItem()
	{
		SoundManager.PlaySE(2);

		if(m_OnClickCallback != null)
		{
			m_OnClickCallback(m_UserId);
		}
	}

	/// <summary>
	/// Gets the sprite for this row's index from the callback and sends it through SetThumnail with
	/// the leader card data saved by Init.
	/// </summary>
	public void SetUpdateThumnailCallback(Func<int, Sprite> _callback)
	{
		SetThumnail( _callback(m_Index), false, Global.GetCardType(m_FriendListParam.LeaderCardId), m_FriendListParam.LeaderCardId, m_FriendListParam.iconType);
	}


	private void OnDestroy()
	{
		//リソースの破棄漏れを防ぐため、ここで破棄しておく
		foreach(var key in m_HonorResourceKeyList)
		{
			ResourceLoad.Unload(key);
		}
	}
}
