// Stand-in for the game server (not the real server): friend/* and user/nameChange — the profile page of
// oneself and of others, renaming, the follow and follower lists, the search by player id and following.
// Follows are kept among all its players (UserState.Follows); the other players (npc) follow back whoever
// follows them while they have room.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace GameServer
{
	internal static class FriendEndpoints
	{
		/// <summary>Configuration.eFollowType: the mode of friend/follow.</summary>
		private const int MODE_FOLLOW = (int)Configuration.eFollowType.Follow;
		private const int MODE_UNFOLLOW = (int)Configuration.eFollowType.FollowRelase;
		private const int MODE_REMOVE_FOLLOWER = (int)Configuration.eFollowType.FollowerRelease;

		/// <summary>Configuration.eFollowResultType.</summary>
		private const int RESULT_SUCCESS = (int)Configuration.eFollowResultType.SUCCESS;
		private const int RESULT_FOLLOW_LIMIT = (int)Configuration.eFollowResultType.FOLLOW_LIMIT;
		private const int RESULT_FOLLOWER_LIMIT = (int)Configuration.eFollowResultType.FOLLOWER_LIMIT;
		private const int RESULT_BOTH_LIMIT = (int)Configuration.eFollowResultType.FOLLOWE_FOLLOWER_LIMIT;
		private const int RESULT_NOT_FOUND = (int)Configuration.eFollowResultType.SEARCH_FAILED;

		/// <summary>user/nameChange mode (ProfilePageMenu.eChangeRquestType): 1 name, 2 nickname.</summary>
		private const int RENAME_NAME = 1;
		private const int RENAME_NICKNAME = 2;

		public static void Register(EndpointTable table)
		{
			table.Add("friend/userMypage", UserMypage);
			table.Add("friend/followList", FollowList);
			table.Add("friend/search", Search);
			table.Add("friend/follow", Follow);
			table.Add("user/nameChange", NameChange);
		}

		//=====================================================================
		// Profile and rename
		//=====================================================================

		/// <summary>
		/// P friendUserID (oneself or another player). R Data_FriendProfile: friendType, simpleUserData,
		/// userDeckData (the first unit that holds a card).
		/// </summary>
		private static object UserMypage(ApiContext ctx)
		{
			UserState target = FindPlayer(ctx, ctx.Params.GetUInt("friendUserID"));
			if (target == null)
			{
				throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "This player could not be found.");
			}
			Dictionary<string, object> result = new Dictionary<string, object>();
			result["friendType"] = FriendType(ctx.User, target);
			result["simpleUserData"] = SimpleUserData(ctx, target);
			result["userDeckData"] = LeaderDeck(ctx, target);
			return result;
		}

		/// <summary>
		/// P name, mode (1 name, 2 nickname). The same limits as the registration (1 to 10 characters for
		/// the name, 1 to 6 for the nickname, no NG word); a refused name is answered with code 100 and a
		/// popup. R simpleUserData {user_name, user_nickname} and userData.
		/// </summary>
		private static object NameChange(ApiContext ctx)
		{
			UserState user = ctx.User;
			int mode = ctx.Params.GetInt("mode");
			string name = ctx.Params.GetString("name").Trim();
			if (mode == RENAME_NAME)
			{
				CheckName(ctx.Data, name, Configuration.USERNAME_INVALID_MIN_NAME_LENGTH, Configuration.USERNAME_INVALID_MAX_NAME_LENGTH, "name");
				user.UserName = name;
			}
			else if (mode == RENAME_NICKNAME)
			{
				CheckName(ctx.Data, name, Configuration.NICKNAME_INVALID_MIN_NAME_LENGTH, Configuration.NICKNAME_INVALID_MAX_NAME_LENGTH, "nickname");
				user.NickName = name;
			}
			else
			{
				throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "Unknown rename mode.");
			}

			Dictionary<string, object> simple = new Dictionary<string, object>();
			simple["user_name"] = user.UserName;
			simple["user_nickname"] = user.NickName;
			Dictionary<string, object> result = new Dictionary<string, object>();
			result["simpleUserData"] = simple;
			result["userData"] = Views.UserData(ctx, user);
			return result;
		}

		private static void CheckName(GameData data, string name, int min, int max, string what)
		{
			if (name.Length < min || name.Length > max)
			{
				throw new ApiException(ApiException.NAME_REFUSED, "Change name",
					string.Format(CultureInfo.InvariantCulture, "Please enter a {0} of {1} to {2} characters.", what, min, max));
			}
			foreach (string word in data.SettingList("ngWords"))
			{
				if (word.Length > 0 && name.IndexOf(word, StringComparison.OrdinalIgnoreCase) >= 0)
				{
					throw new ApiException(ApiException.NAME_REFUSED, "Change name",
						string.Format(CultureInfo.InvariantCulture, "This {0} can't be used. Please choose another one.", what));
				}
			}
		}

		//=====================================================================
		// Lists, search, follow
		//=====================================================================

		/// <summary>
		/// R Data_FriendList: followList (the players this one follows) and followerList (those who follow
		/// it), each Data_FriendListParam with last_login_time in unix seconds.
		/// </summary>
		private static object FollowList(ApiContext ctx)
		{
			UserState user = ctx.User;
			List<object> follows = new List<object>();
			List<object> followers = new List<object>();
			foreach (UserState other in ctx.State.Users)
			{
				if (other == user)
				{
					continue;
				}
				if (user.Follows.Contains(other.UserId))
				{
					follows.Add(ListParam(ctx, user, other));
				}
				if (other.Follows.Contains(user.UserId))
				{
					followers.Add(ListParam(ctx, user, other));
				}
			}
			Dictionary<string, object> result = new Dictionary<string, object>();
			result["followList"] = follows;
			result["followerList"] = followers;
			return result;
		}

		/// <summary>
		/// P playerID as typed. R Data_FriendSearch: followResultType 1 with friendType and simpleUserData,
		/// or 201 when no other player has that id.
		/// </summary>
		private static object Search(ApiContext ctx)
		{
			string playerId = ctx.Params.GetString("playerID").Trim();
			UserState target = ctx.Store.FindUserByPlayerId(playerId);
			Dictionary<string, object> result = new Dictionary<string, object>();
			if (target == null || target == ctx.User)
			{
				result["followResultType"] = RESULT_NOT_FOUND;
				return result;
			}
			result["followResultType"] = RESULT_SUCCESS;
			result["friendType"] = FriendType(ctx.User, target);
			result["simpleUserData"] = SimpleUserData(ctx, target);
			return result;
		}

		/// <summary>
		/// P friendUserID, mode (1 follow, 2 unfollow, 3 remove a follower). Following is refused with
		/// followResultType 101/102/103 when this player's follows or the other's followers are at their
		/// limits (settings maxFollow, maxFollower), 201 when the other player does not exist. An other
		/// player of the server (npc) follows back. R followResultType, friendType (after the change).
		/// </summary>
		private static object Follow(ApiContext ctx)
		{
			UserState user = ctx.User;
			UserState target = FindPlayer(ctx, ctx.Params.GetUInt("friendUserID"));
			int mode = ctx.Params.GetInt("mode");
			Dictionary<string, object> result = new Dictionary<string, object>();
			if (target == null || target == user)
			{
				result["followResultType"] = RESULT_NOT_FOUND;
				result["friendType"] = (int)Configuration.eFriendType.NotFollowAndFollower;
				return result;
			}

			int resultType = RESULT_SUCCESS;
			if (mode == MODE_FOLLOW)
			{
				if (!user.Follows.Contains(target.UserId))
				{
					bool followFull = user.Follows.Count >= ctx.Data.Setting("maxFollow", 30);
					bool followerFull = Views.CountFollowers(ctx.State, target) >= ctx.Data.Setting("maxFollower", 30);
					resultType = followFull && followerFull ? RESULT_BOTH_LIMIT
						: followFull ? RESULT_FOLLOW_LIMIT
						: followerFull ? RESULT_FOLLOWER_LIMIT
						: RESULT_SUCCESS;
					if (resultType == RESULT_SUCCESS)
					{
						user.Follows.Add(target.UserId);
						if (target.Npc && !target.Follows.Contains(user.UserId)
							&& target.Follows.Count < ctx.Data.Setting("maxFollow", 30)
							&& Views.CountFollowers(ctx.State, user) < ctx.Data.Setting("maxFollower", 30))
						{
							target.Follows.Add(user.UserId);
						}
					}
				}
			}
			else if (mode == MODE_UNFOLLOW)
			{
				user.Follows.Remove(target.UserId);
			}
			else if (mode == MODE_REMOVE_FOLLOWER)
			{
				target.Follows.Remove(user.UserId);
			}
			else
			{
				throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "Unknown follow mode.");
			}
			result["followResultType"] = resultType;
			result["friendType"] = FriendType(user, target);
			return result;
		}

		//=====================================================================
		// Views
		//=====================================================================

		/// <summary>A registered player or another player of the server (0 or unknown: null).</summary>
		private static UserState FindPlayer(ApiContext ctx, uint userId)
		{
			return ctx.Store.FindUser(userId);
		}

		/// <summary>Configuration.eFriendType of the other player as seen by this one.</summary>
		public static int FriendType(UserState user, UserState other)
		{
			bool follows = user != null && user.Follows.Contains(other.UserId);
			bool followed = user != null && other.Follows.Contains(user.UserId);
			if (follows && followed)
			{
				return (int)Configuration.eFriendType.MutalFollow;
			}
			if (follows)
			{
				return (int)Configuration.eFriendType.Follow;
			}
			if (followed)
			{
				return (int)Configuration.eFriendType.Follower;
			}
			return (int)Configuration.eFriendType.NotFollowAndFollower;
		}

		/// <summary>The simpleUserData of Data_FriendProfile and Data_FriendSearch.</summary>
		private static Dictionary<string, object> SimpleUserData(ApiContext ctx, UserState user)
		{
			Dictionary<string, object> d = new Dictionary<string, object>();
			d["user_id"] = user.UserId;
			d["user_name"] = user.UserName;
			d["user_nickname"] = user.NickName;
			d["birthday"] = user.Birthday;
			d["mst_card_id"] = LeaderCardId(user);
			d["user_level"] = user.Level;
			d["last_login_str"] = LastLoginText(user, ctx.Now);
			d["iconType"] = IconType(ctx.Data, LeaderCardId(user));
			d["specialSkillDropMagnify"] = 1;
			return d;
		}

		/// <summary>Data_FriendListParam.</summary>
		private static Dictionary<string, object> ListParam(ApiContext ctx, UserState user, UserState other)
		{
			Dictionary<string, object> d = new Dictionary<string, object>();
			d["user_id"] = other.UserId;
			d["mst_card_id"] = LeaderCardId(other);
			d["user_name"] = other.UserName;
			d["user_level"] = other.Level;
			DateTime last = Json.ParseTime(other.LastLoginTime, DateTime.MinValue);
			if (last != DateTime.MinValue)
			{
				d["last_login_time"] = new DateTimeOffset(last).ToUnixTimeSeconds();
			}
			d["last_login_str"] = LastLoginText(other, ctx.Now);
			d["friend_type"] = FriendType(user, other);
			d["userEquippedHonorList"] = new List<object>();
			d["iconType"] = IconType(ctx.Data, LeaderCardId(other));
			d["specialSkillDropMagnify"] = 1;
			return d;
		}

		/// <summary>The card shown for a player: its main card, else the first card of its first unit.</summary>
		private static uint LeaderCardId(UserState user)
		{
			if (user.MainCardId != 0)
			{
				return user.MainCardId;
			}
			foreach (DeckState deck in user.Decks)
			{
				foreach (uint id in deck.MstCardIds)
				{
					if (id != 0)
					{
						return id;
					}
				}
			}
			return 0;
		}

		/// <summary>The icon mark of a card as Views.Card gives it (rare 3 and up: 9).</summary>
		private static int IconType(GameData data, uint mstCardId)
		{
			return Json.GetInt(data.Card(mstCardId), "card_rare") >= 3 ? 9 : 0;
		}

		/// <summary>The first unit that holds a card (Data_CardDeck), else the first unit.</summary>
		private static Dictionary<string, object> LeaderDeck(ApiContext ctx, UserState user)
		{
			DeckState shown = user.Decks.Find(d => d.MstCardIds.Exists(id => id != 0));
			if (shown == null && user.Decks.Count > 0)
			{
				shown = user.Decks[0];
			}
			if (shown == null)
			{
				return new Dictionary<string, object>();
			}
			return Views.Deck(ctx.Data, user, shown);
		}

		/// <summary>"Just now", "5 minutes ago", "3 hours ago", "2 days ago" (empty when never logged in).</summary>
		public static string LastLoginText(UserState user, DateTime now)
		{
			DateTime last = Json.ParseTime(user.LastLoginTime, DateTime.MinValue);
			if (last == DateTime.MinValue)
			{
				return string.Empty;
			}
			TimeSpan ago = now - last;
			if (ago.TotalMinutes < 1)
			{
				return "Just now";
			}
			if (ago.TotalHours < 1)
			{
				return Plural((int)ago.TotalMinutes, "minute");
			}
			if (ago.TotalDays < 1)
			{
				return Plural((int)ago.TotalHours, "hour");
			}
			return Plural((int)ago.TotalDays, "day");
		}

		private static string Plural(int count, string unit)
		{
			return count.ToString(CultureInfo.InvariantCulture) + " " + unit + (count == 1 ? "" : "s") + " ago";
		}
	}
}
