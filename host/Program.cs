// The short example that does the engine's part (see README): it points the engine stand-in at the Resources
// folder and the client at the server, starts the first scene (Title, or the one named) and runs the frame loop.
// Usage: dotnet run --project host -- [frames] [server address] [scene]   (defaults: 300 frames of 1/30 s, run at
// their real pace as the engine does, so that the server's replies arrive between them; the address of
// Resources/EnvironmentConfig.xml, localhost:47598; scene Title, or e.g. Test, the developer's test scene)
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;

public static class Program
{
	private const float FrameTime = 1f / 30f;

	public static int Main(string[] args)
	{
		int frames = 300;
		if (args.Length > 0 && !int.TryParse(args[0], out frames))
		{
			Console.Error.WriteLine("usage: host [frames] [server address] [scene]");
			return 2;
		}

		string resources = Path.GetFullPath("Resources");
		if (Directory.Exists(resources))
		{
			Resources.RootPath = resources;
		}

		if (args.Length > 1)
		{
			Global.Instance.SetEnvironmentConfig("SERVER_ADDRESS", args[1]);
		}

		string scene = args.Length > 2 ? args[2] : "Title";

		Log.Normal("host: resources " + Resources.RootPath + ", server " + Global.Instance.GetEnvironmentConfig("SERVER_ADDRESS") + ", " + frames + " frames");

		SceneDirector.ChangeScene(scene);

		Stopwatch watch = Stopwatch.StartNew();
		for (int i = 1; i <= frames; i++)
		{
			EngineLoop.Frame(FrameTime);

			int wait = (int)(i * FrameTime * 1000f - watch.ElapsedMilliseconds);
			if (wait > 0)
			{
				Thread.Sleep(wait);
			}
		}

		Log.Normal("host: scene " + SceneDirector.GetLastScene() + " after " + frames + " frames, " + EngineLoop.Errors.Count + " script errors");
		return 0;
	}
}
