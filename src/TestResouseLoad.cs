/*
 * IMGUI test panel. Its buttons load an effect from an asset bundle and instantiate it, destroy
 * the instance and release its resource, print the ResourceManager count, and register or
 * unregister a log callback whose text is collected into a text field. LoadEffect builds a
 * resource flag key and prefixes the name with "effect/". LoadBundle then resolves the paths,
 * checks that the file exists, loads through ResourceManager and extracts the asset according to
 * the active load type.
 */
using System.Collections;
using UnityEngine;

public class TestResouseLoad : MonoBehaviour
{
	private GameObject effect;

	/// <summary>
	/// Kept alongside the instance so that Delete can release the loaded resource after destroying
	/// the object.
	/// </summary>
	private ResourceObj effectResouse;

	private string output = string.Empty;

	private string stack = string.Empty;

	private void Awake()
	{
		effect = null;
		effectResouse = null;
	}

	private void OnGUI()
	{
		if (GUI.Button(new Rect(0f, 150f, 150f, 100f), "Create Effect"))
		{
			StartCoroutine(LoadEffect("ef_020000001_01", delegate(ulong ukey, ResourceObj resObj, GameObject obj)
			{
				Debug.Log("ukey : " + ukey);
				effectResouse = resObj;
				effect = UnityEngine.Object.Instantiate(obj);
			}));
		}
		if (GUI.Button(new Rect(150f, 150f, 150f, 100f), "Delete Effect"))
		{
			UnityEngine.Object.Destroy(effect);
			effect = null;
			if (effectResouse != null)
			{
				Debug.Log("effuKey : " + effectResouse.m_uFlg);
				Debug.Log("effectResouse : " + effectResouse);
				// Clearing the reference afterwards keeps a second Delete press from releasing the
				// same resource again.
				ResourceManager.Release(effectResouse);
				effectResouse = null;
			}
		}
		if (GUI.Button(new Rect(300f, 150f, 150f, 100f), "read count"))
		{
			Debug.Log("resource read count" + ResourceManager.GetCount());
		}
		if (GUI.Button(new Rect(0f, 250f, 150f, 100f), "Log Register"))
		{
			Application.RegisterLogCallback(HandleLog);
		}
		if (GUI.Button(new Rect(150f, 250f, 150f, 100f), "LoG"))
		{
			Debug.Log("Log");
		}
		if (GUI.Button(new Rect(300f, 250f, 150f, 100f), "Log Delete"))
		{
			Application.DeleteLogCallback(HandleLog);
		}
		// Shows all messages followed by all stack traces. Both strings only grow, because nothing
		// here clears them.
		GUI.TextField(new Rect(0f, 350f, 450f, 500f), output + "  " + stack);
	}

	private void HandleLog(string logString, string stackTrace, LogType type)
	{
		// Appended with no separators, so consecutive messages run together.
		output += logString;
		stack += stackTrace;
	}

	public IEnumerator LoadEffect(string name, System.Action<ulong, ResourceObj, GameObject> action)
	{
		uint mst_id = 1u;
		uint ukey = 0u;
		// The flag from MakeResourceFlg is narrowed to uint and becomes the key that LoadBundle
		// passes back to the callback.
		ukey = (uint)ResourceObj.MakeResourceFlg(17u, 0u, mst_id, 3u, 2u);
		Debug.Log("ukey : " + ukey);
		name = "effect/" + name;
		yield return StartCoroutine(LoadBundle(name, ukey, delegate(ulong key, ResourceObj ResObj, Object asset)
		{
			action(key, ResObj, asset as GameObject);
		}));
	}

	private IEnumerator LoadBundle(string name, uint uKey, System.Action<ulong, ResourceObj, Object> action)
	{
		string filePath = Global.GetFilePath(name);
		string dirPath = Global.GetDirPath(name);
		Debug.Log("filePath [ " + filePath);
		Debug.Log("dirPath [ " + dirPath);
		// When the file is missing, the action receives key 0 and null for both objects.
		if (ResourceManager.IsFileExists(uKey, dirPath, filePath, name))
		{
			yield return StartCoroutine(ResourceManager.LoadFormWWW(filePath, uKey, dirPath, delegate(ResourceObj ResObj)
			{
				if (action != null)
				{
					// Resources and AllInternalData return the loaded object directly.
					// ScenarioInternalData does so only for scenario data. Otherwise slot 0 is
					// treated as an AssetBundle, and the asset named by the last path segment is
					// loaded; for example, "effect/ef_020000001_01" loads "ef_020000001_01".
					switch (ResourceManager.loadType)
					{
					case ResourceManager.LoadType.Resources:
					case ResourceManager.LoadType.AllInternalData:
						action(uKey, ResObj, ResObj.GetRes(0) as Object);
						break;
					case ResourceManager.LoadType.ScenarioInternalData:
						if (Global.IsScenarioData(name, uKey))
						{
							action(uKey, ResObj, ResObj.GetRes(0) as Object);
						}
						else
						{
							AssetBundle assetBundle2 = ResObj.GetRes(0) as AssetBundle;
							action(uKey, ResObj, assetBundle2.LoadAsset(System.IO.Path.GetFileName(name)));
						}
						break;
					default:
					{
						AssetBundle assetBundle = ResObj.GetRes(0) as AssetBundle;
						action(uKey, ResObj, assetBundle.LoadAsset(System.IO.Path.GetFileName(name)));
						break;
					}
					}
				}
			}));
		}
		else
		{
			Debug.Log("no file");
			if (action != null)
			{
				action(0uL, null, null);
			}
		}
	}

	private void TestAttackFlow()
	{
	}
}
