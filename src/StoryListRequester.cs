/*
 * Wraps the story/storyList request as a yield instruction. RunAPI sends the request, stores the
 * parsed result in Global.storyList, and returns a WaitWhile that ends when either callback clears
 * the wait flag. GetCacheOrRunAPI skips the request while Global.storyList is set, and DeleteCache
 * clears it so the next call requests again.
 */
using System;
using System.Collections;
using UnityEngine;

public class StoryListRequester : object
{
	public static CustomYieldInstruction RunAPI(int storyType, Action onSuccess = null, Action onFailed = null)
	{
		var wait = true;

		var ht = new Hashtable();
		ht["userID"] = Global.UserId;
		ht["storyType"] = storyType;
		Api.Request("story/storyList", ht, _result => {
			Global.storyList = new Data_StoryList(_result);
			wait = false;
			if (onSuccess != null)
			{
				onSuccess();
			}
		}, () => {
			wait = false;
			if (onFailed != null)
			{
				onFailed();
			}
			return null;
		});

		return new WaitWhile(()=> wait);
	}

	public static CustomYieldInstruction GetCacheOrRunAPI(int storyType, Action onSuccess = null, Action onFailed = null)
	{
		if (Global.storyList != null)
		{
			if (onSuccess != null)
			{
				onSuccess();
			}

			// onSuccess has already run; a coroutine yielding this null resumes after one frame.
			return null;
		}

		return RunAPI(storyType, onSuccess, onFailed);
	}

	public static void DeleteCache()
	{
		Global.storyList = null;
	}
}
