/*
 * Reads a depth camera through the PXCM SDK to give IControl a hand position, a nose position and
 * latched gesture events. Awake creates the sense manager, enables hand tracking (gestures and
 * alerts) and face tracking (one face with landmarks), then initialises it. Each Update acquires a
 * frame, processes hands and then the face, and releases the frame. The wrist image point is
 * smoothed, mapped to screen and then world space, offset, and passed through m_handPosition.
 * Gestures set flags that CheckEvent reads; V sign and thumbs-up need two at once and have a
 * cooldown.
 */
using System.Collections.Generic;
using UnityEngine;

public class HandControl2 : MonoBehaviour, IControl
{
	#region visible to unity
	
	[Tooltip("Cannot be applied during gameplay, restart needed")]
	public int m_numberOfWeightsToSmooth = 20;
	
	[Tooltip("Offset to be added to world position")]
	public Vector3 m_offset = new Vector3(9.0f, 13.0f, -8.5f); 
	
	[Tooltip("2dCameraImage to screen scale factor")]
	public float m_scaleFactor = .5f;
	
	float m_raycastRadius = 0.2f;
	
	[Tooltip("Coolldown after the moodmode was triggered")]
	private float m_vSignCooldown = 3.0f;
	
	[Tooltip("Coolldown after the visualization was triggered")]
	private float m_thumbsCooldown = 3.0f;
	/// <summary>
	/// Seconds since MoodMode fired; 0 means it is ready to fire again. m_vSignCount keeps the
	/// count that fired it until the cooldown ends.
	/// </summary>
	private float m_vSignElapsed;
	
	private int m_vSignCount;
	
	
	private float m_thumbsElapsed;
	
	private int m_thumbsCount;
	
	#endregion //visible to unity
	
	#region private members
	
	private PXCMSenseManager m_senseManager;
	private PXCMDataSmoothing m_dataSmoothing;
	private PXCMDataSmoothing.Smoother2D m_smoother2d;
	
	private DESPVector3 m_handPosition;
	private Camera m_camera;
	/// <summary>
	/// A gesture sets its event to true, and the event stays true until CheckEvent reads it with
	/// resetValue.
	/// </summary>
	private Dictionary<EGestureEvent, bool> m_events;
	private Vector3 m_previousPosition;
	private Vector3 m_worldPosition;
	
	private int m_depthSizeX;
	private int m_depthSizeY;
	
	private PXCMFaceData m_faceData;
	private Vector3 m_nosePosition;
	
	#endregion //private members
	
	#region IControl
	
	// IControl implementation
	bool IControl.IsValid()
	{
		bool ret = false;
		
		if(m_senseManager != null)
		{
			// Valid only while the sense manager exists and reports a connected camera.
			ret = m_senseManager.IsConnected();
		}
		
		return ret;
	}
	
	bool IControl.CheckEvent(EGestureEvent ev, bool resetValue)
	{
		bool ret = false;
		
		// Events that were never set read as false. A reset read writes false even then, which
		// adds the key.
		if(m_events.ContainsKey(ev)) 
		{
			ret = m_events[ev];
		}
		
		if(resetValue) m_events[ev] = false;
		
		return ret;
	}
	
	Vector3 IControl.ScreenPositionDelta
	{
		get
		{
			Vector3 screenPreviousPosition = m_camera.WorldToScreenPoint(m_previousPosition);
			Vector3 screenCurrentPosition = Camera.main.WorldToScreenPoint(m_worldPosition);
			// Previous minus current, in screen pixels: a hand moving from screen x 300 to 280
			// gives x = 20. The result is zero when no new hand point arrived.
			return screenPreviousPosition - screenCurrentPosition;
		}
	}
	
	Vector3 IControl.ScreenPosition
	{
		get
		{
			return Camera.main.WorldToScreenPoint(m_worldPosition);
		}
	}
	
	Vector3 IControl.WorldPosition
	{
		get
		{
			return m_worldPosition;
		}
	}
	
	Vector3 IControl.NosePosition
	{
		get
		{
			return m_nosePosition;
		}
	}
	
	GameObject IControl.GetGrabbedObject()
	{
		GameObject go = null;
		RaycastHit hit;
		Vector3 screenPos = Camera.main.WorldToScreenPoint(m_worldPosition);
		Ray ray = Camera.main.ScreenPointToRay(screenPos);
		
		// Casts a sphere of radius 0.2 along the camera ray through the hand's screen point, up to
		// 100 units. The first collider hit gives the object, otherwise the result is null.
		if(Physics.SphereCast(ray, m_raycastRadius, out hit, 100.0f)) 
		{
			go = hit.collider.gameObject;
		}
		
		return go;
	}
	
