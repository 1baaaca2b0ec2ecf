using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// @~english
/// Represents the menu class of the friend list which displays follow and follower stati.
/// Handles setting the following/follower lists, their item thumbnails, and their creation.
/// @~japanese
/// フォロー/フォロー済みのリストを表示させるフレンドリストのメニュークラスを表します。
/// フォロー/フォロー済みのリスト、それらの項目のサムネイル、そしてそれらの作成をセットアップします。
/// </summary>
public class FriendListMenu : BaseMenu
{
	[SerializeField] private Button m_FollowListBtn;
	[SerializeField] private Button m_FollowerListBtn;
	[SerializeField] private Image m_FollowListBtnImg;
	[SerializeField] private Image m_FollowerListBtnImg;
	[SerializeField] private Image m_UpDownSortBtnLblImg;
	[SerializeField] private ItemListCreator m_FollowList;
	[SerializeField] private UtilScrollRectSe m_FollowListScrollSe;
	[SerializeField] private ItemListCreator m_FollowerList;
	[SerializeField] private UtilScrollRectSe m_FollowerListScrollSe;

	[SerializeField] private UnityUIAtlas m_CommmonUIAtlas;
	[SerializeField] private RectTransform m_FriendListRectItem;
	[SerializeField] private Text m_FriendListEmptyLbl;
	[SerializeField] private Text m_FriendListCountDispLbl;
	[SerializeField] private Text m_FriendListCountHelpLbl;
	private string m_FollowListCountDisp;
	private string m_FollowerListCountDisp;
	private const string TAB_BTN_BASE_NAME = "com_btn_tab_{0}";
	enum eFriendListDispMenu
	{
		FOLLOW = 1,
		FOLLOWER = 2,
	}
	enum eItemSortType
	{
		USER_LEVEL = 1,
		LAST_LOGIN = 2,
	}
	enum eSortOrderType
	{
		ASC = 1,
		DESC = 2,
	}
	private static readonly Vector3 SORT_ORDER_BTN_ANGLES_REVERSE = new Vector3(0.0f, 0.0f, 180.0f);
	private Data_FriendList m_FriendList;
	private int m_FollowOrderType = (int)eSortOrderType.ASC;
	private int m_FollowerOrderType = (int)eSortOrderType.ASC;
	private int m_FollowSortType = (int)eItemSortType.USER_LEVEL;
	private int m_FollowerSortType = (int)eItemSortType.USER_LEVEL;
	/// <summary>
	/// Tab, sort and order values are stored as ints matching the enum values. The UI passes them
	/// in as ints, for example to OnFllowSelect.
	/// </summary>
	private int m_FriendDispType = (int)eFriendListDispMenu.FOLLOW;
	private List<Data_FriendListParam> m_DataFollowListParam = new List<Data_FriendListParam>();
	private List<Data_FriendListParam> m_DataFollowerListParam = new List<Data_FriendListParam>();
	private Sprite[] m_FollowThumnails;
	private Sprite[] m_FollowerThumnails;
	private event Action FollowThumnailUpdateEvent;
	private event Action FollowerThumnailUpdateEvent;
	private List<ulong> m_ThumResourceKey;
	private Coroutine m_FollowThumnailLoadCoroutine;
	private Coroutine m_FollowerThumnailLoadCoroutine;

	private const string FRIEND_LIST_COUNT_FORMAT = "{0}/{1}";
	private const string OFF_FORMAT_NAME = "off";
	private const string ON_FORMAT_NAME = "on";
	private bool m_isActionEnable = false;
	/// <summary>
	/// This is the number of icons loaded before the list is first shown. The rest load in the
	/// background.
	/// </summary>
	private const int THUMNAIL_CREATE_INIT_COUNT = 10;

	// 初期化
	/// <summary>
	/// @~english
	/// Initializes everything.
	/// @~japanese
	/// 全てを最初期化します。
	/// </summary>
	/// <param name="hash"> @~english Hashtable that mainly contains scene transit data. @~japanese シーン遷移データを主に含むハッシュテーブル  </param>
	public override void Init( System.Collections.Generic.Dictionary<string, object> hash )
	{
		base.Init(hash);
		// サムネイルのリリース用関数
		FollowThumnailUpdateEvent = null;
		FollowerThumnailUpdateEvent = null;
		// チュートリアル
		TutorialManager.SeccondTutorialBackKeyLock(TutorialManager.eSecondProgress.Friend);
		// フレンド一覧を取得
		Hashtable hashtable = new Hashtable();
		hashtable["userID"] = Global.UserId;
		// The icon loading and list building run as a coroutine from the success callback, because
		// the icon loads are awaited.
		Api.Request("friend/followList", hashtable, (Action<object>)((object result) => {
			StartCoroutine(ApiFriendListSuccess(result));
		}), new Func<IEnumerator>(ApiFriendListFaild), true);
	}

