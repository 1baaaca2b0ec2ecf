using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;

using UnityEngine;
using com.adjust.sdk;
using Prime31;

using Facebook.Unity;

public static class Billing
{
	private static readonly int MC_ILLEGAL_RECEIPT_ERROR_CODE = 422;
	private static readonly int FINISH_RECEIPT_STORE_RETRY_MAX = 2;
	private static readonly string billingTempDirectory = Path.Combine(Util.GetDocumentPath(), "Billing");
	private static readonly string billingTempFile = "billing";
	private static readonly bool receiptCheck = true;
	private static Action SuccessCallback = null;
	private static Action FailedCallback = null;

	private static bool isEnd = false;

	private static ulong m_SettlementID = 0;
	private static ulong m_TempSettlementID = 0;

	private static PopupMultiSelect popup = null;

	private static bool m_CommonCheckWait = false;
	private static bool m_CommonCheckError = false;
	private static bool m_BuyRequestError = false;

	// 公開鍵
	private static readonly string PUBLIC_KEY = "MIIBIjANBgkqhkiG9w0BAQEFAAOCAQ8AMIIBCgKCAQEA7BLSulV5UMozJ+zq9Vxa10qUF4Zh3D8xTn/nE1g0XoC+BqOQTO+dzBP+qwcJai2bmXNjFsaShXAvfaA6G0hOS901SFlR3QA3Kj8sd6qPqSEbNZ1QuZIDR4ib1rmkoZE2+u2nne70MIUuhBvf1QMtJ49g5xrXAP9UyNVAFzEDtgSYI0ALx9QZAI7osTtTwdXN7GnqLWyOwZDyTE8H0jPS3z274arM3hPNE/S+UN81EThQwjQbx7cjKZyK09YL3ub6v6++6l3wKqYTKPC4hdGQL4IkjFI9cpEaWZ+uhi9cAokN0I1m/NuYWCQR4ESf2A/PqRMktc3cXG2zRKijZdxtvwIDAQAB";

	static Billing()
	{
		// Billingクラスが最初に呼ばれる時に初期化
		if(string.IsNullOrEmpty(BillingManager.publicKey)){
			BillingManager.publicKey = PUBLIC_KEY;
            BillingManager.Install();
		}
	}

	private static bool singleFlag = false;
	public static void BuyItem( uint mstShopId, Dictionary<string, int> products, string productCode, Action<uint, DataBase> updateCallback, Action successCallback, Action failedCallback)
	{
		m_SettlementID = 0;
		SuccessCallback = successCallback;
		FailedCallback = failedCallback;

		// 二重購入チェック過程始め ・・・ SendBillingCoroutine → RegistBuyItemRequestの直前まで
		BillingManager.Instance.StartCoroutine(BuyItemCoroutine(mstShopId, products, productCode));
	}

	private static IEnumerator BuyItemCoroutine( uint mstShopId, Dictionary<string, int> products, string productCode)
	{
		bool isSuccess = false;
		bool retryFlag = false;
		while (true)
		{
			isSuccess = false;

			yield return BillingManager.Instance.StartCoroutine(CommonCheck(products, (_isSuccess, _retryFlag) =>
			{
				isSuccess = _isSuccess;
				retryFlag = _retryFlag;
			}));
			ScreenManager.LoadingAddCount();

			if (isSuccess)
			{
				RegistBuyItemRequest(mstShopId, (obj) =>
				{
					ScreenManager.LoadingSubCount();
					DataBase db = new DataBase(obj);
					m_SettlementID = db.getValue<ulong>("settlementID");
					SuccessRegistBuyItem(products, productCode);
				}, FaildRegistBuyItem);

				break;
			}
			else
			{
				ScreenManager.LoadingSubCount();
				if (!retryFlag)
				{ //未処理データはあったが、ストックに存在せず、マーヴ石データにも残らなかった場合
					FailedCallback();
					break;
				}
			}
		}
	}

	//売上作成
	private static void RegistBuyItemRequest(uint mstShopId, Action<object> success, Func<IEnumerator> failed, string receipt = "", string signature = "")
	{
		Hashtable hash = new Hashtable();
		hash["userID"] = Global.UserId;
		hash["deviceCd"] = Configuration.deviceCd;
		hash["mstShopID"] = mstShopId;
		if (!string.IsNullOrEmpty(receipt))
		{
			hash["receipt"] = receipt;
		}
		if (!string.IsNullOrEmpty(signature))
		{
			hash["signature"] = signature;
		}
		Api.Request("shop/purchaseStart", hash, success, failed);
	}

	//売上作成成功
	private static void SuccessRegistBuyItem(Dictionary<string, int> products, string productCode)
	{
		_BuyItem(products, productCode);
	}

	//売上作成失敗
	private static IEnumerator FaildRegistBuyItem()
	{
		ScreenManager.LoadingSubCount();
		if (FailedCallback != null)
		{
			FailedCallback.Invoke();
		}
		yield break;
	}


