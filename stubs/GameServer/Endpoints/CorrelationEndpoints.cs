// Stand-in for the game server (not the real server): correlation/* — the correlation diagram (each union's
// characters and their bonds with others), the favourite character, and reading one bond. A bond
// (data/server/stories.json "correlations") opens when the player has read its main story; until then
// reading it tells which story opens it.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace GameServer
{
	internal static class CorrelationEndpoints
	{
		/// <summary>Data_Correlation_Chara.status (CharaIcon.State): 1 not open, 2 open and new, 3 read.</summary>
		private const int STATUS_NOT_OPEN = 1;
		private const int STATUS_NEW = 2;
		private const int STATUS_READ = 3;

		public static void Register(EndpointTable table)
		{
			table.Add("correlation/correlationList", CorrelationList);
			table.Add("correlation/favoriteChara", FavoriteChara);
			table.Add("correlation/readCorrelation", ReadCorrelation);
		}

		/// <summary>
		/// R correlation [{mst_union_id, charaList [{mst_chara_id, correlationList [{mst_correlation_id,
		/// correlation_chara_id, status}]}]}], one entry per union in union order, its characters in
		/// union_sort order.
		/// </summary>
		private static object CorrelationList(ApiContext ctx)
		{
			UserState user = ctx.User;
			List<Dictionary<string, object>> unions = new List<Dictionary<string, object>>(ctx.Data.Rows("card/mst_union"));
			unions.Sort((a, b) => Json.GetUInt(a, "mst_union_id").CompareTo(Json.GetUInt(b, "mst_union_id")));
			List<Dictionary<string, object>> bonds = StoryEndpoints.Table(ctx.Data, "correlations");

			List<object> list = new List<object>();
			foreach (Dictionary<string, object> union in unions)
			{
				uint unionId = Json.GetUInt(union, "mst_union_id");
				List<Dictionary<string, object>> charas = ctx.Data.Rows("card/mst_chara").FindAll(c => Json.GetUInt(c, "mst_union_id") == unionId);
				charas.Sort((a, b) => Json.GetInt(a, "union_sort").CompareTo(Json.GetInt(b, "union_sort")));

				List<object> charaList = new List<object>();
				foreach (Dictionary<string, object> chara in charas)
				{
					uint charaId = Json.GetUInt(chara, "mst_chara_id");
					List<object> bondList = new List<object>();
					foreach (Dictionary<string, object> bond in bonds)
					{
						if (Json.GetUInt(bond, "mst_chara_id") != charaId)
						{
							continue;
						}
						Dictionary<string, object> item = new Dictionary<string, object>();
						item["mst_correlation_id"] = Json.GetUInt(bond, "mst_correlation_id");
						item["correlation_chara_id"] = Json.GetUInt(bond, "correlation_chara_id");
						item["status"] = Status(user, bond);
						bondList.Add(item);
					}
					Dictionary<string, object> entry = new Dictionary<string, object>();
					entry["mst_chara_id"] = charaId;
					entry["correlationList"] = bondList;
					charaList.Add(entry);
				}
				Dictionary<string, object> unionEntry = new Dictionary<string, object>();
				unionEntry["mst_union_id"] = unionId;
				unionEntry["charaList"] = charaList;
				list.Add(unionEntry);
			}
			Dictionary<string, object> result = new Dictionary<string, object>();
			result["correlation"] = list;
			return result;
		}

		/// <summary>P mstCharaID: the player's favourite character (the home screen's). R userData.</summary>
		private static object FavoriteChara(ApiContext ctx)
		{
			uint charaId = ctx.Params.GetUInt("mstCharaID");
			if (ctx.Data.Chara(charaId) == null)
			{
				throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "This character does not exist.");
			}
			ctx.User.FavoriteCharaId = charaId;
			Dictionary<string, object> result = new Dictionary<string, object>();
			result["userData"] = Views.UserData(ctx, ctx.User);
			return result;
		}

		/// <summary>
		/// P mstCorrelationID. R Data_CorrelationRead {correlationTitle, correlationTxt, buttonTxt,
		/// mstUnionID (the union of the story that opens the bond: the popup's button goes to its story
		/// select)}. An open bond is recorded as read.
		/// </summary>
		private static object ReadCorrelation(ApiContext ctx)
		{
			UserState user = ctx.User;
			uint id = ctx.Params.GetUInt("mstCorrelationID");
			Dictionary<string, object> bond = StoryEndpoints.FindRow(StoryEndpoints.Table(ctx.Data, "correlations"), "mst_correlation_id", id);
			if (bond == null)
			{
				throw ApiContext.Refuse(ApiException.INVALID_PARAMETER, "This bond does not exist.");
			}
			Dictionary<string, object> story = ctx.Data.Row("story/mst_main_story", Json.GetUInt(bond, "mst_main_story_id"));
			uint unionId = Json.GetUInt(story, "mst_union_id");
			string unionName = Json.GetString(ctx.Data.Union(unionId), "union_name");

			Dictionary<string, object> result = new Dictionary<string, object>();
			result["correlationTitle"] = Json.GetString(bond, "title");
			if (Status(user, bond) == STATUS_NOT_OPEN)
			{
				result["correlationTxt"] = string.Format(CultureInfo.InvariantCulture,
					"Read \"{0}\" of the {1} story to learn more about this bond.", Json.GetString(story, "story_title"), unionName);
			}
			else
			{
				if (!user.ReadCorrelations.Contains(id))
				{
					user.ReadCorrelations.Add(id);
				}
				result["correlationTxt"] = Json.GetString(bond, "text");
			}
			result["buttonTxt"] = unionName;
			result["mstUnionID"] = unionId;
			return result;
		}

		private static int Status(UserState user, Dictionary<string, object> bond)
		{
			if (!StoryEndpoints.IsMainStoryRead(user, Json.GetUInt(bond, "mst_main_story_id")))
			{
				return STATUS_NOT_OPEN;
			}
			return user.ReadCorrelations.Contains(Json.GetUInt(bond, "mst_correlation_id")) ? STATUS_READ : STATUS_NEW;
		}
	}
}
