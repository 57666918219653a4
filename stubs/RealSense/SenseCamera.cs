// Stand-in for the depth camera device: one simulated camera that the host feeds with the nearest
// hand's wrist image point, the gestures fired in the next frame, the nose tip and hand alerts.
// Its depth image is 640x480. The SDK stand-in (PXCM*.cs) and the toolkit stand-in read it.
using System.Collections.Generic;
using UnityEngine;

public static class SenseCamera
{
	public static bool attached;
	public static PXCMPointF32? wrist;
	public static PXCMPointF32? nose;
	public static int noseConfidence = 100;
	public const int depthWidth = 640, depthHeight = 480;
	internal static List<PXCMHandData.GestureData> fired = new List<PXCMHandData.GestureData>();
	internal static List<PXCMHandData.AlertType> alerts = new List<PXCMHandData.AlertType>();
	static int firedFrame;

	public static void Reset()
	{
		attached = false;
		wrist = nose = null;
		noseConfidence = 100;
		fired.Clear();
		alerts.Clear();
	}

	/// <summary>The gesture is reported by the given number of hands in the next frame only.</summary>
	public static void Fire(string name, PXCMHandData.GestureStateType state, int hands)
	{
		if (firedFrame != Engine.frameCount) fired.Clear();
		firedFrame = Engine.frameCount;
		for (int i = 0; i < hands; i++) fired.Add(new PXCMHandData.GestureData { name = name, state = state });
	}

	internal static List<PXCMHandData.GestureData> Fired()
	{
		return attached && firedFrame == Engine.frameCount ? fired : new List<PXCMHandData.GestureData>();
	}

	/// <summary>Delivered to the subscribed handler when the next frame is acquired.</summary>
	public static void Alert(PXCMHandData.AlertType label)
	{
		alerts.Add(label);
	}
}