	private static void _BuyItem( Dictionary<string, int> products, string productCode)
	{
		ScreenManager.LoadingAddCount();
		Action<string, bool> failedAction = (errMsg, isDisplay) =>
		{
			OnBillingFailed(errMsg, isDisplay);
		};
		Action<object> successAction = (d) =>
		{
			OnBillingSuccess(d);
		};
		SaveBillingTempData(productCode, Global.UserId, m_SettlementID);
		BillingManager.Instance.BuyItem(productCode, Global.UserId.ToString(), successAction, failedAction);
		singleFlag = false;
	}

	private static YieldInstruction OnBillingSuccess(object data, int index = -1)
	{
		// データを保存してコールバックは呼ばない
		ScreenManager.LoadingSubCount();

#if UNITY_EDITOR
		ulong purchaseID = GetSettlementID();
		SaveTempBilling(purchaseID, data, index);
#else
		ulong settlementID = GetSettlementID();
		SaveTempBilling(settlementID, data, index);
#endif
		SaveBillingTempData("", 0, 0);
		return BillingManager.Instance.StartCoroutine(SendBillingCoroutine(SuccessCallback, FailedCallback));
	}

	private static void OnBillingFailed(string errMsg, bool isDisplay)
	{
		SaveBillingTempData("", 0, 0);
		ScreenManager.LoadingSubCount();
		if (isDisplay)
		{
			PopupMessage(
					GlobalText.GetText("billing_error_title", "注意"),
					GlobalText.GetText("billing_error_message", "已取消購買。"),
					FailedCallback
				);
		}
		else
		{
			if (FailedCallback != null)
			{
				FailedCallback.Invoke();
			}
		}
	}
	private static IEnumerator SendBillingCoroutine(Action successCallback, Action failedCallback)
	{
		ScreenManager.LoadingAddCount();
		bool iserror = false;
		while (true)
		{
			m_BuyRequestError = false;
			yield return null;

			iserror = false;

			ArrayList files = new ArrayList();
			if ( CheckBillingData() ) {
				FileManager.GetAllFiles(billingTempDirectory, "*", ref files, false);
			}
			else {
				iserror = true;
			}
			if (files.Count > 0)
			{
				isEnd = false;
				string fileName = (string)files[0];
				var data = LoadTempBilling(fileName);
				string productCode = "";
				GooglePurchase record = data as GooglePurchase;
				productCode = record.productId;

				// 二重購入チェック過程 ・・・ 商品購入の直後
				StartBuyRequest(record, m_SettlementID, result =>
				{
					BuySuccess(result, productCode);
					RemoveTempBilling(fileName);
					isEnd = true;
				}, BuyFailed);

				while (!isEnd)
				{
					yield return null;
				}

				if (Api.code == 0)
				{
					BillingManager.Instance.ConsumePurchase(record.productId, null, null);
					continue;
				}
				else
				{
					iserror = true;
				}
			}
			else
			{
				RemoveTempDirectory();

			}
			break;
		}

		ScreenManager.LoadingSubCount();

		if(iserror)
		{
			PopupMessage(
				GlobalText.GetText("billing_error_title", "注意"),
				GlobalText.GetText("billing_purchase_error_message", "無法完成結帳。\n請等待一段時間後，再次點擊相同額度的「購買」按鈕。\n※沒有因重新交易而增加付費金額。"),
				failedCallback
			);
		}
		else
		{
			if (successCallback != null)
			{
				successCallback();
			}
		}
	}

	//連携した課金情報確認
	private static void StartBuyRequest(GooglePurchase data, ulong settlementID, Action<object> success, Func<IEnumerator> failed)
	{
		Hashtable hash = new Hashtable();
		hash["userID"] = Global.UserId;
		hash["deviceCd"] = Configuration.deviceCd;
		hash["productID"] = data.productId;
		hash["settlementID"] = settlementID;
		hash["receipt"] = data.originalJson;
		hash["signature"] = data.signature;

		Api.Request("shop/receiptCheck", hash, obj =>
		{
			hk.com.fennera.FenneraSDKUnity.ReportInAppPayment(data.orderId, data.originalJson, data.signature, data.productId);
			DataBase db = new DataBase(obj);
			Data_ShopListParam shopData = new Data_ShopListParam(db.getValue<object>("ShopData"));
			var adjustEvent = new AdjustEvent(TextConst.GetAdjustEventToken("purchase"));
			adjustEvent.setRevenue(shopData.ShopPrice, "TWD");
			adjustEvent.setTransactionId(data.orderId);
			adjustEvent.addPartnerParameter("product_id", data.productId);
			Adjust.trackEvent(adjustEvent);

			Dictionary<string, object> eventParameters = new Dictionary<string, object>();
			eventParameters["product_id"] = data.productId;
			Facebook.Unity.FB.LogPurchase((float)shopData.ShopPrice, "TWD", eventParameters);

			success(obj);
		}, failed);
	}

	private static void BuySuccess(object data, string productCode)
	{
		DataBase db = new DataBase(data);
		Data_ShopListParam shopData = new Data_ShopListParam(db.getValue<object>("ShopData"));

		//アプフラ用（af_purchaseイベント）
		AppsFlyerManager.SetTrackRichEvent(AppsFlyerManager.eTrackEvent.af_purchase, shopData.ShopPrice.ToString());
	}

	private static IEnumerator BuyFailed()
	{
		isEnd = true;
		m_BuyRequestError = true;
		ScreenManager.LoadingSubCount();
		yield break;
	}


