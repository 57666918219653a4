using System;
using UnityEngine;

/// <summary>
/// Handles the visualization of music data
/// </summary>
public class MoodFluxPlayerVisualizer : MonoBehaviour
{
    public int detail = 500;
    public float minValue = 1.0f;
    public float amplitude = 0.1f;
    private Vector3 coreScale;
    void Start()
    {
        coreScale = transform.localScale;       
    }

    /// <summary>
    /// Sums absolute sample values over the last 'detail' output samples as a rough loudness.
    /// </summary>
    void Update()
    {
        float[] waveData = new float[detail];     
        AudioListener.GetOutputData(waveData, 0);  //fill array with samples

        float volume = 0;
        for (int i = 0; i < waveData.Length; ++i)
        {
            volume += System.Math.Abs(waveData[i]);
        }      
        // Each axis grows from its starting scale; at a volume sum of 20 and amplitude 0.1 each
        // axis grows by 0.2.
        transform.localScale = new Vector3(volume/10*amplitude + coreScale.x, volume/10*amplitude + coreScale.y, volume/10*amplitude + coreScale.z);     
    }
}
