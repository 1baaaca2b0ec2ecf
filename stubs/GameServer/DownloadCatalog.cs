// Stand-in for the game server (not the real server): the download files. Every file under data/files/
// is offered by download/fileList under its path relative to that folder ("master/card/mst_card.json",
// "text/menu_text.csv"...), with a file_version taken from its content, and served by GET
// <base>/dl/<path> encrypted the way the client reads it: Convert.FromBase64String(Util.EncryptAES(text)),
// which the client decrypts with Util.DecryptAESByte (masters, texts, scenario, tips, art; sound and movie
// are decrypted on download, the same bytes work for them).
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace GameServer
{
	internal sealed class DownloadCatalog
	{
		/// <summary>URL path under which the files are served.</summary>
		public const string URL_PATH = "dl";

		/// <summary>DownloadManager.DLType numbers.</summary>
		public const int DL_NORMAL = 0;
		public const int DL_SHORT = 1;
		public const int DL_SHORT2 = 2;
		public const int DL_SHORT3 = 3;
		public const int DL_SHORT4 = 4;
		public const int DL_VOICE = 5;

		/// <summary>Folder (under data/files/) of the voice files; only DLType.Voice lists them.</summary>
		private const string VOICE_DIR = "sound/voice/";

		/// <summary>DownloadOperation.eDownloadCode.BinaryData: every file is saved as served.</summary>
		private const int KIND_BINARY = 2;

		private sealed class Entry
		{
			public string Path;
			public uint Version;
			public byte[] Encrypted;
		}

		private readonly List<Entry> m_Entries = new List<Entry>();
		private readonly Dictionary<string, Entry> m_ByPath = new Dictionary<string, Entry>(StringComparer.Ordinal);

		/// <summary>Changes whenever any file changes; reported as downloadVersion.</summary>
		public int DownloadVersion { get; private set; }
		/// <summary>Changes whenever a master table changes; reported as masterVersion in every answer.</summary>
		public uint MasterVersion { get; private set; }

		public static DownloadCatalog Load(string filesDir)
		{
			DownloadCatalog catalog = new DownloadCatalog();
			if (Directory.Exists(filesDir))
			{
				List<string> files = new List<string>(Directory.GetFiles(filesDir, "*", SearchOption.AllDirectories));
				files.Sort(StringComparer.Ordinal);
				foreach (string file in files)
				{
					string path = Path.GetRelativePath(filesDir, file).Replace('\\', '/');
					byte[] plain = File.ReadAllBytes(file);
					string text = GameData.ReadText(file);
					Entry entry = new Entry();
					entry.Path = path;
					entry.Version = Hash31(plain);
					entry.Encrypted = Convert.FromBase64String(Util.EncryptAES(text));
					catalog.m_Entries.Add(entry);
					catalog.m_ByPath[path] = entry;
				}
			}

			StringBuilder all = new StringBuilder();
			StringBuilder masters = new StringBuilder();
			foreach (Entry entry in catalog.m_Entries)
			{
				all.Append(entry.Path).Append(':').Append(entry.Version).Append('\n');
				if (entry.Path.StartsWith("master/", StringComparison.Ordinal))
				{
					masters.Append(entry.Path).Append(':').Append(entry.Version).Append('\n');
				}
			}
			catalog.DownloadVersion = (int)Hash31(Encoding.UTF8.GetBytes(all.ToString()));
			catalog.MasterVersion = Hash31(Encoding.UTF8.GetBytes(masters.ToString()));
			return catalog;
		}

		/// <summary>
		/// A positive 31-bit number from the MD5 of the bytes (never 0).
		/// </summary>
		private static uint Hash31(byte[] bytes)
		{
			byte[] md5 = MD5.HashData(bytes);
			uint value = BitConverter.ToUInt32(md5, 0) & 0x7FFFFFFF;
			return value == 0 ? 1u : value;
		}

		/// <summary>
		/// The download list entries of a download type: voice files for Voice, every other file for the
		/// other types (the client fetches only the ones it lacks or whose version changed).
		/// </summary>
		public List<object> ListFor(int downloadType)
		{
			List<object> list = new List<object>();
			foreach (Entry entry in m_Entries)
			{
				bool voice = entry.Path.StartsWith(VOICE_DIR, StringComparison.Ordinal);
				if (voice != (downloadType == DL_VOICE))
				{
					continue;
				}
				list.Add(MakeListEntry(entry));
			}
			return list;
		}

		/// <summary>
		/// The download list entries of the given paths (those that exist), e.g. the voice of one story.
		/// </summary>
		public List<object> ListOf(IEnumerable<string> paths)
		{
			List<object> list = new List<object>();
			foreach (string path in paths)
			{
				Entry entry;
				if (m_ByPath.TryGetValue(path, out entry))
				{
					list.Add(MakeListEntry(entry));
				}
			}
			return list;
		}

		public bool Contains(string path)
		{
			return m_ByPath.ContainsKey(path);
		}

		private static Dictionary<string, object> MakeListEntry(Entry entry)
		{
			Dictionary<string, object> item = new Dictionary<string, object>();
			item["path"] = entry.Path;
			item["file_version"] = entry.Version;
			item["kind"] = KIND_BINARY;
			item["encryption_flag"] = 1;
			return item;
		}

		/// <summary>
		/// Encrypted bytes of a file, or null when there is no such file.
		/// </summary>
		public byte[] GetEncrypted(string path)
		{
			Entry entry;
			return m_ByPath.TryGetValue(path, out entry) ? entry.Encrypted : null;
		}
	}
}
