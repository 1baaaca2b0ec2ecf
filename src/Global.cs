using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Session state of the player and helpers shared by every scene.
/// </summary>
public static class Global
{
	#region Save data
	private static PlayerConfigData s_PlayerConfigData = null;
	private static ServerConfigData s_ServerConfigData = null;

	/// <summary>
	/// The player config in memory; made on first use if no Create was called.
	/// </summary>
	public static PlayerConfigData GetPlayerConfigData()
	{
		if (s_PlayerConfigData == null)
		{
			s_PlayerConfigData = new PlayerConfigData();
		}
		return s_PlayerConfigData;
	}

	public static void PlayerConfigDataCreate()
	{
		s_PlayerConfigData = new PlayerConfigData();
	}

	/// <summary>
	/// Deletes the saved player files and starts a fresh config with the default settings.
	/// </summary>
	public static void PlayerConfigDataDelete()
	{
		GetPlayerConfigData().ResetUser();
		s_PlayerConfigData = new PlayerConfigData();
		s_PlayerConfigData.SetDefault();
	}

	/// <summary>senbura.sav</summary>
	public static void PlayerConfigDataLoad(Action<bool> callback)
	{
		GetPlayerConfigData().Load(callback);
	}

	/// <summary>senbura.sav</summary>
	public static void PlayerConfigDataSave(Action<bool> callback)
	{
		GetPlayerConfigData().Save(callback);
	}

	/// <summary>senbura_usr.sav</summary>
	public static void PlayerConfigUsrDataLoad(Action<bool> callback = null)
	{
		GetPlayerConfigData().UsrLoad(callback);
	}

	/// <summary>senbura_data_connect.sav</summary>
	public static void PlayerDataConnectDataLoad(Action<bool> callback)
	{
		GetPlayerConfigData().DataConnectLoad(callback);
	}

	/// <summary>senbura_token.sav</summary>
	public static void PlayerTokenConfigDataLoad(Action<bool> callback)
	{
		GetPlayerConfigData().TokenLoad(callback);
	}

	/// <summary>senbura_backup_usr.sav</summary>
	public static bool IsPlayerConfigBackupUsrDataExist()
	{
		return GetPlayerConfigData().IsBackupUsrSaveDataExist();
	}

	/// <summary>
	/// Makes the given config the current one and writes all its files (settings, user, backup,
	/// link tokens) one after another, then calls endCallback.
	/// </summary>
	public static IEnumerator DataSaveCoroutine(PlayerConfigData playerConfig, Action endCallback)
	{
		if (playerConfig != null)
		{
			s_PlayerConfigData = playerConfig;
			UserId = playerConfig.userId;
			UserName = playerConfig.userName;
			UserNickName = playerConfig.nickName;
			download_version = playerConfig.downloadVersion;

			Action<Action<bool>>[] saves = { playerConfig.Save, playerConfig.UsrSave, playerConfig.FirstUsrSave, playerConfig.DataConnectSave };
			foreach (Action<Action<bool>> save in saves)
			{
				bool isSaved = false;
				save((isDone) => { isSaved = true; });
				yield return new WaitUntil(() => isSaved);
			}
		}

		if (endCallback != null)
		{
			endCallback();
		}
	}

	/// <summary>
	/// The server config (in-review status, senbura_srv.sav); made on first use.
	/// </summary>
	public static ServerConfigData GetServerConfigData()
	{
		if (s_ServerConfigData == null)
		{
			s_ServerConfigData = new ServerConfigData();
		}
		return s_ServerConfigData;
	}

	public static void ServerConfigDataCreate()
	{
		s_ServerConfigData = new ServerConfigData();
	}

	public static bool IsServerConfigDataExist()
	{
		return GetServerConfigData().IsSaveDataExist();
	}

	public static void ServerConfigDataLoad()
	{
		GetServerConfigData().Load();
	}

	/// <summary>
	/// Stores the status that common/checkInReview answered and saves it for the next launch.
	/// </summary>
	public static void SetInReviewStatus(uint status)
	{
		ServerConfigData data = GetServerConfigData();
		data.inReviewStatus = (Elnotec.StartServerCd)status;
		data.Save();
	}
	#endregion

	#region Session
	/// <summary>接続先</summary>
	public static Elnotec.ServerCd server_cd { get; set; }

	/// <summary>
	/// Master version sent with requests: the last one the server answered.
	/// </summary>
	public static object master_version
	{
		get { return Api.masterVersion; }
	}

	public static int download_version { get; set; }

	/// <summary>
	/// Login hash of the saved user (senbura_usr.sav).
	/// </summary>
	public static string LoginHash
	{
		get
		{
			string hash = GetPlayerConfigData().loginHash;
			return hash ?? string.Empty;
		}
	}

