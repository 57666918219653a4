using UnityEngine;

/// <summary>
/// Double exponential smoothing of a 3D point. The first sample starts both smoothed terms, and
/// Predict extends the trend by the given number of steps.
/// </summary>
public class DESPVector3
{
	private float m_alpha = 0.5f;
	private bool m_hasSample;
	private Vector3 m_smoothed;
	private Vector3 m_doubleSmoothed;

	public void Update(Vector3 sample)
	{
		if(!m_hasSample)
		{
			m_smoothed = sample;
			m_doubleSmoothed = sample;
			m_hasSample = true;
			return;
		}
		
		m_smoothed = m_alpha * sample + (1 - m_alpha) * m_smoothed;
		m_doubleSmoothed = m_alpha * m_smoothed + (1 - m_alpha) * m_doubleSmoothed;
	}

	public Vector3 Predict(int steps)
	{
		// Level 2s - ss plus the trend a / (1 - a) * (s - ss) for each step ahead.
		Vector3 level = 2 * m_smoothed - m_doubleSmoothed;
		Vector3 trend = (m_alpha / (1 - m_alpha)) * (m_smoothed - m_doubleSmoothed);
		return level + steps * trend;
	}
}