	#endregion // IControl
	
	void Awake()
	{
		Debug.Log("hand control awake");
		m_senseManager = PXCMSenseManager.CreateInstance();
		// m_senseManager stays null, so Update and IsValid do nothing for the life of this
		// component.
		if(m_senseManager == null) 
		{
			Debug.LogError("SenseManager Initialization Failed");
			return;
		}
		//hands
		InitHand();
		//face
		InitFace();
		
		pxcmStatus sts = m_senseManager.Init();
		
		if (sts != pxcmStatus.PXCM_STATUS_NO_ERROR) 
		{
			Debug.LogError("Sense manager init error: " + sts);
		}
		// Only a status below NO_ERROR releases the SDK objects; other non-zero statuses are only
		// logged.
		if (sts < pxcmStatus.PXCM_STATUS_NO_ERROR)
		{
			OnDisable();
		}
	}
	
	void Start () 
	{
		m_camera = Camera.main;
		
		m_events = new Dictionary<EGestureEvent, bool>();
		m_handPosition = new DESPVector3();
		m_worldPosition = Vector3.zero;
		
		m_vSignCount = 0;
		m_thumbsCount = 0;
		// Both start at the same point, so ScreenPositionDelta is zero until a hand is seen.
		m_previousPosition = new Vector3(50.0f, 50.0f, 50.0f);
		m_worldPosition = new Vector3(50.0f,50.0f, 50.0f);
		
		Debug.Log ("hand control start");
	}
	
	private void InitHand ()
	{
		
		var res = m_senseManager.EnableHand();
		if(res != pxcmStatus.PXCM_STATUS_NO_ERROR) 
		{
			Debug.LogError("Enable hand error: " + res);
		}
		
		PXCMHandModule handModule = m_senseManager.QueryHand();
		
		PXCMHandConfiguration handConfig = handModule.CreateActiveConfiguration();
		if(handConfig != null) 
		{
			// Change Enabler Here
			InitHandConfig(handConfig);
			
			handConfig.Dispose();
		}
		
		// The smoother uses a weighted window of m_numberOfWeightsToSmooth samples. If that gives
		// null, a window of 20 is used.
		m_senseManager.QuerySession().CreateImpl<PXCMDataSmoothing>(out m_dataSmoothing);
		m_smoother2d = m_dataSmoothing.Create2DWeighted(m_numberOfWeightsToSmooth);
		
		if(m_smoother2d == null) 
		{
			m_smoother2d = m_dataSmoothing.Create2DWeighted(20);
		}
	}

	private void InitHandConfig(PXCMHandConfiguration handConfig)
	{
		bool continuousGesture = false;

		handConfig.EnableGesture(RSUnityToolkit.MCTTypes.GetGesture(RSUnityToolkit.MCTTypes.RSUnityToolkitGestures.Grab), continuousGesture);
		handConfig.EnableGesture(RSUnityToolkit.MCTTypes.GetGesture(RSUnityToolkit.MCTTypes.RSUnityToolkitGestures.Tap), continuousGesture);
		handConfig.EnableGesture(RSUnityToolkit.MCTTypes.GetGesture(RSUnityToolkit.MCTTypes.RSUnityToolkitGestures.Swipe), continuousGesture);
		// V_Sign and ThumbUp are enabled as continuous gestures. ProcessGestures counts them only
		// in their IN_PROGRESS state.
		handConfig.EnableGesture(RSUnityToolkit.MCTTypes.GetGesture(RSUnityToolkit.MCTTypes.RSUnityToolkitGestures.V_Sign), true);
		handConfig.EnableGesture(RSUnityToolkit.MCTTypes.GetGesture(RSUnityToolkit.MCTTypes.RSUnityToolkitGestures.ThumbUp), true);

		handConfig.EnableAllAlerts();
		handConfig.SubscribeAlert(HandAlertHandler);

		handConfig.ApplyChanges();

	}

	private void HandAlertHandler(PXCMHandData.AlertData alertData) 
	{
		string msg = string.Empty;
		// Normal tracking alerts clear the message; any other alert's label name is shown by
		// OnGUI.
		switch (alertData.label) 
		{
		case PXCMHandData.AlertType.ALERT_HAND_DETECTED:
		case PXCMHandData.AlertType.ALERT_HAND_TRACKED:
		case PXCMHandData.AlertType.ALERT_HAND_CALIBRATED:
		case PXCMHandData.AlertType.ALERT_HAND_INSIDE_BORDERS:
			msg = string.Empty;
			break;
		default:
			msg = alertData.label.ToString();
			break;
		}
		infoMessage = msg;
	}
	
