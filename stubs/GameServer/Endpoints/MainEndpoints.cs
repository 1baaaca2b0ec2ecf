// Stand-in for the game server (not the real server): main/alwaysProcess (and tutorial/main, the same during
// the first tutorial) — what the home screen shows: the favourite character's lines, banners, mission,
// present and news badges, login bonus and bite-mark flags, event announcement (HomeEndpoints).
using System;
using System.Collections.Generic;

namespace GameServer
{
	internal static class MainEndpoints
	{
		/// <summary>chara_message_type of the home-screen lines in mst_chara_message.</summary>
		private const int HOME_MESSAGE_TYPE = 1;

		public static void Register(EndpointTable table)
		{
			table.Add("main/alwaysProcess", AlwaysProcess);
			table.Add("tutorial/main", AlwaysProcess);
		}

		/// <summary>R Data_MainMenu.</summary>
		private static object AlwaysProcess(ApiContext ctx)
		{
			UserState user = ctx.User;
			MissionEndpoints.Refresh(ctx, user);
			int missionType = Rules.CurrentMissionType(user);

			Dictionary<string, object> missions = new Dictionary<string, object>();
			missions["missionType"] = missionType;
			missions["receivableCount"] = Rules.ReceivableMissionCount(user, missionType);

			Dictionary<string, object> result = new Dictionary<string, object>();
			result["charaMessageList"] = HomeMessages(ctx.Data, user.FavoriteCharaId);
			result["bannerDataList"] = Banners(ctx);
			result["missionDataList"] = missions;
			result["isLoginBonusFlg"] = HomeEndpoints.CountLoginDay(ctx, user);
			result["isInfoFlg"] = CommonEndpoints.HasUnreadNews(ctx, user);
			result["isPresentFlg"] = Rules.HasUnreceivedPresent(user);
			result["isBathTime"] = false;
			result["favorite_chara_id"] = user.FavoriteCharaId;
			result["bgName"] = ctx.Data.Settings.ContainsKey("homeBackground") ? Json.GetString(ctx.Data.Settings, "homeBackground") : "mainbg_01";
			result["biteMarkScript"] = HomeEndpoints.CurrentBiteMark(ctx, user);
			Dictionary<string, object> notice = HomeEndpoints.CurrentEventNotice(ctx, user);
			if (notice != null)
			{
				result["eventMovieData"] = notice;
			}
			return result;
		}

		/// <summary>
		/// The character's home lines (mst_chara_message type 1), or the union leader's when it has none.
		/// "&lt;主人公&gt;" in a line is replaced by the client with the player's name.
		/// </summary>
		private static List<object> HomeMessages(GameData data, uint charaId)
		{
			List<object> list = CharaLines(data, charaId);
			if (list.Count == 0)
			{
				uint leader = Json.GetUInt(data.Union(Json.GetUInt(data.Chara(charaId), "mst_union_id")), "union_leader_chara");
				list = CharaLines(data, leader);
			}
			if (list.Count == 0)
			{
				Dictionary<string, object> line = new Dictionary<string, object>();
				line["charaMessage"] = "Welcome back, <主人公>.";
				line["charaVoiceFileName"] = string.Empty;
				line["face"] = 1;
				line["form"] = 1;
				list.Add(line);
			}
			return list;
		}

		private static List<object> CharaLines(GameData data, uint charaId)
		{
			List<object> list = new List<object>();
			foreach (Dictionary<string, object> row in data.Rows("card/mst_chara_message"))
			{
				if (Json.GetUInt(row, "mst_chara_id") != charaId || Json.GetInt(row, "chara_message_type") != HOME_MESSAGE_TYPE)
				{
					continue;
				}
				Dictionary<string, object> line = new Dictionary<string, object>();
				line["charaMessage"] = Json.GetString(row, "chara_message");
				line["charaVoiceFileName"] = Json.GetString(row, "chara_voice_file_name");
				line["face"] = Json.GetInt(row, "face", 1);
				line["form"] = Json.GetInt(row, "form", 1);
				list.Add(line);
			}
			return list;
		}

		/// <summary>Banners shown now (data/server/banners.json), by sort_no. banner_type 1 = bottom list.</summary>
		private static List<object> Banners(ApiContext ctx)
		{
			List<Dictionary<string, object>> shown = new List<Dictionary<string, object>>();
			foreach (object item in ctx.Data.Banners)
			{
				Dictionary<string, object> row = item as Dictionary<string, object>;
				if (row == null)
				{
					continue;
				}
				DateTime start = Json.ParseTime(Json.GetString(row, "start_datetime"), DateTime.MinValue);
				DateTime end = Json.ParseTime(Json.GetString(row, "end_datetime"), DateTime.MaxValue);
				if (start <= ctx.Now && ctx.Now <= end)
				{
					shown.Add(row);
				}
			}
			shown.Sort((a, b) => Json.GetInt(a, "sort_no").CompareTo(Json.GetInt(b, "sort_no")));
			List<object> list = new List<object>();
			foreach (Dictionary<string, object> row in shown)
			{
				Dictionary<string, object> banner = new Dictionary<string, object>();
				banner["mst_banner_id"] = Json.GetUInt(row, "mst_banner_id");
				banner["banner_type"] = Json.GetInt(row, "banner_type", 1);
				banner["sort_no"] = Json.GetInt(row, "sort_no");
				banner["image_path"] = Json.GetString(row, "image_path");
				banner["link_url"] = Json.GetString(row, "link_url");
				if (row.ContainsKey("start_datetime"))
				{
					banner["start_datetime"] = Json.GetString(row, "start_datetime");
				}
				if (row.ContainsKey("end_datetime"))
				{
					banner["end_datetime"] = Json.GetString(row, "end_datetime");
				}
				list.Add(banner);
			}
			return list;
		}
	}
}