	IEnumerator ApiFriendListSuccess( object result )
	{
		// 成功
		if (result != null) {
			m_FriendList = new Data_FriendList(result);
			// データが取れたら
			if (m_FriendList != null) {
				// サムネイルのリリース用データ格納領域を作る
				m_ThumResourceKey = new List<ulong>();

				// FollowListが取れていたら
				if (m_FriendList.FollowListParam != null) {
					// サムネイルを取れた数分ロード
					m_FollowThumnails = new Sprite[m_FriendList.FollowListParam.Count];
					// The first few icons are awaited before the list is built, so the rows
					// visible at once can show their icons immediately. The same sorted order must
					// be used here and in the background load, because icon indices must match
					// item indices.
					yield return FollowListInitThumnailLoad(THUMNAIL_CREATE_INIT_COUNT, Sort(m_FriendList.FollowListParam));
					// 残りは裏で
					m_FollowThumnailLoadCoroutine = StartCoroutine(FollowListUpdateThumnailLoad(THUMNAIL_CREATE_INIT_COUNT, Sort(m_FriendList.FollowListParam)));
				}

				// FollowerListが取れていたら
				if (m_FriendList.FollowerListParam != null) {
					// サムネイルを取れた数分ロード
					m_FollowerThumnails = new Sprite[m_FriendList.FollowerListParam.Count];
					yield return FollowerListInitThumnailLoad(THUMNAIL_CREATE_INIT_COUNT, Sort(m_FriendList.FollowerListParam));
					// 残りは裏で
					m_FollowerThumnailLoadCoroutine = StartCoroutine(FollowerListUpdateThumnailLoad(THUMNAIL_CREATE_INIT_COUNT, Sort(m_FriendList.FollowerListParam)));
				}

				// フレンド一覧を生成
				yield return FriendListCreateInit(() => {
					// 共通UIを初期化
					CommonUIInitialize();

					// 画面表示
					ScreenManager.FadeIn(() => {
						// チュートリアル遷移
						TutorialManager.SeccondTutorialRun(TutorialManager.eSecondProgress.Friend);
					});
				});
			}
		}
	}

	/// <summary>
	/// On failure, no list is built and the screen is not faded in by this class.
	/// </summary>
	IEnumerator ApiFriendListFaild()
	{
		yield return null;
	}

	private IEnumerator UpdateCreateList( List<Data_FriendListParam> friendList )
	{
		ItemListCreator itemListCreator = GetItemListCreator();
		// フォロー
		if (m_FriendDispType == (int)eFriendListDispMenu.FOLLOW) {
			// Clearing the event drops callbacks bound to items of the previous order. Otherwise
			// they would read icons by a stale index.
			FollowThumnailUpdateEvent = null;
			// The icon array is reallocated in the new order. Any icons already loaded are
			// requested again rather than reordered.
			m_FollowThumnails = new UnityEngine.Sprite[friendList.Count];
			Sprite[] thumnails = m_FollowThumnails;
			// フォロー一覧ロード停止
			if (m_FollowThumnailLoadCoroutine != null) {
				StopCoroutine(m_FollowThumnailLoadCoroutine);
			}
			// サムネイルを取れた数分ロード
			yield return StartCoroutine(FollowListInitThumnailLoad(THUMNAIL_CREATE_INIT_COUNT, friendList));
			if (thumnails != m_FollowThumnails) {
				yield break;
			}
			// 残りは裏で
			m_FollowThumnailLoadCoroutine = StartCoroutine(FollowListUpdateThumnailLoad(THUMNAIL_CREATE_INIT_COUNT, friendList));

			// Items outside the list's range are deactivated, so pooled objects beyond the end
			// stay hidden.
			itemListCreator.Init(friendList.Count, m_FriendListRectItem, (count, obj) => {
				if (count < 0 || count >= friendList.Count) {
					obj.SetActive(false);
				} else {
					obj.SetActive(true);

					FriendListItem friendListItem = obj.GetComponent<FriendListItem>();
					friendListItem.Init(friendList[count], m_FollowThumnails[count], count, OnItemClick);
					// Items whose icon is not loaded yet subscribe to the update event. They fetch
					// the icon by index once the background load has finished.
					if (m_FollowThumnails[count] == null) {
						FollowThumnailUpdateEvent += () => {
							friendListItem.SetUpdateThumnailCallback(GetFollowThumnailCallback);
						};
					}
				}
			}, null, true);
		} else {//フォロワー
			FollowerThumnailUpdateEvent = null;
			m_FollowerThumnails = new UnityEngine.Sprite[friendList.Count];
			Sprite[] thumnails = m_FollowerThumnails;
			// フォロワー一覧ロード停止
			if (m_FollowerThumnailLoadCoroutine != null) {
				StopCoroutine(m_FollowerThumnailLoadCoroutine);
			}
			// サムネイルを取れた数分ロード
			yield return StartCoroutine(FollowerListInitThumnailLoad(THUMNAIL_CREATE_INIT_COUNT, friendList));
			if (thumnails != m_FollowerThumnails) {
				yield break;
			}
			// 残りは裏で
			m_FollowerThumnailLoadCoroutine = StartCoroutine(FollowerListUpdateThumnailLoad(THUMNAIL_CREATE_INIT_COUNT, friendList));

			itemListCreator.Init(friendList.Count, m_FriendListRectItem, (count, obj) => {
				if (count < 0 || count >= friendList.Count) {
					obj.SetActive(false);
				} else {
					obj.SetActive(true);

					FriendListItem friendListItem = obj.GetComponent<FriendListItem>();
					friendListItem.Init(friendList[count], m_FollowerThumnails[count], count, OnItemClick);
					if (m_FollowerThumnails[count] == null) {
						FollowerThumnailUpdateEvent += () => {
							friendListItem.SetUpdateThumnailCallback(GetFollowerThumnailCallback);
						};
					}
				}
			}, null, true);
		}
	}

