using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Firebase.Analytics;

/// <summary>
/// ログインボーナスメニュー
/// </summary>
public class LoginBonusMenu : BaseMenu
{
	/// <summary>
	/// グループのプレハブ - 通常
	/// </summary>
	[Header("--一般登入禮一覽prefab")]
	[SerializeField]
	LoginBonusGroup m_NormalGroupPrefab;

	/// <summary>
	/// グループのプレハブ - 初心者
	/// </summary>
	[Header("--新手登入禮一覽prefab")]
	[SerializeField]
	LoginBonusGroup m_BeginnerGroupPrefab;

	/// <summary>
	/// グループのプレハブ - 特別
	/// </summary>
	[Header("--特別登入禮一覽prefab")]
	[SerializeField]
	LoginBonusGroup m_SpecialGroupPrefab;

	/// <summary>
	/// リワードグループのRectTransform
	/// </summary>
	[Header("--登入禮一覽物件的父項")]
	[SerializeField]
	RectTransform m_GroupRoot;

	/// <summary>
	/// 背景Image
	/// </summary>
	[Header("--背景圖像")]
	[SerializeField]
	Image m_BGImage;

	/// <summary>
	/// 報酬獲得時の項目プレハブ
	/// </summary>
	[Header("--獲得時專用項目prefab")]
	[SerializeField]
	LoginBonusItem m_ItemPrefab;

	/// <summary>
	/// 手紙
	/// </summary>
	[Header("--書信")]
	[SerializeField]
	RewardLetter m_Letter;

	[Header("--CanvasGroup")]
	[SerializeField]
	CanvasGroup m_CanvasGroup;

	/// <summary>
	/// 登入禮綁定的文件
	/// </summary>
	public class MasterLetter
	{
		public MasterLetter(string[] csvLine)
		{
			id = uint.Parse(csvLine[0]);
			name = csvLine[1];
			text = csvLine[2];
		}
		public uint id { get; private set; }
		public string name { get; private set; }
		public string text { get; private set; }
	}

	/// <summary>
	/// 現在の表示中のグループ
	/// </summary>
	LoginBonusGroup m_NowGroup;

	/// <summary>
	/// 登入禮資料
	/// </summary>
	Data_LoginBonusList m_LoginBonusList;

	/// <summary>
	/// 這個流程是否結束
	/// </summary>
	bool m_IsGetEnd;

	/// <summary>
	/// 信箱
	/// </summary>
	Sprite m_LetterResource;
	ulong m_LetterResourceKey;

	void OnDestroy()
	{
		if (null != m_LetterResource)
		{
			ResourceLoad.Unload(m_LetterResourceKey);
		}
	}

	/// <summary>
	/// 初始化
	/// </summary>
	/// <param name="hash"></param>
	public override void Init(Dictionary<string, object> hash)
	{
		// 親の処理
		base.Init(hash);

		// 書信と共通UIを非表示にする
		m_Letter.Hide();
		CommonUI.Hide();
		ReqLoginBonus();
	}

	/// <summary>
	/// メインコルーチン
	/// </summary>
	/// <returns></returns>
	IEnumerator MainCoroutine()
	{
		// 新手用
		yield return StartCoroutine(LoginBonusCoroutine(m_LoginBonusList.rookieLoginBonusDataList, eLoginBonusType.Beginner));

		// 一般用
		yield return StartCoroutine(LoginBonusCoroutine(m_LoginBonusList.normalLoginBonusDataList, eLoginBonusType.Normal));

		// 特別用
		yield return StartCoroutine(LoginBonusCoroutine(m_LoginBonusList.eventLoginBonusDataList, eLoginBonusType.Special));

		// メインメニューへ
		if (ScreenManager.fadeState != ScreenManager.eFadeStatus.FinishFadeOut)
		{
			yield return ScreenManager.FadeOut();
		}
		UnitySceneManager.LoadScene(eScene.MainMenu, null, false);
	}

