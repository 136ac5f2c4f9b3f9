/*
 * Runs the startup sequence before login. InitScene sets up crash reporting, analytics, sound,
 * ranking resets and Global. It then registers for push on mobile, or after 0.5 s calls the same
 * continuation elsewhere. That continuation picks the language and, through a chain of delayed
 * Invoke steps (with an extra permission check on mobile), plays the logo. When the logo ends, or
 * Skip is pressed, the scene changes to Login.
 */
using System;
using UnityEngine;

public class TitleScene : SceneBase
{
	/// <summary>
	/// A per-instance flag, so the first-time-experience event is logged once for each TitleScene
	/// object.
	/// </summary>
	private bool _isFirst = true;

	public override void InitScene()
	{
		SceneDirector.Instance.InitSceneDirector();

		Log.Normal("TitleScene.InitSceneDirector");

		Camera obj = Camera.main;
		obj.backgroundColor = Color.white;

		InitSceneStart();

		Log.Normal("TitleScene.InitSceneStart");

		CrashReportIntegration.Instance.Initialize();

		Log.Normal("TitleScene.CrashReportIntegration");

		AnalyticsIntegration.Instance.Initialize();

		Log.Normal("TitleScene.AnalyticsIntegration");

		SoundManager.Instance.LoadSound();

		Log.Normal("TitleScene.SoundManager");

		PopupIncomeRanking.ResetUpdate();

		Log.Normal("TitleScene.PopupIncomeRanking");

		PopupGuildRanking.ResetUpdate();

		Log.Normal("TitleScene.PopupGuildRanking");

		PopupLevelRanking.ResetUpdate();

		Log.Normal("TitleScene.PopupLevelRanking");

		Global.Instance.Init();

		Log.Normal("TitleScene.Global");

		if (true == _isFirst)
		{
			_isFirst = false;

			AnalyticsIntegration.Instance.LogFirstTimeExperience("splash_complete");

			Log.Normal("TitleScene.LogFirstTimeExperience");
		}

		SceneDirector.BuildButtonMessage(_root, this, "Message");

		Log.Normal("TitleScene.BuildButtonMessage");

		if (true == Application.isMobilePlatform)
		{
			// On mobile, PushHandlerDelegate runs as the push registration callback instead of on
			// a timer.
			PushHandler.Instance.RegisterPush(PushHandlerDelegate);

			Log.Normal("TitleScene.RegisterPush");
		}
		else
		{
			Invoke("PushHandlerDelegate", 0.5f);
		}

		InitSceneEnd();

		Log.Normal("TitleScene.InitSceneEnd");
	}

	public override void EnterScene()
	{
		EnterSceneStart();

		EnterSceneEnd();
	}

	private void StartLogo()
	{
		GameObject logo = _root.transform.FindChild("Logo_Global").gameObject;
		logo.SetActive(true);

		// Skip is shown 0.2 s after the logo starts. Pressing it calls EndLogo directly, without
		// waiting for the animation.
		Invoke("ShowSkip", 0.2f);

		AnimationSequence arrow = logo.AddComponent<AnimationSequence>();
		arrow.PlaySequence("Logo_Global", EndLogo);
	}

	private void EndLogo(GameObject obj)
	{
		SceneDirector.ChangeScene("Login");
	}

	private void Message(UIButton btn)
	{
		if (true == btn.gameObject.name.Equals("Skip"))
		{
			EndLogo(null);
		}
	}

	private void MoveLoginScene()
	{
		Invoke("StartLogo", 0.1f);
		Log.Normal("TitleScene.MoveLoginScene");
	}

	private void ShowSkip()
	{
		GameObject skip = _root.transform.FindChild("Skip").gameObject;
		skip.SetActive(true);
	}

