using UnityEngine;

/// <summary>
/// Base of every scene. SceneDirector adds the scene's class to its root object (_root), then runs InitScene and EnterScene;
/// ExitScene runs when the next scene replaces it.
/// </summary>
public class SceneBase : SceneFramework
{
	public GameObject _root;

	protected bool _isInit;
	protected bool _isEnter;

	public virtual void InitScene()
	{
		InitSceneStart();
		InitSceneEnd();
	}

	public virtual void InitSceneStart()
	{
		_isInit = false;
	}

	public virtual void InitSceneEnd()
	{
		_isInit = true;
	}

	public virtual void EnterScene()
	{
		EnterSceneStart();
		EnterSceneEnd();
	}

	public virtual void EnterSceneStart()
	{
		_isEnter = false;
	}

	// The scene is shown: its buttons get their sound.
	public virtual void EnterSceneEnd()
	{
		_isEnter = true;
		SoundManager.Instance.UpdateButtonSound(_root);
	}

	public virtual void ExitScene()
	{
		CancelInvoke();
		_isEnter = false;
	}

	public virtual void PauseScene()
	{
	}

	// True when the scene handled the back button itself.
	public virtual bool AndroidBackButton()
	{
		return PopupManager.Instance.CloseTopPopup();
	}

	public void UpdateALLUIPlaySoundVolume(float volume)
	{
		if (_root == null)
		{
			return;
		}

		UIPlaySound[] sounds = _root.GetComponentsInChildren<UIPlaySound>(true);
		foreach (UIPlaySound sound in sounds)
		{
			sound.volume = volume;
		}
	}
}
