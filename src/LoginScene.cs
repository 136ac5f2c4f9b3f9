using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Login: loads the design tables, has a player who has not agreed to the current terms agree first, logs in (as a
/// guest, or through the platform last used) on the game's server, loads the player's game data (WWWGameDataLoader)
/// and goes on to the world; a new player, who has not seen the intro, goes to the intro first.
/// </summary>
public class LoginScene : SceneBase
{
	private GameObject _loaderObj;

	public override void InitScene()
	{
		InitSceneStart();

		SceneDirector.BuildButtonMessage(_root, this, "Message");

		InitSceneEnd();
	}

	public override void EnterScene()
	{
		EnterSceneStart();

		SoundManager.Instance.PlayBGM(Sound.BGM___BG_Lobby);

		if (TableManager.Instance._isLoaded)
		{
			Invoke("StartLogin", 0.1f);
		}
		else
		{
			TableManager.Instance.InitData();
			StartCoroutine(LoadTable());
		}

		EnterSceneEnd();
	}

	// Tables load one after another; each loader must finish before the next starts.
	private IEnumerator LoadTable()
	{
		List<TableManager.TableLoadDelegate> tableLoadList = TableManager.Instance.GetTableLoadList();
		foreach (TableManager.TableLoadDelegate del in tableLoadList)
		{
			yield return StartCoroutine(del());
		}

		TableManager.Instance.TableLoadEnd();
		Log.Normal("LoginScene.TableLoadEnd");

		Invoke("StartLogin", 0.1f);
	}

	// A player who has not agreed to the current terms (SERVICES_VERSION of the settings table) agrees first;
	// PopupLicenceAgreement stores the version and starts the login again.
	private void StartLogin()
	{
		short policyVersion = short.Parse(TableManager.GameConfig("SERVICES_VERSION"));
		short agreedVersion;
		short.TryParse(Option.GetOption(Option.OptionType.ServicesPolicy, string.Empty), out agreedVersion);
		if (agreedVersion < policyVersion)
		{
			PopupLicenceAgreement popup = PopupManager.Instance.Show<PopupLicenceAgreement>(PopupManager.PopupType.LicenceAgreement);
			popup.InitPopup(policyVersion);
			return;
		}

		LoginManager.Instance.Login(Global.LastLoginType, OnLogin);
	}

	private void OnLogin(ConnectParamInput.LoginType loginType, LoginManager.LOGIN_STATE state)
	{
		if (state != LoginManager.LOGIN_STATE.LOGIN_SUCCESS)
		{
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 54813, OnRetryLogin);
			return;
		}

		LoadGameData();
	}

	private void OnRetryLogin(GameObject popupObj, UIButton btn)
	{
		MsgBox.Instance.Close(popupObj);
		Invoke("StartLogin", 0.2f);
	}

	private void LoadGameData()
	{
		if (_loaderObj != null)
		{
			Destroy(_loaderObj);
		}

		_loaderObj = NGUITools.AddChild(_root);
		_loaderObj.name = "GameDataLoader";

		WWWGameDataLoader loader = _loaderObj.AddComponent<WWWGameDataLoader>();
		loader._onCompleted = OnGameDataLoaded;
		loader.Init();
	}

	// Runs once every request is answered; on a failure PopupCheckNet offers the retry (back to Login).
	private void OnGameDataLoaded(WWWLoader loader)
	{
		Log.Normal("LoginScene.GameDataLoaded");

		if (loader.isFailed)
		{
			return;
		}

		if (Tutorial.IsTutorialComplete(DesignTutorial.Group.Intro))
		{
			SceneDirector.ChangeScene("World");
		}
		else
		{
			SceneDirector.ChangeScene("Intro");
		}
	}

	private void Message(UIButton btn)
	{
		if (btn.gameObject.name.Equals("DevelopTest"))
		{
			PopupDevelopTestInput popup = PopupManager.Instance.Show<PopupDevelopTestInput>(PopupManager.PopupType.DevelopTestInput);
			popup.InitPopup(PopupDevelopTestInput.InputType.GuestLogin);
		}
	}

	public override void ExitScene()
	{
		if (_loaderObj != null)
		{
			WWWLoader loader = _loaderObj.GetComponent<WWWLoader>();
			if (loader != null)
			{
				WebConnector.Instance._WWWLoader.Remove(loader);
			}
		}

		base.ExitScene();
	}

	public override bool AndroidBackButton()
	{
		return PopupManager.Instance.CloseTopPopup();
	}
}
