/*
 * Plays a one-shot sequence by chaining LeanTween completion callbacks: four clusters slide from
 * fixed corner positions to their parent's origin, Holo_Ring turns a quarter, spins, turns again,
 * and then the clusters slide back. The shared counter completedTweens makes each four-tween stage
 * wait for all four callbacks before the next stage starts.
 */
using UnityEngine;
using System;

/// <summary>
/// Pairs an integer id with an arbitrary data object.
/// </summary>
public class LTEvent {
	public int id;
	public object data;
	public LTEvent( int id, object data){
		this.id = id;
		this.data = data;
	}
}

public class CoreAnimatorScript : MonoBehaviour {

	/// <summary>
	/// Shared by Step1 and End; it is reset to 0 on reaching 4, so each stage counts from zero.
	/// </summary>
	private int completedTweens;

	//COMECA AQUI!!!
	private void Start () {
		// The start positions are the corners of a square at ±0.0995 in x and y and 0.1185 in z;
		// Step4 moves the clusters back to these same values.
		GameObject.Find ("Memory Cluster01").transform.localPosition = new Vector3(.0995f, -.0995f, .1185f);
		GameObject.Find ("Memory Cluster02").transform.localPosition = new Vector3(-.0995f, -.0995f, .1185f);
		GameObject.Find ("Memory Cluster03").transform.localPosition = new Vector3(-.0995f, .0995f, .1185f);
		GameObject.Find ("Memory Cluster04").transform.localPosition = new Vector3(.0995f, .0995f, .1185f);
		Begin(); // comeca aqui!!
	}

	private void Update () {
	}

	private void RotateInnerProjection(){}

	//PARTE 1
	private void Begin(){
		LeanTween.moveLocal(GameObject.Find ("Memory Cluster01"),Vector3.zero,2f).setEase(LeanTweenType.easeInOutQuad).setDelay(0.0f).setOnComplete(Step1);
		LeanTween.moveLocal(GameObject.Find ("Memory Cluster02"),Vector3.zero,2f).setEase(LeanTweenType.easeInOutQuad).setDelay(0.0f).setOnComplete(Step1);
		LeanTween.moveLocal(GameObject.Find ("Memory Cluster03"),Vector3.zero,2f).setEase(LeanTweenType.easeInOutQuad).setDelay(0.0f).setOnComplete(Step1);
		LeanTween.moveLocal(GameObject.Find ("Memory Cluster04"),Vector3.zero,2f).setEase(LeanTweenType.easeInOutQuad).setDelay(0.0f).setOnComplete(Step1);
		RotateInnerProjection ();
	}
	
	//PARTE 1
	private void Step1()
	{
		completedTweens++;
		// Only the fourth callback goes on, so the ring rotation starts once rather than four
		// times.
		if(completedTweens == 4)
		{
			completedTweens = 0;
			LeanTween.rotateAroundLocal (GameObject.Find ("Holo_Ring"), Vector3.right,90f,3f).setEase(LeanTweenType.easeInOutQuad).setDelay(0.0f).setOnComplete(Step2);
		}
	}
	
	//PARTE 2
	private void Step2()
	{
		// -18000 degrees over 10 seconds is 50 full turns about the local up axis.
		LeanTween.rotateAroundLocal (GameObject.Find ("Holo_Ring"), Vector3.up,-18000f,10f).setEase(LeanTweenType.easeInOutQuad).setDelay(0.0f).setOnComplete(Step3);
	}
	
	//PARTE 3
	private void Step3()
	{
		// The product joins a 180-degree turn about up with a 90-degree turn about right;
		// ToAngleAxis reduces it to one axis and angle, so a single rotateAroundLocal tween can
		// apply it.
		Quaternion rotation = Quaternion.AngleAxis(180, Vector3.up) * Quaternion.AngleAxis(90, Vector3.right);
		float angle; Vector3 axis; rotation.ToAngleAxis(out angle, out axis);
		LeanTween.rotateAroundLocal (GameObject.Find ("Holo_Ring"), axis,angle,3f).setEase(LeanTweenType.easeInOutQuad).setDelay(0.0f).setOnComplete(Step4);
	}

	//PARTE 4
	private void Step4()
	{
		LeanTween.moveLocal(GameObject.Find ("Memory Cluster01"),new Vector3(.0995f, -.0995f, .1185f),2f).setEase(LeanTweenType.easeInOutQuad).setDelay(0.0f).setOnComplete(End);
		LeanTween.moveLocal(GameObject.Find ("Memory Cluster02"),new Vector3(-.0995f, -.0995f, .1185f),2f).setEase(LeanTweenType.easeInOutQuad).setDelay(0.0f).setOnComplete(End);
		LeanTween.moveLocal(GameObject.Find ("Memory Cluster03"),new Vector3(-.0995f, .0995f, .1185f),2f).setEase(LeanTweenType.easeInOutQuad).setDelay(0.0f).setOnComplete(End);
		LeanTween.moveLocal(GameObject.Find ("Memory Cluster04"),new Vector3(.0995f, .0995f, .1185f),2f).setEase(LeanTweenType.easeInOutQuad).setDelay(0.0f).setOnComplete(End);
	}
	
	//PARTE 5 - A ANIMACAO JAH TEM UM FIM
	private void End()
	{
		completedTweens++;
		// End only resets the counter, and no further step follows.
		if(completedTweens == 4)
		{
			completedTweens = 0;
		}
	}


}