	/// <summary>
	/// ログインボーナス処理
	/// </summary>
	void ReqLoginBonus()
	{
		// タッチガードをオン
		ScreenManager.touchGuardEnable = true;

		//ハッシュを作成.
		Hashtable data = new Hashtable();
		data["userID"] = Global.UserId;

		//API発行.
		Api.Request(
			"common/loginBonus",		//API.
			data,						//送信データ.
			OnSuccessLoginBonus,	//成功した場合の処理.
			OnFailedLoginBonus		//失敗した場合の処理.
		);
	}

	/// <summary>
	/// ログインボーナス成功
	/// </summary>
	/// <param name="result">結果の内容</param>
	void OnSuccessLoginBonus(object result)
	{
		//  タッチガードをオフ
		ScreenManager.touchGuardEnable = false;
		Data_LoginBonusList _loginBonusList = new Data_LoginBonusList(result);

		// If all three lists are empty there is nothing to show, so the menu goes straight to the
		// main menu.
		if (null == _loginBonusList ||
			(_loginBonusList.rookieLoginBonusDataList.IsNullOrEmpty() &&
			_loginBonusList.normalLoginBonusDataList.IsNullOrEmpty() &&
			_loginBonusList.eventLoginBonusDataList.IsNullOrEmpty()
			)
		   )
		{
			UnitySceneManager.LoadScene(eScene.MainMenu, null, false);
		}
		else
		{
			m_LoginBonusList = _loginBonusList;

			// メイン処理開始
			StartCoroutine(MainCoroutine());
		}
	}

	/// <summary>
	/// ログインボーナス失敗
	/// </summary>
	IEnumerator OnFailedLoginBonus()
	{
		UnitySceneManager.LoadScene(eScene.MainMenu, null, false);
		yield break;
	}

	/// <summary>
	/// 書信圖像Resource取得コルーチン
	/// </summary>
	/// <param name="charaId">キャラID</param>
	/// <returns></returns>
	YieldInstruction LoadLetter(uint charaId)
	{
		return StartCoroutine(ResourceLoad.LoadLetterSprite(charaId, (key, resObj, obj) =>
		{
			m_LetterResource = obj;
			m_LetterResourceKey = key;
		}));
	}

	/// <summary>
	/// ログインボーナスコルーチン
	/// </summary>
	/// <param name="datas">ログインボーナスデータ</param>
	/// <param name="type">ログインボーナス形式</param>
	/// <returns></returns>
	IEnumerator LoginBonusCoroutine(List<Data_LoginBonus> datas, eLoginBonusType type)
	{
		// データがなかった場合は処理を行わない
		if (null == datas)
		{
			yield break;
		}

		// ログインボーナスデータの数だけ回す
		for (int i = 0; i < datas.Count; i++)
		{
			// 準備
			yield return Setup(datas[i], type);

			// 画面フェードイン
			yield return ScreenManager.FadeIn();

			// Setup finished loading before FadeIn, so the group is complete when it becomes
			// visible.
			yield return StartCoroutine(StampCoroutine(datas[i], type));

			// 画面フェードアウト
			yield return ScreenManager.FadeOut();

			// 書信を非表示にする
			m_Letter.Hide();
		}
	}

	/// <summary>
	/// ログインボーナスセットアップ
	/// </summary>
	/// <param name="data">ログインボーナスデータ</param>
	/// <param name="type">ログインボーナス形式</param>
	CustomYieldInstruction Setup(Data_LoginBonus data, eLoginBonusType type)
	{
		// 設定
		m_CanvasGroup.alpha = 1.0f;

		// 前に表示が有った場合は破棄
		if (null != m_NowGroup)
		{
			Destroy(m_NowGroup.gameObject);
		}

		// プレハブの取得
		LoginBonusGroup prefab = null;
		switch (type)
		{
			case eLoginBonusType.Normal:
				prefab = m_NormalGroupPrefab;
				break;

			case eLoginBonusType.Beginner:
				prefab = m_BeginnerGroupPrefab;
				break;

			// Special has its own group prefab; the group also switches to its special grid layout
			// by type.
			case eLoginBonusType.Special:
				prefab = m_SpecialGroupPrefab;
				break;
		}
		if (eLoginBonusType.Beginner == type)
		{
			FirebaseAnalytics.LogEvent("beginner_login_bonus");
		}

		// 現在グループの設定
		m_NowGroup = Instantiate(prefab);
		m_NowGroup.transform.SetParent(m_GroupRoot, false);
		m_NowGroup.rectTransform.anchoredPosition = Vector3.zero;

		// 初期化とResource取得。Resource読み込みの結果が揃ったら次に進む
		m_NowGroup.Init(data, type);
		{
			// 「ログインボーナスグループ内の画像取得（激多）」と「背景画像取得」
			int waitCount = 2;

			// ログインボーナスグループ内の画像取得
			m_NowGroup.LoadResources(() => { waitCount--; });

			// 背景画像取得
			Api.DLWebTexture(data.backgroundImage, (t) =>
			{
				m_BGImage.sprite = Sprite.Create(t, new Rect(0, 0, t.width, t.height), new Vector2(0.5f, 0.5f));
				waitCount--;
			}, true, () => { waitCount--; });

			// 全て取得出来るのを待つ
			return new WaitWhile(() => { return waitCount > 0; });
		}
	}