	/// <summary>
	/// @~english
	/// Loads and initializes the thumbnail for the specified max count of player leaders inside the friend's follower's list.
	/// @~japanese
	/// その最大のプレイヤーリストのフォロワーリストの中で人数を特定のサムネイルがロードされ、初期化します。
	/// </summary>
	/// <param name="max"> @~english Max count of player leaders for the thumbnails to be loaded @~japanese サムネイルがロードされるプレイヤーリストの最大数  </param>
	/// <param name="friendList"> @~english Friend list that contains the player leader's ids @~japanese プレイヤーリストが含まれるフレンドリストのids  </param>
	IEnumerator FollowerListInitThumnailLoad( int max, List<Data_FriendListParam> friendList ) {
		int followerListCount = 0;
		// The count is capped at max. A list shorter than max loads all of its entries, and an
		// empty list loads none.
		if (friendList.Count > max) {
			followerListCount = max;
		} else {
			followerListCount = friendList.Count;
		}
		Sprite[] thumnails = m_FollowerThumnails;
		for (int idx = 0; idx < followerListCount; ++idx) {
			yield return StartCoroutine(ResourceLoad.LoadCharaIcon(friendList[idx].LeaderCardId, (key, resObj, obj) => {
				if (obj != null) {
					thumnails[idx] = obj;
				}
				// Every key is recorded even when no sprite came back, so
				// ThumanilListResourceRelease unloads all of them. Repeated loads after re-sorting
				// add further keys to the same list.
				m_ThumResourceKey.Add(key);
			}));
		}
	}

	/// <summary>
	/// @~english
	/// Loads and initializes the thumbnail for the specified max count of player leaders inside the friend's follow list.
	/// @~japanese
	/// その最大のプレイヤーリストのフォローリストの中で人数を特定のサムネイルがロードされ、初期化します。
	/// </summary>
	/// <param name="max"> @~english Max count of player leaders for the thumbnails to be loaded @~japanese サムネイルがロードされるプレイヤーリストの最大数  </param>
	/// <param name="friendList"> @~english Friend list that contains the player leader's ids @~japanese プレイヤーリストが含まれるフレンドリストのids  </param>
	IEnumerator FollowListInitThumnailLoad( int max, List<Data_FriendListParam> friendList ) {
		int followListCount = 0;
		if (friendList.Count > max) {
			followListCount = max;
		} else {
			followListCount = m_FriendList.FollowListParam.Count;
		}
		Sprite[] thumnails = m_FollowThumnails;
		for (int idx = 0; idx < followListCount; ++idx) {
			yield return StartCoroutine(ResourceLoad.LoadCharaIcon(friendList[idx].LeaderCardId, (key, resObj, obj) => {
				if (obj != null) {
					thumnails[idx] = obj;
				}
				m_ThumResourceKey.Add(key);
			}));
		}
	}

