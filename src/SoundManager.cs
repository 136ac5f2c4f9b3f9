/*
 * A singleton, built on first access and kept across scene loads, that plays one looping music
 * track and any number of one-shot effects. GetClipPath turns a Sound id into a path under the
 * Sound folder in Resources, and GetClip caches each loaded clip by that path. Each effect reuses
 * the first idle AudioSource or adds a new one, so the pool only grows. Volumes are read from
 * PlayerPrefs on creation; the setters change the sources at once but are stored only by
 * SaveVolum.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays the background music and the effect sounds. Volumes are kept in PlayerPrefs; SaveVolum writes them.
/// </summary>
public class SoundManager : MonoBehaviour
{
	private const string SoundFolder = "Sound/";
	private const string BGMVolumeKey = "BGMVolume";
	private const string SEVolumeKey = "SEVolume";

	private static SoundManager _instance = null;

	public static SoundManager Instance
	{
		get
		{
			// The first access creates the object and reads the saved volumes; later calls return
			// that same instance.
			if (_instance == null)
			{
				GameObject obj = new GameObject("SoundManager");
				DontDestroyOnLoad(obj);
				_instance = obj.AddComponent<SoundManager>();
				_instance.InitSoundManager();
			}

			return _instance;
		}
	}

	private AudioSource _bgmSource;
	private List<AudioSource> _seSourceList = new List<AudioSource>();
	private Dictionary<string, AudioClip> _clipList = new Dictionary<string, AudioClip>();

	private float _bgmVolume = 1f;
	private float _seVolume = 1f;
	private Sound _curBGM = Sound.None;
	private bool _isPause;

	private void InitSoundManager()
	{
		_bgmSource = gameObject.AddComponent<AudioSource>();
		_bgmSource.loop = true;

		// A missing key gives full volume 1.
		_bgmVolume = PlayerPrefs.GetFloat(BGMVolumeKey, 1f);
		_seVolume = PlayerPrefs.GetFloat(SEVolumeKey, 1f);
		_bgmSource.volume = _bgmVolume;
	}

	// "SE_BGOff___Battle_Win" is the clip Sound/SE_BGOff/Battle_Win.
	public static string GetClipPath(Sound sound)
	{
		return sound.ToString().Replace("___", "/");
	}

	private AudioClip GetClip(string path)
	{
		AudioClip clip = null;
		// Failed loads are not cached, so a missing clip is searched for again on every request
		// and GetClip returns null.
		if (!_clipList.TryGetValue(path, out clip))
		{
			clip = Resources.Load<AudioClip>(SoundFolder + path);
			if (clip != null)
			{
				_clipList.Add(path, clip);
			}
		}

		return clip;
	}

	// Loads every sound clip up front so that the first play of each sound has no delay.
	public void LoadSound()
	{
		// The loop starts after None and stops before Max, so those two markers are never loaded.
		for (Sound sound = Sound.None + 1; sound < Sound.Max; sound++)
		{
			GetClip(GetClipPath(sound));
		}
	}

	public void PlayBGM(Sound sound)
	{
		// Asking for the track that is already playing lets it run on; a paused or stopped track
		// restarts from the beginning.
		if (_curBGM == sound && _bgmSource.isPlaying)
		{
			return;
		}

		_curBGM = sound;
		_bgmSource.Stop();
		_bgmSource.clip = GetClip(GetClipPath(sound));
		_bgmSource.volume = _bgmVolume;
		_bgmSource.Play();
		// A fresh play clears the pause flag, so a ResumeSound after it does nothing.
		_isPause = false;
	}

	public void StopSound()
	{
		_curBGM = Sound.None;
		_bgmSource.Stop();
	}

	public void PauseSound()
	{
		_isPause = true;
		_bgmSource.Pause();
	}

	public void ResumeSound()
	{
		// Resume only acts after PauseSound, so it never restarts a track that was stopped.
		if (_isPause)
		{
			_isPause = false;
			_bgmSource.UnPause();
		}
	}

	public void PlaySE(Sound sound)
	{
		PlaySEClip(GetClip(GetClipPath(sound)));
	}

	/// <summary>
	/// Bypasses the Sound enum: the path is folder/name under the Sound folder.
	/// </summary>
	public void PlayBattleSE(string folder, string name)
	{
		PlaySEClip(GetClip(folder + "/" + name));
	}

	// The sound played when the effect volume slider moves, at the new volume.
	public void PlayCheckSE()
	{
		// Stopping first keeps quick slider moves from stacking check sounds.
		StopAllSE();
		PlaySE(Sound.SE___UI_Button);
	}

	private void PlaySEClip(AudioClip clip)
	{
		if (clip == null)
		{
			return;
		}

		AudioSource source = null;
		// Sources are never removed, so the pool's size equals the most effects that were ever
		// playing at once.
		foreach (AudioSource s in _seSourceList)
		{
			if (!s.isPlaying)
			{
				source = s;
				break;
			}
		}

		if (source == null)
		{
			source = gameObject.AddComponent<AudioSource>();
			_seSourceList.Add(source);
		}

		source.clip = clip;
		source.loop = false;
		// The volume is set on each play, so sources added after SetSEVolume still match it.
		source.volume = _seVolume;
		source.Play();
	}

	public void StopAllSE()
	{
		foreach (AudioSource s in _seSourceList)
		{
			s.Stop();
		}
	}

	public float GetBGMVolume()
	{
		return _bgmVolume;
	}

	public float GetSEVolume()
	{
		return _seVolume;
	}

	public void SetBGMVolume(float volume)
	{
		_bgmVolume = volume;
		_bgmSource.volume = volume;
	}

	public void SetSEVolume(float volume)
	{
		_seVolume = volume;
		foreach (AudioSource s in _seSourceList)
		{
			s.volume = volume;
		}
	}

	public void SaveVolum()
	{
		PlayerPrefs.SetFloat(BGMVolumeKey, _bgmVolume);
		PlayerPrefs.SetFloat(SEVolumeKey, _seVolume);
		PlayerPrefs.Save();
	}

	// Every button under root plays the button sound at the effect volume.
	public void UpdateButtonSound(GameObject root)
	{
		if (root == null)
		{
			return;
		}

		AudioClip clip = GetClip(GetClipPath(Sound.SE___UI_Button));
		// Passing true includes inactive buttons.
		UIButton[] buttons = root.GetComponentsInChildren<UIButton>(true);
		foreach (UIButton button in buttons)
		{
			UIPlaySound playSound = button.GetComponent<UIPlaySound>();
			// A button that already has a UIPlaySound keeps its own clip; only its volume is
			// updated.
			if (playSound == null)
			{
				playSound = button.gameObject.AddComponent<UIPlaySound>();
				playSound.audioClip = clip;
			}

			playSound.volume = _seVolume;
		}
	}
}
