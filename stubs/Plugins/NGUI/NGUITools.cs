// Stand-in for the NGUI widget kit: NGUITools, helpers that add children and widgets, destroy children and play sounds.
using UnityEngine;

public static class NGUITools
{
	static AudioSource _audioSource;

	// A new empty child of parent, at its origin and on its layer.
	public static GameObject AddChild(GameObject parent)
	{
		GameObject go = new GameObject();
		Attach(parent, go);
		return go;
	}

	// A copy of prefab made a child of parent, at its origin and on its layer.
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab);
		Attach(parent, go);
		return go;
	}

	// A new child named after T that holds a T.
	public static T AddChild<T>(GameObject parent) where T : Component
	{
		GameObject go = AddChild(parent);
		go.name = typeof(T).Name;
		return go.AddComponent<T>();
	}

	public static T AddWidget<T>(GameObject go, int depth) where T : UIWidget
	{
		T widget = AddChild<T>(go);
		widget.width = 100;
		widget.height = 100;
		widget.depth = depth;
		return widget;
	}

	static void Attach(GameObject parent, GameObject go)
	{
		if (parent == null)
			return;

		Transform t = go.transform;
		t.SetParent(parent.transform, false);
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		go.layer = parent.layer;
	}

	// Children leave the parent at once, so its child count is 0 straight away.
	public static void DestroyChildren(Transform t)
	{
		while (t.childCount > 0)
		{
			Transform child = t.GetChild(0);
			child.parent = null;
			Object.Destroy(child.gameObject);
		}
	}

	public static void SetActive(GameObject go, bool state)
	{
		if (go != null)
			go.SetActive(state);
	}

	public static bool GetActive(GameObject go)
	{
		return go != null && go.activeInHierarchy;
	}

	public static bool GetActive(Behaviour mb)
	{
		return mb != null && mb.enabled && mb.gameObject.activeInHierarchy;
	}

	// Both ends included.
	public static int RandomRange(int min, int max)
	{
		if (min == max)
			return min;
		return Random.Range(min, max + 1);
	}

	public static T FindInParents<T>(GameObject go) where T : Component
	{
		return go != null ? go.GetComponentInParent<T>() : null;
	}

	public static T FindInParents<T>(Transform trans) where T : Component
	{
		return trans != null ? trans.GetComponentInParent<T>() : null;
	}

	// Plays the clip on the UI camera's audio source (or a sound object made for it).
	public static AudioSource PlaySound(AudioClip clip, float volume, float pitch)
	{
		if (clip == null || volume <= 0.01f)
			return null;

		if (_audioSource == null)
		{
			Camera cam = UICamera.mainCamera;
			GameObject go = cam != null ? cam.gameObject : new GameObject("NGUI Sound");
			_audioSource = go.GetComponent<AudioSource>();
			if (_audioSource == null)
				_audioSource = go.AddComponent<AudioSource>();
		}

		_audioSource.clip = clip;
		_audioSource.volume = volume;
		_audioSource.pitch = pitch;
		_audioSource.Play();
		return _audioSource;
	}
}