	/// <summary>
	/// Local time, restarted from each response's serverTime and ticked by CommonUI.
	/// </summary>
	public static DateTime localDateTime { get; set; }

	public static bool skip_tutorial { get; set; }

	public static bool openNewsflag { get; set; }
	#endregion

	#region User data
	public static uint UserId { get; set; }
	public static uint PlayerId { get; set; }
	public static string UserName { get; set; } = string.Empty;
	public static string UserNickName { get; set; } = string.Empty;
	public static uint FavoCharaId { get; set; }

	public static uint UserLevel { get; set; }
	public static uint UserMaxLevel { get; set; }
	public static uint UserExp { get; set; }

	public static int UserBp { get; set; }
	public static int UserMaxBp { get; set; }
	public static int UserAdditionalBp { get; set; }
	public static int UserMaxAdditionalBp { get; set; }
	/// <summary>Seconds for one BP.</summary>
	public static int BpRecoverTime { get; set; }
	/// <summary>Time left until the next BP.</summary>
	public static TimeSpan UserBpFullRecoveryRemainingSeconds { get; set; }

	public static int UserSp { get; set; }
	public static int UserMaxSp { get; set; }
	/// <summary>Seconds for one SP.</summary>
	public static int SpRecoverTime { get; set; }
	/// <summary>Time left until the next SP.</summary>
	public static TimeSpan UserSpFullRecoveryRemainingSeconds { get; set; }

	public static int UserMaxFollow { get; set; }
	public static int UserMaxFollower { get; set; }

	/// <summary>True until the first userData arrives.</summary>
	public static bool isEmptyUserData { get; private set; } = true;

	public static List<Data_CardParam> userCardList { get; set; } = new List<Data_CardParam>();
	public static List<Data_CardDeck> cardDeckList { get; set; } = new List<Data_CardDeck>();
	public static Data_StoryList storyList { get; set; }

	public static event Action onUserDataUpdate;
	public static event Action onItemDataUpdate;
	public static event Action onStoneCountUpdate;

	/// <summary>
	/// Takes the user fields of a userData reply. BP and SP are worked out from their full-recovery
	/// times and the local time; the other fields are copied.
	/// </summary>
	public static void SetUserData(Data_User userData)
	{
		if (userData == null)
		{
			return;
		}

		UserId = userData.UserId;
		PlayerId = userData.PlayerId;
		UserName = userData.UserName;
		UserNickName = userData.UserNickName;
		FavoCharaId = userData.FavoriteCharaId;
		download_version = userData.DownloadVersion;

		UserLevel = userData.UserLevel;
		UserMaxLevel = userData.UserMaxLevel;
		UserExp = (uint)Math.Max(0, userData.UserExp);

		UserMaxBp = userData.UserMaxBp;
		UserAdditionalBp = userData.UserAdditionalBp;
		UserMaxAdditionalBp = userData.UserMaxAdditionalBp;
		BpRecoverTime = userData.BpRecoverTime;

		UserMaxSp = userData.UserMaxSp;
		SpRecoverTime = userData.SpRecoverTime;

		UserMaxFollow = userData.UserMaxFollow;
		UserMaxFollower = userData.UserMaxFollower;

		int point;
		TimeSpan next;
		CalcRecoveryPoint(userData.UserBpFillCureTime, UserMaxBp, BpRecoverTime, out point, out next);
		UserBp = point;
		UserBpFullRecoveryRemainingSeconds = next;

		CalcRecoveryPoint(userData.UserSpFillCureTime, UserMaxSp, SpRecoverTime, out point, out next);
		UserSp = point;
		UserSpFullRecoveryRemainingSeconds = next;

		isEmptyUserData = false;

		UpdateUserData();
	}

	/// <summary>
	/// Tells the headers that the user data changed.
	/// </summary>
	public static void UpdateUserData()
	{
		Raise(onUserDataUpdate);
	}

	/// <summary>
	/// Points owned now and time to the next point, from the time the gauge will be full. One point
	/// comes back every recoverSeconds, the last one at fillTime.
	/// </summary>
	private static void CalcRecoveryPoint(DateTime fillTime, int max, int recoverSeconds, out int point, out TimeSpan next)
	{
		next = TimeSpan.FromSeconds(recoverSeconds);
		point = max;
		if (fillTime == default(DateTime) || recoverSeconds <= 0 || max <= 0)
		{
			return;
		}

		TimeSpan remain = fillTime - GetNow();
		if (remain <= TimeSpan.Zero)
		{
			return;
		}

		int missing = (int)Math.Ceiling(remain.TotalSeconds / recoverSeconds);
		missing = Math.Min(missing, max);
		point = max - missing;
		next = remain - TimeSpan.FromSeconds((double)(missing - 1) * recoverSeconds);
	}

