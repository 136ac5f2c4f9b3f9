using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json.Nodes;
using System.Threading;
using UnityEngine;
using Xunit;

// The engine's state is static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Joins the engine stand-in, the server stand-in (in-process, on a free port, with its shipped data) and the
/// game as the host does.
/// </summary>
public static class TestGame
{
	public const float FrameTime = 1f / 30f;

	public static readonly string RootFolder = FindRoot();

	private static int _port;

	// From this file's own place, wherever the build puts its output.
	private static string FindRoot([System.Runtime.CompilerServices.CallerFilePath] string file = "")
	{
		DirectoryInfo dir = new DirectoryInfo(Path.GetDirectoryName(file));
		while (dir != null && !File.Exists(Path.Combine(dir.FullName, "Game.sln")))
		{
			dir = dir.Parent;
		}
		return dir.FullName;
	}

	/// <summary>
	/// A fresh engine and game state (as a new run of the program has), the Resources folder set and the server
	/// stand-in running. The design tables stay loaded.
	/// </summary>
	public static void Begin()
	{
		EngineLoop.Reset();
		Forget(typeof(Global));
		Forget(typeof(UnionManager));
		Resources.RootPath = Path.Combine(RootFolder, "Resources");

		if (_port == 0)
		{
			_port = GameServer.Server.FindFreePort();
			GameServer.Server.Start(_port, Path.Combine(RootFolder, "stubs", "GameServer", "data"));
		}
		Global.Instance.SetEnvironmentConfig("SERVER_ADDRESS", "localhost:" + _port);
	}

	private static void Forget(Type singleton)
	{
		singleton.GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
	}

	/// <summary>
	/// The guest's connect reply with these of its fields changed, e.g. "\"_gold\":0".
	/// </summary>
	public static (string path, string json) Record(string fields)
	{
		string path = "content/user/connect";
		JsonObject reply = (JsonObject)JsonNode.Parse(File.ReadAllText(Path.Combine(RootFolder, "stubs", "GameServer", "data", path + ".json")));
		foreach (KeyValuePair<string, JsonNode> field in (JsonObject)JsonNode.Parse("{" + fields + "}"))
		{
			reply[field.Key] = field.Value == null ? null : field.Value.DeepClone();
		}
		return (path, reply.ToJsonString());
	}

	/// <summary>
	/// The shipped reply of the path with change made to it, e.g. r => r["_gold"] = 0.
	/// </summary>
	public static (string path, string json) Reply(string path, Action<JsonNode> change)
	{
		JsonNode reply = JsonNode.Parse(File.ReadAllText(Path.Combine(RootFolder, "stubs", "GameServer", "data", path + ".json")));
		change(reply);
		return (path, reply.ToJsonString());
	}

	/// <summary>
	/// The server stand-in answers from a copy of its data with these replies put in, until disposed.
	/// </summary>
	public sealed class Replies : IDisposable
	{
		private readonly string _folder = Path.Combine(Path.GetTempPath(), "replies-" + Guid.NewGuid().ToString("N"));

		public Replies(params (string path, string json)[] replies)
		{
			// The server runs once Begin has started it.
			Begin();
			string data = Path.Combine(RootFolder, "stubs", "GameServer", "data");
			foreach (string file in Directory.GetFiles(data, "*", SearchOption.AllDirectories))
			{
				string copy = Path.Combine(_folder, Path.GetRelativePath(data, file));
				Directory.CreateDirectory(Path.GetDirectoryName(copy));
				File.Copy(file, copy);
			}
			foreach ((string path, string json) in replies)
			{
				string file = Path.Combine(_folder, path + ".json");
				Directory.CreateDirectory(Path.GetDirectoryName(file));
				File.WriteAllText(file, json);
			}
			GameServer.Server.Start(GameServer.Server.Port, _folder);
		}

		public void Dispose()
		{
			GameServer.Server.Start(GameServer.Server.Port, Path.Combine(RootFolder, "stubs", "GameServer", "data"));
			Directory.Delete(_folder, true);
		}
	}

	/// <summary>
	/// Runs frames until done() holds, giving the server's replies time to arrive between them.
	/// </summary>
	public static bool RunUntil(Func<bool> done, int maxFrames = 3000)
	{
		for (int i = 0; i < maxFrames; i++)
		{
			EngineLoop.Frame(FrameTime);
			if (done())
			{
				return true;
			}
			Thread.Sleep(1);
		}
		return false;
	}

	public static void RunFrames(int frames)
	{
		RunUntil(() => false, frames);
	}

	/// <summary>
	/// The program's start from Title, as the host runs it, until done() holds. The first start of a run is a new
	/// player's (PlayerPrefs are kept for the run only), who is asked at Login to agree to the licence: both its
	/// boxes are ticked, as the player does.
	/// </summary>
	public static bool StartFromTitle(Func<bool> done)
	{
		Begin();
		SceneDirector.ChangeScene("Title");
		bool asked = false;
		if (!RunUntil(() => done() || (asked = PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.LicenceAgreement))))
		{
			return false;
		}
		if (asked)
		{
			PopupLicenceAgreement licence = PopupManager.Instance.GetPopupScript<PopupLicenceAgreement>(PopupManager.PopupType.LicenceAgreement);
			UIButton[] boxes = { Button(licence.gameObject, "LeftButton"), Button(licence.gameObject, "RightButton") };
			SceneDirector.BuildButtonMessage(licence.gameObject, licence, "Message");
			Press(boxes[0]);
			Press(boxes[1]);
			return RunUntil(done);
		}
		return true;
	}

	/// <summary>
	/// The program's start, Title → Login (guest) → game data → World, as the host runs it.
	/// </summary>
	public static void StartToWorld()
	{
		Assert.True(StartFromTitle(() => SceneDirector.GetLastScene() == "World" && SceneDirector.GetCurScene() is WorldScene), "the start did not reach World");
		RunFrames(10);
		Assert.Empty(EngineLoop.Errors);
	}

	/// <summary>
	/// Back on the map, as after a battle: the World scene is made again (the old one stays current until then).
	/// </summary>
	public static void ReturnToWorld()
	{
		SceneBase old = SceneDirector.GetCurScene();
		SceneDirector.ChangeScene("World");
		Assert.True(RunUntil(() => SceneDirector.GetCurScene() != old && SceneDirector.GetCurScene() is WorldScene && null != ((WorldScene)SceneDirector.GetCurScene()).GetWorldManager(), 300), "World was not made again");
	}

	/// <summary>
	/// A press on the button, as NGUI sends it.
	/// </summary>
	public static void Press(UIButton button)
	{
		UIButton.current = button;
		EventDelegate.Execute(button.onClick);
		UIButton.current = null;
	}

	public static UIButton Button(GameObject root, string path)
	{
		Transform t = root.transform.Find(path);
		Assert.True(t != null, "no button " + path);
		return t.GetComponent<UIButton>();
	}
}