	private string infoMessage;
	
	private void InitFace()
	{
		var res = m_senseManager.EnableFace();
		if (res != pxcmStatus.PXCM_STATUS_NO_ERROR) 
		{
			Debug.LogError("Enable face error: " + res);
		}
		
		InitFaceLandmarks();
	}
	
	private void InitFaceLandmarks() {
		PXCMFaceModule faceModule = m_senseManager.QueryFace();
		if(faceModule != null) 
		{
			Intel(faceModule);
			
			m_faceData = faceModule.CreateOutput();
			
			faceModule.Dispose();
		}
		else 
		{
			Debug.LogError("face config exception");
		}
		
	}
	
	private void Intel(PXCMFaceModule faceModule)
	{
		// Enables detection, landmarks and pose for a single face with SDK smoothing off, plus all
		// expressions and no alerts, then applies and disposes the configuration.
		PXCMFaceConfiguration faceConfig = faceModule.CreateActiveConfiguration();
		if (faceConfig == null) 
		{
			// Thrown out of Awake before m_senseManager.Init runs.
			throw new UnityException("CreateActiveConfiguration returned null");
		}
		
		faceConfig.Update();
		
		faceConfig.detection.isEnabled = true;
		faceConfig.detection.smoothingLevel = PXCMFaceConfiguration.SmoothingLevelType.SMOOTHING_DISABLED;
		
		faceConfig.landmarks.isEnabled = true;
		faceConfig.landmarks.smoothingLevel = PXCMFaceConfiguration.SmoothingLevelType.SMOOTHING_DISABLED;
		
		faceConfig.pose.isEnabled = true;
		faceConfig.pose.smoothingLevel = PXCMFaceConfiguration.SmoothingLevelType.SMOOTHING_DISABLED;
		
		faceConfig.DisableAllAlerts();
		
		faceConfig.strategy = PXCMFaceConfiguration.TrackingStrategyType.STRATEGY_APPEARANCE_TIME;
		
		faceConfig.detection.maxTrackedFaces = 1;
		faceConfig.landmarks.maxTrackedFaces = 1;
		faceConfig.pose.maxTrackedFaces = 1;
		
		PXCMFaceConfiguration.ExpressionsConfiguration expressionConfig = faceConfig.QueryExpressions();
		expressionConfig.Enable();
		expressionConfig.EnableAllExpressions();
		
		faceConfig.ApplyChanges();
		
		faceConfig.Dispose();
	}
	
	void OnDisable()
	{
		// Each object is disposed and nulled, so a second call does nothing. Since only Awake
		// creates them, a re-enabled component stays idle.
		if(m_dataSmoothing != null) 
		{
			m_dataSmoothing.Dispose();
			m_dataSmoothing = null;
		}
		if(m_smoother2d != null) 
		{
			m_smoother2d.Dispose();
			m_smoother2d = null;
		}
		
		if(m_senseManager != null)
		{
			m_senseManager.Dispose();
			m_senseManager = null;
		}
	}
	
	void Update () 
	{
		if(m_senseManager == null) 
		{
			return;
		}
		
		// false means do not wait for every stream; on any non-success status the whole frame is
		// skipped.
		var sts = m_senseManager.AcquireFrame(false);
		if(sts != pxcmStatus.PXCM_STATUS_NO_ERROR) 
		{
			return;
		}
		
		// Change Reader Here
		ProcessHands();
		
		// Change Reader Here
		ProcessFace();
		
		m_senseManager.ReleaseFrame();
	}
	
	private void ProcessHands () 
	{
		PXCMHandModule handModule = m_senseManager.QueryHand();
		if(handModule != null) 
		{
			PXCMHandData handData = handModule.CreateOutput();
			if(handData != null) 
			{
				
				ProcessPosition(handData);
				ProcessGestures(handData);
				
				handData.Dispose();
			}
			
			handModule.Dispose();
		}
	}
	
