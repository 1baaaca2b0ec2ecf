/*
 * Opens a shop list through a coroutine. The coroutine shows or hides the settlement and
 * specified-commercial buttons depending on the review server, loads one thumbnail shared by every
 * product and the first banner, builds a ShopItem per product, and then shows the popup. Each
 * button records a close type, plus the product data for a purchase, and closes. OnDestroy
 * dispatches on that type to the stored callbacks or to ShopManager popups, then unloads the
 * banner and thumbnail resources.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class PopupShopList : PopupBase
{
	//===================================================================================
	// Public Types
	//===================================================================================
	// 終了種類
	private enum eCloseType
	{
		/// <summary>
		/// Close is the default value, so destruction with no button recorded runs the close
		/// callback.
		/// </summary>
		Close,
		Buy,
		Specified,
		Settlement,
		StoneBreakDown,
	}

	//===================================================================================
	// Private Mono-Inspector
	//===================================================================================
	[SerializeField]
	private GameObject m_ItemRoot;

	[SerializeField]
	private ShopItem m_ShopItem;

	[SerializeField]
	private Image m_BannerImg;

	[SerializeField]
	private Text m_StoneCountLbl;

	[SerializeField]
	private GameObject m_SettlementBtn;

	[SerializeField]
	private GameObject m_SpecifiedCommercialBtn;

	//===================================================================================
	// Private Attribute
	//===================================================================================
	private eCloseType m_CloseType;
	private System.Action m_OnCloseCallback;
	/// <summary>
	/// Receives the shop id, purchase status and product id recorded by OnItemBuyCallback.
	/// </summary>
	private System.Action<uint, int, string> m_OnItemBuyCallback;
	private List<ShopItem> m_ShopItemList = new List<ShopItem>();
	private string m_ProductID;
	/// <summary>
	/// One slot per product, all filled with the same loaded sprite.
	/// </summary>
	private Sprite[] m_ThumanilSprite;
	/// <summary>
	/// Every key returned by the thumbnail load is kept here for ThumanilResourceRelease.
	/// </summary>
	private List<ulong> m_ThumanilResouceKeyList = new List<ulong>();
	private ulong m_BannerResourceKey;
	private int m_PurchaseStatus;
	private uint m_MstShopId;

	//===================================================================================
	// Public Interface
	//===================================================================================
	/// <summary>
	/// Open
	/// </summary>
	/// <param name="title">Title.</param>
	public void Open(string title, List<Data_ShopListParam> shopListParamData,
		System.Action<uint, int, string> itemBuyCallback, List<Data_ShopBanner> bannerList, System.Action onCloseCallback = null)
    {
        StartCoroutine(OpenCoroutine(title, shopListParamData, itemBuyCallback, bannerList, onCloseCallback));
	}

	/// <summary>
	/// オープンコルーチン
	/// </summary>
	/// <returns>The coroutine.</returns>
	/// <param name="title">Title.</param>
	private IEnumerator OpenCoroutine(string title, List<Data_ShopListParam> shopListParamData,
		System.Action<uint, int, string> itemBuyCallback, List<Data_ShopBanner> bannerList, System.Action onCloseCallback = null)
	{
		// Both buttons are hidden when the server code is InReview.
		m_SettlementBtn.SetActive(Global.server_cd != Elnotec.ServerCd.InReview);
		m_SpecifiedCommercialBtn.SetActive(Global.server_cd != Elnotec.ServerCd.InReview);


        // With a null or empty list, no items are built and neither callback is stored, but the
        // popup still opens.
        if (shopListParamData != null && shopListParamData.Count != 0)
        {
            m_OnCloseCallback = onCloseCallback;

            m_OnItemBuyCallback = itemBuyCallback;

            m_ThumanilSprite = new Sprite[shopListParamData.Count];
            // Waits for the thumbnail so that the sprite array is filled before the items are
            // initialised.
            yield return GetItemThumnail(shopListParamData);

            if (bannerList != null && bannerList.Count != 0)
            {
                // Only the first banner in the list is loaded.
                yield return BannerLoadCoroutine(bannerList[0]);
            }

            // アイテムオブジェクト作成
            ItemObjectList<ShopItem> shopItemList
                = new ItemObjectList<ShopItem>(m_ShopItem, shopListParamData.Count, m_ItemRoot.transform, false);
            for (int i = 0; i < shopItemList.Count; i++)
            {
                // Index i selects both the product data and its sprite; every item reports
                // purchases through OnItemBuyCallback.
                shopItemList[i].Init(i, shopListParamData[i], m_ThumanilSprite[i], OnItemBuyCallback);
                m_ShopItemList.Add(shopItemList[i]);
            }

            // "#,0" inserts group separators, e.g. 12345 becomes "12,345".
            m_StoneCountLbl.text = Global.TotalStoneCount.ToString("#,0");
        }

        this.gameObject.SetActive(true);
		Open(title,  () =>
            {
                ClosePopup();
            });
		yield break;
	}

	/// <summary>
	/// サムネイルを取得
	/// </summary>
	/// <returns>The item thumnail.</returns>
	/// <param name="shopParamList">ダウンロードする商品パラメータのデータリスト.</param>
	private IEnumerator GetItemThumnail(List<Data_ShopListParam> shopParamList)
	{
		//　ダウンロード中はここで停止させてしまう
		yield return StartCoroutine(ResourceLoad.LoadItemTexture(Configuration.SHOP_CHARGE_ITEM_ID, (key, resObj, obj) => 
			{
				// If no sprite is returned, the slots stay null, but the key is still recorded for
				// unloading.
				if (obj != null)
				{
					for (int i = 0; i < shopParamList.Count; i++)
					{
						m_ThumanilSprite[i] = obj;
					}
				}
				m_ThumanilResouceKeyList.Add(key);
			}));
	}

	/// <summary>
	/// アイテムの購入ボタンが押されたときの処理
	/// </summary>
	private void OnItemBuyCallback(uint mstShopId, int purchaceStatus, string productID)
	{
		// 購入ボタンSE再生
		SoundManager.PlaySE(2);

		// The purchase details are kept until OnDestroy forwards them to m_OnItemBuyCallback.
		m_MstShopId = mstShopId;

		m_PurchaseStatus = purchaceStatus;

		m_ProductID = productID;

		m_CloseType = eCloseType.Buy;

		this.Close();
    }

	/// <summary>
	/// 特定の商取引ボタンが押されたときの処理
	/// </summary>
	public void OnSpecifiedCommercialPopup()
	{
		// ボタンSE再生
		ScreenManager.touchGuardEnable = true;
		// The touch guard raised above is not lowered in this class; the ShopManager popup is
		// opened later from OnDestroy.
		SoundManager.PlaySE(2);

		m_CloseType = eCloseType.Specified;

		this.Close();
	}

	/// <summary>
	/// 換金ボタンが押されたときの処理
	/// </summary>
	public void OnSettlementPopup()
	{
		// ボタンSE再生
		ScreenManager.touchGuardEnable = true;
		SoundManager.PlaySE(2);

		m_CloseType = eCloseType.Settlement;

		this.Close();
	}

	/// <summary>
	/// 圓石分解ボタンが押されたときの処理
	/// </summary>
	public void OnStoneBreakDownPopup()
	{
		// ボタンSE再生
		ScreenManager.touchGuardEnable = true;
		SoundManager.PlaySE(2);

		m_CloseType = eCloseType.StoneBreakDown;

		this.Close();
	}

    /// <summary>
    /// ポップアップを閉じる
    /// </summary>
    public void ClosePopup()
	{
		// SE再生
		SoundManager.PlaySE(6);

		m_CloseType = eCloseType.Close;

		this.Close();
}

	//----------------------------------------------------------------------------------
	// Protected Implementation
	//----------------------------------------------------------------------------------
	protected override void OnDestroy()
	{
		// 継承元OnDestroy実行
		base.OnDestroy();

		// Runs after the base class's destroy handling; each close type maps to one action.
		switch (m_CloseType)
		{
			// ポップアップを閉じる
			case eCloseType.Close:
			{
				if (m_OnCloseCallback != null)
				{
					m_OnCloseCallback();
				}
				break;
			}
			// 購入する
			case eCloseType.Buy:
			{
				if (m_OnItemBuyCallback != null)
				{
					// Purchase is handed to the caller only after the list popup is gone.
					m_OnItemBuyCallback(m_MstShopId, m_PurchaseStatus, m_ProductID);
				}
				break;
			}
			// 特定商取引法表示
			case eCloseType.Specified:
			{
				// Each of these three cases opens its follow-up popup through ShopManager.
				ShopManager.SpecifiedCommercialPopup();
				break;
			}
			// 換金の受け取り
			case eCloseType.Settlement:
			{
				ShopManager.SettlementPopup();
				break;
			}
			// 圓石分解
			case eCloseType.StoneBreakDown:
			{
				ShopManager.StoneBreakDownPopup();
				break;
			}

			default:
			{
				break;
			}
		}

		//バナーテクスチャ解放
		BannerResourceRelease();

		//サムネイル解放
		ThumanilResourceRelease();
	}

	/// <summary>
	/// バナー読み込みコルーチン
	/// </summary>
    /// <param name="shopBannerData"></param>
    /// <returns></returns>
	private IEnumerator BannerLoadCoroutine(Data_ShopBanner shopBannerData)
    {
        yield return ResourceLoad.LoadBannerTexture(shopBannerData.BannerFileName, (ukey, obj, sp) => 
            {
                m_BannerImg.SetSprite(sp, false);  // バナー画像設定
                m_BannerResourceKey = ukey;
            });   //バナー取得
    }

    /// <summary>
    /// バナー解放
    /// </summary>
    private void BannerResourceRelease()
	{
        // Releases the key stored by the banner load callback.
        ResourceLoad.Unload(m_BannerResourceKey);        
	}

	/// <summary>
	/// サムネイルを解放
	/// </summary>
	private void ThumanilResourceRelease()
	{
		// Unloads every key recorded during thumbnail loading.
		for (int i = 0; i < m_ThumanilResouceKeyList.Count; i++)
		{
			ResourceLoad.Unload(m_ThumanilResouceKeyList[i]);
		}
	}
}