	/// <summary>
	/// スタンプ演出処理
	/// </summary>
	/// <param name="data">スタンプをつけるグループ</param>
	/// <param name="type">グループの形式</param>
	/// <returns></returns>
	IEnumerator StampCoroutine(Data_LoginBonus data, eLoginBonusType type)
	{
		// スタンプ処理開始
		// 今日分のデータ
		Data_LoginReward today = data.bonusDataList[data.loginBonusCount - 1];
		m_IsGetEnd = false;

		// スタンプ演出
		yield return m_NowGroup.PlayStamp();

		// 最後のスタンプならば音声を変える
		if (data.loginBonusCount >=  data.bonusDataList.Count)
		{
			SoundManager.PlaySE(16);
		}

		// todayがnullだった場合は処理を行わない
		if (null == today)
		{
			yield break;
		}

		// スタンプ演出後の空白
		yield return new WaitForSeconds(1.0f);

		//書信の送信者名を取得する.
		string senderName = string.Empty;
		// effectType 1 marks a letter reward; here letterID is also used as the character master
		// key to get the sender name.
		if (1 == today.effectType)
		{
			MasterCharaData mstChara = MasterBase<MasterCharaData>.Get(today.letterID.ToString());
			if(null != mstChara)
			{
				senderName = mstChara.CharaName;
			}

			// 書信用のsprite取得
			yield return LoadLetter(today.letterID);

			// 書信圖像が無い場合は通常報酬処理
			if (null != m_LetterResource)
			{
				yield return StartCoroutine(ShowLetterCoroutine(m_LetterResource));
			}
		}

		// 通常報酬
		yield return StartCoroutine(RewardPopupCoroutine(data.loginBonusName, today, type, senderName));

		// 書信演出ではなく、スタンプ処理が完了していたならば
		if (1 != today.effectType && m_IsGetEnd)
		{
			yield return new WaitUntil(() => { return Input.GetMouseButtonDown(0); });
			SoundManager.PlaySE(2);
		}
	}

	IEnumerator ShowLetterCoroutine(Sprite _letterResource)
	{
		// ボタンの反応をなくす
		ScreenManager.touchGuardEnable = true;
		// Fade out the whole menu so only the letter stays visible; touch stays blocked until the
		// letter's OK is pressed.
		yield return StartCoroutine(Easing.RateTimeEasing(1.0f, (r) =>
		{
			m_CanvasGroup.alpha = 1.0f - r;
		}));

		// 書信のOKが押されるまで待つ
		bool wait = true;

		// 書信表示時の音声再生
		SoundManager.PlaySE(15);

		m_Letter.FadeIn(_letterResource, () => { wait = false; });
		yield return new WaitWhile(() => { return wait; });
		ScreenManager.touchGuardEnable = false;
	}

	/// <summary>
	/// 通常報酬演出
	/// </summary>
	/// <param name="title"></param>
	/// <param name="data"></param>
	/// <param name="type"></param>
	/// <returns></returns>
	IEnumerator RewardPopupCoroutine(string title, Data_LoginReward data, eLoginBonusType type,string senderName)
	{
		yield return PopupManager.ShowPopupLoginReward(title, data, senderName).WaitClose();

		// スタンプ処理完了フラッグを立てる
		m_IsGetEnd = true;
	}
}
