// Stand-in for the depth camera SDK's hand tracking (PXCMHandModule, PXCMHandConfiguration,
// PXCMHandData): one hand, its wrist joint, fired gestures and alerts, read from SenseCamera.
using System.Collections.Generic;

public class PXCMHandModule
{
	internal HashSet<string> gestures = new HashSet<string>();
	internal PXCMHandConfiguration.OnFiredAlertDelegate alertHandler;

	public PXCMHandConfiguration CreateActiveConfiguration() { return new PXCMHandConfiguration { module = this }; }

	public PXCMHandData CreateOutput() { return new PXCMHandData { module = this }; }

	public void Dispose() { }
}

public class PXCMHandConfiguration
{
	public delegate void OnFiredAlertDelegate(PXCMHandData.AlertData data);

	internal PXCMHandModule module;

	public pxcmStatus EnableGesture(string gestureName, bool continuousGesture)
	{
		module.gestures.Add(gestureName);
		return pxcmStatus.PXCM_STATUS_NO_ERROR;
	}

	/// <summary>
	/// In this stub, alerts reach a subscribed handler whether or not this is called.
	/// </summary>
	public pxcmStatus EnableAllAlerts() { return pxcmStatus.PXCM_STATUS_NO_ERROR; }

	public pxcmStatus SubscribeAlert(OnFiredAlertDelegate alertHandler)
	{
		module.alertHandler = alertHandler;
		return pxcmStatus.PXCM_STATUS_NO_ERROR;
	}

	public pxcmStatus ApplyChanges() { return pxcmStatus.PXCM_STATUS_NO_ERROR; }

	public void Dispose() { }
}

public class PXCMHandData
{
	public enum AccessOrderType { ACCESS_ORDER_NEAR_TO_FAR }

	public enum JointType { JOINT_WRIST }

	public enum GestureStateType { GESTURE_STATE_START, GESTURE_STATE_IN_PROGRESS, GESTURE_STATE_END }

	public enum AlertType
	{
		ALERT_HAND_DETECTED, ALERT_HAND_NOT_DETECTED, ALERT_HAND_TRACKED, ALERT_HAND_NOT_TRACKED,
		ALERT_HAND_CALIBRATED, ALERT_HAND_INSIDE_BORDERS, ALERT_HAND_OUT_OF_BORDERS, ALERT_HAND_TOO_CLOSE, ALERT_HAND_TOO_FAR
	}

	public struct AlertData
	{
		public AlertType label;
	}

	public struct GestureData
	{
		public string name;
		public GestureStateType state;
	}

	public struct JointData
	{
		public PXCMPoint3DF32 positionWorld, positionImage;
	}

	public interface IHand
	{
		pxcmStatus QueryTrackedJoint(JointType label, out JointData data);
	}

	class Hand : IHand
	{
		internal PXCMPointF32 wrist;

		/// <summary>
		/// The label is ignored and only the image x and y are set, with z and positionWorld left
		/// zero; the SDK fills both positions for the requested joint.
		/// </summary>
		public pxcmStatus QueryTrackedJoint(JointType label, out JointData data)
		{
			data = new JointData();
			data.positionImage.x = wrist.x;
			data.positionImage.y = wrist.y;
			return pxcmStatus.PXCM_STATUS_NO_ERROR;
		}
	}

	internal PXCMHandModule module;
	List<IHand> hands = new List<IHand>();
	List<GestureData> gestures = new List<GestureData>();

	/// <summary>Takes the camera's current hand and this frame's gestures that the module enabled.</summary>
	public pxcmStatus Update()
	{
		hands.Clear();
		if (SenseCamera.attached && SenseCamera.wrist.HasValue) hands.Add(new Hand { wrist = SenseCamera.wrist.Value });
		gestures = SenseCamera.Fired().FindAll(g => module.gestures.Contains(g.name));
		return pxcmStatus.PXCM_STATUS_NO_ERROR;
	}

	public int QueryNumberOfHands() { return hands.Count; }

	public pxcmStatus QueryHandData(AccessOrderType accessOrder, int index, out IHand handData)
	{
		handData = index < hands.Count ? hands[index] : null;
		return handData != null ? pxcmStatus.PXCM_STATUS_NO_ERROR : pxcmStatus.PXCM_STATUS_ITEM_UNAVAILABLE;
	}

	public int QueryFiredGesturesNumber() { return gestures.Count; }

	public pxcmStatus QueryFiredGestureData(int index, out GestureData gestureData)
	{
		gestureData = index < gestures.Count ? gestures[index] : new GestureData();
		return index < gestures.Count ? pxcmStatus.PXCM_STATUS_NO_ERROR : pxcmStatus.PXCM_STATUS_ITEM_UNAVAILABLE;
	}

	public void Dispose() { }
}
