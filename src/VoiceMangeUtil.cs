/*
 * Tracks and deletes downloaded voice files under sound/voice/. A static table maps download-list
 * paths to the time each was last stamped. At startup it is read from a CSV of "path,time" lines,
 * or built from the local download list when no CSV exists. It is restamped whenever a new
 * download list is checked and rewritten after each change. DeleteExpiredVoiceFiles uses the
 * stamps to remove files older than 40 days, at most 20 per call. DeleteVoiceCoroutine removes the
 * paths a user asks for after a confirmation popup. Both ways of deleting drop the matching
 * records from the DownloadManager local list as well as the files.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using System.IO;

public static class VoiceMangeUtil
{
	#region const

	/// <summary> ボイスDLパス </summary>
	public const string VOICE_DIR_PATH = "sound/voice/";
	/// <summary> タイムスタンプファイル </summary>
	private const string CONST_VOICE_TIMESTAMP_PATH = "scenario_voice_timestamp.csv";
	/// <summary> 一度の起動につき削除を許容するファイル数 </summary>
	private const int CONST_DELETE_LIMIT = 20;

	#endregion /const

	#region private static field

	/// <summary>
	/// A stamp must be more than this far behind Global.localDateTime for DeleteExpiredVoiceFiles
	/// to pick its file.
	/// </summary>
	private static readonly TimeSpan s_READONLY_EXPIRE_TIME_SPAN = TimeSpan.FromDays(40);

	/// <summary>
	/// Shared by OnDeleteVoice and RemoveLocalFileList for one delete request; set to null when
	/// every removal has reported back or nothing was found.
	/// </summary>
	private static DownloadManager s_DLManager = null;
	/// <summary>
	/// Keys are paths relative to the download data root, as in the download list; values are date
	/// strings, written in the invariant culture by this class.
	/// </summary>
	private static readonly Dictionary<string, string> s_READONLY_VOICE_TIMESTAMP = new Dictionary<string, string>();

	#endregion /private static field

	#region private static property

	private static string popupTitle { get => GlobalText.GetText(eTextFileId.Menu, "voice_delete_popup_title", string.Empty); }

	private static string askFormat { get => GlobalText.GetText(eTextFileId.Menu, "voice_delete_ask", string.Empty); }

	private static string deletedFormat { get => GlobalText.GetText(eTextFileId.Menu, "voice_delete_complete", string.Empty); }

	private static string notFound { get => GlobalText.GetText(eTextFileId.Menu, "voice_not_found", string.Empty); }

	#endregion /private static property

	#region public static property

	/// <summary>
	/// In the generate branch this becomes true only inside the callback, after the new table has
	/// been written.
	/// </summary>
	public static bool IsLoadedTimeStamp { get; private set; }

	#endregion /public static property

	#region public static method

	/// <summary>
	/// DL対象のファイルのリスト（Data_DownloadList）を渡して、そのリストの内容が現在の状態と違うかを返す
	/// ファイル数が違う・パスが違う・バージョンが違う・もっている査定ファイルがおかしい
	/// とかが主な対象
	/// </summary>
	/// <param name="dlList">ダウンロード対象のファイルリスト（JSON型式で来るDownload/list）</param>
	/// <param name="onFinish">通信完了時のコールバック。DL対象がある→true/ない→false</param>
	public static void CheckFilesUpdate(Data_DownloadList dlList, System.Action<bool> onFinish)
	{
		// A null or empty list reports no update and leaves the stamps untouched.
		if (dlList == null || dlList.downloadList.IsNullOrEmpty())
		{
			onFinish.Invoke(false);
			return;
		}
		
		var dlManager = new DownloadManager();
		dlManager.LoadLocalList(()=> 
		{
			// Every path in the incoming list is restamped with the current time and saved before
			// the comparison, which restarts its 40-day expiry.
			UpdateScenarioVoiceTimeStamp(dlList.downloadList, Global.localDateTime);
			WriteScenarioVoiceTimeStampToFile();
			// 現在のリストとdlListの比較をして存在しないものをDLリストを作って渡す
			var fileDlList = dlManager.CheckDownloadList(dlList.downloadList);
			onFinish.Invoke(!fileDlList.IsNullOrEmpty());
		});
	}

	/// <summary>
	/// アプリケーションの起動時にタイムスタンプファイルを読み込む、なければ新規に作る
	/// </summary>
	public static void LoadScenarioVoiceTimeStamp()
	{
		var timeStampFilePath = Util.LOCAL_DLVER_PATH + CONST_VOICE_TIMESTAMP_PATH;
		
		// Cleared so that the read or the generated stamps fill an empty table.
		s_READONLY_VOICE_TIMESTAMP.Clear();

		if (FileManager.IsFileExists(timeStampFilePath))
		{
			ReadScenarioVoiceTimeStampFromFile();
			IsLoadedTimeStamp = true;
		}
		else
		{
			// With no stamp file, every voice record gets the current time, so nothing expires
			// until 40 days after this run.
			GenerateScenarioVoiceTimeStampFromDlList(Global.localDateTime, () =>
			{
				WriteScenarioVoiceTimeStampToFile();
				IsLoadedTimeStamp = true;
			});
		}
	}

	/// <summary>
	/// ダウンロードを行うシーンへのインタフェイス
	/// </summary>
	/// <param name="dlList">ダウンロードしたいファイルのリスト</param>
	/// <param name="afterScene">ダウンロードが終わったら戻るシーン</param>
	public static void MoveDLScene(Data_DownloadList dlList, eScene afterScene, System.Collections.Generic.Dictionary<string, object> passHash)
	{
		var hash = new System.Collections.Generic.Dictionary<string, object>();
		hash.Add("downloadList", dlList);
		hash.Add("nextScene", afterScene);
		hash.Add("passHash", passHash);
		hash.Add("dlType", (int)DownloadManager.DLType.Voice);
		UnitySceneManager.LoadScene(eScene.Download, hash, true);
	}

	public static IEnumerator DeleteVoiceCoroutine(string dataText, string deleteTypeText, System.Action onFinish, params string[] deletePaths)
	{
		// A null onFinish becomes a no-op, so it can be called without a check at the end.
		onFinish = onFinish ?? (() => { });
		bool wait = true;
		var deleted = false;
		var yes = false;
		// The answer is only stored here; the deletion starts after the popup has finished
		// closing.
		PopupManager.ShowTwoSelect(popupTitle, string.Format(askFormat, dataText), (y, close) =>
		{
			yes = y;
			close();
		})
		.onEndCloseEvent += _ =>
		{
			// Input stays blocked until the wait below ends, which happens once the deletion
			// reports back.
			ScreenManager.touchGuardEnable = true;
			if (yes)
			{
				OnDeleteVoice(dataText, deleteTypeText,
					del =>
					{
						deleted = del;
						wait = false;
					}
					, deletePaths);
			}
			else
			{
				wait = false;
			}
		};

		// On "no", wait is cleared at once; on "yes", it is cleared by OnDeleteVoice's callback,
		// which also sets deleted.
		yield return new WaitWhile(() => wait == true);
		ScreenManager.touchGuardEnable = false;
		if (deleted)
		{
			PopupManager.ShowPopupCommonConfirmMessage(popupTitle, string.Format(deletedFormat, dataText));
		}
		onFinish();
	}

	#endregion /public static method

	#region private static method

	private static void OnDeleteVoice(string dataText, string deleteTypeText, System.Action<bool> onFinish, params string[] deletePaths)
	{
		var hasRemover = false;
		// Applies the same tests as the loop below, so the count equals the number of
		// RemoveLocalFileList calls. With paths "main/1" and "main/2" where only the first exists,
		// waitCount is 1 and the first report finishes the request.
		var waitCount = deletePaths.Count(p => (FileManager.IsDirectoryExists(GetFullPath(p)) && IsContainCRIFile(GetFullPath(p))) || FileManager.IsFileExists(GetFullPath(p)));
		System.Action remover = ()=>
		{
			waitCount--;
			if (waitCount <= 0)
			{
				s_DLManager = null;
				onFinish(true);
			}
		};

		s_DLManager = new DownloadManager();

		for (var i = 0; i < deletePaths.Length; i++)
		{
			var fullPath = GetFullPath(deletePaths[i]);
			// A directory counts only if it holds at least one CRI audio file; otherwise a plain
			// file at that path is tried.
			if (FileManager.IsDirectoryExists(fullPath) && IsContainCRIFile(fullPath))
			{
				RemoveLocalFileList(deletePaths[i], remover);
				FileManager.DeleteDirectory(fullPath);
				hasRemover = true;
			}
			else if (FileManager.IsFileExists(fullPath))
			{
				RemoveLocalFileList(deletePaths[i], remover);
				FileManager.DeleteFile(fullPath);
				hasRemover = true;
			}
		}

		// Nothing matched: the not-found popup is shown with deleteTypeText in front, and false
		// makes DeleteVoiceCoroutine skip its completion popup.
		if (!hasRemover)
		{
			PopupManager.ShowPopupCommonConfirmMessage(popupTitle, deleteTypeText + notFound);
			s_DLManager = null;
			onFinish(false);
		}
	}

	private static void RemoveLocalFileList(string path, System.Action onFinish)
	{
		// The same relative form as the local-list and stamp-table keys.
		var targetPath = VOICE_DIR_PATH + path;
		s_DLManager.LoadLocalList(() =>
		{
			s_DLManager.RemoveDeletedFileRecordFromDlList(targetPath);
			// onFinish is given as both the success and the failure callback, so waitCount goes
			// down either way.
			s_DLManager.SaveLocalListWithoutSerializeJson(onFinish, (_) => onFinish());
			// The keys are copied first because entries are removed while looping, and removing
			// during a foreach over a Dictionary throws.
			var allKey = new string[s_READONLY_VOICE_TIMESTAMP.Keys.Count];
			s_READONLY_VOICE_TIMESTAMP.Keys.CopyTo(allKey, 0);
			for (var i = 0; i < allKey.Length; i++)
			{
				// The path itself or a path below it: "sound/voice/main/1" does not match keys under
				// "sound/voice/main/12".
				if (allKey[i].Contains(targetPath + "/") || allKey[i].EndsWith(targetPath))
				{
					s_READONLY_VOICE_TIMESTAMP.Remove(allKey[i]);
				}
			}
			// The table is rewritten once for each deleted path.
			WriteScenarioVoiceTimeStampToFile();
		});
	}

	private static string GetFullPath(string path)
	{
		return Util.GetDownloadDataPath() + VOICE_DIR_PATH + path;
	}

	/// <summary>
	/// Returns true at the first .acb, .acf or .awb file; the comparison is case-sensitive, so
	/// ".ACB" does not match.
	/// </summary>
	private static bool IsContainCRIFile(string dir)
	{
		var list = new ArrayList();
		FileManager.GetAllFileNames(dir, "*", ref list, true);

		for (var i = 0; i < list.Count; i++)
		{
			var ext = Path.GetExtension(list[i].ToString());
			if (ext == ".acb" || ext == ".acf" || ext == ".awb")
			{
				return true;
			}
		}

		return false;
	}


	/// <summary>
	/// dlList.jsonからタイムスタンプのリストを作る
	/// </summary>
	/// <param name="targetTime">設定する日時</param>
	/// <param name="finishedCallback">ロードが終わったらすぐ呼ばれるコールバック</param>
	private static void GenerateScenarioVoiceTimeStampFromDlList(DateTime targetTime, Action finishedCallback)
	{
		var dlManager = new DownloadManager();

		dlManager.LoadLocalList(() =>
		{
			var localRecordMap = dlManager.GetLocalList();
			// Only records whose key contains "sound/voice/" are stamped.
			foreach (var record in localRecordMap.Where(record => record.Key.Contains(VOICE_DIR_PATH)))
			{
				// This is written in the invariant culture, which DeleteExpiredVoiceFiles reads back
				// whatever the device's language is then.
				s_READONLY_VOICE_TIMESTAMP[record.Key] = targetTime.ToString(CultureInfo.InvariantCulture);
			}

			finishedCallback();
		});
	}

	/// <summary>
	/// ファイルに保存していたタイムスタンプのリストを読み込む
	/// </summary>
	private static void ReadScenarioVoiceTimeStampFromFile()
	{
		var fileName = Util.LOCAL_DLVER_PATH + CONST_VOICE_TIMESTAMP_PATH;
		var loadedText = string.Empty;
		FileManager.ReadCryptoNo(fileName, 
			r => loadedText = r.ReadToEnd(),
			_ =>
			{
			},
			()=>
			{
				// Splitting on Environment.NewLine matches the AppendLine calls in
				// WriteScenarioVoiceTimeStampToFile.
				var lines = loadedText.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);
				foreach (var line in lines)
				{
					// A path that itself contains a comma splits into three fields and its line is
					// skipped.
					var rows = line.Split(',');
					// 空行・最終行がカンマで終わっているとき
					if (rows.Count() != 2)
					{
						continue;
					}
					// When a path appears twice, the later line wins.
					s_READONLY_VOICE_TIMESTAMP[rows[0]] = rows[1];
				}
			}, false);
	}

	/// <summary>
	/// 現在のステータスをファイルに保存する
	/// </summary>
	private static void WriteScenarioVoiceTimeStampToFile()
	{
		StringBuilder dlListWriter = new StringBuilder();
		foreach (var row in s_READONLY_VOICE_TIMESTAMP)
		{
			dlListWriter.AppendLine(row.Key + "," + row.Value);
		}
		var fileName = Util.LOCAL_DLVER_PATH + CONST_VOICE_TIMESTAMP_PATH;

		// The failure and completion callbacks are empty, so a failed write is not reported and
		// the table in memory stays as it is.
		FileManager.WriteEx(fileName, w => w.Write(dlListWriter), _ =>
		{
		}, () =>
		{
		}, false, false, false);
	}

	/// <summary>
	/// 特定の日付で（dlList.json取得用のAPIのレスポンスから）dictに記載されたパスだけ強制的に記録する
	/// </summary>
	/// <param name="voiceApiResponseList">dlList.jsonのdownloadListに記載された情報（アップデート対象のファイル）</param>
	/// <param name="targetTime">時刻</param>
	private static void UpdateScenarioVoiceTimeStamp(IEnumerable<object> voiceApiResponseList, DateTime targetTime)
	{
		foreach (var row in voiceApiResponseList.Cast<Dictionary<string, object>>())
		{
			string tmpPath = row.GetDictData("path", (string)null);
			// Existing stamps for these paths are overwritten.
			s_READONLY_VOICE_TIMESTAMP[tmpPath] = targetTime.ToString(CultureInfo.InvariantCulture);
		}
	}

	/// <summary>
	/// 一定の期間を過ぎたボイスファイルを削除する
	/// </summary>
	public static void DeleteExpiredVoiceFiles()
	{
		var dlManager = new DownloadManager();

		dlManager.LoadLocalList(() =>
		{
			var localRecordMap = dlManager.GetLocalList();
			var removed = false;
			var removeKeyList = new List<string>();
			var deletedPathList = new List<string>();
			var deleteCount = 0;	//一度の起動につき削除を許容するファイル数。負荷が大きいので数を制限
			foreach (var row in s_READONLY_VOICE_TIMESTAMP)
			{
				// Stamps for paths no longer in the local list are skipped and stay in the table.
				if (!localRecordMap.ContainsKey(row.Key))
				{
					continue;
				}
				// A stamp saved in the device's culture by an earlier version is read in the current one;
				// one that neither reads is kept as it is.
				DateTime timeStamp;
				if (!DateTime.TryParse(row.Value, CultureInfo.InvariantCulture, DateTimeStyles.None, out timeStamp) &&
					!DateTime.TryParse(row.Value, out timeStamp))
				{
					continue;
				}
				// Worked case: a stamp 41 days old gives 41 days, which is more than 40, so the
				// file is picked; one exactly 40 days old is not greater and is kept.
				var subtract = Global.localDateTime - timeStamp;
				// Once 20 files are chosen, other expired entries stay for a later call.
				if (subtract > s_READONLY_EXPIRE_TIME_SPAN && deleteCount < CONST_DELETE_LIMIT)
				{
					var targetPath = Util.GetDownloadDataPath() + row.Key;
					deletedPathList.Add(targetPath);
					removeKeyList.Add(row.Key);
					removed = true;
					deleteCount++;
				}
			}

			if (removed)
			{
				// Records leave the local list and the table, and the table is written before the
				// local list is saved.
				foreach (var removeKey in removeKeyList)
				{
					dlManager.RemoveDeletedFileRecordFromDlList(removeKey);
					s_READONLY_VOICE_TIMESTAMP.Remove(removeKey);
				}
				WriteScenarioVoiceTimeStampToFile();
				// Files are removed from disk only in the save's success callback; the failure
				// callback does nothing.
				dlManager.SaveLocalListWithoutSerializeJson(() =>
				{
					foreach (var deletedPath in deletedPathList)
					{
						FileManager.DeleteFile(deletedPath);
					}
				}, _ =>
				{
				});
			}
		});
	}

	#endregion /private static method
}
