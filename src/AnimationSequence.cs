using UnityEngine;

/// <summary>
/// Plays the named animation of this object and calls back, from the frame loop, when it has finished.
/// </summary>
public class AnimationSequence : MonoBehaviour
{
	public delegate void AnimationSequenceDelegate(GameObject obj);

	private AnimationSequenceDelegate _callback;
	private string _sequenceName;
	private Animation _animation;
	private float _delay;
	private bool _isPlay;
	private bool _isStarted;

	public void PlaySequence(string name, AnimationSequenceDelegate callback = null)
	{
		PlaySequence(name, 0f, callback);
	}

	// The sequence starts after delay seconds.
	public void PlaySequence(string name, float delay, AnimationSequenceDelegate callback)
	{
		_sequenceName = name;
		_callback = callback;
		_delay = delay;
		_isPlay = true;
		_isStarted = false;

		if (_delay <= 0f)
		{
			StartSequence();
		}
	}

	private void StartSequence()
	{
		_isStarted = true;
		_animation = GetComponent<Animation>();
		if (_animation != null && !_animation.Play(_sequenceName))
		{
			_animation = null;
		}
	}

	private void Update()
	{
		if (!_isPlay)
		{
			return;
		}

		if (!_isStarted)
		{
			_delay -= Time.deltaTime;
			if (_delay <= 0f)
			{
				StartSequence();
			}
			return;
		}

		if (_animation != null && _animation.IsPlaying(_sequenceName))
		{
			return;
		}

		_isPlay = false;
		if (_callback != null)
		{
			_callback(gameObject);
		}
	}
}