	/// <summary>
	/// The local time, or the device time before any response arrived.
	/// </summary>
	private static DateTime GetNow()
	{
		return localDateTime == default(DateTime) ? DateTime.Now : localDateTime;
	}

	/// <summary>
	/// Calls each handler whose component still exists.
	/// </summary>
	private static void Raise(Action handler)
	{
		if (handler == null)
		{
			return;
		}
		foreach (Action action in handler.GetInvocationList())
		{
			UnityEngine.Object target = action.Target as UnityEngine.Object;
			if (!ReferenceEquals(target, null) && target == null)
			{
				continue;
			}
			action();
		}
	}
	#endregion

	#region Items and stones
	private static Dictionary<uint, int> s_ItemCounts = new Dictionary<uint, int>();

	public static List<Data_UserItem> userItemDataList { get; private set; } = new List<Data_UserItem>();

	/// <summary>無償石</summary>
	public static int StoneCount { get; private set; }
	/// <summary>有償石</summary>
	public static int PayStoneCount { get; private set; }
	public static int TotalStoneCount { get { return StoneCount + PayStoneCount; } }

	public static int KeyCount { get { return GetUserItemCount((uint)Data_UserItem.eItemType.Key); } }
	public static int GachaPointCount { get { return GetUserItemCount((uint)Data_UserItem.eItemType.GachaPoint); } }
	public static int MagicQuartz1Count { get { return GetUserItemCount((uint)Data_UserItem.eItemType.MagicQuarts1); } }
	public static int MagicQuartz2Count { get { return GetUserItemCount((uint)Data_UserItem.eItemType.MagicQuarts2); } }
	public static int MagicQuartz3Count { get { return GetUserItemCount((uint)Data_UserItem.eItemType.MagicQuarts3); } }
	public static int MagicQuartz4Count { get { return GetUserItemCount((uint)Data_UserItem.eItemType.MagicQuarts4); } }

	public static void SetStone(int count)
	{
		StoneCount = count;
		Raise(onStoneCountUpdate);
	}

	public static void SetPayStone(int count)
	{
		PayStoneCount = count;
		Raise(onStoneCountUpdate);
	}

	/// <summary>
	/// Replaces the owned items and their counts by mst_item_id.
	/// </summary>
	public static void SetItemListData(List<Data_UserItem> itemList)
	{
		userItemDataList = itemList ?? new List<Data_UserItem>();
		s_ItemCounts = new Dictionary<uint, int>();
		for (int i = 0; i < userItemDataList.Count; i++)
		{
			Data_UserItem item = userItemDataList[i];
			if (item == null)
			{
				continue;
			}
			int count;
			s_ItemCounts.TryGetValue(item.ItemId, out count);
			s_ItemCounts[item.ItemId] = count + item.Count;
		}
		Raise(onItemDataUpdate);
	}

	/// <summary>
	/// Forgets items and stones (after an account was taken over).
	/// </summary>
	public static void ItemDataReset()
	{
		userItemDataList = new List<Data_UserItem>();
		s_ItemCounts = new Dictionary<uint, int>();
		StoneCount = 0;
		PayStoneCount = 0;
		Raise(onItemDataUpdate);
		Raise(onStoneCountUpdate);
	}

	public static int GetUserItemCount(uint itemId)
	{
		int count;
		s_ItemCounts.TryGetValue(itemId, out count);	// 0 when the item is not owned
		return count;
	}

	/// <summary>Magic quartz 1 to 4, in that order.</summary>
	public static List<int> GetMagicQuartzCountList()
	{
		return new List<int>() { MagicQuartz1Count, MagicQuartz2Count, MagicQuartz3Count, MagicQuartz4Count };
	}

	/// <summary>
	/// Tutorial: every magic quartz 1 went into the bottle, so none is left until the server answers.
	/// </summary>
	public static void SetSkinshipStone()
	{
		s_ItemCounts[(uint)Data_UserItem.eItemType.MagicQuarts1] = 0;
	}

	public static void CommonUIHeaderMagicQuartzUpdate()
	{
		CommonUI.SetMagicQuartz1(MagicQuartz1Count);
		CommonUI.SetMagicQuartz2(MagicQuartz2Count);
		CommonUI.SetMagicQuartz3(MagicQuartz3Count);
		CommonUI.SetMagicQuartz4(MagicQuartz4Count);
	}
	#endregion