	/// <summary>
	/// @~english
	/// Updates the thumnails for the follow list.
	/// @~japanese
	/// フォローリストのサムネイルを更新します。
	/// </summary>
	/// <param name="count"> Count which indicates the thumbnail updates to start @~english 0-index based count which indicates which thumbnails to update thru the navigation destination @~japanese ナビゲーション先を経由してどのサムネイルを更新する番号を示す0インデックスベースのカウント  </param>
	/// <param name="friendList"> @~english Friend list that contains the player leader's ids @~japanese プレイヤーリストが含まれるフレンドリストのids  </param>
	IEnumerator FollowListUpdateThumnailLoad( int count, List<Data_FriendListParam> friendList ) {
		// Starting at count skips the entries the initial load already covered. If the list is no
		// longer than count, the loop does nothing and only the event fires.
		Sprite[] thumnails = m_FollowThumnails;
		for (int idx = count; idx < friendList.Count; ++idx) {
			yield return StartCoroutine(ResourceLoad.LoadCharaIcon(friendList[idx].LeaderCardId, (key, resObj, obj) => {
				if (obj != null) {
					thumnails[idx] = obj;
				}
				m_ThumResourceKey.Add(key);
			}));
		}
		// The event fires only after every remaining icon has loaded. Items showing no icon stay
		// blank until then.
		if (FollowThumnailUpdateEvent != null) {
			FollowThumnailUpdateEvent();
		}
	}

	/// <summary>
	/// @~english
	/// Updates the thumnails for the follower list.
	/// @~japanese
	/// フォロワーリストのサムネイルを更新します。
	/// </summary>
	/// <param name="count"> Count which indicates the thumbnail updates to start @~english 0-index based count which indicates which thumbnails to update thru the navigation destination @~japanese ナビゲーション先を経由してどのサムネイルを更新する番号を示す0インデックスベースのカウント  </param>
	/// <param name="friendList"> @~english Friend list that contains the player leader's ids @~japanese プレイヤーリストが含まれるフレンドリストのids  </param>
	IEnumerator FollowerListUpdateThumnailLoad( int count, List<Data_FriendListParam> friendList ) {
		Sprite[] thumnails = m_FollowerThumnails;
		for (int idx = count; idx < friendList.Count; ++idx) {
			yield return StartCoroutine(ResourceLoad.LoadCharaIcon(friendList[idx].LeaderCardId, (key, resObj, obj) => {
				if (obj != null) {
					thumnails[idx] = obj;
				}
				m_ThumResourceKey.Add(key);
			}));
		}
		if (FollowerThumnailUpdateEvent != null) {
			FollowerThumnailUpdateEvent();
		}
	}

	/// <summary>
	/// The count is the item index. It must be within the current icon array, which has the same
	/// length as the shown list.
	/// </summary>
	private Sprite GetFollowThumnailCallback( int count )
	{
		return m_FollowThumnails[count];
	}
	private Sprite GetFollowerThumnailCallback( int count )
	{
		return m_FollowerThumnails[count];
	}

	/// <summary>
	/// @~english
	/// Creates the friend list with menu.
	/// @~japanese
	/// メニューではフレンド一覧を作成する。
	/// </summary>
	/// <returns> The friend list creator enumerator. </returns>
	/// <param name="endCallback"> End Callback. </param>
	private IEnumerator FriendListCreateInit( Action endCallback )
	{
		// フォロー
		m_FollowListCountDisp = string.Format(FRIEND_LIST_COUNT_FORMAT, m_FriendList.FollowListParam.Count, Global.UserMaxFollow);
		// An empty list gets no item creator init. m_DataFollowListParam then stays empty, which
		// FriendListChange uses to show the empty label instead of the list.
		if (m_FriendList.FollowListParam.Count != 0) {
			this.m_DataFollowListParam = Sort(m_FriendList.FollowListParam);
			this.m_FollowList.Init(m_DataFollowListParam.Count, m_FriendListRectItem, (count, obj) => {
				if (count < 0 || count >= m_DataFollowListParam.Count) {
					obj.SetActive(false);
				} else {
					obj.SetActive(true);

					FriendListItem friendListItem = obj.GetComponent<FriendListItem>();
					friendListItem.Init(m_DataFollowListParam[count], m_FollowThumnails[count], count, OnItemClick);
					if (m_FollowThumnails[count] == null) {
						FollowThumnailUpdateEvent += () => {
							friendListItem.SetUpdateThumnailCallback(GetFollowThumnailCallback);
						};
					}
				}
			}, null, true);
		}

		// フォロワー
		m_FollowerListCountDisp = string.Format(FRIEND_LIST_COUNT_FORMAT, m_FriendList.FollowerListParam.Count, Global.UserMaxFollower);
		if (m_FriendList.FollowerListParam.Count != 0) {
			this.m_DataFollowerListParam = Sort(m_FriendList.FollowerListParam);
			this.m_FollowerList.Init(m_DataFollowerListParam.Count, m_FriendListRectItem, (count, obj) => {
				if (count < 0 || count >= m_DataFollowerListParam.Count) {
					obj.SetActive(false);
				} else {
					obj.SetActive(true);

					FriendListItem friendListItem = obj.GetComponent<FriendListItem>();
					friendListItem.Init(m_DataFollowerListParam[count], m_FollowerThumnails[count], count, OnItemClick);
					if (m_FollowerThumnails[count] == null) {
						FollowerThumnailUpdateEvent += () => {
							friendListItem.SetUpdateThumnailCallback(GetFollowerThumnailCallback);
						};
					}
				}
			}, null, true);
		}

		// SEは後で許可
		m_FollowListScrollSe.enabled = true;
		m_FollowerListScrollSe.enabled = true;

		// リスト変更
		FriendListChange();

		if (endCallback != null) {
			endCallback();
		}
		yield break;
	}