	private static void SaveBillingTempData(string productCode, ulong userId, ulong purchaseID)
	{
		PlayerPrefs.SetString("TempBillingData_ProductCode", productCode);
		PlayerPrefs.SetString("TempBillingData_UserID", userId.ToString());
		PlayerPrefs.SetString("TempBillingData_SettlementID", purchaseID.ToString());
	}
	private static string GetTempProductCode()
	{
		return PlayerPrefs.GetString("TempBillingData_ProductCode", string.Empty);
	}
	private static ulong GetTempUserId()
	{
		return ulong.Parse(PlayerPrefs.GetString("TempBillingData_UserID", "0"));
	}
	private static ulong GetSettlementID()
	{
		return uint.Parse(PlayerPrefs.GetString("TempBillingData_SettlementID", "0"));
	}

	/// <summary>メッセージポップアップ</summary>
	private static void PopupMessage(string title, string message, Action buttonCallback, string buttonName = null)
	{
		if (popup == null)
		{
			popup = PopupManager.ShowMessage(title, message, close =>
			{
				popup = null;
				close();
				if (buttonCallback != null)
				{
					buttonCallback();
				}
			}, buttonName);
		}
	}
	/// <summary>メッセージポップアップ待機コルチン</summary>
	private static IEnumerator WaitPopupMessage(string title, string message, Action buttonCallback, string buttonName = null)
	{
		bool isPopupEnd = false;
		PopupMessage(title, message, () =>
		{
			isPopupEnd = true;
			buttonCallback();
		}, buttonName);
		while (!isPopupEnd)
		{
			yield return null;
		}
    }

    private static void SaveTempBilling(ulong settlementID, object data, int idx)
    {
        string file = idx >= 0 ? idx.ToString() : string.Empty;
        FileManager.WriteBinary(Path.Combine(billingTempDirectory, billingTempFile + file),
            (FileIO.IFileWriter bw) =>
            {
                bw.Write(settlementID);
                GooglePurchase record = data as GooglePurchase;
                bw.Write(record.packageName);
                bw.Write(record.orderId != null ? record.orderId : string.Empty);
                bw.Write(record.productId);
                bw.Write(record.developerPayload != null ? record.developerPayload : string.Empty);
                bw.Write(record.type != null ? record.type : string.Empty);
                bw.Write(record.purchaseTime);
                bw.Write((int)record.purchaseState);
                bw.Write(record.purchaseToken);
                bw.Write(record.signature);
                bw.Write(record.originalJson);
            }, null, null, false);
    }
    private static object LoadTempBilling(string fileName)
    {
        object data = null;
        m_TempSettlementID = 0;
        FileManager.ReadBinary(fileName,
            (br) =>
            {
                m_TempSettlementID = br.ReadUInt64();
                GooglePurchase record = null;
                Dictionary<string, object> loadData = new Dictionary<string, object>();
                loadData["packageName"] = br.ReadString();
                loadData["orderId"] = br.ReadString();
                loadData["productId"] = br.ReadString();
                loadData["developerPayload"] = br.ReadString();
                loadData["type"] = br.ReadString();
                loadData["purchaseTime"] = br.ReadInt64().ToString();
                loadData["purchaseState"] = br.ReadInt32().ToString();
                loadData["purchaseToken"] = br.ReadString();
                loadData["signature"] = br.ReadString();
                loadData["originalJson"] = br.ReadString();
                record = new GooglePurchase(loadData);
                data = record as object;
            },
            (error) =>
            {
                // ファイルが壊れている等でエラーです
            }, null, false);

        return data;
    }
    private static void RemoveTempBilling(string fileName)
    {
		if (FileManager.IsFileExists(fileName))
        {
            FileManager.DeleteFile(fileName);
		}
	}
    private static void RemoveTempDirectory()
    {
        if( CheckBillingData() ) {
		    FileManager.DeleteDirectory(billingTempDirectory);
        }
    }
    private static bool CheckBillingData() {
        bool ret = false;
		if (FileManager.IsDirectoryExists(billingTempDirectory))
        {
            ret = true;
        }
        return ret;
    }

    //--------------
    //  デバッグ用
    //--------------
    //一時保存情報を消す
    public static void DebugRemoveTempBilling()
    {
        ArrayList files = new ArrayList();
        if ( CheckBillingData() ) {
            FileManager.GetAllFiles(billingTempDirectory, "*", ref files, false);
        }
        else {
        }

        if (files.Count > 0)
        {
            isEnd = false;
            foreach (string file in files) {
                string fileName = (string)file;
                RemoveTempBilling(fileName);
            }
        }
        if( CheckBillingData() ) {
            FileManager.DeleteDirectory(billingTempDirectory);
        }
    }
    //一時保存情報を取り出す
    public static object DebugLoadeTempBilling()
    {
        ArrayList files = new ArrayList();
        if ( CheckBillingData() ) {
            FileManager.GetAllFiles(billingTempDirectory, "*", ref files, false);
        }
        else {
        }
        if (files.Count > 0)
        {
            isEnd = false;
            string fileName = (string)files[0];
            var data = LoadTempBilling(fileName);
            return data;
        }

        return null;
    }