	#region Cards and decks
	/// <summary>Element of a card from the card master (0 if unknown).</summary>
	public static int GetCardType(uint mstCardId)
	{
		MasterCardData card = MasterCardData.Get(mstCardId.ToString());
		return card != null ? card.CardType : 0;
	}

	/// <summary>
	/// Total exp of a card level for a rarity, from the card level master (0 if unknown).
	/// </summary>
	public static uint GetMaxExp(uint level, uint cardRare)
	{
		MasterCardLevelData[] levels = MasterCardLevelData.ToArray();
		if (levels == null)
		{
			return 0;
		}
		for (int i = 0; i < levels.Length; i++)
		{
			if (levels[i].CardLevel == level && levels[i].CardRare == cardRare)
			{
				return levels[i].TotalExp;
			}
		}
		return 0;
	}

	/// <summary>
	/// The user's cards in the slots of deck index; empty slots give an empty card.
	/// </summary>
	public static List<Data_CardParam> DeckToCardParams(int deckIndex)
	{
		if (cardDeckList == null || deckIndex < 0 || deckIndex >= cardDeckList.Count)
		{
			return new List<Data_CardParam>();
		}
		return DeckToCardParams(cardDeckList[deckIndex]);
	}

	public static List<Data_CardParam> DeckToCardParams(Data_CardDeck deck)
	{
		List<Data_CardParam> cards = new List<Data_CardParam>();
		if (deck == null || deck.masterCardIDs == null)
		{
			return cards;
		}
		for (int i = 0; i < deck.masterCardIDs.Count; i++)
		{
			uint mstCardId = deck.masterCardIDs[i];
			Data_CardParam card = null;
			if (mstCardId != 0)
			{
				card = FindCard(userCardList, mstCardId) ?? FindCard(deck.userCardList, mstCardId);
			}
			cards.Add(card ?? new Data_CardParam());
		}
		return cards;
	}

	private static Data_CardParam FindCard(List<Data_CardParam> cards, uint mstCardId)
	{
		if (cards == null)
		{
			return null;
		}
		return cards.Find(c => c != null && c.MstCardId == mstCardId);
	}

	/// <summary>True if the deck at that index has at least one card.</summary>
	public static bool CheckDeck(int deckIndex)
	{
		if (cardDeckList == null || deckIndex < 0 || deckIndex >= cardDeckList.Count)
		{
			return false;
		}
		Data_CardDeck deck = cardDeckList[deckIndex];
		if (deck == null || deck.masterCardIDs == null)
		{
			return false;
		}
		return deck.masterCardIDs.Exists(id => id != 0);
	}

	/// <summary>
	/// Names of the cards of at least that rarity, joined by commas (empty if none).
	/// </summary>
	public static string GetRareCardNames(List<uint> mstCardIds, int cardRare)
	{
		StringBuilder names = new StringBuilder();
		if (mstCardIds == null)
		{
			return string.Empty;
		}
		for (int i = 0; i < mstCardIds.Count; i++)
		{
			MasterCardData card = MasterCardData.Get(mstCardIds[i].ToString());
			if (card == null || card.CardRare < cardRare)
			{
				continue;
			}
			if (names.Length > 0)
			{
				names.Append(GlobalTextID.CANNMA_FORMAT);
			}
			names.Append(card.GetFullName());
		}
		return names.ToString();
	}

	/// <summary>
	/// Opens the card detail menu for a card of a user; back returns to backMenu with backData.
	/// </summary>
	public static void OnLongThumnailClick(uint mstCardId, uint cardUid, eMenu backMenu, Dictionary<string, object> backData = null, Action callback = null)
	{
		if (mstCardId == 0)
		{
			return;
		}

		Dictionary<string, object> hash = new Dictionary<string, object>();
		hash.Add("mstCardId", mstCardId);
		hash.Add("targetUserId", cardUid);
		hash.Add("back_menu", backMenu);
		if (backData != null)
		{
			hash.Add("backData", backData);
		}

		ScreenManager.touchGuardEnable = true;
		ScreenManager.FadeOut(() =>
		{
			if (callback != null)
			{
				callback();
			}
			UnitySceneManager.LoadMenu(eMenu.CardStatus, hash);
		});
	}
	#endregion

	#region Rewards
	/// <summary>
	/// Loads a reward's name and icon, then calls back once with (name, resource key, sprite).
	/// The key is 0 and the sprite null when no icon exists.
	/// </summary>
	public static Coroutine GetRewardData(Configuration.eRewardType rewardType, uint rewardValue, Action<string, ulong, Sprite> callback)
	{
		return SingletonMonoBehaviour<ResourceManager>.Instance.StartCoroutine(GetRewardDataCoroutine(rewardType, rewardValue, callback));
	}