	/// <summary>
	/// @~english
	/// Friends the list this function.
	/// @~japanese
	/// この機能の友達リスト。
	/// </summary>
	void FriendListChange()
	{
		m_FriendListEmptyLbl.text = (m_FriendDispType == (int)eFriendListDispMenu.FOLLOW) ? GlobalText.GetText(GlobalTextID.FRIEND_LIST_NOT_FOLLOW) : GlobalText.GetText(GlobalTextID.FRIEND_LIST_NOT_FOLLOWER);
		m_FriendListCountHelpLbl.text = (m_FriendDispType == (int)eFriendListDispMenu.FOLLOW) ? GlobalText.GetText(GlobalTextID.FRIEND_FOLLOW_COUNT) : GlobalText.GetText(GlobalTextID.FRIEND_FOLLOWER_COUNT);
		m_FriendListCountDispLbl.text = (m_FriendDispType == (int)eFriendListDispMenu.FOLLOW) ? m_FollowListCountDisp : m_FollowerListCountDisp;

		// Only the list of the current tab is shown, and only if it has entries. The other list is
		// hidden rather than destroyed, so its items and scroll position remain.
		m_FollowList.gameObject.SetActive(m_FriendDispType == (int)eFriendListDispMenu.FOLLOW && m_DataFollowListParam.Count != 0);
		m_FollowerList.gameObject.SetActive(m_FriendDispType != (int)eFriendListDispMenu.FOLLOW && m_DataFollowerListParam.Count != 0);
		if (m_FriendDispType == (int)eFriendListDispMenu.FOLLOW) {
			m_FriendListEmptyLbl.gameObject.SetActive(m_DataFollowListParam.Count == 0);
		} else {
			m_FriendListEmptyLbl.gameObject.SetActive(m_DataFollowerListParam.Count == 0);
		}

		// ボタンの切り替え
		ListChangeBtnActiveChange();
		// オーダーの切り替え
		OrderIconChange();
		// Taps on the tab buttons are accepted only from here on. OnFllowSelect clears this flag
		// until the change is done, which ignores repeated taps while switching.
		m_isActionEnable = true;
	}

	/// <summary>
	/// @~english
	/// Lists the change button active change.
	/// @~japanese
	/// ボタンのアクティブ変更を変更リスト。
	/// </summary>
	private void ListChangeBtnActiveChange()
	{
		if (m_FriendDispType == (int)eFriendListDispMenu.FOLLOW) {
			// The button of the active tab is disabled so it cannot be selected again. Its image
			// gets the "on" sprite, named from TAB_BTN_BASE_NAME.
			m_FollowListBtn.enabled = false;
			m_FollowerListBtn.enabled = true;
			m_FollowerListBtnImg.SetSprite(m_CommmonUIAtlas, string.Format(TAB_BTN_BASE_NAME, OFF_FORMAT_NAME));
			m_FollowListBtnImg.SetSprite(m_CommmonUIAtlas, string.Format(TAB_BTN_BASE_NAME, ON_FORMAT_NAME));
		} else {
			m_FollowerListBtn.enabled = false;
			m_FollowListBtn.enabled = true;
			m_FollowListBtnImg.SetSprite(m_CommmonUIAtlas, string.Format(TAB_BTN_BASE_NAME, OFF_FORMAT_NAME));
			m_FollowerListBtnImg.SetSprite(m_CommmonUIAtlas, string.Format(TAB_BTN_BASE_NAME, ON_FORMAT_NAME));
		}
	}

