using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Loads the game's resources by folder and name, and keeps them per folder (the folder stands for its asset bundle)
/// until the folder is cleared.
/// </summary>
public class ResManager : MonoBehaviour
{
	private static ResManager _instance = null;

	public static ResManager Instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject obj = new GameObject("ResManager");
				DontDestroyOnLoad(obj);
				_instance = obj.AddComponent<ResManager>();
			}

			return _instance;
		}
	}

	// Seconds between a request to unload and the unload itself; a popup shown meanwhile cancels it.
	private const float UnloadDelay = 0.5f;

	private Dictionary<string, Dictionary<string, Object>> _bundleList = new Dictionary<string, Dictionary<string, Object>>();

	private T Load<T>(string path, string name) where T : Object
	{
		if (string.IsNullOrEmpty(name))
		{
			return null;
		}

		if (path == null)
		{
			path = string.Empty;
		}

		Dictionary<string, Object> bundle = null;
		if (!_bundleList.TryGetValue(path, out bundle))
		{
			bundle = new Dictionary<string, Object>();
			_bundleList.Add(path, bundle);
		}

		string key = name + "|" + typeof(T).Name;
		Object obj = null;
		if (bundle.TryGetValue(key, out obj) && obj != null)
		{
			return obj as T;
		}

		T asset = Resources.Load<T>(path + name);
		if (asset == null)
		{
			Log.Warning("ResManager: no resource " + path + name);
			return null;
		}

		bundle[key] = asset;
		return asset;
	}

	public static GameObject GetObject(string path, string name)
	{
		return Instance.Load<GameObject>(path, name);
	}

	public static TextAsset GetText(string path, string name)
	{
		return Instance.Load<TextAsset>(path, name);
	}

	public static UIAtlas GetAtlas(string path, string name)
	{
		return Instance.Load<UIAtlas>(path, name);
	}

	public static Texture2D GetTexture2D(string path, string name)
	{
		return Instance.Load<Texture2D>(path, name);
	}

	public static AnimationClip GetAnimationClip(string path, string name)
	{
		return Instance.Load<AnimationClip>(path, name);
	}

	public static Spine.Unity.SkeletonDataAsset GetSkeletonDataAsset(string path, string name)
	{
		return Instance.Load<Spine.Unity.SkeletonDataAsset>(path, name);
	}

	// Drops what was loaded from the folder; the next load reads it again.
	public void ClearAssetBundle(string path)
	{
		_bundleList.Remove(path);
	}

	public static void UnloadUnusedAssets()
	{
		Instance.CancelInvoke("UnloadUnusedAssetsNow");
		Instance.Invoke("UnloadUnusedAssetsNow", UnloadDelay);
	}

	public void CancelUnloadUnusedAssets()
	{
		CancelInvoke("UnloadUnusedAssetsNow");
	}

	private void UnloadUnusedAssetsNow()
	{
		Resources.UnloadUnusedAssets();
	}
}
