/*
 * Loads Unity Resources assets asynchronously through a hidden, persistent host object created by
 * the static constructor, so static callers can start coroutines. Each result is passed to the
 * callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class StoryResouces : MonoBehaviour
{
    private static MonoBehaviour mono { get; set; }
    static StoryResouces()
    {
        // Created once, on first use of the class. DontDestroyOnLoad keeps it across scene loads,
        // and the hide flag keeps it out of the hierarchy view.
        GameObject gameObject = new GameObject();
        DontDestroyOnLoad(gameObject);
        gameObject.hideFlags = HideFlags.HideInHierarchy;
        mono = gameObject.AddComponent<StoryResouces>();
    }

    public static void LoadSprite(string _name, string _filePath, Action<string, Sprite> _call)
    {
        LoadAsync<Sprite>(_filePath, (t) => { _call(_name, t); });
    }

    public static YieldInstruction LoadAsync<T>(string path, Action<T> onResult) where T : UnityEngine.Object
    {
        return mono.StartCoroutine(LoadAsyncCoroutine(path, onResult));
    }

    private static IEnumerator LoadAsyncCoroutine<T>(string path, Action<T> onResult) where T : UnityEngine.Object
    {
        var req = Resources.LoadAsync<T>(path);
        yield return req;
        // The as T cast gives null for a missing asset or one of another type.
        onResult(req.asset as T);
    }
}
