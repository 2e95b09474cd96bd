using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the example's scene with its own save folder and plays it frame by frame.</summary>
public static class Play
{
	public static string Start()
	{
		string data = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", data);
		Input.ReleaseAll();
		Host.exceptionCount = 0;
		Host.RegisterLevel(Scene.Level, Scene.Build);
		Host.StartLevel(Scene.Level);
		Host.Step();
		return data;
	}

	/// <summary>Holds the inputs (as the example's script takes them) for that much game time, then lets go.</summary>
	public static void Run(float seconds, params string[] inputs)
	{
		Program.Hold(new[] { "" }.Concat(inputs).ToArray());
		for (int i = 0; i < Math.Max(1, (int)Math.Round(seconds / Time.frameStep)); i++) Host.Step();
		Input.ReleaseAll();
	}

	public static GameObject Find(string name) { return GameObject.Find(name); }
	public static PlayerScript Player { get { return GameplayController.instance.player.GetComponent<PlayerScript>(); } }
	public static MeshUtil Ground { get { return TerrainManager.instance.grounds[0].GetComponent<MeshUtil>(); } }
	public static int DeadSlots { get { return Ground.GetSlotArray().Count(s => s != null && s.isDead()); } }

	/// <summary>From the start: waits out the fade, walks to the stone, presses it and waits until controls return.</summary>
	public static void ToMain()
	{
		Run(3);
		Run(1, "w");
		Run(0.03f, "e");
		Run(20);
	}
}
