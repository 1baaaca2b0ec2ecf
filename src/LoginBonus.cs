using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Firebase.Analytics;

/// <summary>
/// ログインボーナスグループ
/// </summary>
public class LoginBonusGroup : MonoBehaviour
{
	[Header("--項目prefab S尺寸")]
	[SerializeField]
	LoginBonusItem m_ItemPrefabS;

	[Header("--項目prefab M尺寸")]
	[SerializeField]
	LoginBonusItem m_ItemPrefabM;

	[Header("--項目表格")]
	[SerializeField]
	GridGroup m_Grid;

	[Header("--最後一天的項目")]
	[SerializeField]
	LoginBonusItem m_LastItem;

	[Header("--登入禮最後一天image")]
	[SerializeField]
	Image m_LastBonusDayImage;

	[Header("--登入禮最後一天第7天的圖像")]
	[SerializeField]
	Sprite m_LastBonusDay7DaySprite;

	[Header("--登入禮最後一天第10天的圖像")]
	[SerializeField]
	Sprite m_LastBonusDay10DaySprite;

	public RectTransform rectTransform
	{
		get
		{
			return m_RectTransform ?? (m_RectTransform = GetComponent<RectTransform>());
		}
	}

	/// <summary>
	/// 登入禮類型
	/// </summary>
	public eLoginBonusType bonusType { get; private set; }

	/// <summary>
	/// 登入禮資料
	/// </summary>
	public Data_LoginBonus loginBonus { get; private set; }

	ItemObjectList<LoginBonusItem> m_Items;

	RectTransform m_RectTransform;

	/// <summary>
	/// 初始化
	/// </summary>
	/// <param name="_data">登入禮資料</param>
	/// <param name="_bonusType">登入禮類型</param>
	public void Init(Data_LoginBonus _data, eLoginBonusType _bonusType)
	{
		// 設定資料
		loginBonus = _data;
		bonusType = _bonusType;

		// 按照類型取得項目陣列的prefab
		LoginBonusItem prefab = null;
		// Beginner uses the M-size item prefab; Normal and Special share the S-size one. A type
		// outside these three leaves prefab null.
		switch (bonusType)
		{
			case eLoginBonusType.Normal:
				prefab = m_ItemPrefabS;
				break;

			case eLoginBonusType.Beginner:
				prefab = m_ItemPrefabM;
				break;

			case eLoginBonusType.Special:
				prefab = m_ItemPrefabS;
				break;
		}

		// 項目陣列的產生
		// 最後一天由LastItem顯示，所以陣列少一個
		m_Items = new ItemObjectList<LoginBonusItem>(prefab, loginBonus.bonusDataList.Count - 1, m_Grid.gameObject.transform, false);

		for (int i = 0; i < m_Items.Count; i++)
		{
			m_Items[i].Init(loginBonus.bonusDataList[i], i);

			// 已經登入過的日子顯示印章
			m_Items[i].SetStampEnable(i < loginBonus.loginBonusCount - 1);
		}

		// 設定最後一個項目
		int last = loginBonus.bonusDataList.Count;
		// last - 1 is the final index; this indexes into bonusDataList, so the list must have at
		// least one entry.
		m_LastItem.Init(loginBonus.bonusDataList[last - 1], last - 1);
		m_LastItem.SetStampEnable(false);

		// 特別禮物的話，就使用別個表格類型
		if (bonusType == eLoginBonusType.Special)
		{
			SetSpecialGridLayout();
		}

		//最後一天的獎勵文件取得
		setLastBonusDayImage(_data.TotalLoginBonusCount);

		// 表格的reposition
		m_Grid.m_RepositionNow = true;
	}

	/// <summary>
	/// 圖像的Resource取得
	/// </summary>
	/// <param name="onFinish">取得結束時所行的動作</param>
	/// <returns></returns>
	public YieldInstruction LoadResources(System.Action onFinish)
	{
		return StartCoroutine(LoadResourcesCoroutine(onFinish));
	}

	/// <summary>
	/// 圖像的Resource取得
	/// </summary>
	/// <param name="onFinish">取得結束時所行的動作</param>
	IEnumerator LoadResourcesCoroutine(System.Action onFinish)
	{
		// 需要取得幾個圖像
		int waitCount = m_Items.Count + 1;
		for (int i = 0; i < m_Items.Count; i++)
		{
			m_Items[i].LoadResource(() => { waitCount--; });
		}
		m_LastItem.LoadResource(() => { waitCount--; });

		// 等待全部的圖像取得完畢
		yield return new WaitWhile(() => { return waitCount > 0; });

		if (null != onFinish)
		{
			onFinish();
		}
	}

	/// <summary>
	/// 使其印章圖片出現
	/// </summary>
	/// <returns></returns>
	public CustomYieldInstruction PlayStamp()
	{
		// 完成幾次
		int count = loginBonus.loginBonusCount - 1;

		// 登入日數比表格陣列數字還多，回傳null
		if (count >= loginBonus.bonusDataList.Count)
		{
			return null;
		}

		// 最後一個項目需要較多動作
		if (count >= m_Items.Count)
		{
			return m_LastItem.PlayStamp();
		}
		else
		{
			return m_Items[count].PlayStamp();
		}
	}

