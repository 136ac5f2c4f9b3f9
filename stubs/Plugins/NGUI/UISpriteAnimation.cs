// Stand-in for the NGUI widget kit: UISpriteAnimation, which steps a sprite through the atlas sprites named with a prefix.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Steps the object's UISprite through the atlas sprite names that start with namePrefix, sorted
/// ordinally, at framesPerSecond; without loop it stops on the last frame.
/// </summary>
public class UISpriteAnimation : MonoBehaviour
{
	public int framesPerSecond = 30;
	public bool loop = true;

	string _namePrefix = string.Empty;
	UISprite _sprite;
	List<string> _names = new List<string>();
	int _index = 0;
	float _delta = 0f;
	bool _active = true;

	public string namePrefix
	{
		get { return _namePrefix; }
		set
		{
			if (_namePrefix == value)
				return;
			_namePrefix = value ?? string.Empty;
			RebuildSpriteList();
		}
	}

	public bool isPlaying
	{
		get { return _active; }
	}

	public int frames
	{
		get { return _names.Count; }
	}

	void Start()
	{
		RebuildSpriteList();
	}

	void Update()
	{
		if (!_active || _names.Count < 2 || framesPerSecond <= 0 || _sprite == null)
			return;

		_delta += Time.deltaTime;
		float rate = 1f / framesPerSecond;
		while (_active && _delta >= rate)
		{
			_delta -= rate;
			if (++_index >= _names.Count)
			{
				_index = 0;
				_active = loop;
			}
			if (_active)
				_sprite.spriteName = _names[_index];
		}
	}

	public void RebuildSpriteList()
	{
		if (_sprite == null)
			_sprite = GetComponent<UISprite>();

		_names.Clear();
		if (_sprite == null || _sprite.atlas == null)
			return;

		foreach (string name in _sprite.atlas.GetListOfSprites())
		{
			if (string.IsNullOrEmpty(_namePrefix) || name.StartsWith(_namePrefix))
				_names.Add(name);
		}
		_names.Sort(System.StringComparer.Ordinal);
	}

	public void Play()
	{
		_active = true;
	}

	public void Pause()
	{
		_active = false;
	}

	// Back to the first frame, playing.
	public void ResetToBeginning()
	{
		RebuildSpriteList();
		_active = true;
		_index = 0;
		_delta = 0f;
		if (_sprite != null && _names.Count > 0)
			_sprite.spriteName = _names[0];
	}
}