	private static IEnumerator GetRewardDataCoroutine(Configuration.eRewardType rewardType, uint rewardValue, Action<string, ulong, Sprite> callback)
	{
		string name = GetRewardName(rewardType, rewardValue);
		ulong key = 0;
		Sprite sprite = null;

		yield return SingletonMonoBehaviour<ResourceManager>.Instance.StartCoroutine(ResourceLoad.LoadRewardTexture(rewardValue, rewardType, (ulong uKey, ResourceObj obj, Sprite spr) =>
		{
			if (spr != null || sprite == null)
			{
				key = uKey;
				sprite = spr;
			}
		}));

		if (callback != null)
		{
			callback(name, key, sprite);
		}
	}

	/// <summary>
	/// Item and card names come from the masters; other rewards use the menu text
	/// "reward_type_{type}".
	/// </summary>
	private static string GetRewardName(Configuration.eRewardType rewardType, uint rewardValue)
	{
		switch (rewardType)
		{
		case Configuration.eRewardType.Billing:
		case Configuration.eRewardType.Item:
		case Configuration.eRewardType.ItemRaid:
		case Configuration.eRewardType.ItemUnionBattle:
		case Configuration.eRewardType.BillingFT:
			{
				MasterItemData item = MasterItemData.Get(rewardValue.ToString());
				if (item != null)
				{
					return item.ItemName;
				}
				if (rewardType == Configuration.eRewardType.Billing)
				{
					return GlobalText.GetText(GlobalTextID.COMMON_SENGOKUISHI);
				}
				break;
			}
		case Configuration.eRewardType.Card:
			{
				MasterCardData card = MasterCardData.Get(rewardValue.ToString());
				if (card != null)
				{
					return card.GetFullName();
				}
				break;
			}
		case Configuration.eRewardType.Honor:
			{
				MasterHonorData honor = MasterHonorData.Get(rewardValue.ToString());
				if (honor != null)
				{
					return honor.HonorName;
				}
				break;
			}
		default:
			break;
		}
		return GlobalText.GetText("reward_type_" + ((int)rewardType).ToString(), rewardType.ToString());
	}

	/// <summary>Unit word of the price of a gacha type.</summary>
	public static string GetItemUnitWord(Data_GachaList.eGachaType gachaType)
	{
		switch (gachaType)
		{
		case Data_GachaList.eGachaType.POINT:
			return GlobalText.GetText(GlobalTextID.GACHA_CONSUME_ITEM_PT);
		case Data_GachaList.eGachaType.UNION:
		case Data_GachaList.eGachaType.SCOUT:
			return GlobalText.GetText(GlobalTextID.GACHA_CONSUME_ITEM_MAI);
		default:
			return GlobalText.GetText(GlobalTextID.GACHA_CONSUME_ITEM_KO);
		}
	}
	#endregion

	#region Friends
	/// <summary>
	/// Follows, unfollows or removes a follower (mode: Configuration.eFollowType), shows the result
	/// and calls back with it when the popup closes.
	/// </summary>
	public static void FriendFollow(uint targetUserId, string targetUserName, int mode, Action<Data_FriendFollow> callback)
	{
		Hashtable hash = new Hashtable();
		hash["userID"] = UserId;
		hash["friendUserID"] = targetUserId;
		hash["mode"] = mode;

		Api.Request("friend/follow", hash, (result) =>
		{
			Data_FriendFollow data = new Data_FriendFollow(result);
			Action end = () =>
			{
				if (callback != null)
				{
					callback(data);
				}
			};

			string title;
			string message;
			switch ((Configuration.eFollowResultType)data.FriendFollowResultType)
			{
			case Configuration.eFollowResultType.SUCCESS:
				title = GlobalTextID.FRIEND_FOLLOW_SUCCESS_TITLE;
				if (mode == (int)Configuration.eFollowType.FollowRelase)
				{
					message = GlobalTextID.FRIEND_FOLLOW_RELEASE_SUCCESS;
				}
				else if (mode == (int)Configuration.eFollowType.FollowerRelease)
				{
					message = GlobalTextID.FRIEND_FOLLOWER_RELEASE_SUCCESS;
				}
				else
				{
					message = GlobalTextID.FRIEND_FOLLOW_SUCCESS;
				}
				break;
			case Configuration.eFollowResultType.FOLLOW_LIMIT:
				title = GlobalTextID.FRIEND_FOLLOW_FAILD_TITLE;
				message = GlobalTextID.FRIEND_FOLLOW_LIMIT;
				break;
			case Configuration.eFollowResultType.FOLLOWER_LIMIT:
				title = GlobalTextID.FRIEND_FOLLOW_FAILD_TITLE;
				message = GlobalTextID.FRIEND_FOLLOWER_LIMIT;
				break;
			case Configuration.eFollowResultType.FOLLOWE_FOLLOWER_LIMIT:
				title = GlobalTextID.FRIEND_FOLLOW_FAILD_TITLE;
				message = GlobalTextID.FRIEND_FOLLOW_AND_FOLLOWER_LIMIMT;
				break;
			case Configuration.eFollowResultType.SEARCH_FAILED:
				title = GlobalTextID.FRIEND_FOLLOW_FAILD_TITLE;
				message = GlobalTextID.FRIEND_SEARCH_RESULT_POPUP_NOT_FOUND;
				break;
			default:
				end();
				return;
			}

			string text = GlobalText.GetText(message, string.Empty).Replace("{0}", targetUserName ?? string.Empty);
			PopupManager.ShowPopupCommonConfirmMessage(GlobalText.GetText(title, string.Empty), text, end, true);
		});
	}
	#endregion