	/// <summary>
	/// @~english
	/// Gets the data friend parameter list.
	/// @~japanese
	/// データフレンドパラメータリストを取得します。
	/// </summary>
	/// <returns>
	/// @~english
	/// The data friend parameter list.
	/// @~japanese
	/// データフレンドパラメータリスト。
	/// </returns>
	private List<Data_FriendListParam> GetDataFriendParamList()
	{
		// When the current list is empty a fresh empty list is returned, so callers can check
		// Count without a null check.
		List<Data_FriendListParam> ret = new List<Data_FriendListParam>();
		if (m_FriendDispType == (int)eFriendListDispMenu.FOLLOW) {
			if (m_DataFollowListParam.Count != 0) {
				ret = m_DataFollowListParam;
			}
		} else {
			if (m_DataFollowerListParam.Count != 0) {
				ret = m_DataFollowerListParam;
			}
		}
		return ret;
	}
	#region 押されたボタン処理
	/// <summary>
	/// @~english
	/// UIプレハブのManager引数において、ボタンの「フォロー」と「フォロー済み」を切り替える処理を実行する
	/// </summary>
	/// <param name="type"> @~english フォローを切り替えるフォロー/フォロワー種類（eFriendListDispMenu.FOLLOW or eFriendListDispMenu.FOLLOWER） @~japanese  </param>
	public void OnFllowSelect( int type )
	{
		// 切り替え処理中はタッチを無効
		if (!m_isActionEnable) {
			return;
		}
		// アクション処理無効
		m_isActionEnable = false;
		// 決定音
		SoundManager.PlaySE(8);

		m_FriendDispType = type;
		FriendListChange();
		// スクロールSE許可
		if (m_FriendDispType == (int)eFriendListDispMenu.FOLLOW) {
			// The scroll sound effect of the newly shown list is put into its waiting state.
			m_FollowListScrollSe.SeWaitFlg = true;
		} else {
			m_FollowerListScrollSe.SeWaitFlg = true;
		}
	}

	/// <summary>
	/// @~english
	/// UIプレハブの、Managerメソッド（ソートボタン表示）
	/// </summary>
	public void OnSortPopup()
	{
		// 音
		SoundManager.PlaySE(2);

		// Sort and order type are kept separately per tab. Switching tabs keeps each tab's own
		// settings.
		int sortType = (int)eItemSortType.USER_LEVEL;
		if (m_FriendDispType == (int)eFriendListDispMenu.FOLLOW) {
			sortType = m_FollowSortType;
		} else {
			sortType = m_FollowerSortType;
		}
		PopupManager.ShowPopupFriendListSort(GlobalText.GetText(GlobalTextID.FRIEND_SORT_POPUP_TITLE), sortType, ItemSort);
	}

	/// <summary>
	/// @~english
	/// UIプレハブの、Managerメソッド（オーダー切り替え）。
	/// </summary>
	public void OnSortOrder()
	{
		// 音
		SoundManager.PlaySE(8);

		// 昇順と降順の切り替え
		if (m_FriendDispType == (int)eFriendListDispMenu.FOLLOW) {
			m_FollowOrderType = m_FollowOrderType == (int)eSortOrderType.ASC ? (int)eSortOrderType.DESC : (int)eSortOrderType.ASC;
		} else {
			m_FollowerOrderType = m_FollowerOrderType == (int)eSortOrderType.ASC ? (int)eSortOrderType.DESC : (int)eSortOrderType.ASC;
		}
		// The icon is rotated before the list reverses, so it reflects the new order even when the
		// list is empty and SortOrder returns early.
		OrderIconChange();
		SortOrder();
	}
	#endregion

	#region ソートアイコンの回転変更
	/// <summary>
	/// @~english
	/// Orders the icon change.
	/// @~japanese
	/// 順序アイコンの変更。
	/// </summary>
	private void OrderIconChange()
	{
		int orderType = GetOrderType();
		if (orderType == (int)eSortOrderType.ASC) {
			m_UpDownSortBtnLblImg.transform.eulerAngles = Vector3.zero;
		} else {
			// The icon is rotated by 180 degrees around the Z axis for the other order, so one
			// sprite serves both directions.
			m_UpDownSortBtnLblImg.transform.eulerAngles = SORT_ORDER_BTN_ANGLES_REVERSE;
		}
	}
	#endregion

