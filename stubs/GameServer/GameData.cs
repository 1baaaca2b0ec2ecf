// Stand-in for the game server (not the real server): the data it computes its answers from. The master
// tables are the same plain JSON files the client downloads (data/files/master/...); the server-only tables
// (settings, starter set, other players, banners, news, missions) are under data/server/.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace GameServer
{
	internal sealed class GameData
	{
		public string Root { get; private set; }
		public string FilesDir { get { return Path.Combine(Root, "files"); } }
		public string ServerDir { get { return Path.Combine(Root, "server"); } }

		private readonly Dictionary<string, List<Dictionary<string, object>>> m_Masters = new Dictionary<string, List<Dictionary<string, object>>>();
		private readonly Dictionary<string, Dictionary<uint, Dictionary<string, object>>> m_ById = new Dictionary<string, Dictionary<uint, Dictionary<string, object>>>();

		public Dictionary<string, object> Settings { get; private set; }
		public Dictionary<string, object> Starter { get; private set; }
		public List<object> Players { get; private set; }
		public List<object> Banners { get; private set; }
		public List<object> News { get; private set; }
		public List<object> Missions { get; private set; }

		/// <summary>Master table path (under master/, no extension) and its ID column.</summary>
		private static readonly string[][] MASTERS = new string[][]
		{
			new string[] { "card/mst_card", "mst_card_id" },
			new string[] { "card/mst_card_level", "mst_card_level_id" },
			new string[] { "card/mst_chara", "mst_chara_id" },
			new string[] { "card/mst_chara_message", "mst_chara_message_id" },
			new string[] { "card/mst_skill", "mst_skill_id" },
			new string[] { "card/mst_union", "mst_union_id" },
			new string[] { "card/mst_unit_skill", "mst_unit_skill_id" },
			new string[] { "skinship/mst_personal", "mst_personal_id" },
			new string[] { "skinship/mst_personal_status", "mst_personal_status_id" },
			new string[] { "skinship/mst_personal_bonus", "mst_personal_bonus_id" },
			new string[] { "quest/mst_quest", "mst_quest_id" },
			new string[] { "quest/mst_area", "mst_area_id" },
			new string[] { "quest/mst_area_mission", "mst_area_mission_id" },
			new string[] { "quest/mst_mission_requirement", "mission_requirement_id" },
			new string[] { "item/mst_item", "mst_item_id" },
			new string[] { "honor/mst_honor", "mst_honor_id" },
			new string[] { "mst_user_level", "mst_user_level_id" },
			new string[] { "story/mst_main_story", "mst_main_story_id" },
		};

		public static GameData Load(string root)
		{
			GameData data = new GameData();
			data.Root = root;
			foreach (string[] master in MASTERS)
			{
				string file = Path.Combine(data.FilesDir, "master", master[0] + ".json");
				List<Dictionary<string, object>> rows = ReadRows(file);
				data.m_Masters[master[0]] = rows;
				Dictionary<uint, Dictionary<string, object>> byId = new Dictionary<uint, Dictionary<string, object>>();
				foreach (Dictionary<string, object> row in rows)
				{
					byId[Json.GetUInt(row, master[1])] = row;
				}
				data.m_ById[master[0]] = byId;
			}
			data.Settings = ReadObject(Path.Combine(data.ServerDir, "settings.json"));
			data.Starter = ReadObject(Path.Combine(data.ServerDir, "starter.json"));
			data.Players = ReadList(Path.Combine(data.ServerDir, "players.json"));
			data.Banners = ReadList(Path.Combine(data.ServerDir, "banners.json"));
			data.News = ReadList(Path.Combine(data.ServerDir, "news.json"));
			data.Missions = ReadList(Path.Combine(data.ServerDir, "missions.json"));
			return data;
		}

		/// <summary>
		/// Text of a data file without a byte-order mark.
		/// </summary>
		public static string ReadText(string path)
		{
			string text = File.ReadAllText(path, new UTF8Encoding(false));
			if (text.Length > 0 && text[0] == '\uFEFF')
			{
				text = text.Substring(1);
			}
			return text;
		}

		private static object ReadJson(string path)
		{
			if (!File.Exists(path))
			{
				return null;
			}
			return Json.Deserialize(ReadText(path));
		}

		private static List<Dictionary<string, object>> ReadRows(string path)
		{
			List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
			foreach (object item in ReadList(path))
			{
				Dictionary<string, object> row = item as Dictionary<string, object>;
				if (row != null)
				{
					rows.Add(row);
				}
			}
			return rows;
		}

		private static List<object> ReadList(string path)
		{
			return (ReadJson(path) as List<object>) ?? new List<object>();
		}

		private static Dictionary<string, object> ReadObject(string path)
		{
			return (ReadJson(path) as Dictionary<string, object>) ?? new Dictionary<string, object>();
		}

		//=====================================================================
		// Master lookups
		//=====================================================================

		public List<Dictionary<string, object>> Rows(string master)
		{
			List<Dictionary<string, object>> rows;
			return m_Masters.TryGetValue(master, out rows) ? rows : new List<Dictionary<string, object>>();
		}

		public Dictionary<string, object> Row(string master, uint id)
		{
			Dictionary<uint, Dictionary<string, object>> byId;
			Dictionary<string, object> row;
			if (m_ById.TryGetValue(master, out byId) && byId.TryGetValue(id, out row))
			{
				return row;
			}
			return null;
		}

		public Dictionary<string, object> Card(uint mstCardId) { return Row("card/mst_card", mstCardId); }
		public Dictionary<string, object> Chara(uint charaId) { return Row("card/mst_chara", charaId); }
		public Dictionary<string, object> Union(uint unionId) { return Row("card/mst_union", unionId); }
		public Dictionary<string, object> Skill(uint skillId) { return Row("card/mst_skill", skillId); }
		public Dictionary<string, object> Item(uint itemId) { return Row("item/mst_item", itemId); }

		/// <summary>Union of a card, through its character.</summary>
		public uint CardUnionId(uint mstCardId)
		{
			Dictionary<string, object> card = Card(mstCardId);
			if (card == null)
			{
				return 0;
			}
			return Json.GetUInt(Chara(Json.GetUInt(card, "mst_chara_id")), "mst_union_id");
		}

		/// <summary>
		/// Max level of a card of the rarity after that many limit breaks. mst_card_level holds the levels up to the
		/// highest limit break's; each limit break below maxLimitBreak takes limitBreakMaxLevel (settings.json) off it.
		/// </summary>
		public int CardMaxLevel(int rare, int limitBreakNum)
		{
			int max = 1;
			foreach (Dictionary<string, object> row in Rows("card/mst_card_level"))
			{
				if (Json.GetInt(row, "card_rare") == rare)
				{
					max = Math.Max(max, Json.GetInt(row, "card_lv"));
				}
			}
			return Math.Max(1, max - (Setting("maxLimitBreak", 4) - limitBreakNum) * LimitBreakMaxLevel());
		}

		/// <summary>What one limit break adds to a card's max level (gacha/gachaExec's limit_add_max_level).</summary>
		public int LimitBreakMaxLevel()
		{
			return Setting("limitBreakMaxLevel", 5);
		}

		/// <summary>Card level reached with total exp at that rarity, capped at the max level.</summary>
		public int CardLevelForExp(int rare, int exp)
		{
			int level = 1;
			foreach (Dictionary<string, object> row in Rows("card/mst_card_level"))
			{
				if (Json.GetInt(row, "card_rare") == rare && Json.GetLong(row, "total_exp") <= exp)
				{
					level = Math.Max(level, Json.GetInt(row, "card_lv"));
				}
			}
			return level;
		}

		public int UserMaxLevel()
		{
			int max = 1;
			foreach (Dictionary<string, object> row in Rows("mst_user_level"))
			{
				max = Math.Max(max, Json.GetInt(row, "user_level"));
			}
			return max;
		}

		/// <summary>User level reached with total exp (mst_user_level).</summary>
		public int UserLevelForExp(int exp)
		{
			int level = 1;
			foreach (Dictionary<string, object> row in Rows("mst_user_level"))
			{
				if (Json.GetLong(row, "total_exp") <= exp)
				{
					level = Math.Max(level, Json.GetInt(row, "user_level"));
				}
			}
			return level;
		}

		/// <summary>Total exp at which a user level starts (0 for a level the table lacks).</summary>
		public int UserLevelTotalExp(int level)
		{
			foreach (Dictionary<string, object> row in Rows("mst_user_level"))
			{
				if (Json.GetInt(row, "user_level") == level)
				{
					return Json.GetInt(row, "total_exp");
				}
			}
			return 0;
		}

		/// <summary>mst_personal rows of a card, in id order.</summary>
		public List<Dictionary<string, object>> CardPersonals(uint mstCardId)
		{
			List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
			foreach (Dictionary<string, object> row in Rows("skinship/mst_personal"))
			{
				if (Json.GetUInt(row, "mst_card_id") == mstCardId)
				{
					list.Add(row);
				}
			}
			list.Sort((a, b) => Json.GetUInt(a, "mst_personal_id").CompareTo(Json.GetUInt(b, "mst_personal_id")));
			return list;
		}

		//=====================================================================
		// Settings
		//=====================================================================

		public int Setting(string key, int def)
		{
			return Json.GetInt(Settings, key, def);
		}

		public List<string> SettingList(string key)
		{
			List<string> list = new List<string>();
			foreach (object item in Json.GetList(Settings, key))
			{
				if (item != null)
				{
					list.Add(Convert.ToString(item, System.Globalization.CultureInfo.InvariantCulture));
				}
			}
			return list;
		}

		public int MaxBp(int level)
		{
			return Setting("baseMaxBp", 10) + Setting("maxBpPerLevel", 1) * (level - 1);
		}

		public int MaxSp(int level)
		{
			return Setting("baseMaxSp", 5);
		}
	}
}
