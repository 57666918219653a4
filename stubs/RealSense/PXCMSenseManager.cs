// Stand-in for the depth camera SDK's session and modules (the PXCM* types): the members that
// HandControl2 calls, answering from the simulated SenseCamera. It connects only when the host says
// a camera is attached.
using System;
using System.Collections.Generic;

public enum pxcmStatus
{
	PXCM_STATUS_ITEM_UNAVAILABLE = -3,
	PXCM_STATUS_NO_ERROR = 0
}

public struct PXCMPointF32
{
	public float x, y;

	public PXCMPointF32(float x, float y) { this.x = x; this.y = y; }
}

public struct PXCMPoint3DF32
{
	public float x, y, z;
}

public class PXCMSession
{
	public pxcmStatus CreateImpl<T>(out T instance) where T : class
	{
		// Any class type is created by reflection, even through a non-public constructor, and the
		// call never fails.
		instance = (T)Activator.CreateInstance(typeof(T), true);
		return pxcmStatus.PXCM_STATUS_NO_ERROR;
	}
}

public class PXCMSenseManager
{
	PXCMSession session = new PXCMSession();
	PXCMHandModule hand = new PXCMHandModule();
	PXCMFaceModule face = new PXCMFaceModule();
	bool initialized;

	public static PXCMSenseManager CreateInstance() { return new PXCMSenseManager(); }

	public pxcmStatus EnableHand() { return pxcmStatus.PXCM_STATUS_NO_ERROR; }

	public pxcmStatus EnableFace() { return pxcmStatus.PXCM_STATUS_NO_ERROR; }

	public PXCMSession QuerySession() { return session; }

	public PXCMHandModule QueryHand() { return hand; }

	public PXCMFaceModule QueryFace() { return face; }

	/// <summary>Fails when no camera is attached.</summary>
	public pxcmStatus Init()
	{
		initialized = SenseCamera.attached;
		return initialized ? pxcmStatus.PXCM_STATUS_NO_ERROR : pxcmStatus.PXCM_STATUS_ITEM_UNAVAILABLE;
	}

	public bool IsConnected() { return initialized && SenseCamera.attached; }

	/// <summary>Delivers the pending hand alerts to the subscribed handler.</summary>
	public pxcmStatus AcquireFrame(bool ifall)
	{
		// Returns at once instead of waiting for a frame as the SDK's AcquireFrame does; pending
		// alerts go to the handler here.
		if (!IsConnected()) return pxcmStatus.PXCM_STATUS_ITEM_UNAVAILABLE;
		foreach (PXCMHandData.AlertType label in SenseCamera.alerts.ToArray())
			if (hand.alertHandler != null) hand.alertHandler(new PXCMHandData.AlertData { label = label });
		SenseCamera.alerts.Clear();
		return pxcmStatus.PXCM_STATUS_NO_ERROR;
	}

	public void ReleaseFrame() { }

	public PXCMCapture.Sample QueryFaceSample()
	{
		// The depth image carries only its size and no pixel data.
		PXCMImage depth = new PXCMImage();
		depth.info.width = SenseCamera.depthWidth;
		depth.info.height = SenseCamera.depthHeight;
		return new PXCMCapture.Sample { depth = depth };
	}

	public void Dispose() { }
}

public class PXCMCapture
{
	public class Sample
	{
		public PXCMImage depth;
	}
}

public class PXCMImage
{
	public struct ImageInfo
	{
		public int width, height;
	}

	public ImageInfo info;
}

/// <summary>Smoother2D averages its last samples, the newest weighing most.</summary>
public class PXCMDataSmoothing
{
	public class Smoother2D
	{
		internal int count;
		List<PXCMPointF32> samples = new List<PXCMPointF32>();

		public void AddSample(PXCMPointF32 sample)
		{
			samples.Add(sample);
			if (samples.Count > count) samples.RemoveAt(0);
		}

		public PXCMPointF32 GetSample()
		{
			float x = 0, y = 0, total = 0;
			for (int i = 0; i < samples.Count; i++)
			{
				x += samples[i].x * (i + 1);
				y += samples[i].y * (i + 1);
				total += i + 1;
			}
			return total == 0 ? new PXCMPointF32() : new PXCMPointF32(x / total, y / total);
		}

		public void Dispose() { }
	}

	public Smoother2D Create2DWeighted(int weightsNumber)
	{
		return weightsNumber > 0 ? new Smoother2D { count = weightsNumber } : null;
	}

	public void Dispose() { }
}
