using UnityEngine;

/// <summary>
/// Keeps the label's GUIText over its target on screen: each frame the label is placed at the
/// target's viewport point.
/// </summary>
public class ObjectLabel : MonoBehaviour {

	public Transform target;

	void Update () {
		if(target != null) {
			transform.position = Camera.main.WorldToViewportPoint(target.position);
		}
	}
}
