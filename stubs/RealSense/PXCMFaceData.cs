// Stand-in for the depth camera SDK's face tracking (PXCMFaceModule, PXCMFaceConfiguration,
// PXCMFaceData): one face whose nose tip landmark comes from SenseCamera. The settings are kept but
// change nothing.
public class PXCMFaceModule
{
	public PXCMFaceConfiguration CreateActiveConfiguration() { return new PXCMFaceConfiguration(); }

	public PXCMFaceData CreateOutput() { return new PXCMFaceData(); }

	public void Dispose() { }
}

public class PXCMFaceConfiguration
{
	public enum SmoothingLevelType { SMOOTHING_DISABLED }

	public enum TrackingStrategyType { STRATEGY_APPEARANCE_TIME }

	public class TrackingConfiguration
	{
		public bool isEnabled;
		public SmoothingLevelType smoothingLevel;
		public int maxTrackedFaces;
	}

	public class ExpressionsConfiguration
	{
		public void Enable() { }

		public void EnableAllExpressions() { }
	}

	public TrackingConfiguration detection = new TrackingConfiguration(), landmarks = new TrackingConfiguration(), pose = new TrackingConfiguration();
	public TrackingStrategyType strategy;
	ExpressionsConfiguration expressions = new ExpressionsConfiguration();

	public pxcmStatus Update() { return pxcmStatus.PXCM_STATUS_NO_ERROR; }

	public void DisableAllAlerts() { }

	public ExpressionsConfiguration QueryExpressions() { return expressions; }

	public pxcmStatus ApplyChanges() { return pxcmStatus.PXCM_STATUS_NO_ERROR; }

	public void Dispose() { }
}

public class PXCMFaceData
{
	public enum LandmarkType { LANDMARK_NOSE_TIP }

	public struct LandmarkPoint
	{
		public int confidenceImage;
		public PXCMPointF32 image;
	}

	public class LandmarksData
	{
		internal LandmarkPoint noseTip;

		public int QueryPointIndex(LandmarkType name) { return (int)name; }

		/// <summary>
		/// Any index gets the nose tip in point, and only the nose tip index reports success.
		/// </summary>
		public bool QueryPoint(int index, out LandmarkPoint point)
		{
			point = noseTip;
			return index == (int)LandmarkType.LANDMARK_NOSE_TIP;
		}
	}

	public class Face
	{
		internal LandmarksData landmarks = new LandmarksData();

		public LandmarksData QueryLandmarks() { return landmarks; }
	}

	Face face;

	/// <summary>A face is detected while the camera reports a nose tip.</summary>
	public pxcmStatus Update()
	{
		face = null;
		if (SenseCamera.attached && SenseCamera.nose.HasValue)
		{
			face = new Face();
			face.landmarks.noseTip = new LandmarkPoint { confidenceImage = SenseCamera.noseConfidence, image = SenseCamera.nose.Value };
		}
		return pxcmStatus.PXCM_STATUS_NO_ERROR;
	}

	public int QueryNumberOfDetectedFaces() { return face == null ? 0 : 1; }

	/// <summary>
	/// This stub ignores the index and returns the single face or null, unlike the SDK, which
	/// returns the face at that index.
	/// </summary>
	public Face QueryFaceByIndex(int index) { return face; }
}