    // 未処理確認：未処理の購入アイテムの存在確認
    private static void InventorySuccess(ulong settlementID, object retryObject, Action RetryPurchasesCallback, Action EndCheckInventoryCallback)
	{
		List<GooglePurchase> retryPurchases = retryObject as List<GooglePurchase>;

		if (retryPurchases.Count != 0)
		{
			PopupMessage(
				GlobalText.GetText("billing_error_title", "注意"),
				GlobalText.GetText("billing_untreated_restart_check", "因有未結帳的道具而進行處理。"),
				() =>
				{
					if (settlementID == 0)
					{
						settlementID = GetSettlementID();
					}
					var bm = BillingManager.Instance;
					for (int i = 0; i < retryPurchases.Count; ++i)
					{
						SaveTempBilling(settlementID, retryPurchases[i], i);
					}

					SaveBillingTempData("", 0, 0);
					if (RetryPurchasesCallback != null)
					{
						RetryPurchasesCallback();
					}
				}
			);
		}
		else
		{
			if (EndCheckInventoryCallback != null)
			{
				EndCheckInventoryCallback();
			}
		}

		singleFlag = false;
	}


	private static void InventoryFailed(string errorCode, Action<int> callback )
	{
	}

	/// <summary>共通待機チェック</summary>
	public static IEnumerator CommonCheckWait(Action endCallback, Action failedCallback)
	{
		bool success = false;
		bool retryFlag = false;
		while (true)
		{
			success = false;
			yield return BillingManager.Instance.StartCoroutine(CommonCheck(null, (flag, _retryFlag) =>
			{
				success = flag;
				retryFlag = _retryFlag;
			}));
			if (success)
			{
				if (endCallback != null)
				{
					endCallback();
				}
				break;
			}
			else
			{
				if (!retryFlag)
				{
					if (failedCallback != null)
					{
						failedCallback();
					}
					break;
				}
            }
		}
	}

	/// <summary>共通待機チェック</summary>
	private static IEnumerator CommonCheck(Dictionary<string, int> products, Action<bool, bool> endCallback)
	{
		ScreenManager.LoadingAddCount();
		yield return null;

		API_McReceiptCheck dataMcReceiptCheck = null;
		m_CommonCheckWait = true;
		m_CommonCheckError = false;
		// マーヴ石情報の取得
		yield return BillingManager.Instance.StartCoroutine(
			GetMCSettlementInfo(
				(obj) =>
				{
					dataMcReceiptCheck = new API_McReceiptCheck(obj);
				},
				GetMCSettlementInfoFailed
			)
		);
		if (m_CommonCheckError)
		{
			CommonCheckFailed(endCallback);
			yield break;
		}

		switch (dataMcReceiptCheck.responseType)
		{
			case API_McReceiptCheck.eSettlementInfoType.None: //売上未存在
                bool isLoacl = false;
				if (isLoacl == false)
				{
					//データを保持していなければ何もしない
					break;
				}
				else {
					CommonCheckFailed(endCallback);
					yield break;
				}
			case API_McReceiptCheck.eSettlementInfoType.Error://エラー
				ScreenManager.LoadingSubCount();
				PopupMessage(
					GlobalText.GetText("billing_receipt_error", "收據錯誤"),
					GlobalText.GetText("billing_receipt_error_message", "無法處理的收據情報。"),
					() =>
					{
						DeleteSettlementRequest(null, null, CommonCheckFailed);
						if (endCallback != null)
						{
							endCallback(false, false);
						}
					}
				);
				yield break;
			case API_McReceiptCheck.eSettlementInfoType.IsSettlement://売上存在
				m_SettlementID = dataMcReceiptCheck.settlement_id;
				
				// 課金済みで途中になっているのがあったので、そのリトライ
				if (dataMcReceiptCheck.settlementStatusType == API_McReceiptCheck.eSettlementStatusType.Start)
				{ //売上確定フラグがなければ破棄処理
					if (dataMcReceiptCheck.processType == API_McReceiptCheck.eProcessType.Buy)
					{
						bool isReceipt = false;
						yield return BillingManager.Instance.StartCoroutine(
							ReceiptCheckSameSettlementID(m_SettlementID,
								products,
								(isReceiptFlag) =>
								{
									isReceipt = isReceiptFlag;
								}
							)
						);
						if (m_CommonCheckError)
						{
							CommonCheckFailed(endCallback);
							yield break;
						}

						// 未処理チェック
						if (isReceipt)
						{
							ScreenManager.LoadingSubCount();
							// 自動的に超過買い物を繰り返す
							yield return BillingManager.Instance.StartCoroutine(RetryBuyItem());
						}
					}
					else if (dataMcReceiptCheck.processType == API_McReceiptCheck.eProcessType.Use)
					{
						DeleteUseItemRequest(m_SettlementID);
					}
				}
				else
				{
					if (dataMcReceiptCheck.processType == API_McReceiptCheck.eProcessType.Buy)
					{
						if( CheckBillingData() ) {
							yield return BillingManager.Instance.StartCoroutine(DeleteRecipte());
						}
					}
					else if (dataMcReceiptCheck.processType == API_McReceiptCheck.eProcessType.Use)
					{
						DeleteUseItemRequest(m_SettlementID);
					}
				}
				break;
		}

		if (m_CommonCheckError)
		{
			CommonCheckFailed(endCallback);
			yield break;
		}

		// 売上情報の削除
		yield return BillingManager.Instance.StartCoroutine(DeleteSettlementMC());
		if (m_CommonCheckError)
		{
			CommonCheckFailed(endCallback);
			yield break;
		}

		// 未処理アイテムがないかの確認
		if (receiptCheck)
		{
			bool isReceipt = false;
			yield return BillingManager.Instance.StartCoroutine(
				ReceiptCheck(products,
					(isReceiptFlag) =>
					{
						isReceipt = isReceiptFlag;
					}
				)
			);

			if (isReceipt)
			{
				// 未処理確認 ・・・ レシートチェック

				ArrayList files = new ArrayList();
                if ( CheckBillingData() ) {
					FileManager.GetAllFiles(billingTempDirectory, "*", ref files, false);
				}
				if (files.Count > 0)
				{
					isEnd = false;
					string receipt = "";
					string signature = "";
					string iosTransactionId = "";
					string productId = "";
					string fileName = (string)files[0];
					var data = LoadTempBilling(fileName);
					GooglePurchase record = data as GooglePurchase;
					receipt = record.originalJson;
					signature = record.signature;
					productId = record.productId;
					m_CommonCheckWait = true; //待機ON
					bool registSuccess = true;
					RegistBuyItemRequest(0, (obj) =>
					{
						registSuccess = CommonCheckRegistBuyItemSuccess(obj, fileName, iosTransactionId, productId);
					}, CommonCheckRegistBuyItemFailed, receipt, signature);
					while (m_CommonCheckWait)
					{ //処理待ち
						yield return null;
					}

					//-----
					//エラー
					if (m_CommonCheckError)
					{
						// 未処理があっても、売上データに引き継がれていない場合は、
						// 未処理として登録していたファイルを削除するように出来ないので、
						// 暫定的にエラー終了させる。
						// 取引は完了している場合がある為、処理繰りかえしの可能性がある為エラー報告を行う。
						var resetFlag = true;
						if (!registSuccess)
						{
							resetFlag = false;
						}
						CommonCheckFailed(endCallback, resetFlag);
						yield break;
					}

					// 自動的に超過買い物を繰り返す
					yield return BillingManager.Instance.StartCoroutine(RetryBuyItem());

					if (m_CommonCheckError)
					{
						CommonCheckFailed(endCallback);
						yield break;
					}
				}
			}
		}

		ScreenManager.LoadingSubCount();
		if (endCallback != null)
		{
			endCallback(true, false);
		}
	}