	/// <summary>
	/// 特殊登入禮的表格排列設定
	/// </summary>
	void SetSpecialGridLayout()
	{
		// With 5 or more grid items the items are split over two lines; e.g. 7 items give (7 + 1)
		// / 2 = 4 per line. Fewer than 5 keep the prefab's setting.
		if(5 <= m_Items.Count)
		{
			m_Grid.m_MaxPerLine = (m_Items.Count + 1) / 2;
		}
		m_Grid.m_RepositionNow = true;
	}

	/// <summary>
	/// 最後一天的image圖像設定
	/// </summary>
	/// <param name="totalLoginBonusCount">登入禮來訪次數</param>
	void setLastBonusDayImage(Data_LoginBonus.eTotalLoginBonusCount totalLoginBonusCount)
	{
		if (null == m_LastBonusDayImage)
		{
			return;
		}

		if (Data_LoginBonus.eTotalLoginBonusCount.None == totalLoginBonusCount)
		{
			return;
		}

		// Any count other than None or Seven uses the 10-day sprite.
		if (Data_LoginBonus.eTotalLoginBonusCount.Seven == totalLoginBonusCount)
		{
			m_LastBonusDayImage.sprite = m_LastBonusDay7DaySprite;
		}
		else
		{
			m_LastBonusDayImage.sprite = m_LastBonusDay10DaySprite;
		}
	}
}

/// <summary>
/// 登入禮項目
/// </summary>
public class LoginBonusItem : MonoBehaviour
{
	/// <summary>
	/// テキスト群
	/// </summary>
	[SerializeField]
	Text m_IDText;
	[SerializeField]
	Image m_ItemImage;
	[SerializeField]
	Text m_NumText;

	/// <summary>
	/// 印章動畫
	/// </summary>
	[SerializeField]
	UIEasing m_StampAnime;

	/// <summary>
	/// リソースのキー
	/// </summary>
	ulong m_ResourceKey;

	public RectTransform rectTransform
	{
		get
		{
			return m_RectTransform ?? (m_RectTransform = GetComponent<RectTransform>());
		}
	}
	RectTransform m_RectTransform;

	/// <summary>
	/// 報酬資料
	/// </summary>
	public Data_LoginReward rewardData { get; private set; }

	/// <summary>
	/// 一覽內的編號
	/// </summary>
	public int index { get; private set; }

	/// <summary>
	/// 道具名稱
	/// </summary>
	public string itemName { get; private set; }

	/// <summary>
	/// リソースのアンロード
	/// </summary>
	void OnDestroy()
	{
		ResourceLoad.Unload(m_ResourceKey);
	}

	/// <summary>
	/// 初始化
	/// </summary>
	/// <param name="_rewardData">報酬資料</param>
	/// <param name="_index">一覽內的編號</param>
	public void Init(Data_LoginReward _rewardData, int _index)
	{
		index = _index;
		rewardData = _rewardData;

		// A null reward hides the icon and count but still shows the day number.
		// LoadResourceCoroutine skips the reward load when rewardData is null.
		bool is_null = (null == rewardData);
		m_ItemImage.enabled = !is_null;		
		m_NumText.enabled = !is_null;

		// インデックスの式
		if(null != m_IDText)
		{
			m_IDText.text = (index + 1).ToString();
		}
		

		// nullの場合はこれ以上処理を行わない
		if (is_null)
		{
			return;
		}

		// 顯示
		m_NumText.text = string.Format("×{0}", rewardData.reward_count);

		// スタンプは無効に
		SetStampEnable(false);
	}

	/// <summary>
	/// Resourcesの取得
	/// </summary>
	/// <param name="onFinish">取得完了時の処理</param>
	/// <returns></returns>
	public YieldInstruction LoadResource(System.Action onFinish)
	{
		return StartCoroutine(LoadResourceCoroutine(onFinish));
	}

	/// <summary>
	/// Resourcesの取得
	/// </summary>
	/// <param name="onFinish">取得完了時の処理</param>
	/// <returns></returns>
	IEnumerator LoadResourceCoroutine(System.Action onFinish)
	{
		// The key is kept so OnDestroy can unload the reward sprite; until the callback runs it is
		// still 0.
		if (null != rewardData)
		yield return Global.GetRewardData((Configuration.eRewardType)rewardData.reward_type, rewardData.reward_type_value, (name, key, sprite) =>
		{
			itemName = name;
			m_ItemImage.sprite = sprite;
			m_ResourceKey = key;
		});
		if (null != onFinish)
		{
			onFinish();
		}
	}

	/// <summary>
	/// スタンプ画像の表示設定
	/// </summary>
	/// <param name="enable">有効かどうか</param>
	public void SetStampEnable(bool enable)
	{
		m_StampAnime.gameObject.SetActive(enable);
		if (enable)
		{
			// Jumps to the last frame, so already-stamped days show the finished stamp with no
			// animation.
			m_StampAnime.SetAnimeProgress(m_StampAnime.length - 1);
		}
		else
		{
			m_StampAnime.Reset();
		}
	}

	/// <summary>
	/// 印章的動畫
	/// </summary>
	/// <returns></returns>
	public CustomYieldInstruction PlayStamp()
	{
		m_StampAnime.gameObject.SetActive(true);
		// Reset before Play so the animation starts from the first frame even if the stamp was
		// shown before.
		m_StampAnime.Reset();
		m_StampAnime.Play(() =>
		{
			SoundManager.PlaySE(14);
		});

		return m_StampAnime.WaitForStop();
	}
}