	private void ProcessPosition(PXCMHandData handsData) 
	{
		// Set first, so if no hand or no wrist point is found, previous equals current.
		m_previousPosition = m_worldPosition;
		
		PXCMHandData.IHand hand;
		PXCMPoint3DF32 closest3D;
		PXCMPointF32 closest2D;
		if(GetClosestHand(handsData, out hand) && GetHandCenter(hand, out closest3D, out closest2D)) 
		{
			m_smoother2d.AddSample(closest2D);
			PXCMPointF32 smoothed2D = m_smoother2d.GetSample();
			// Normalises the smoothed image point by the depth size, mirrors x and scales it to
			// the screen. Example: depth 640×480, point (160,120), screen 1920×1080 and factor 0.5
			// give x = 0.75·960 = 720 and y = 0.25·(−540) = −135.
			float x = (1.0f - smoothed2D.x / m_depthSizeX);
			float y = smoothed2D.y / m_depthSizeY;
			x *= Screen.width * m_scaleFactor;
			y *= -Screen.height * m_scaleFactor;
			
			// Before a depth size is known the division gives an infinity of either sign or NaN.
			if(!float.IsInfinity(x) && !float.IsNaN(x) && !float.IsInfinity(y) && !float.IsNaN(y)
			   && x < Screen.width &&  y < Screen.height )
			{
				// z = 10 puts the point 10 units in front of the camera. The offset is added in
				// world space, and Predict(1) gives the reported position.
				m_handPosition.Update(m_camera.ScreenToWorldPoint(new Vector3(x, y, 10.0f)) + m_offset);
				m_worldPosition = m_handPosition.Predict(1);
			}
			else
			{
				Debug.Log("x " + x + " y " + y);
			}
			
		}
	}
	
	private bool GetClosestHand(PXCMHandData handsData, out PXCMHandData.IHand hand) 
	{
		bool ret = false;
		hand = null;
		
		handsData.Update();
		if(0 < handsData.QueryNumberOfHands()) 
		{
			// Index 0 in near-to-far order is the hand closest to the camera.
			ret = pxcmStatus.PXCM_STATUS_NO_ERROR == handsData.QueryHandData(PXCMHandData.AccessOrderType.ACCESS_ORDER_NEAR_TO_FAR, 0, out hand);
		}
		
		return ret;
	}
	
	
	
	private bool GetHandCenter(PXCMHandData.IHand hand, out PXCMPoint3DF32 closest3D, out PXCMPointF32 closest2D) 
	{
		PXCMHandData.JointData jointData;
		bool ret = false;
		closest3D = new PXCMPoint3DF32();
		closest2D = new PXCMPointF32();
		
		// Uses the wrist joint; if the wrist is not tracked, it returns false with zeroed points.
		pxcmStatus status = hand.QueryTrackedJoint(PXCMHandData.JointType.JOINT_WRIST, out jointData);
		if(status == pxcmStatus.PXCM_STATUS_NO_ERROR) 
		{
			closest3D = jointData.positionWorld;
			closest2D.x = jointData.positionImage.x;
			closest2D.y = jointData.positionImage.y;
			
			ret = true;
		}
		
		return ret;
	}
	
	
	
	
	private void ProcessGestures(PXCMHandData hands) 
	{
		// Counts in-progress V signs and thumbs-ups in this frame's fired gestures. Tap, Swipe and
		// Grab set their events on START, and Grab also on END.
		int nGestures = hands.QueryFiredGesturesNumber();
		
		
		int vCount = 0;
		int thumbsUpCount = 0;
		
		
		if(0 != nGestures) 
		{
			for(int i=0; i<nGestures; ++i) 
			{
				PXCMHandData.GestureData gestureData = new PXCMHandData.GestureData();
				if(hands.QueryFiredGestureData(i, out gestureData) == pxcmStatus.PXCM_STATUS_NO_ERROR)
				{
					switch (RSUnityToolkit.MCTTypes.GetGesture(gestureData.name))
					{
					case RSUnityToolkit.MCTTypes.RSUnityToolkitGestures.Grab:
						
						switch (gestureData.state)
						{
						case PXCMHandData.GestureStateType.GESTURE_STATE_START:
							m_events[EGestureEvent.OrbitTriggered] = true;
							break;
						case PXCMHandData.GestureStateType.GESTURE_STATE_END:
							m_events[EGestureEvent.OrbitReleased] = true;
							break;
						}
						break;
					case RSUnityToolkit.MCTTypes.RSUnityToolkitGestures.V_Sign:
						if(gestureData.state== PXCMHandData.GestureStateType.GESTURE_STATE_IN_PROGRESS)
						{
							vCount++;
						}
						break;
					case RSUnityToolkit.MCTTypes.RSUnityToolkitGestures.ThumbUp:
						if(gestureData.state == PXCMHandData.GestureStateType.GESTURE_STATE_IN_PROGRESS)
						{
							thumbsUpCount++;
						}
						break;
					case RSUnityToolkit.MCTTypes.RSUnityToolkitGestures.Tap:
						if(gestureData.state == PXCMHandData.GestureStateType.GESTURE_STATE_START)
						{
							m_events[EGestureEvent.Tap] = true;
						}
						Debug.Log("taaaaaaaaaaaaaaaaaaaaaaaap" +gestureData.state);
						break;
					case RSUnityToolkit.MCTTypes.RSUnityToolkitGestures.Swipe:
						if(gestureData.state == PXCMHandData.GestureStateType.GESTURE_STATE_START)
						{
							m_events[EGestureEvent.GoBack] = true;
							Debug.Log("swiiiiiiiiiiiiiiiieeeeeeeeeee");
						}
						break;
					}
				}
			}
		}
		
		// Called every frame, also with zero counts, so the cooldown timers keep advancing.
		VSignUpdate(vCount);
		ThumsUpUpdate (thumbsUpCount);
	}
	
