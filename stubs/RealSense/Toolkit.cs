// Stand-in for the depth camera's Unity toolkit (namespace RSUnityToolkit): actions whose triggers
// succeed when all their rules hold this frame, the gesture rule, and the gesture name mapping.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RSUnityToolkit
{
	public static class MCTTypes
	{
		public enum RSUnityToolkitGestures { None, Grab, Tap, Swipe, V_Sign, ThumbUp }

		static Dictionary<RSUnityToolkitGestures, string> names = new Dictionary<RSUnityToolkitGestures, string>
		{
			{ RSUnityToolkitGestures.Grab, "grab" }, { RSUnityToolkitGestures.Tap, "tap" }, { RSUnityToolkitGestures.Swipe, "swipe" },
			{ RSUnityToolkitGestures.V_Sign, "v_sign" }, { RSUnityToolkitGestures.ThumbUp, "thumb_up" }
		};

		/// <summary>The SDK's name of a toolkit gesture.</summary>
		public static string GetGesture(RSUnityToolkitGestures gesture)
		{
			string name;
			return names.TryGetValue(gesture, out name) ? name : "";
		}

		/// <summary>The toolkit gesture of an SDK name; None for a name it does not know.</summary>
		public static RSUnityToolkitGestures GetGesture(string name)
		{
			foreach (KeyValuePair<RSUnityToolkitGestures, string> pair in names)
				if (pair.Value == name) return pair.Key;
			return RSUnityToolkitGestures.None;
		}
	}

	public abstract class BaseRule : MonoBehaviour
	{
		public abstract bool Evaluate();
	}

	/// <summary>Holds when the camera reports its gesture starting this frame.</summary>
	public class GestureDetectedRule : BaseRule
	{
		public MCTTypes.RSUnityToolkitGestures Gesture;

		public override bool Evaluate()
		{
			string name = MCTTypes.GetGesture(Gesture);
			return SenseCamera.Fired().Exists(g => g.name == name && g.state == PXCMHandData.GestureStateType.GESTURE_STATE_START);
		}
	}

	public class Trigger : MonoBehaviour
	{
		public BaseRule[] Rules;
		public bool Success;
	}

	public class EventTrigger : Trigger
	{
		[AttributeUsage(AttributeTargets.Class)]
		public class EventTriggerAtt : Attribute { }
	}

	public abstract class BaseAction : MonoBehaviour
	{
		public Trigger[] SupportedTriggers;

		public abstract string GetActionDescription();

		protected abstract void SetDefaultTriggers();

		public virtual void SetDefaultTriggerValues(int index, Trigger trigger) { }

		protected T AddHiddenComponent<T>() where T : Component, new()
		{
			return gameObject.AddComponent<T>();
		}

		/// <summary>Sets each trigger's Success when all its rules hold this frame.</summary>
		protected void ProcessAllTriggers()
		{
			foreach (Trigger trigger in SupportedTriggers)
				trigger.Success = trigger.Rules != null && trigger.Rules.Length > 0 && Array.TrueForAll(trigger.Rules, r => r.Evaluate());
		}

		void Start()
		{
			SetDefaultTriggers();
			for (int i = 0; i < SupportedTriggers.Length; i++) SetDefaultTriggerValues(i, SupportedTriggers[i]);
		}
	}
}