	private static IEnumerator GetMCSettlementInfoFailed()
	{
		m_CommonCheckWait = false;
		m_CommonCheckError = true;
		yield break;
	}

	//共通チェック処理でエラーが発生した場合
	private static IEnumerator CommonCheckFailed()
	{
		ScreenManager.LoadingSubCount();
		m_CommonCheckWait = false;
		yield break;
    }
    private static void CommonCheckFailed(Action<bool, bool> endCallback, bool retryFlag = true)
    {
        ScreenManager.LoadingSubCount();
		m_CommonCheckWait = false;
		if (endCallback != null)
		{
			endCallback(false, retryFlag);
		}
	}

	// 未処理確認：売上新規作成の完了
	private static bool CommonCheckRegistBuyItemSuccess(object obj, string fileName, string iosTransactionId, string productId)
	{
		DataBase msg = new DataBase(obj);

		m_SettlementID = 0;
		if (msg.Contains("settlementID"))
		{
			m_SettlementID = msg.getValue<ulong>("settlementID");
		}

		uint errorCode = 0;
		if (msg.Contains("errorCode"))
		{
			errorCode = msg.getValue<uint>("errorCode");
		}

		ulong userID = 0;
		if (msg.Contains("developerPayload"))
		{
			userID = msg.getValue<ulong>("developerPayload");
		}

		if (MC_ILLEGAL_RECEIPT_ERROR_CODE == errorCode)
		{
			m_CommonCheckError = true;
			BillingManager.Instance.StartCoroutine(FinishDeleteRecipte(fileName, iosTransactionId, productId, userID));
			return false;
		}

		m_CommonCheckWait = false;
		return true;
	}

	//未処理確認：売上作成失敗
	private static IEnumerator CommonCheckRegistBuyItemFailed()
	{
		m_CommonCheckWait = false;
		m_CommonCheckError = true;
		yield break;
	}

	//売上存在確認：該当レシート情報を削除し、売上も削除する
	private static IEnumerator DeleteRecipte()
	{
		ArrayList files = new ArrayList();
		FileManager.GetAllFiles(billingTempDirectory, "*", ref files, false);
		if (files.Count > 0)
		{
			string fileName = (string)files[0];
			RemoveTempBilling(fileName);
            RemoveTempDirectory();

            yield return null;
		}
	}