	#region ボタン押下によるリスト更新
	// ソートポップアップから呼ばれるコールバック処理
	/// <summary>
	/// @~english
	/// Items the sort.
	/// @~japanese
	/// アイテムの種類。
	/// </summary>
	/// <param name="type"> Type. </param>
	private void ItemSort(int type)
	{
		// The sort type is stored even when the list is empty, so it applies once data exists.
		if (m_FriendDispType == (int)eFriendListDispMenu.FOLLOW) {
			m_FollowSortType = type;
		} else {
			m_FollowerSortType = type;
		}
		if (GetDataFriendParamList().Count == 0) {
			return;
		}
		List<Data_FriendListParam> friendList = Sort(GetDataFriendParamList());
		SetFriendListData(friendList);
		StartCoroutine(UpdateCreateList(friendList));
	}

	// ソート変更時のデータのセット
	/// <summary>
	/// @~english
	/// Sets the friend list data.
	/// @~japanese
	/// フレンドリストのデータを設定します。
	/// </summary>
	/// <param name="listParam"> List param. </param>
	private void SetFriendListData( List<Data_FriendListParam> listParam )
	{
		if (m_FriendDispType == (int)eFriendListDispMenu.FOLLOW) {
			this.m_DataFollowListParam = listParam;
		} else {
			this.m_DataFollowerListParam = listParam;
		}
	}

	/// <summary>
	/// @~english
	/// Gets the item list creator.
	/// @~japanese
	/// アイテムの一覧作成者を取得する。
	/// </summary>
	/// <returns> The item list creator. </returns>
	private ItemListCreator GetItemListCreator()
	{
		ItemListCreator itemList = null;
		if (m_FriendDispType == (int)eFriendListDispMenu.FOLLOW) {
			itemList = m_FollowList;
		} else {
			itemList = m_FollowerList;
		}
		return itemList;
	}

	/// <summary>
	/// @~english
	/// Gets the type of the sort.
	/// @~japanese
	/// ソートの種類を取得します。
	/// </summary>
	/// <returns> The sort type. </returns>
	private int GetSortType()
	{
		int sortType = (int)eItemSortType.USER_LEVEL;
		if (m_FriendDispType == (int)eFriendListDispMenu.FOLLOW) {
			sortType = m_FollowSortType;
		} else {
			sortType = m_FollowerSortType;
		}
		return sortType;
	}

	/// <summary>
	/// @~english
	/// Gets the type of the order.
	/// @~japanese
	/// 順序の種類を取得します。
	/// </summary>
	/// <returns> The order type. </returns>
	private int GetOrderType()
	{
		int orderType = (int)eSortOrderType.ASC;
		if (m_FriendDispType == (int)eFriendListDispMenu.FOLLOW) {
			orderType = m_FollowOrderType;
		} else {
			orderType = m_FollowerOrderType;
		}
		return orderType;
	}
	#endregion

	#region ソート処理
	/// <summary>
	/// @~english
	/// データリストをソートタイプに従い、ソートして返す.
	/// </summary>
	/// <returns> The sort. </returns>
	/// <param name="friendList"> Friend list. </param>
	private List<Data_FriendListParam> Sort( List<Data_FriendListParam> friendList )
	{
		// The sort works on a copy, so the list passed in keeps its order. That list may be the
		// server data in m_FriendList.
		List<Data_FriendListParam> dataFriendParamList = new List<Data_FriendListParam>(friendList);

		int sortType = GetSortType();
		int orderType = GetOrderType();
		switch (sortType) {
			// レベル
			case (int)eItemSortType.USER_LEVEL:
				if (orderType == (int)eSortOrderType.ASC) {
					// Ascending order puts the highest level first: b minus a yields a positive
					// value when b is higher, so b sorts ahead of a. For example, levels 5, 20 and
					// 12 come out as 20, 12, 5.
					dataFriendParamList.Sort((a, b) => b.UserLevel - a.UserLevel);
				} else {
					// Descending order is the reverse, with the lowest level first: levels 5, 20
					// and 12 come out as 5, 12, 20.
					dataFriendParamList.Sort((a, b) => a.UserLevel - b.UserLevel);
				}
				break;
			// ログイン
			case (int)eItemSortType.LAST_LOGIN:
				if (orderType == (int)eSortOrderType.ASC) {
					// As with level, ascending order puts the latest login first because y is
					// compared against x.
					dataFriendParamList.Sort((x, y) => y.LastLoginTime.CompareTo(x.LastLoginTime));
				} else {
					dataFriendParamList.Sort((x, y) => x.LastLoginTime.CompareTo(y.LastLoginTime));
				}
				break;
			default:
				break;
		}
		return dataFriendParamList;
	}

