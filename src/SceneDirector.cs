using UnityEngine;
using System;

/// <summary>
/// Changes scenes. A scene name maps to its "<Name>Scene" class: a change runs the loader that the new scene needs
/// (its requests), then makes the scene's root object ("Root"), adds the scene class to it and runs InitScene and
/// EnterScene; the old scene's ExitScene runs and its root, with everything under it, is destroyed.
/// </summary>
public class SceneDirector : MonoBehaviour
{
	public enum LoadingType
	{
		None = 0,
		Loading,		// the loading screen with a tip
		Fade,			// no loading screen
	}

	// The next change shows this; a change sets it back to Loading.
	public static LoadingType _loadingType = LoadingType.Loading;

	private const string RootName = "Root";
	private const string ScenePrefabFolder = "Scene/";

	private static SceneDirector _instance = null;

	public static SceneDirector Instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject obj = new GameObject("SceneDirector");
				DontDestroyOnLoad(obj);
				_instance = obj.AddComponent<SceneDirector>();
			}

			return _instance;
		}
	}

	private static SceneBase _curScene = null;
	private static string _curSceneName = string.Empty;

	private string _nextSceneName = string.Empty;
	private bool _isChanging;
	private bool _isReady;
	private bool _isLoading;
	private GameObject _loaderObj;
	private bool _isButtonMsgTracking;

	public void InitSceneDirector()
	{
		_isButtonMsgTracking = false;
		_loadingType = LoadingType.Loading;
	}

	#region Scene
	public static SceneBase GetCurScene()
	{
		return _curScene;
	}

	// The name of the scene that was changed to last (the current one once it is in).
	public static string GetLastScene()
	{
		return _curSceneName;
	}

	public static void ChangeScene(string sceneName)
	{
		Instance.StartChangeScene(sceneName, false);
	}

	// Changes even while another change is under way, or to the scene already shown (its loader runs again).
	public void ForceChangeScene(string sceneName)
	{
		StartChangeScene(sceneName, true);
	}

	private void StartChangeScene(string sceneName, bool isForce)
	{
		// While an other world is visited, the world to go back to is that one (its menu's Close clears the id first).
		if (sceneName.Equals("World") && Global.Instance._GameData._otherWorldID > 0)
		{
			sceneName = "OtherWorld";
		}

		// A change whose loader failed no longer holds the next one back.
		if (_isChanging && !isForce && !IsLoaderFailed())
		{
			Log.Warning("scene change to " + sceneName + " ignored: changing to " + _nextSceneName);
			return;
		}

		if (GetSceneType(sceneName) == null)
		{
			Log.Error("scene " + sceneName + " has no class " + sceneName + "Scene");
			return;
		}

		Log.Normal("scene " + (string.IsNullOrEmpty(_curSceneName) ? "-" : _curSceneName) + " -> " + sceneName);

		RemoveLoader();

		_isChanging = true;
		_isReady = false;
		_nextSceneName = sceneName;

		WWWLoader loader = AddLoader(sceneName);
		if (loader == null)
		{
			_isReady = true;
			return;
		}

		// While the requests run, the loading scene is the active one (QuickNotice keeps its notices meanwhile).
		UnityEngine.SceneManagement.SceneManager.SetActiveSceneName("Loading");
		if (_loadingType == LoadingType.Loading)
		{
			Loading.Instance.StartLoading();
			_isLoading = true;
		}

		loader._onCompleted = OnLoaderCompleted;
		loader.Init();
	}

	// The requests that a scene needs before it shows; Title, Login, Intro and Test need none (Login loads the game data itself).
	private WWWLoader AddLoader(string sceneName)
	{
		if (sceneName.Equals("Title") || sceneName.Equals("Login") || sceneName.Equals("Intro") || sceneName.Equals("Test"))
		{
			return null;
		}

		_loaderObj = new GameObject("Loader_" + sceneName);
		DontDestroyOnLoad(_loaderObj);

		if (sceneName.Equals("Battle"))
		{
			return _loaderObj.AddComponent<WWWBattleLoader>();
		}
		else if (sceneName.Equals("DimensionTower"))
		{
			return _loaderObj.AddComponent<WWWDimensionLoader>();
		}
		else if (sceneName.Equals("DimensionCube"))
		{
			return _loaderObj.AddComponent<WWWDimensionCubeLoader>();
		}

		return _loaderObj.AddComponent<WWWChangeSceneLoader>();
	}

	private void RemoveLoader()
	{
		if (_loaderObj != null)
		{
			WWWLoader loader = _loaderObj.GetComponent<WWWLoader>();
			if (loader != null)
			{
				WebConnector.Instance._WWWLoader.Remove(loader);
			}

			Destroy(_loaderObj);
			_loaderObj = null;
		}
	}

	// Runs once every request of the loader is answered (after PopupCheckNet's retries too).
	private void OnLoaderCompleted(WWWLoader loader)
	{
		// A failed load keeps the scene that is shown; PopupCheckNet offers the way on.
		if (loader.isFailed)
		{
			return;
		}

		_isReady = true;
	}

	private bool IsLoaderFailed()
	{
		if (_loaderObj == null)
		{
			return false;
		}

		WWWLoader loader = _loaderObj.GetComponent<WWWLoader>();
		return (loader != null) && loader.isFailed;
	}

	private void EndLoading()
	{
		if (_isLoading)
		{
			_isLoading = false;
			Loading.Instance.EndLoading();
		}
	}

	// The change itself runs from the frame loop, as the engine loads a scene on the next frame.
	private void Update()
	{
		// The device's back key goes to the scene first.
		if (Input.GetKeyDown(KeyCode.Escape) && _curScene != null && !_isChanging)
		{
			_curScene.AndroidBackButton();
		}

		if (!_isChanging || !_isReady)
		{
			return;
		}

		_isChanging = false;
		_isReady = false;
		RemoveLoader();

		string sceneName = _nextSceneName;
		SceneBase oldScene = _curScene;
		if (null != oldScene)
		{
			oldScene.ExitScene();

			// Gone before the new scene starts, as on an engine scene load (its popups with it).
			GameObject oldRoot = oldScene._root != null ? oldScene._root : oldScene.gameObject;
			DestroyImmediate(oldRoot);
		}

		_curScene = null;
		_curSceneName = sceneName;
		_loadingType = LoadingType.Loading;
		UnityEngine.SceneManagement.SceneManager.SetActiveSceneName(sceneName);

		GameObject root = MakeSceneRoot(sceneName);
		SceneBase scene = root.AddComponent(GetSceneType(sceneName)) as SceneBase;
		scene._root = root;
		_curScene = scene;

		EndLoading();

		scene.InitScene();
		scene.EnterScene();
	}

	private void OnApplicationPause(bool isPause)
	{
		if (isPause && _curScene != null)
		{
			_curScene.PauseScene();
		}
	}

	private GameObject MakeSceneRoot(string sceneName)
	{
		GameObject prefab = ResManager.GetObject(ScenePrefabFolder, sceneName);
		GameObject root = (prefab != null) ? (GameObject)Instantiate(prefab) : new GameObject();
		root.name = RootName;
		return root;
	}

	private static Type GetSceneType(string sceneName)
	{
		Type type = typeof(SceneDirector).Assembly.GetType(sceneName + "Scene");
		if (type == null || !typeof(SceneBase).IsAssignableFrom(type))
		{
			return null;
		}

		return type;
	}
	#endregion

	#region Button
	// Every UIButton under root calls target's method (Message unless named) with the button, and then ButtonMsg.
	public static void BuildButtonMessage(GameObject root, MonoBehaviour target, string method = "Message")
	{
		if (root == null || target == null)
		{
			return;
		}

		UIButton[] buttons = root.GetComponentsInChildren<UIButton>(true);
		foreach (UIButton button in buttons)
		{
			AddButtonDelegate(button, target, method);
			AddButtonDelegate(button, Instance, "ButtonMsg");
		}

		SoundManager.Instance.UpdateButtonSound(root);
	}

	private static void AddButtonDelegate(UIButton button, MonoBehaviour target, string method)
	{
		foreach (EventDelegate d in button.onClick)
		{
			if (d.target == target && d.methodName == method)
			{
				return;
			}
		}

		EventDelegate ed = new EventDelegate(target, method);
		if (ed.parameters != null && ed.parameters.Length > 0)
		{
			ed.parameters[0] = Util.MakeParameter(button, typeof(UIButton));
		}

		button.onClick.Add(ed);
	}

	// While a tutorial step tracks buttons (TutorialAction), pressing one moves the tutorial on.
	public void SetButtonMsgTracking(bool isTracking)
	{
		_isButtonMsgTracking = isTracking;
	}

	private void ButtonMsg(UIButton btn)
	{
		if (_isButtonMsgTracking && Tutorial.IsTutorial())
		{
			_isButtonMsgTracking = false;
			Tutorial.Instance.NextTutorial();
		}
	}
	#endregion

	public bool IsNot16_9()
	{
		if (Screen.height == 0)
		{
			return false;
		}

		return Mathf.Abs((float)Screen.width / Screen.height - 16f / 9f) > 0.01f;
	}

	// The money, cash and ticket shown on the top bars of the current scene.
	public void UpdateMoneyInfo()
	{
		if (_curScene == null || _curScene._root == null)
		{
			return;
		}

		GlobalTop[] tops = _curScene._root.GetComponentsInChildren<GlobalTop>(true);
		foreach (GlobalTop top in tops)
		{
			top.UpdateTop();
		}

		OtherWorldGlobalTop[] otherTops = _curScene._root.GetComponentsInChildren<OtherWorldGlobalTop>(true);
		foreach (OtherWorldGlobalTop top in otherTops)
		{
			top.UpdateTop();
		}
	}
}