	//未処理確認：不正なレシート情報を削除し、Androidストアデータを更新・承認、値を返す
	private static IEnumerator FinishDeleteRecipte(string receiptFileName, string iosTransactionIdentifier, string andProductID, ulong developerPayload)
	{
		// 注意喚起ポップアップ
		yield return BillingManager.Instance.StartCoroutine(WaitPopupMessage(GlobalText.GetText(GlobalTextID.BILLING_ILL_RCPT_DEL_CONF_TTL, "確認"),
			GlobalText.GetText(GlobalTextID.BILLING_ILL_RCPT_DEL_CONF_MSG, "因包含處理完畢的資料而進行刪除。"),
			() =>
			{
			},
			GlobalText.GetText(GlobalTextID.BILLING_ILL_RCPT_DEL_CONF_BTN, "繼續")
		));

		ScreenManager.LoadingAddCount();
		// 本人のレシートかを確認
		if (developerPayload == Global.UserId)
		{
			RemoveTempBilling(receiptFileName);

			bool consumePurchaseWait = true;
			andConsumePurchase(andProductID, () =>
			{
				consumePurchaseWait = false;
			});

			// 処理が終わるしかない
			do
			{
				yield return null;
			} while (consumePurchaseWait);
		}
		else
		{
			// エラーポップアップ
			yield return BillingManager.Instance.StartCoroutine(WaitPopupMessage(GlobalText.GetText(GlobalTextID.BILLING_USEID_ERROR_TTL, "錯誤"),
				GlobalText.GetText(GlobalTextID.BILLING_USEID_ERROR_MSG, "發生錯誤（9001）。"),
				() =>
				{
				}
			));
		}

		ArrayList files = new ArrayList();
		FileManager.GetAllFiles(billingTempDirectory, "*", ref files, false);
		if (files.Count == 0)
		{
			RemoveTempDirectory();
		}

		yield return null;
		ScreenManager.LoadingSubCount();

		m_CommonCheckWait = false;
	}
	//Android購買情報消費（規定回数までａｐｉを繰り返し、エラーが発生した場合、エラーポップアップを表示して諦める）
	private static void andConsumePurchase(string prosuctID, Action endCallback, int retryCnt = 0)
	{
		BillingManager.Instance.ConsumePurchase(prosuctID, (obj) =>
		{
			if (endCallback != null)
			{
				endCallback();
			}
		}, (msg, flag) =>
		{
			retryCnt = retryCnt + 1;
			if(retryCnt >= FINISH_RECEIPT_STORE_RETRY_MAX) {
				PopupMessage(
					GlobalText.GetText(GlobalTextID.BILLING_AND_STORE_UPD_ERROR_TTL, "注意"),
					GlobalText.GetText(GlobalTextID.BILLING_AND_STORE_UPD_ERROR_MSG, "發生錯誤（9002）。"),
					endCallback
				);
			}
			else {
				andConsumePurchase(prosuctID, endCallback, retryCnt);
			}
		});
	}

	//レシートの再取得
	private static IEnumerator RefreshReceipt()
	{
		// AppStore処理なし
		yield return null;
	}

	/// <summary>統合石情報取得</summary>
	private static IEnumerator GetMCSettlementInfo(Action<object> success, Func<IEnumerator> failed)
	{
		m_CommonCheckWait = true;
		object resultData = null;
		bool isError = true;
		Hashtable hash = new Hashtable();
		hash["userID"] = Global.UserId;
		hash["deviceCd"] = Util.GetOSType();
		Api.Request("shop/getMarvItem", hash, (obj) =>
		{
			resultData = obj;
			m_CommonCheckWait = false;
			isError = false;
		}, failed);
		while (m_CommonCheckWait)
		{
			yield return null;
		}
		if (!isError && success != null)
		{
			success(resultData);
		}
    }

	/// <summary>統合石売上削除</summary>
	private static IEnumerator DeleteSettlementMC()
	{
		//売上情報を削除
		m_CommonCheckWait = true;
		DeleteSettlementRequest(null, () =>
		{
			m_CommonCheckWait = false;
		}, DeleteSettlementMCFailed);
		while (m_CommonCheckWait)
		{
			yield return null;
		}
	}

	private static IEnumerator DeleteSettlementMCFailed()
	{
		m_CommonCheckWait = false;
		m_CommonCheckError = false;		// 開発者の要請により売上情報は消せない場合もスルーすることに～
		yield break;
	}

	// 未処理確認： 自動的に超過買い物を繰り返す
	private static IEnumerator RetryBuyItem()
	{
		//「マーヴ石」リストを作成し、購入処理
		yield return BillingManager.Instance.StartCoroutine(WaitPopupMessage(
			GlobalText.GetText("billing_Confirmation", "確認購買"),
			GlobalText.GetText("billing_Confirmation_message", "因有未處理的已結帳道具，\n因此繼續進行結帳。\n\n※本處理不會新增付費金額。"),
			() =>
			{
			}
		));
		bool isWait = true;
		yield return BillingManager.Instance.StartCoroutine(SendBillingCoroutine(() =>
			{
				PopupMessage(
				   GlobalText.GetText("billing_finish", "完成購買"),
				   GlobalText.GetText("billing_untreated_finish_message", "已購買未處理的戰刻石"),
				   () =>
				   {
					   isWait = false;
				   }
				);
			}, () =>
			{
				isWait = false;
				m_CommonCheckError = true;
			}
		));
		while (isWait)
		{
			yield return null;
		}
	}

