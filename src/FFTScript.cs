/*
 * Each frame, packs the attached AudioSource's stereo waveform and spectrum into a 1024x1 RGBA
 * texture and assigns it to the shared materials of the three Holo_Layer objects, so their shaders
 * can read the audio as a texture.
 */
using UnityEngine;

public class FFTScript : MonoBehaviour
{
	private const int SampleCount = 1024;

	private const byte ChannelLeft = 0;
	private const byte ChannelRight = 1;

	private float[] SpectrumLeft;
	private float[] SpectrumRight;
	private float[] WaveLeft;
	private float[] WaveRight;
	private Color[] Data;

	private Texture2D Texture;

	private Material Inner;
	private Material Middle;
	private Material Outer;

	private void Start()
	{
		SpectrumLeft = new float[SampleCount];
		SpectrumRight = new float[SampleCount];
		WaveLeft = new float[SampleCount];
		WaveRight = new float[SampleCount];
		Data = new Color[SampleCount];

		// One pixel per sample, with mipmaps on and linear color space.
		Texture = new Texture2D(SampleCount, 1, TextureFormat.RGBA32, true, true);
		
		Inner = GameObject.Find("Holo_Layer_Inner").renderer.sharedMaterial;
		Middle = GameObject.Find("Holo_Layer_Middle").renderer.sharedMaterial;
		Outer = GameObject.Find("Holo_Layer_Outer").renderer.sharedMaterial;
	}
	
	private void Update()
	{
		if (audio != null)
		{
			audio.GetSpectrumData(SpectrumLeft, ChannelLeft, FFTWindow.BlackmanHarris);
			audio.GetSpectrumData(SpectrumRight, ChannelRight, FFTWindow.BlackmanHarris);
			audio.GetOutputData(WaveLeft, ChannelLeft);
			audio.GetOutputData(WaveRight, ChannelRight);

			for (var i = 0; i < SampleCount; ++i)
			{
				// Multiplying by i squared boosts the high bins: bin 10 holding 0.001 becomes 0.1,
				// and bin 0 always becomes 0.
				SpectrumLeft[i] = Mathf.Clamp(SpectrumLeft[i] * i * i, 0, 1);
				SpectrumRight[i] = Mathf.Clamp(SpectrumRight[i] * i * i, 0, 1);
				// Maps the waveform from -1..1 to 0..1, so -1 gives 0 and silence gives 0.5.
				WaveLeft[i] = Mathf.Clamp((WaveLeft[i] + 1) / 2, 0, 1);
				WaveRight[i] = Mathf.Clamp((WaveRight[i] + 1) / 2, 0, 1);
				Data[i].r = WaveLeft[i];
				Data[i].g = SpectrumLeft[i];
				Data[i].b = WaveRight[i];
				Data[i].a = SpectrumRight[i];
			}

			Texture.SetPixels(0, 0, SampleCount, 1, Data);
			// Uploads the pixels to the GPU, regenerating the mipmaps and keeping the pixels
			// readable.
			Texture.Apply(true, false);

			Inner.mainTexture = Texture;
			Middle.mainTexture = Texture;
			Outer.mainTexture = Texture;
		}
	}
}
