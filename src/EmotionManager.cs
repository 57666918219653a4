/*
 * Each frame, feeds the nose position from the InputManager on the same GameObject into a
 * NoseAnalyzer. GetRating resets the analyzer after reading by default, so each call rates only
 * the movement since the previous reset.
 */
using UnityEngine;

public class EmotionManager : MonoBehaviour {

	[Tooltip("show debug lines")]
	public bool m_showDebugLines = false;

	private NoseAnalyzer m_noseAnalyzer;
	private InputManager m_inputManager;

	private float m_minNoseMovement = 5.0f;

	void Awake()
	{
		// Receives the value m_showDebugLines has at Awake; later inspector changes do not reach
		// the analyzer.
		m_noseAnalyzer = new NoseAnalyzer(m_minNoseMovement, m_showDebugLines);
		m_inputManager = GetComponent<InputManager>();
		if(m_inputManager == null)
		{
			Debug.LogError("input manager should exist in this gameobject!");
		}
	}

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(m_inputManager != null)
		{
			m_noseAnalyzer.Update(m_inputManager.GetNosePosition());
		}
	}

	public float GetRating(bool reset = true)
	{
		float val = m_noseAnalyzer.GetRating();
		if(reset)
			m_noseAnalyzer.Reset();
		return val;
	}
}