	//売上破棄処理
	private static void DeleteSettlementRequest(Hashtable hash, Action endCallback, Func<IEnumerator> failed)
	{
		DeleteRequest("shop/deleteSettlement", hash, endCallback, failed);
	} 
	//売上破棄処理（残が減らずに失敗した場合は・・・破棄処理をｋる）
	private static void DeleteUseItemRequest(ulong settlementID, Hashtable hash = null, Action endCallback = null)
	{
		if (hash == null)
		{
			hash = new Hashtable();
		}
		hash["settlementID"] = settlementID;
		DeleteRequest("shop/consumptionCancel", hash, endCallback, DeleteSettlementField);
	}
	//売上破棄処理(person専用：売上削除)
	private static void DeleteRequest(string apiName, Hashtable hash, Action endCallback, Func<IEnumerator> failed)
	{
		if (hash == null)
		{
			hash = new Hashtable();
		}
		hash["userID"] = Global.GetPlayerConfigData().userId;
		Api.Request(apiName, hash, (obj) =>
		{
			if (endCallback != null)
			{
				endCallback();
			}
		}, failed);
	}

	//売上情報削除失敗
	private static IEnumerator DeleteSettlementField()
	{
		//Androidの場合、処理なし
		yield break;
	}

	// 連打に対応する
	// 未処理確認： 二重購入確認処理
	private static IEnumerator ReceiptCheckSameSettlementID(ulong settlementID, Dictionary<string, int> products, Action<bool> CheckResult)
	{
		//処理済みの売上ならスルー
		bool isSameReceipt = false;
		if ( CheckBillingData() ) {
			ArrayList files = new ArrayList();
			FileManager.GetAllFiles(billingTempDirectory, "*", ref files, false);

			if (files.Count > 0)
			{
				isEnd = false;
				string fileName = (string)files[0];
				LoadTempBilling(fileName);
				if(m_TempSettlementID == settlementID ) {
					isSameReceipt = true;
				}
			}
			yield return null;
		}
		else
		{
			//ストアに未処理の購入が残っているか確認
			bool isWait = false;
			if (products != null)
			{
				ScreenManager.LoadingAddCount();

				isWait = true;
				if (singleFlag)
				{
					SBDebugManager.LogError("multi buy error");
					if (FailedCallback != null)
					{
						FailedCallback();
					}
					yield break;
				}
				singleFlag = true;
				string[] ids = new string[products.Keys.Count];
				products.Keys.CopyTo(ids, 0);
				Action RetryPurchases = () =>
				{
					isWait = false;
					isSameReceipt = true;
				};
				Action EndCheckInventory = () =>
				{
					isWait = false;
				};

				BillingManager.Instance.QueryInventory(ids,
					(retryObject) =>
					{
						InventorySuccess(settlementID, retryObject, RetryPurchases, EndCheckInventory);
					},
					(errorCode, isDisplay) =>
					{
						isWait = false;
						m_CommonCheckError = true;
					}
				);

				while (isWait)
				{
					yield return null;
				}
				ScreenManager.LoadingSubCount();
			}
		}

		if (CheckResult != null)
		{
			CheckResult(isSameReceipt);
		}
	}

	// 未処理確認： 残存確認
	private static IEnumerator ReceiptCheck(Dictionary<string, int> products, Action<bool> CheckResult)
	{
		//レシート情報が残存しているか確認
		bool isReceipt = false;
		if(CheckBillingData() ) {
			isReceipt = true;
            yield return null;
		}
		else
		{
			//すでに処理されているデータかを確認
			bool isWait = false;
			if (products != null)
			{
				ScreenManager.LoadingAddCount();

				isWait = true;
				if (singleFlag)
				{
					SBDebugManager.LogError("multi buy error");
					if (FailedCallback != null)
					{
						FailedCallback();
					}
					yield break;
				}
				singleFlag = true;
				string[] ids = new string[products.Keys.Count];
				products.Keys.CopyTo(ids, 0);
				Action RetryPurchases = () =>
				{
					isWait = false;
					isReceipt = true;
				};
				Action EndCheckInventory = () =>
				{
					isWait = false;
				};

				BillingManager.Instance.QueryInventory(ids,
					(retryObject) =>
					{
						InventorySuccess(0, retryObject, RetryPurchases, EndCheckInventory);
					},
					(errorCode, isDisplay) =>
					{
						isWait = false;
					}
				);

				while (isWait)
				{
					yield return null;
				}
				ScreenManager.LoadingSubCount();
			}

		}
		
		if (CheckResult != null)
		{
			CheckResult(isReceipt);
		}
	}

	//成石数指定購入
	public enum eUseType
	{
		OnceGacha = 1,	//単発ガチャ
		TenGacha,		//10連ガチャ
		BattleContinue,	//バトルコンティニュー
		HealSP,			//SP回復
		HealBP,			//BP回復
		StoryOpen,		//ストーリー開放
		PayOnceGacha,	//有償単発ガチャ
		PayTenGacha,	//有償10連ガチャ
	}