	private void VSignUpdate(int vCount)
	{
		// Fires when two V signs are in progress at once. Example: count 2 sets m_vSignCount to 2,
		// elapsed to deltaTime, and sets MoodMode. Later frames take the else branch until 3 s
		// pass, then both reset to 0. If deltaTime is 0, elapsed stays 0 and this branch can fire
		// again.
		if(vCount >= 2 && m_vSignCount < 2 && m_vSignElapsed == 0)
		{
			m_vSignCount = vCount;
			
			m_vSignElapsed+= Time.deltaTime;
			m_events[EGestureEvent.MoodMode] = true;
		}
		else if(m_vSignCount > 0)
		{
			m_vSignElapsed+= Time.deltaTime;
			if(m_vSignElapsed >= m_vSignCooldown)
			{
				m_vSignElapsed = 0;
				m_vSignCount = 0;
			}
		}
	}
	
	private void ThumsUpUpdate(int thumbsUpCount)
	{
		// Same rule for two thumbs-ups, which set Visualization with its own 3 s cooldown.
		if(thumbsUpCount >= 2 && m_thumbsCount < 2 && m_thumbsElapsed == 0)
		{
			m_thumbsCount = thumbsUpCount;
			
			m_thumbsElapsed+= Time.deltaTime;
			m_events[EGestureEvent.Visualization] = true;
		}
		else if(m_thumbsCount > 0)
		{
			m_thumbsElapsed += Time.deltaTime;
			if(m_thumbsElapsed >= m_thumbsCooldown)
			{
				m_thumbsElapsed = 0;
				m_thumbsCount = 0;
			}
		}
	}
	
	private void ProcessFace () 
	{
		PXCMCapture.Sample sample = m_senseManager.QueryFaceSample();
		if((sample != null) && (sample.depth != null)) 
		{
			var depthInfo = sample.depth.info;
			
			// Stored for ProcessPosition. Hands are processed first, so this frame's size is used
			// on the next frame; before any depth sample, the size is 0.
			m_depthSizeX = depthInfo.width;
			m_depthSizeY = depthInfo.height;
		}
		
		ProcessLandmarks();
	}
	
	
	void OnGUI()
	{
		// Draws a 300×20 label at the bottom-left, empty while tracking is normal.
		GUI.Label(new Rect(10, Screen.height - 20, 300, 20), infoMessage);
	}
	
	
	private void ProcessLandmarks()
	{
		// m_faceData stays null when the face module was not available at start.
		if(m_faceData == null)
		{
			return;
		}
		m_faceData.Update();
		
		if(m_faceData.QueryNumberOfDetectedFaces() > 0)
		{
			PXCMFaceData.Face face = m_faceData.QueryFaceByIndex(0); //face object is located at index 0, because numberOfDetectedDaces > 0
			
			PXCMFaceData.LandmarksData landmarksLocationData = face.QueryLandmarks();
			if(landmarksLocationData != null)
			{
				PXCMFaceData.LandmarkPoint noseTipLandmark;
				
				//needed to obtain Point
				int singlePointAccessIndex = landmarksLocationData.QueryPointIndex(PXCMFaceData.LandmarkType.LANDMARK_NOSE_TIP);
				
				//Point is returned when return true
				if(landmarksLocationData.QueryPoint(singlePointAccessIndex, out noseTipLandmark ))
				{
					// Only nose tips with image confidence of at least 90 are stored; otherwise
					// the last position is kept. Values are camera image pixels with z = 0.
					if(noseTipLandmark.confidenceImage >= 90 )
					{
						PXCMPointF32 pos = noseTipLandmark.image;
						
						m_nosePosition.x = pos.x;
						m_nosePosition.y = pos.y;
						m_nosePosition.z = 0.0f;
					}
				}
				else
				{
					Debug.Log("nose not found :D");
				}
				
			}
		}
	}
}