	private void InitLanguage()
	{
		Option.Language lang = Option.GetLanguage();
		// In the editor, an unknown language defaults to Korean. On devices, an unknown language,
		// or any stored language whose enum value is 3 or more, is replaced with Chinese when the
		// system language is a Chinese variant and with English otherwise.
		if (Application.isEditor)
		{
			if (true == lang.Equals(Option.Language.Unknown))
			{
				lang = Option.Language.Korean;
				Option.SetLanguage(lang);
			}
		}
		else
		{
			if (true == lang.Equals(Option.Language.Unknown))
			{
				if (Application.systemLanguage == SystemLanguage.ChineseSimplified || Application.systemLanguage == SystemLanguage.ChineseTraditional || Application.systemLanguage == SystemLanguage.Chinese)
				{
					lang = Option.Language.Chinese;
				}
				else
				{
					lang = Option.Language.English;
				}
				Option.SetLanguage(lang);
			}
			else if (3 <= (int)lang)
			{
				if (Application.systemLanguage == SystemLanguage.ChineseSimplified || Application.systemLanguage == SystemLanguage.ChineseTraditional || Application.systemLanguage == SystemLanguage.Chinese)
				{
					lang = Option.Language.Chinese;
				}
				else
				{
					lang = Option.Language.English;
				}
				Option.SetLanguage(lang);
			}
		}

		// The common language table is loaded after the choice, so it uses the language that was
		// just set.
		TableManager.Instance.LoadCommonLanguage();
	}

	private void PushHandlerDelegate()
	{
		InitLanguage();
		// Mobile adds two more 0.2 s steps, with the permission check, before MoveLoginScene.
		// Other platforms go straight there.
		if (true == Application.isMobilePlatform)
		{
			Invoke("InitNaverSDK", 0.2f);
		}
		else
		{
			Invoke("MoveLoginScene", 0.2f);
		}

		Log.Normal("TitleScene.PushHandlerDelegate");
	}

	private void InitNaverSDK()
	{
		Invoke("CheckPermission", 0.2f);

		Log.Normal("TitleScene.InitNaverSDK");
	}

	private void CheckPermission()
	{
		string isRequest = Option.GetOption(Option.OptionType.Read_Permission, "FALSE");
		// The prompt is offered only while the stored option is still "FALSE". If the permission
		// is already granted, the option is marked "TRUE" and no box is shown.
		if (true == isRequest.Equals("FALSE"))
		{
			if (false == UniAndroidPermission.IsPermitted(AndroidPermission.READ_EXTERNAL_STORAGE))
			{
				GameObject popup = MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, TableManager.CommonString(100023), callbackRequestPermission);
				MsgBox.Instance.ChangeLabelButton(popup, 100012, 100011);
				// Returning here leaves moving on to the message box callback.
				return;
			}
			else
			{
				Option.SetOption(Option.OptionType.Read_Permission, "TRUE");
			}
		}
		Invoke("MoveLoginScene", 0.2f);
	}

	private void callbackRequestPermission(GameObject obj, UIButton btn)
	{
		Invoke("RequestPremission", 0.2f);
		MsgBox.Instance.Close(obj);
	}

	private void RequestPremission()
	{
		// The option is marked "TRUE" before the request, so the prompt is not offered again. The
		// move to login is scheduled whatever the result is, and the result callbacks only log.
		Option.SetOption(Option.OptionType.Read_Permission, "TRUE");
		UniAndroidPermission.RequestPremission(AndroidPermission.READ_EXTERNAL_STORAGE, () =>
		{
			Log.Normal("READ_EXTERNAL_STORAGE is Success");
		}, () =>
		{
			Log.Normal("READ_EXTERNAL_STORAGE id Not");
		});
		Invoke("MoveLoginScene", 0.2f);
	}

	public override void InitSceneStart()
	{
		base.InitSceneStart();
	}

	public override void InitSceneEnd()
	{
		base.InitSceneEnd();
	}

	public override void EnterSceneStart()
	{
		base.EnterSceneStart();
	}

	public override void EnterSceneEnd()
	{
		base.EnterSceneEnd();
	}
}
