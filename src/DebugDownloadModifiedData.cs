/*
 * When the button is pressed, logs in, loads the local download list, and then for each
 * DownloadManager.DLType fetches the server file list, picks the entries that need updating and
 * downloads them. At the end it lists the updated paths in the notice text. The coroutine turns
 * each callback-based step into a wait on one captured processState flag, which is reset to None
 * before each step. The button is disabled for the run and re-enabled through finishedCallback
 * when the run stops, whether it failed or finished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DebugDownloadModifiedData : MonoBehaviour
{
	/// <summary>
	/// Result of one asynchronous step. None means the coroutine is still waiting.
	/// </summary>
	private enum eProcessState
	{
		None,
		Success,
		Fail
	}

	[SerializeField]
	private Button m_downloadButton;

	[SerializeField]
	private Text m_noticeText;

    /// <summary>
    /// A new component is added for each download batch and removed in that batch's completion
    /// callback.
    /// </summary>
    private DownloadOperator m_downloadOperator;

	private DownloadManager m_downloadManager;

	private bool m_isLoading;

	/// <summary>
	/// Collects the "path" of every item downloaded successfully, across all types. It is recreated
	/// at the start of each run.
	/// </summary>
	private List<string> m_updatedPathNameList;

	private void Awake()
	{
		// Clearing first leaves exactly one handler, so one click starts one coroutine.
		m_downloadButton.onClick.RemoveAllListeners();
		m_downloadButton.onClick.AddListener(OnClickedDownloadButton);
	}

	private void OnClickedDownloadButton()
	{
		// Blocks overlapping runs, which would share m_updatedPathNameList and m_downloadManager.
		m_downloadButton.interactable = false;
		StartCoroutine(DownloadProcessCoroutine(delegate
		{
			m_downloadButton.interactable = true;
		}));
	}

	private IEnumerator DownloadProcessCoroutine(Action finishedCallback)
	{
		UpdateNoticeText("下載中");
		m_updatedPathNameList = new List<string>();
		eProcessState processState = eProcessState.None;
		ApiUserLogin(delegate
		{
			processState = eProcessState.Success;
		}, delegate
		{
			processState = eProcessState.Fail;
		});
		// WaitUntil checks the captured flag every frame until a callback changes it.
		yield return new WaitUntil(() => processState != eProcessState.None);
		if (processState == eProcessState.Fail)
		{
			UpdateNoticeText("請設定玩家");
			if (finishedCallback != null)
			{
				finishedCallback();
			}
		}
		else
		{
			UpdateNoticeText("登入完畢");
			// Must be reset before the next step; otherwise the Success left over from login would
			// satisfy the next WaitUntil at once.
			processState = eProcessState.None;
			m_downloadManager = new DownloadManager();
			m_downloadManager.LoadLocalList(delegate
			{
				processState = eProcessState.Success;
			});
			yield return new WaitUntil(() => processState != eProcessState.None);
			UpdateNoticeText("local list讀取完畢");

			// Goes through every DLType in declaration order. A failure at any type ends the run,
			// and later types are skipped.
			DownloadManager.DLType[] types = Enum.GetValues(typeof(DownloadManager.DLType)) as DownloadManager.DLType[];
			for (int i = 0; i < types.Length; i++)
			{
				UpdateNoticeText(string.Format("下載清單取得開始類型：{0}", types[i]));
				processState = eProcessState.None;
				Data_DownloadList downloadList = null;
				GetFileList(types[i], delegate(Data_DownloadList data)
				{
					downloadList = data;
					processState = eProcessState.Success;
				}, delegate
				{
					processState = eProcessState.Fail;
				});
				yield return new WaitUntil(() => processState != eProcessState.None);
				if (processState == eProcessState.Fail)
				{
					UpdateNoticeText(string.Format("下載清單取得失敗類型：{0}", types[i]));
					if (finishedCallback != null)
					{
						finishedCallback();
					}
					yield break;
				}
				UpdateNoticeText(string.Format("下載開始類型：{0}", types[i]));
				// Narrows the server list to the entries CheckDownloadList reports as needing
				// download against the local list.
				List<object> list = GetUpdateFileList(downloadList);
				processState = eProcessState.None;
				DownloadData(downloadList.url, downloadList.downloadVersion, list, delegate
				{
					processState = eProcessState.Success;
				}, delegate
				{
					processState = eProcessState.Fail;
				});
				yield return new WaitUntil(() => processState != eProcessState.None);
				if (processState == eProcessState.Fail)
				{
					UpdateNoticeText(string.Format("下載失敗類型：{0}", types[i]));
					if (finishedCallback != null)
					{
						finishedCallback();
					}
					yield break;
				}
			}
			string message = "下載完畢（以下更新檔案最多到30件）";
			if (m_updatedPathNameList.Count > 0)
			{
				for (int j = 0; j < m_updatedPathNameList.Count; j++)
				{
					// Caps the listing at 30 paths. For example, 45 updates show the header, paths
					// 0 to 29, and then "etc...".
					if (j >= 30)
					{
						message = string.Format("{0}\netc...", message);
						break;
					}
					message = string.Format("{0}\n{1}", message, m_updatedPathNameList[j]);
				}
			}
			else
			{
				// With no updated paths, a single no-update line follows the header.
				message = string.Format("{0}\n無更新對象", message);
			}
			UpdateNoticeText(message);
			if (finishedCallback != null)
			{
				finishedCallback();
			}
		}
	}

	/// <summary>
	/// Logs in with the saved user id and version info. On success it copies the player config's
	/// id, names and download version into Global, and GetFileList then sends Global.UserId.
	/// </summary>
	private void ApiUserLogin(Action successedCallback, Action failedCallback)
	{
		Hashtable hashtable = new Hashtable();
		hashtable["userID"] = Global.GetPlayerConfigData().userId;
		hashtable["appVersion"] = Configuration.GetAppVersion();
		hashtable["masterVersion"] = Global.master_version;
		hashtable["devicePushToken"] = string.Empty;
		hashtable["deviceVersion"] = SysInfo.operatingSystem;
		Api.Request("common/userLogin", hashtable, delegate
		{
			PlayerConfigData playerConfigData = Global.GetPlayerConfigData();
			Global.UserId = playerConfigData.userId;
			Global.UserName = playerConfigData.userName;
			Global.UserNickName = playerConfigData.nickName;
			Global.download_version = playerConfigData.downloadVersion;
			if (successedCallback != null)
			{
				successedCallback();
			}
		}, delegate
		{
			if (failedCallback != null)
			{
				failedCallback();
			}
			// This failure handler must return a value. It returns null here, while GetFileList
			// returns FailedCoroutine instead.
			return null;
		}, true);
	}

	private void GetFileList(DownloadManager.DLType type, Action<Data_DownloadList> successedCallback, Action failedCallback)
	{
		Hashtable hashtable = new Hashtable();
		hashtable["userID"] = Global.UserId;
		hashtable["masterVersion"] = Global.master_version;
		hashtable["deviceCd"] = Configuration.deviceCd;
		hashtable["downloadType"] = (int)type;
		Api.Request("download/fileList", hashtable, delegate(object result)
		{
			Data_DownloadList obj = new Data_DownloadList(result);
			// The callback is not null-checked; the coroutine always passes one.
			successedCallback(obj);
		}, () => FailedCoroutine(failedCallback));
	}

	/// <summary>
	/// Wraps failedCallback as an iterator for Api.Request's failure handler. Iterator bodies run
	/// lazily, so failedCallback fires on the first MoveNext, not when this method is called.
	/// </summary>
	private IEnumerator FailedCoroutine(Action failedCallback)
	{
		failedCallback();
		yield break;
	}

	private List<object> GetUpdateFileList(Data_DownloadList downloadList)
	{
		List<object> result = m_downloadManager.CheckDownloadList(downloadList.downloadList);
		return result;
	}

	private void DownloadData(string baseUrl, int dlVer, List<object> list, Action successedCallback, Action failedCallback)
	{
		// An empty or null list counts as success at once, and no operator is created.
		if (list == null || list.Count == 0)
		{
			successedCallback();
		}
		else
		{
			// The completion callback reads this copy, so the reported paths reflect the list as
			// it stood when the download began.
			List<object> copyList = new List<object>(list);
			m_downloadOperator = base.gameObject.AddComponent<DownloadOperator>();
			m_downloadOperator.DownloadStart(baseUrl, dlVer, delegate(bool isSuccess, int _)
			{
				if (m_downloadOperator != null)
				{
                    // Removed whether the batch succeeded or failed, so the next type starts with
                    // a fresh operator.
                    DestroyImmediate(m_downloadOperator);
				}
				if (isSuccess)
				{
					// Each entry is cast to Dictionary<string, object>. Entries without a "path"
					// key are skipped.
					foreach (Dictionary<string, object> item in copyList)
					{
						if (item.ContainsKey("path"))
						{
							string dictData = DataGetter.GetDictData(item, "path", (string)null);
							m_updatedPathNameList.Add(dictData);
						}
					}
					if (successedCallback != null)
					{
						successedCallback();
					}
				}
				else if (failedCallback != null)
				{
					failedCallback();
				}
			}, null, m_downloadManager.SaveFinish, list);
		}
	}

	private void UpdateNoticeText(string message)
	{
		m_noticeText.text = message;
	}
}
