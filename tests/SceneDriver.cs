using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Drives the example's scenes through the host's typed commands.</summary>
public static class SceneDriver
{
	public static void Do(params string[] commands)
	{
		foreach (string command in commands) Program.Execute(command);
	}

	/// <summary>The main scene after its start-up sequence.</summary>
	public static void StartMain(bool cameraAttached = false)
	{
		Scenes.BuildMain(cameraAttached);
		Engine.Run(20);
	}

	public static string[] Labels()
	{
		return Engine.Active().Where(g => g.guiText != null && g.guiText.enabled).Select(g => g.guiText.text).OrderBy(t => t).ToArray();
	}

	public static Vector3 NodeOnScreen(string label)
	{
		GameObject text = Engine.Active().First(g => g.guiText != null && g.guiText.text == label);
		return Camera.main.WorldToScreenPoint(text.transform.parent.position);
	}

	/// <summary>Holds the mouse still over a node, then moves it toward the core or away from it.</summary>
	public static void Release(string label, bool toCore, float settle = 5)
	{
		Vector3 p = NodeOnScreen(label);
		float step = (p.x > 640 ? -1 : 1) * (toCore ? 100 : -100);
		Do("move " + p.x + " " + p.y, "wait 2", "move " + (p.x + step) + " " + p.y, "wait " + settle);
	}

	/// <summary>A click on an on-screen button given in GUI coordinates, which run down from the top.</summary>
	public static void Click(float x, float y, int button = 0)
	{
		Do("move " + x + " " + (720 - y), "down " + button, "up " + button);
	}

	/// <summary>What the action writes to the console.</summary>
	public static string Log(Action action)
	{
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try { action(); }
		finally { Console.SetOut(console); }
		return log.ToString();
	}

	public static AudioSource Audio()
	{
		return Camera.main.GetComponent<AudioSource>() ?? GameObject.Find("Player 2D").GetComponent<AudioSource>();
	}
}
