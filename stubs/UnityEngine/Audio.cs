// Stand-in for the Unity engine: AudioSource; it plays nothing and keeps its settings, playing for the clip's length in real time.
namespace UnityEngine
{
	public sealed class AudioSource : Behaviour
	{
		private bool _playing;
		private bool _paused;
		private float _startTime;
		private float _pausedAt;

		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;

		public bool isPlaying
		{
			get
			{
				if (!_playing || _paused)
					return false;
				if (!loop && (clip == null || Time.realtimeSinceStartup - _startTime >= clip.length))
					_playing = false;
				return _playing;
			}
		}

		public void Play()
		{
			if (clip == null)
				return;
			_playing = true;
			_paused = false;
			_startTime = Time.realtimeSinceStartup;
		}

		public void Stop()
		{
			_playing = false;
			_paused = false;
		}

		public void Pause()
		{
			if (!_playing || _paused)
				return;
			_paused = true;
			_pausedAt = Time.realtimeSinceStartup;
		}

		public void UnPause()
		{
			if (!_paused)
				return;
			_paused = false;
			_startTime += Time.realtimeSinceStartup - _pausedAt;
		}
	}
}
