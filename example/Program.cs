// The host's part: builds a scene, then runs frames and feeds the engine and depth camera stand-ins
// with the commands typed one a line on standard input. End of input quits.
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		if (args.Contains("2d")) Scenes.Build2D();
		else Scenes.BuildMain(args.Contains("--camera"));

		// ReadLine blocks, so a background thread fills this queue while frames keep running;
		// CompleteAdding at end of input makes IsCompleted true once the queue drains, which ends
		// the loop.
		BlockingCollection<string> lines = new BlockingCollection<string>();
		// As a background thread the reader does not keep the process alive after Engine.quit ends
		// the loop.
		new Thread(() =>
		{
			string line;
			while ((line = Console.ReadLine()) != null) lines.Add(line);
			lines.CompleteAdding();
		}) { IsBackground = true }.Start();

		// Frames run in real time while the host waits for a command.
		while (!Engine.quit && !lines.IsCompleted)
		{
			string line;
			// TryTake waits up to 16 ms; on a timeout one frame runs, so an idle host advances
			// about 60 frames a second.
			if (lines.TryTake(out line, 16)) Execute(line);
			else Engine.Frame();
		}
	}

	/// <summary>
	/// The invariant culture makes "0.5" parse the same on any locale; bad text throws
	/// FormatException, which Execute catches.
	/// </summary>
	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	/// <summary>Applies one command; each input command is followed by one frame.</summary>
	public static string Execute(string line)
	{
		string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return "";
		try
		{
			switch (w[0])
			{
				// screen, wait, unknown and bad commands return before the frame at the end; every
				// other command runs one.
				case "screen":
					string text = Describe();
					Console.Write(text);
					return text;
				case "wait": Engine.Run(F(w[1])); return "";
				case "move": Engine.MouseMove(F(w[1]), F(w[2])); break;
				case "down": Engine.MouseDown(int.Parse(w[1])); break;
				case "up": Engine.MouseUp(int.Parse(w[1])); break;
				case "key": Engine.KeyUp((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true)); break;
				// Substring(5) drops "type " from the trimmed line; a bare "type" throws
				// ArgumentOutOfRangeException, an ArgumentException, and counts as a bad command.
				case "type": Engine.Type(line.Trim().Substring(5)); break;
				case "hand":
					SenseCamera.wrist = w[1] == "off" ? (PXCMPointF32?)null : new PXCMPointF32(F(w[1]), F(w[2]));
					break;
				case "gesture":
					// The state word gets the prefix and is matched ignoring case, so "start"
					// gives GESTURE_STATE_START; the optional fourth word is the hand count, 1 by
					// default.
					PXCMHandData.GestureStateType state = (PXCMHandData.GestureStateType)Enum.Parse(typeof(PXCMHandData.GestureStateType), "GESTURE_STATE_" + w[2], true);
					SenseCamera.Fire(w[1].ToLowerInvariant(), state, w.Length > 3 ? int.Parse(w[3]) : 1);
					break;
				case "nose":
					SenseCamera.nose = new PXCMPointF32(F(w[1]), F(w[2]));
					SenseCamera.noseConfidence = w.Length > 3 ? int.Parse(w[3]) : 100;
					break;
				case "alert":
					string name = w[1].ToUpperInvariant();
					// A bare name such as "detected" becomes ALERT_HAND_DETECTED; a name already
					// starting with ALERT_ is used as it is.
					SenseCamera.Alert((PXCMHandData.AlertType)Enum.Parse(typeof(PXCMHandData.AlertType), name.StartsWith("ALERT_") ? name : "ALERT_HAND_" + name));
					break;
				default:
					Console.WriteLine("unknown command: " + w[0]);
					return "";
			}
		}
		catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
		{
			// Missing words, unparsable numbers and unknown enum names end here.
			Console.WriteLine("bad command: " + line);
			return "";
		}
		Engine.Frame();
		return "";
	}

	/// <summary>What the screen would show now.</summary>
	public static string Describe()
	{
		StringBuilder s = new StringBuilder();
		Camera camera = Camera.main;
		s.AppendFormat(CultureInfo.InvariantCulture, "time {0:F2} s, field of view {1:F1}\n", Engine.time, camera.fieldOfView);
		foreach (GameObject go in Engine.Active())
		{
			Renderer r = go.renderer;
			if (r != null && r.isVisible)
			{
				Vector3 p = camera.WorldToScreenPoint(go.transform.position);
				s.AppendFormat(CultureInfo.InvariantCulture, "renderer {0} at ({1:F0}, {2:F0}) scale {3}\n", go.name, p.x, p.y, go.transform.localScale);
			}
			GUIText t = go.guiText;
			if (t != null && t.enabled)
				s.AppendFormat(CultureInfo.InvariantCulture, "text \"{0}\" at ({1:F0}, {2:F0})\n", t.text, go.transform.position.x * Screen.width, go.transform.position.y * Screen.height);
			AudioSource a = go.audio;
			if (a != null && a.clip != null)
				s.AppendFormat(CultureInfo.InvariantCulture, "audio {0} {1:F2} / {2:F2} s, volume {3:F1}{4}\n", a.clip.name, a.time, a.clip.length, a.volume, a.isPlaying ? ", playing" : "");
		}
		// Materials come from all renderers, visible or not; Distinct prints a shared one once,
		// such as the one material of the four memory clusters.
		foreach (Material m in Engine.Active().Where(g => g.renderer != null).Select(g => g.renderer.sharedMaterial).Distinct())
		{
			s.AppendFormat(CultureInfo.InvariantCulture, "material {0} alpha {1:F2}{2}", m.name, m.color.a, string.Concat(m.floats.Select(f => string.Format(CultureInfo.InvariantCulture, " {0}={1:F1}", f.Key, f.Value))));
			Texture2D t = m.mainTexture as Texture2D;
			if (t != null) s.AppendFormat(CultureInfo.InvariantCulture, " texture {0}x{1}, wave {2:F2}..{3:F2}, spectrum peak {4:F2}", t.width, t.height, t.pixels.Min(c => c.r), t.pixels.Max(c => c.r), t.pixels.Max(c => c.g));
			s.AppendLine();
		}
		HSVScript hsv = camera.GetComponent<HSVScript>();
		if (hsv != null) s.AppendFormat(CultureInfo.InvariantCulture, "hue {0:F1}\n", hsv.Hue);
		foreach (string control in Engine.Controls) s.AppendLine("gui " + control);
		return s.ToString();
	}
}
