using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class DungeonTests
{
	private readonly ITestOutputHelper _out;
	public DungeonTests(ITestOutputHelper o) { _out = o; }

	private void Dump() { foreach (var e in EngineLoop.Errors) _out.WriteLine(e.ToString()); _out.WriteLine("scene " + SceneDirector.GetLastScene()); }

	[Fact]
	public void ProbeTower()
	{
		TestGame.StartToWorld();
		SceneDirector.ChangeScene("DimensionTower");
		bool ok = TestGame.RunUntil(() => SceneDirector.GetCurScene() is DimensionTowerScene, 600);
		TestGame.RunFrames(30);
		Dump();
		Assert.True(ok);
	}

	[Fact]
	public void ProbeCube()
	{
		TestGame.StartToWorld();
		SceneDirector.ChangeScene("DimensionCube");
		bool ok = TestGame.RunUntil(() => SceneDirector.GetCurScene() is DimensionCubeScene, 600);
		TestGame.RunFrames(30);
		Dump();
		Assert.True(ok);
	}

	[Fact]
	public void ProbeOther()
	{
		TestGame.StartToWorld();
		SceneDirector.ChangeScene("OtherWorld");
		bool ok = TestGame.RunUntil(() => SceneDirector.GetCurScene() is OtherWorldScene, 600);
		TestGame.RunFrames(30);
		Dump();
		Assert.True(ok);
	}
}
