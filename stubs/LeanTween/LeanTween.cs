// Stand-in for the LeanTween tweening library: moveLocal, rotateAroundLocal and value tweens with
// delay, ease and completion callback, advanced every frame by a hidden scene object.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType { linear, easeInOutQuad }

public class LTDescr
{
	internal float delay, duration, elapsed;
	internal LeanTweenType ease = LeanTweenType.linear;
	internal Action<float> apply;
	internal Action onComplete;

	public LTDescr setEase(LeanTweenType ease) { this.ease = ease; return this; }

	public LTDescr setDelay(float delay) { this.delay = delay; return this; }

	public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }

	/// <summary>Advances by one step; true once the tween has ended.</summary>
	internal bool Step(float dt)
	{
		if (delay > 0) { delay -= dt; return false; }
		elapsed += dt;
		float t = duration <= 0 ? 1 : Mathf.Clamp(elapsed / duration, 0, 1);
		if (ease == LeanTweenType.easeInOutQuad) t = t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
		apply(t);
		return elapsed >= duration;
	}
}

public class LeanTween : MonoBehaviour
{
	List<LTDescr> tweens = new List<LTDescr>();

	static LTDescr Add(float duration, Action<float> apply)
	{
		GameObject host = GameObject.Find("~LeanTween") ?? new GameObject("~LeanTween");
		LeanTween runner = host.GetComponent<LeanTween>() ?? host.AddComponent<LeanTween>();
		LTDescr d = new LTDescr { duration = duration, apply = apply };
		runner.tweens.Add(d);
		return d;
	}

	public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
	{
		Transform t = gameObject.transform;
		Vector3? from = null;
		return Add(time, f => { from = from ?? t.localPosition; t.localPosition = from.Value + (to - from.Value) * f; });
	}

	/// <summary>Turns the object by the given degrees about an axis of its own local frame.</summary>
	public static LTDescr rotateAroundLocal(GameObject gameObject, Vector3 axis, float add, float time)
	{
		Transform t = gameObject.transform;
		Quaternion? from = null;
		return Add(time, f => { from = from ?? t.localRotation; t.localRotation = from.Value * Quaternion.AngleAxis(add * f, axis); });
	}

	public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
	{
		return Add(time, f => callOnUpdate(from + (to - from) * f));
	}

	void Update()
	{
		foreach (LTDescr d in tweens.ToArray())
		{
			if (!d.Step(Time.deltaTime)) continue;
			tweens.Remove(d);
			if (d.onComplete != null) d.onComplete();
		}
	}
}