	public static void UseBillingItem(uint itemCount, eUseType useType, Action successCallback, Action failedCallback = null)
	{
		m_SettlementID = 0;

		BillingManager.Instance.StartCoroutine(CommonCheckWait(() =>
		{
			successCallback();

			//af_stone_use：成石の利用情報
			AppsFlyerManager.SetTrackRichEvent(AppsFlyerManager.eTrackEvent.af_stone_use, itemCount.ToString());

			var adjustEvent = new AdjustEvent(TextConst.GetAdjustEventToken("stone_use"));
			adjustEvent.addPartnerParameter("stone_count", itemCount.ToString());
			Adjust.trackEvent(adjustEvent);

			Firebase.Analytics.FirebaseAnalytics.LogEvent("stone_use", "stone_count", itemCount.ToString());
		}, failedCallback));
	}

	//指定した成石数を購入（購入処理を一連で行う・利用しない場合は、破棄をかける）
	public static void UseBillingItem(uint itemCount, Action successCallback, Action failedCallback = null)
	{
		m_SettlementID = 0;

		BillingManager.Instance.StartCoroutine(CommonCheckWait(() =>
		{
			successCallback();

			//af_stone_use：成石の利用情報
			AppsFlyerManager.SetTrackRichEvent(AppsFlyerManager.eTrackEvent.af_stone_use, itemCount.ToString());

			var adjustEvent = new AdjustEvent(TextConst.GetAdjustEventToken("stone_use"));
			adjustEvent.addPartnerParameter("stone_count", itemCount.ToString());
			Adjust.trackEvent(adjustEvent);

			Firebase.Analytics.FirebaseAnalytics.LogEvent("stone_use", "stone_count", itemCount.ToString());
		}, failedCallback));
	}

	//戦刻石リストア
	public static void Restore(Action onSuccess, Action onFailed, int retryCount = 5)
	{
		if (onSuccess == null)
		{
			onSuccess = () => { };
		}
		if (onFailed == null)
		{
			onFailed = () => { };
		}

		BillingManager.Instance.StartCoroutine(RestoreCoroutine(onSuccess, onFailed, retryCount));
	}

	//戦刻石リストア
	private static IEnumerator RestoreCoroutine(Action onSuccess, Action onFailed, int retryCount)
	{
		var bm = BillingManager.Instance;

		bool isWait = true;
		bool isFailed = false;

		// 課金処理中にアプリを終了した場合のconsume処理実行
		string productCode = GetTempProductCode();
        ulong tempUserId = GetTempUserId();
		if (tempUserId != Global.UserId || string.IsNullOrEmpty(productCode))
		{
			onFailed();
			yield break;
		}

		string[] productCodes = new string[] { productCode };
		List<GooglePurchase> retryPurchases = null;
		bm.QueryInventory(productCodes, (retryObject) =>
		{
			retryPurchases = retryObject as List<GooglePurchase>;
			isWait = false;
		}, (errorCode, isDisplay) =>
		{
			OnRestoreFailed(errorCode, retryCount, onSuccess, onFailed);
			isWait = false;
			isFailed = true;
		});

		// レシートチェック
		while (isWait)
		{
			yield return null;
		}

		if (retryPurchases != null && 0 < retryPurchases.Count)
		{
			yield return bm.StartCoroutine(ConsumePurchaseCoroutine(retryPurchases));
		}

		if (!isFailed)
		{
			onSuccess();
		}
	}

	private static void OnRestoreFailed(string errorCode, int retryCount, Action onSuccess, Action onFailed)
	{
		Action<int> failCallback = (n) =>
		{
			Restore(onSuccess, onFailed, retryCount = retryCount - 1);
		};

		if (retryCount > 0)
		{
			InventoryFailed(errorCode, failCallback);
		}
		else
		{
			onFailed();
		}
	}

	private static IEnumerator ConsumePurchaseCoroutine(List<GooglePurchase> retryPurchases)
	{
		PopupMessage(string.Empty, string.Empty,
					 () =>
					 {
						 ulong settlementID = GetSettlementID();
						 var bm = BillingManager.Instance;
						 for (int i = 0; i < retryPurchases.Count; ++i)
						 {
							 SaveTempBilling(settlementID, retryPurchases[i], i);
						 }
						 SaveBillingTempData(string.Empty, 0, 0);
					 });

		yield return BillingManager.Instance.StartCoroutine(SendBillingCoroutine(() =>
		{
		}, () =>
		{
		}));
	}

	//--------------
	//  デバッグ用
	//--------------
	public static void DebugFinishTransactions()
	{
	}

	public static string GetIosReceipt(string iosReceiptUrl)
	{
		iosReceiptUrl = iosReceiptUrl.Replace("file://", "");
		if (!File.Exists(iosReceiptUrl))
		{
			return "";
		}
		byte[] receiptData = File.ReadAllBytes(iosReceiptUrl);
		string iosReceipt = Convert.ToBase64String(receiptData);
		return iosReceipt;
	}

	//AppStoreのレシートURLを取得して、戻りをそのまま返す
	public static void DebugGetIosReceipt()
	{
	}

	//取引中のデータを表示
	public static void DebugAllCurrentTransactions()
	{
	}

	//取引中のデータをすべて終了する
	public static void DebugFinishAllCurrentTransactions()
	{
	}

	public static void DebugRechiptCheck()
	{
	}

	public static void DebugAllSavedTransactions()
	{
	}
}
