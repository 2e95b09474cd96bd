// The program's start, doing the host's part: registers and starts the scene, feeds the script's input, runs 30
// frames a game second and prints a status line each game second.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	public static void Main(string[] args)
	{
		TextReader script = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
		Host.RegisterLevel(Scene.Level, Scene.Build);
		Host.StartLevel(Scene.Level);
		string line;
		while ((line = script.ReadLine()) != null)
		{
			string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#")) continue;
			Hold(words);
			int frames = Math.Max(1, (int)Math.Round(float.Parse(words[0], CultureInfo.InvariantCulture) / Time.frameStep));
			for (int i = 0; i < frames; i++) Step();
			Input.ReleaseAll();
		}
	}

	/// <summary>Holds the line's keys (w, a, s, d, e), mouse0, and mousex=N axis values.</summary>
	public static void Hold(string[] words)
	{
		for (int i = 1; i < words.Length; i++)
		{
			string[] pair = words[i].Split('=');
			if (pair[0] == "mouse0") Input.SetMouseButton(0, true);
			else if (pair[0] == "mousex") Input.SetAxis("Mouse X", float.Parse(pair[1], CultureInfo.InvariantCulture));
			else Input.SetKey(pair[0], true);
		}
	}

	static void Step()
	{
		Host.Step();
		if (Time.frameCount % Math.Round(1 / Time.frameStep) == 0) Console.WriteLine(Status());
	}

	/// <summary>t=SECONDS stage=STAGE energy=E pos=X,Y,Z selected=NAME dark=D text="..." hint="..."</summary>
	public static string Status()
	{
		PlayerScript player = GameplayController.instance.player.GetComponent<PlayerScript>();
		Vector3 p = player.transform.position;
		return string.Format(CultureInfo.InvariantCulture, "t={0:0} stage={1} energy={2:0.00} pos={3:0.0},{4:0.0},{5:0.0} selected={6} dark={7:0.00} text=\"{8}\" hint=\"{9}\"",
			Time.time, GameplayController.instance.gameStage, player.getEnergy(), p.x, p.y, p.z,
			player.selectedObject ? player.selectedObject.name : "-", DisplayController.instance.vignettingDarkness,
			Shown(TextOverlay.instance.textComponent), Shown(TextOverlay.instance.hintTextComponent));
	}

	static string Shown(Text text) { return text.color.a > 0 ? text.text : ""; }
}