	#region Masters
	/// <summary>
	/// One line of a character for that message type, picked by weight among the lines valid now
	/// (null if none).
	/// </summary>
	public static MasterCharaMessageData GetMasterCharaMessageData(uint charaId, int messageType)
	{
		MasterCharaMessageData[] messages = MasterCharaMessageData.ToArray();
		if (messages == null)
		{
			return null;
		}

		DateTime now = GetNow();
		List<MasterCharaMessageData> list = new List<MasterCharaMessageData>();
		int totalWeight = 0;
		for (int i = 0; i < messages.Length; i++)
		{
			MasterCharaMessageData data = messages[i];
			if (data.CharaId != charaId || data.MessageType != messageType)
			{
				continue;
			}
			if (data.MessageStartDate != default(DateTime) && now < data.MessageStartDate)
			{
				continue;
			}
			if (data.MessageEndDate != default(DateTime) && data.MessageEndDate < now)
			{
				continue;
			}
			list.Add(data);
			totalWeight += Math.Max(0, data.MessageWeight);
		}

		if (list.Count == 0)
		{
			return null;
		}
		if (totalWeight <= 0)
		{
			return list[s_Random.Next(list.Count)];
		}

		int pick = s_Random.Next(totalWeight);
		for (int i = 0; i < list.Count; i++)
		{
			pick -= Math.Max(0, list[i].MessageWeight);
			if (pick < 0)
			{
				return list[i];
			}
		}
		return list[list.Count - 1];
	}

	/// <summary>Personal map names of a card, in master order.</summary>
	public static List<string> GetPersonalNameList(uint mstCardId)
	{
		List<string> names = new List<string>();
		MasterPersonalData[] personals = MasterPersonalData.ToArray();
		if (personals == null)
		{
			return names;
		}
		for (int i = 0; i < personals.Length; i++)
		{
			if (personals[i].CardId == mstCardId)
			{
				names.Add(personals[i].PersonalName);
			}
		}
		return names;
	}

	/// <summary>
	/// Vertices of the card status personal map for the values (the list is not changed).
	/// </summary>
	public static List<Vector2> GetPersonalMapValue(List<int> personalValueList)
	{
		List<int> values = new List<int>(personalValueList);
		PersonalMapConverter.MapAdjustmenValue(values);
		return PersonalMapConverter.ConvertCoordinateList(values, 355);
	}

	/// <summary>Crest of an army ("com_symbol_000" style names).</summary>
	public static Sprite GetFamilyCrestSprite(UnityUIAtlas atlas, uint unionId)
	{
		if (atlas == null)
		{
			return null;
		}
		return atlas.GetSprite(string.Format(CREST_FORMAT, unionId.ToString("000")));
	}

	public static void SetFamilyCrestSprite(UnityUIAtlas atlas, Image image, uint unionId, bool applyNativeSize)
	{
		if (image == null)
		{
			return;
		}
		image.SetSprite(GetFamilyCrestSprite(atlas, unionId), applyNativeSize);
	}

	/// <summary>Main colour of an army (white if unknown).</summary>
	public static Color ArmyColor(uint unionId)
	{
		MasterUnionData union = MasterUnionData.Get(unionId.ToString());
		return union != null ? union.main_color : Color.white;
	}

	/// <summary>Sub colour of the army that gathers the other characters.</summary>
	public static Color EtcArmySubColor()
	{
		MasterUnionData union = MasterUnionData.Get(Configuration.ETC_ARMY_ID.ToString());
		return union != null ? union.sub_color : Color.white;
	}

	private const string CREST_FORMAT = "com_symbol_{0}";
	#endregion

