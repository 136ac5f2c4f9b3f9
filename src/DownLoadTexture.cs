/*
 * Add either sets a cached texture at once or queues a URL and its target, and a single DownLoad
 * coroutine drains that queue with WWW, caching each texture by URL. The lazy Instance makes its
 * own GameObject that survives scene loads. _isDownLoading stops a second coroutine from starting,
 * and Remove stops the running one and destroys each cached texture.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Downloads pictures (friends' photos, promotion banners) into UITextures, one at a time, and keeps them until Remove.
/// </summary>
public class DownLoadTexture : MonoBehaviour
{
	private static DownLoadTexture _instance = null;

	public static DownLoadTexture Instance
	{
		get
		{
			// Unity's == also counts a destroyed component as null, so a new object is made once
			// the old one is gone.
			if (_instance == null)
			{
				GameObject obj = new GameObject("DownLoadTexture");
				DontDestroyOnLoad(obj);
				_instance = obj.AddComponent<DownLoadTexture>();
			}

			return _instance;
		}
	}

	private class DownLoadData
	{
		public string _url;
		public UITexture _target;
	}

	private Queue<DownLoadData> _queue = new Queue<DownLoadData>();
	private Dictionary<string, Texture2D> _textureList = new Dictionary<string, Texture2D>();
	private bool _isDownLoading;

	public void Add(string url, UITexture target)
	{
		if (string.IsNullOrEmpty(url) || target == null)
		{
			return;
		}

		Texture2D texture = null;
		if (_textureList.TryGetValue(url, out texture))
		{
			target.mainTexture = texture;
			return;
		}

		DownLoadData data = new DownLoadData();
		data._url = url;
		data._target = target;
		_queue.Enqueue(data);

		// StartCoroutine runs DownLoad up to its first yield at once, so the flag is set before
		// Add returns and a later Add only joins the queue.
		if (!_isDownLoading)
		{
			StartCoroutine(DownLoad());
		}
	}

	// Drops every downloaded picture and what waits to download.
	public void Remove()
	{
		StopAllCoroutines();
		_isDownLoading = false;
		_queue.Clear();

		foreach (Texture2D texture in _textureList.Values)
		{
			Destroy(texture);
		}
		_textureList.Clear();
	}

	private IEnumerator DownLoad()
	{
		_isDownLoading = true;

		while (_queue.Count > 0)
		{
			DownLoadData data = _queue.Dequeue();

			Texture2D texture = null;
			// The cache is checked again because one URL can be queued twice before its first
			// download ends; the second entry then reuses the texture.
			if (!_textureList.TryGetValue(data._url, out texture))
			{
				WWW www = new WWW(data._url);
				yield return www;

				if (string.IsNullOrEmpty(www.error))
				{
					texture = www.texture;
					_textureList[data._url] = texture;
				}
				else
				{
					// On error nothing is cached, so a later Add of that URL tries again, and the
					// target keeps its old texture.
					Log.Warning("DownLoadTexture: " + data._url + " " + www.error);
				}
				www.Dispose();
			}

			if (texture != null && data._target != null)
			{
				data._target.mainTexture = texture;
			}
		}

		_isDownLoading = false;
	}
}
