// Stand-in for the game engine's audio and asset loading (UnityEngine): clips decoded from mp3 with
// NLayer, sources whose play time runs with game time, output and spectrum data, Resources.
// Nothing reaches a sound device; the stand-in prints a line when a source starts, pauses or stops.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public string text;
	}

	public class AudioClip : Object
	{
		internal float[] data;
		internal int channels, frequency;

		/// <summary>Samples per channel.</summary>
		public int samples { get { return data.Length / channels; } }

		public float length { get { return (float)samples / frequency; } }

		internal float Sample(int index, int channel)
		{
			return index < 0 || index >= samples ? 0f : data[index * channels + Math.Min(channel, channels - 1)];
		}
	}

	/// <summary>The Resources folder that the build copies next to the program.</summary>
	public static class Resources
	{
		static Dictionary<string, AudioClip> decoded = new Dictionary<string, AudioClip>();

		/// <summary>The folder the build copies next to the program; a host may point it elsewhere.</summary>
		public static string Folder = Path.Combine(AppContext.BaseDirectory, "Resources");

		public static T Load<T>(string path) where T : Object
		{
			string file = Path.Combine(Folder, path + ".txt");
			if (typeof(T) != typeof(TextAsset) || !File.Exists(file)) return null;
			return new TextAsset { name = path, text = File.ReadAllText(file) } as T;
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			string dir = Path.Combine(Folder, path);
			if (typeof(T) != typeof(AudioClip) || !Directory.Exists(dir)) return new T[0];
			return Directory.GetFiles(dir, "*.mp3").OrderBy(f => f, StringComparer.Ordinal).Select(f => Decode(f) as T).ToArray();
		}

		static AudioClip Decode(string file)
		{
			AudioClip clip;
			if (decoded.TryGetValue(file, out clip)) return clip;
			List<float> data = new List<float>();
			using (NLayer.MpegFile mp3 = new NLayer.MpegFile(file))
			{
				float[] buffer = new float[8192];
				int n;
				while ((n = mp3.ReadSamples(buffer, 0, buffer.Length)) > 0) data.AddRange(buffer.Take(n));
				clip = new AudioClip { name = Path.GetFileNameWithoutExtension(file), data = data.ToArray(), channels = mp3.Channels, frequency = mp3.SampleRate };
			}
			decoded[file] = clip;
			return clip;
		}
	}

	/// <summary>
	/// Play resumes a paused clip and otherwise starts it from 0; time runs with game time while
	/// playing, and at the clip's end the source stops.
	/// </summary>
	public class AudioSource : Behaviour
	{
		AudioClip _clip;
		float _volume = 1f;
		bool playing, paused;
		public float time;

		public AudioClip clip
		{
			get { return _clip; }
			set
			{
				if (value != _clip) { paused = false; time = 0; }
				_clip = value;
			}
		}

		public float volume
		{
			get { return _volume; }
			set { _volume = Mathf.Clamp(value, 0, 1); }
		}

		public bool isPlaying { get { return playing; } }

		public void Play()
		{
			if (_clip == null) return;
			if (!paused) time = 0;
			playing = true;
			paused = false;
			Debug.Log("[audio] play " + _clip.name + " from " + time.ToString("F2") + " s");
		}

		public void Pause()
		{
			if (!playing) return;
			playing = false;
			paused = true;
			Debug.Log("[audio] pause " + _clip.name + " at " + time.ToString("F2") + " s");
		}

		public void Stop()
		{
			if (_clip != null && (playing || paused)) Debug.Log("[audio] stop " + _clip.name);
			playing = paused = false;
			time = 0;
		}

		void Update()
		{
			if (!playing) return;
			time += Time.deltaTime;
			if (time < _clip.length) return;
			playing = false;
			time = 0;
			Debug.Log("[audio] " + _clip.name + " reached its end");
		}

		/// <summary>The last samples before the play position, times volume.</summary>
		public void GetOutputData(float[] samples, int channel)
		{
			int end = playing ? (int)(time * _clip.frequency) : 0;
			for (int i = 0; i < samples.Length; i++)
				samples[i] = playing ? _clip.Sample(end - samples.Length + i, channel) * _volume : 0f;
		}

		/// <summary>Magnitudes of a windowed DFT over twice as many samples as there are bins.</summary>
		public void GetSpectrumData(float[] samples, int channel, FFTWindow window)
		{
			int n = samples.Length * 2;
			float[] wave = new float[n];
			GetOutputData(wave, channel);
			double[] re = new double[n], im = new double[n];
			for (int i = 0; i < n; i++)
			{
				double a = 2 * Math.PI * i / (n - 1);
				double w = window == FFTWindow.BlackmanHarris ? 0.35875 - 0.48829 * Math.Cos(a) + 0.14128 * Math.Cos(2 * a) - 0.01168 * Math.Cos(3 * a) : 1;
				re[i] = wave[i] * w;
			}
			Fft(re, im);
			for (int k = 0; k < samples.Length; k++)
				samples[k] = (float)(Math.Sqrt(re[k] * re[k] + im[k] * im[k]) / samples.Length);
		}

		/// <summary>In-place radix-2 transform; the length is a power of two.</summary>
		static void Fft(double[] re, double[] im)
		{
			int n = re.Length;
			for (int i = 1, j = 0; i < n; i++)
			{
				int bit = n >> 1;
				for (; (j & bit) != 0; bit >>= 1) j ^= bit;
				j ^= bit;
				if (i < j) { double t = re[i]; re[i] = re[j]; re[j] = t; t = im[i]; im[i] = im[j]; im[j] = t; }
			}
			for (int len = 2; len <= n; len <<= 1)
			{
				double ang = -2 * Math.PI / len;
				for (int k = 0; k < len / 2; k++)
				{
					double wr = Math.Cos(ang * k), wi = Math.Sin(ang * k);
					for (int i = 0; i < n; i += len)
					{
						int a = i + k, b = a + len / 2;
						double xr = re[b] * wr - im[b] * wi, xi = re[b] * wi + im[b] * wr;
						re[b] = re[a] - xr; im[b] = im[a] - xi;
						re[a] += xr; im[a] += xi;
					}
				}
			}
		}
	}

	public static class AudioListener
	{
		/// <summary>The mix of every playing source.</summary>
		public static void GetOutputData(float[] samples, int channel)
		{
			Array.Clear(samples, 0, samples.Length);
			float[] one = new float[samples.Length];
			foreach (GameObject go in Engine.Active())
				foreach (AudioSource source in go.components.OfType<AudioSource>())
				{
					source.GetOutputData(one, channel);
					for (int i = 0; i < samples.Length; i++) samples[i] += one[i];
				}
		}
	}
}