	#region UI
	/// <summary>
	/// True once the animator plays that state (full path hash) at or past normalized time endTime.
	/// A state hash of 0 (no controller state known) counts as that state.
	/// </summary>
	public static bool AnimatorCheck(Animator animator, int stateHash, int endTime)
	{
		return AnimatorCheckEndValue(animator, stateHash, endTime);
	}

	public static bool AnimatorCheckEndValue(Animator animator, int stateHash, float endValue)
	{
		if (animator == null)
		{
			return true;
		}
		AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(0);
		return (info.fullPathHash == stateHash || info.fullPathHash == 0) && info.normalizedTime >= endValue;
	}

	/// <summary>Flicks page only when no popup is open and touches are not guarded.</summary>
	public static bool IsEnableFlick()
	{
		return PopupManager.activeCount == 0 && !ScreenManager.touchGuardEnable;
	}

	/// <summary>Back key: asks whether to quit the game.</summary>
	public static readonly Action ShowPopupApplicationExit = OpenApplicationExitPopup;

	private static PopupCommonConfirmMessage s_ApplicationExitPopup = null;

	private static void OpenApplicationExitPopup()
	{
		if (s_ApplicationExitPopup != null)
		{
			return;
		}
		s_ApplicationExitPopup = PopupManager.ShowPopupAppExit(
			GlobalTextID.APP_EXIT_POPUP_TITLE,
			GlobalTextID.APP_EXIT_POPUP_CONTENT,
			null,
			(int)PopupCommonConfirmMessage.eButtonType.BOTH,
			null,
			() => { Application.Quit(); },
			(int)PopupCommonConfirmMessage.eYesBtnType.RED);
	}

	/// <summary>Opens the contact (FAQ) page.</summary>
	public static void AccessContact()
	{
		string path = server_cd == Elnotec.ServerCd.Release ? Configuration.CONTACT_RELEASE_URL : Configuration.CONTACT_DEV_URL;
		PopupManager.ShowFTWebview(TextConst.SERVER_4_1, WebviewManager.Domain + path);
	}

	/// <summary>
	/// Data save for a take-over: the server makes a take-over code, endCallback saves the config and
	/// then shows the player ID and code.
	/// </summary>
	public static void ShowMarvelousConnectDataRegistPopup(Action<PlayerConfigData, Action> endCallback, bool isSFSafariOpen)
	{
		MarvelousConnect.ApiUserRegist(endCallback);
	}

	/// <summary>
	/// Data take-over: asks for a player ID and take-over code, then loads that account; endCallback
	/// saves the config.
	/// </summary>
	public static void ShowMarvelousConnectDataConnectPopup(Action<PlayerConfigData, Action> endCallback, bool isSFSafariOpen)
	{
		PopupManager.ShowPopupTakeOverDatalink((playerId, migrationCode) =>
		{
			if (string.IsNullOrEmpty(playerId) || string.IsNullOrEmpty(migrationCode))
			{
				return;
			}
			MarvelousConnect.ApiHandOverData(endCallback, playerId, migrationCode);
		});
	}
	#endregion

	#region Files
	/// <summary>Folder of a downloaded resource (ends with '/').</summary>
	public static string GetDirPath(string name)
	{
		return Util.GetDownloadDataPath();
	}

	/// <summary>Path of a resource under GetDirPath, without extension.</summary>
	public static string GetFilePath(string name)
	{
		return name;
	}

	/// <summary>
	/// True for a scenario resource (Story group key) whose downloaded .txt exists.
	/// </summary>
	public static bool IsScenarioData(string name, ulong uKey)
	{
		if (ResourceObj.GetParseValue(uKey, ResourceObj.SHIFT_GROUP_ID) != DataType.Scenario)
		{
			return false;
		}
		return FileManager.IsFileExists(GetDirPath(name) + GetFilePath(name) + ".txt");
	}
	#endregion

	#region Text
	private static readonly System.Random s_Random = new System.Random();

	private const string RANDOM_CHARS = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz";

	/// <summary>Replaces every line break with the given text.</summary>
	public static string GetNewLineReplace(string text, string replace)
	{
		if (string.IsNullOrEmpty(text))
		{
			return text ?? string.Empty;
		}
		return text.Replace("\r\n", replace).Replace("\n", replace).Replace("\r", replace);
	}