	/// <summary>
	/// @~english
	/// オーダー変更切り替え処理.
	/// </summary>
	private void SortOrder()
	{
		if (GetDataFriendParamList().Count == 0) {
			return;
		}
		// The reversed list is a new instance. The old list may still be captured by item
		// callbacks that an earlier UpdateCreateList registered.
		List<Data_FriendListParam> dataFriendParamList = new List<Data_FriendListParam>();
		List<Data_FriendListParam> friendParamList = GetDataFriendParamList();

		// Reversing the shown list flips the order without sorting again. This only matches the
		// other order because Sort's comparers are mirror images. Items with equal keys also swap
		// places.
		for (int i = friendParamList.Count - 1; i >= 0; --i) {
			dataFriendParamList.Add(friendParamList[i]);
		}
		SetFriendListData(dataFriendParamList);
		StartCoroutine(UpdateCreateList(dataFriendParamList));
	}
	#endregion

	/// <summary>
	/// @~english
	/// Callback when selecting a friend list item with its user id
	/// @~japanese
	/// ユーザーIDを持つフレンドリスト項目を選択するときのコールバック
	/// </summary>
	/// <param name="userId"> @~english user id of the friend list item @~japanese フレンド一覧の項目のユーザーID  </param>
	void OnItemClick( uint userId )
	{
		Dictionary<string, object> hash = new Dictionary<string, object>();
		hash.Add("targetUserID", userId);
		// Touch is blocked during the fade so that no other button can start a second transition.
		ScreenManager.touchGuardEnable = true;
		ScreenManager.FadeOut(() => {
			UnitySceneManager.LoadMenu(eMenu.ProfilePageMenu, hash, true);
		});
	}


	/// <summary>
	/// @~english
	/// Callback when Search button is pressed
	/// @~japanese
	/// 検索ボタンが押されたときのコールバック
	/// </summary>
	public void OnUserSerach()
	{
		// 音
		SoundManager.PlaySE(2);
		ScreenManager.touchGuardEnable = true;
		ScreenManager.FadeOut(() => {
			UnitySceneManager.LoadMenu(eMenu.FriendSearchMenu);
		});
	}

	/// <summary>
	/// @~english
	/// Initializations the common user interface.
	/// @~japanese
	/// 共通のユーザインタフェースの初期化。
	/// </summary>
	private void CommonUIInitialize()
	{
		CommonUI.ShowTitle( CommonUI.eMenuArea.Other, GlobalText.GetText( GlobalTextID.FRIEND_WINDOW_TITLE ) );
		CommonUI.HideFooter();
		CommonUI.ShowHome();
		CommonUI.SetButtonLayout( CommonUI.eButtonLayout.LayoutA );
	}

	/// <summary>
	/// @~english
	/// Callback when a back key is pressed
	/// @~japanese
	/// バックキーが押されたときのコールバック
	/// </summary>
	protected override void OnBack()
	{
		base.OnBack();

		// メインメニューへ戻る
		ScreenManager.touchGuardEnable = true;
		ScreenManager.FadeOut(() => {
			UnitySceneManager.LoadMenu(eMenu.MainMenu);
		});
	}

	/// <summary>
	/// @~english
	/// Callback when a home is pressed
	/// @~japanese
	/// ホームが押されたときのコールバック
	/// </summary>
	public void OnHome()
	{
		// 音
		SoundManager.PlaySE(2);
		ScreenManager.touchGuardEnable = true;
		ScreenManager.FadeOut(() => {
			UnitySceneManager.LoadMenu(eMenu.MainMenu);
		});
	}

	/// <summary>
	/// @~english
	/// When exiting the friend list menu
	/// @~japanese
	/// フレンドリストメニューを終了するとき
	/// </summary>
	public override void OnExit()
	{
		base.OnExit();
		// The footer is shown again on exit because CommonUIInitialize hid it.
		CommonUI.ShowFooter();
	}

	// 破棄時
	void OnDestroy()
	{
		// All icon resources loaded by this menu are released when it is destroyed, including
		// those from re-sorts.
		ThumanilListResourceRelease();
	}

	// サムネイル用リソースのリリース処理
	private void ThumanilListResourceRelease()
	{
		if (m_ThumResourceKey != null) {
			for (int idx = 0; idx < m_ThumResourceKey.Count; ++idx) {
				ResourceLoad.Unload(m_ThumResourceKey[idx]);
			}
		}
	}
}