	/// <summary>Replaces the hero pattern with the player's nickname.</summary>
	public static string ReplaceUserNameText(string pattern, string text)
	{
		if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(pattern))
		{
			return text ?? string.Empty;
		}
		return text.Replace(pattern, UserNickName ?? string.Empty);
	}

	/// <summary>"MMDD" (as registered) to "MM月DD日".</summary>
	public static string ConvertBirthdayDisp(string birthday)
	{
		if (!string.IsNullOrEmpty(birthday))
		{
			string text = birthday.Trim();
			int number;
			if (text.Length == 4 && int.TryParse(text, out number))
			{
				return string.Format(TextConst.GLOBAL_1_1, text.Substring(0, 2), text.Substring(2, 2));
			}
			DateTime date;
			if (DateTime.TryParse(text, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out date))
			{
				return string.Format(TextConst.GLOBAL_1_1, date.Month.ToString("00"), date.Day.ToString("00"));
			}
		}
		return TextConst.GLOBAL_2_1;
	}

	/// <summary>True if month/day is a date of some year (29 February included).</summary>
	public static bool CheckMonthDay(int month, int day)
	{
		if (month < 1 || month > 12 || day < 1)
		{
			return false;
		}
		return day <= DateTime.DaysInMonth(2000, month);
	}

	private static readonly string[] KANSUUJI_DIGITS = new string[]
	{
		TextConst.GLOBAL_3_1, TextConst.GLOBAL_11_1, TextConst.GLOBAL_12_1, TextConst.GLOBAL_13_1, TextConst.GLOBAL_14_1,
		TextConst.GLOBAL_15_1, TextConst.GLOBAL_16_1, TextConst.GLOBAL_17_1, TextConst.GLOBAL_18_1, TextConst.GLOBAL_19_1,
	};
	private static readonly string[] KANSUUJI_SMALL_UNITS = new string[]
	{
		string.Empty, TextConst.GLOBAL_4_1, TextConst.GLOBAL_5_1, TextConst.GLOBAL_6_1,
	};
	private static readonly string[] KANSUUJI_LARGE_UNITS = new string[]
	{
		string.Empty, TextConst.GLOBAL_7_1, TextConst.GLOBAL_8_1, TextConst.GLOBAL_9_1, TextConst.GLOBAL_10_1,
	};

	/// <summary>Number in kanji numerals, e.g. 12 gives 十二, 10000 gives 一万.</summary>
	public static string GetToKansuuji(int value)
	{
		if (value == 0)
		{
			return KANSUUJI_DIGITS[0];
		}

		long number = Math.Abs((long)value);
		string result = string.Empty;
		int group = 0;
		while (number > 0 && group < KANSUUJI_LARGE_UNITS.Length)
		{
			int part = (int)(number % 10000);
			if (part != 0)
			{
				StringBuilder sb = new StringBuilder();
				for (int place = 3; place >= 0; place--)
				{
					int digit = part / (int)Math.Pow(10, place) % 10;
					if (digit == 0)
					{
						continue;
					}
					if (digit != 1 || place == 0)
					{
						sb.Append(KANSUUJI_DIGITS[digit]);
					}
					sb.Append(KANSUUJI_SMALL_UNITS[place]);
				}
				result = sb.ToString() + KANSUUJI_LARGE_UNITS[group] + result;
			}
			number /= 10000;
			group++;
		}
		return value < 0 ? "-" + result : result;
	}

	/// <summary>Digit at a place (0 = ones) of a number.</summary>
	public static int GetDigitValue(int place, int value)
	{
		long number = Math.Abs((long)value);
		for (int i = 0; i < place; i++)
		{
			number /= 10;
		}
		return (int)(number % 10);
	}

	/// <summary>Random letters and digits of that length.</summary>
	public static string GenerateStrings(int length)
	{
		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < length; i++)
		{
			sb.Append(RANDOM_CHARS[s_Random.Next(RANDOM_CHARS.Length)]);
		}
		return sb.ToString();
	}

	/// <summary>"?a=1&amp;b=2" (or "#...") to its unescaped keys and values.</summary>
	public static Dictionary<string, string> ParseQueryString(string query)
	{
		Dictionary<string, string> result = new Dictionary<string, string>();
		if (string.IsNullOrEmpty(query))
		{
			return result;
		}
		string text = query.TrimStart('?', '#');
		foreach (string pair in text.Split('&'))
		{
			if (string.IsNullOrEmpty(pair))
			{
				continue;
			}
			int index = pair.IndexOf('=');
			string key = index < 0 ? pair : pair.Substring(0, index);
			string value = index < 0 ? string.Empty : pair.Substring(index + 1);
			result[Uri.UnescapeDataString(key)] = Uri.UnescapeDataString(value);
		}
		return result;
	}

	/// <summary>Unix seconds (UTC) to local time.</summary>
	public static DateTime FromUnixTime(long unixTime)
	{
		return DateTimeOffset.FromUnixTimeSeconds(unixTime).LocalDateTime;
	}
	#endregion
}
