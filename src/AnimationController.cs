/*
 * Fades several materials in and out by tweening only their alpha with LeanTween, and drives the
 * moodFlux Animation through its Start, Loop and End clips. StartCoreAnimation sets inUse and
 * starting, then StartAction queues fade-in tweens, each with its own delay. StartLoopAnimation
 * waits out the Start clip, begins the loop and clears starting. StopAction plays End, reverses
 * the fades, and after the hexagon fade-out hides the caps and zeroes fanSpeed. The run counter
 * lets delayed coroutines from an earlier start quit.
 */
using UnityEngine;
using System.Collections;

public class AnimationController : MonoBehaviour {
	
	public float OuterRingFadeInDuration = 1.0f;
	public float OuterRingFadeOutDuration = 1.0f;
	public float outerRingFadeInDelay = 1.0f;
	public float outerRingFadeOutDelay = 1.0f;
	
	public GameObject OuterRing;
	
	public float HexagonsFadeInDuration = 1.0f;
	public float HexagonsFadeOutDuration = 1.0f;
	public float HexagonsFadeInDelay = 1.0f;
	public float HexagonsFadeOutDelay = 1.0f;
	
	public float HexagonsCapsFadeInDuration = 1.0f;
	public float HexagonsCapsFadeOutDuration = 1.0f;
	public float HexagonsCapsFadeInDelay = 1.0f;
	public float HexagonsCapsFadeOutDelay = 1.0f;
	
	public GameObject hexagonsGo;
	public GameObject hexCapsGo;
	public GameObject holoSphereGo;
	public float holoSphereFadeOutDelay = 1.0f;
	
	public Material hexagons;
	public Material hexagonsCaps;
	public Material holoSphere;
	public Material outerRingMaterial;
	
	public Color hexagonsColor = Color.white;
	public Color holoSphereColor = Color.white;
	public Color outerRingColor;
	public Color hexCapsColor;
	
	public GameObject buttonGlowGo;
	public Material buttonGlow;
	public Color buttonGlowColor = Color.white;
	public float buttonGlowFadeDuration;
	public float buttonGlowFadeInDelay;
	public float buttonGlowFadeOutDelay;
	
	/// <summary>
	/// Target alpha of the hexagon fade-in and starting alpha of its fade-out.
	/// holoSphereAlphaAmount does the same for the sphere, which uses the hexagon durations and
	/// fade-in delay.
	/// </summary>
	public float hexagonsAlphaAmount = 0.278431372549f;
	public float holoSphereAlphaAmount = 0.278431372549f;
	
	public GameObject clusterHoloGo;
	public Material clusterHolo;
	public Color clusterHolorColor;
	public float clusterHoloFadeDuration = 1.0f;
	public float clusterHoloFadeDelay = 1.0f;
	public float clusterHoloFadeOutDelay = 4.0f;
	
	public GameObject moodFlux;
	
	/// <summary>
	/// inUse holds from a start until StopAction runs. starting covers the Start clip, from
	/// StartCoreAnimation until StartLoopAnimation has waited its length.
	/// </summary>
	private bool inUse;
	private bool stopping;
	private bool starting;
	// Counts the starts, so that a coroutine left over from an earlier run does nothing.
	private int run;
	
	/// <summary>
	/// Static, so all instances share it: it is set to 1 on each start and to 0 once the hexagon
	/// stop fade has ended.
	/// </summary>
	public static float fanSpeed = 1.0f;

	// Use this for initialization
	void Awake () {

		// Caches the authored colors of these three materials so the fades change only alpha. The
		// sphere, glow and cluster colors come from the inspector, and Reset then zeroes all six
		// alphas.
		outerRingColor = outerRingMaterial.color;
		hexagonsColor = hexagons.color;	
		hexCapsColor = hexagonsCaps.color;
			
		hexCapsGo.SetActive(false);
			
		Reset();
		
		
	}
	
	private void StartAction() {
		
		
		outerRingColor = outerRingMaterial.color;
		
		
		// Raised before the coroutines start so that they capture the new value. Older coroutines
		// then see a mismatch and stop.
		run++;
		moodFlux.animation.Play("Start");
		StartCoroutine(StartLoopAnimation());
	
		LeanTween.value(buttonGlowGo, FadeButtonGlow, 0.0f, 1.0f, buttonGlowFadeDuration).setDelay(buttonGlowFadeInDelay);
		LeanTween.value(clusterHoloGo, FadeClusterHolo, 0.0f, 1.0f, clusterHoloFadeDuration).setDelay(clusterHoloFadeDelay);
		LeanTween.value(holoSphereGo, FadeHoloSphere, 0, holoSphereAlphaAmount, HexagonsFadeInDuration).setDelay(HexagonsFadeInDelay);
		LeanTween.value(OuterRing, FadeRing, 0, 1, OuterRingFadeInDuration).setDelay(outerRingFadeInDelay);	
		LeanTween.value(hexagonsGo, FadeHexagons, 0, hexagonsAlphaAmount, HexagonsFadeInDuration).setDelay(HexagonsFadeInDelay);	
		LeanTween.value(hexCapsGo, FadeHexagonsCaps, 0, 1, HexagonsCapsFadeInDuration).setDelay(HexagonsCapsFadeInDelay);
		// Activates the caps object when the hexagon fade begins. The caps' own tween follows
		// HexagonsCapsFadeInDelay.
		StartCoroutine(ActivateHexagonObj(true, HexagonsFadeInDelay, false));	
		fanSpeed = 1.0f;
	}
	
	private void StopAction() {
		if(inUse) {
			moodFlux.animation.PlayQueued("End");
			inUse = false;

			LeanTween.value(holoSphereGo, FadeHoloSphere, holoSphereAlphaAmount, 0, HexagonsFadeOutDuration).setDelay(holoSphereFadeOutDelay);
			LeanTween.value(OuterRing, FadeRing, 1, 0, OuterRingFadeOutDuration).setDelay(outerRingFadeOutDelay);	
			LeanTween.value(hexagonsGo, FadeHexagons, hexagonsAlphaAmount, 0, HexagonsFadeOutDuration).setDelay(HexagonsFadeOutDelay);
			LeanTween.value(hexCapsGo, FadeHexagonsCaps, 1, 0, HexagonsCapsFadeOutDuration).setDelay(HexagonsCapsFadeOutDelay);
			// With the default 1 s delay and 1 s duration, this hides the caps and zeroes fanSpeed
			// after 2 s, unless a new start has raised run in the meantime.
			StartCoroutine(ActivateHexagonObj(false, HexagonsFadeOutDelay+HexagonsFadeOutDuration, true));
		
			LeanTween.value(buttonGlowGo, FadeButtonGlow, 1.0f, 0.0f, buttonGlowFadeDuration).setDelay(buttonGlowFadeOutDelay);
			LeanTween.value(clusterHoloGo, FadeClusterHolo, 1.0f, 0.0f, clusterHoloFadeDuration).setDelay(clusterHoloFadeOutDelay);
		}
	}

	/// <summary>
	/// Color is a struct, so each LeanTween callback sets alpha on its cached copy and assigns the
	/// whole color back to the material.
	/// </summary>
	private void FadeClusterHolo(float value) {
		clusterHolorColor.a = value;
		clusterHolo.color = clusterHolorColor;
	}
	
	private void FadeButtonGlow(float value) {
		buttonGlowColor.a = value;
		buttonGlow.color = buttonGlowColor;
	}
	
	private void FadeHoloSphere(float value) {
		holoSphereColor.a = value;
		holoSphere.color = holoSphereColor;
	}
	
	
	private void FadeRing(float value) {
		outerRingColor.a = value;
		outerRingMaterial.color = outerRingColor;
	}

	private void FadeHexagons(float value) {
		hexagonsColor.a = value;
		hexagons.color = hexagonsColor;	
	}
	
	private void FadeHexagonsCaps(float value) {
		hexCapsColor.a = value;
		hexagonsCaps.color = hexCapsColor;	
	}
	
	private void Reset() {
		
		outerRingColor.a = 0;
		outerRingMaterial.color = outerRingColor;
				
		hexagonsColor.a = 0;
		hexagons.color = hexagonsColor;
			
		hexCapsColor.a = 0;
		hexagonsCaps.color = hexCapsColor;
		
		holoSphereColor.a = 0;
		holoSphere.color = holoSphereColor;
		
		buttonGlowColor.a = 0;
		buttonGlow.color = buttonGlowColor;
		
		clusterHolorColor.a = 0;
		clusterHolo.color = clusterHolorColor;
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public void StopCoreAnimation() {
		// Stop requests made during the Start clip are dropped, not deferred.
		if(!starting) {
			StopAction();
		}

	}
	
	public void StartCoreAnimation() {
		// Ignored while a run is active or still starting, so repeated calls do not stack tweens.
		if(!inUse && !starting) {
			inUse = true;
			starting = true;
			StartAction();
		}
	}
	
	
	IEnumerator StartLoopAnimation () {
	 
        // Only after the full Start clip length does starting clear, which lifts the stop guard.
        yield return new WaitForSeconds(moodFlux.animation["Start"].length);
     	StartCoroutine(LoopAnimation());
		starting = false;
    }
	
	/// <summary>
	/// Requeues itself after every clip length while inUse is true and no later start has begun.
	/// Clearing inUse ends the loop after the current pass.
	/// </summary>
	IEnumerator LoopAnimation () {
		int startedIn = run;
		// PlayQueued plays Loop after the current clip ends. The coroutine then waits one Loop
		// length before queueing again.
		moodFlux.animation.PlayQueued("Loop");
		yield return new WaitForSeconds(moodFlux.animation["Loop"].length);
	
		if(stopping == true) {
			StopAction();
			stopping = false;
			inUse = false;
		} else if(inUse && startedIn == run) {
			StartCoroutine(LoopAnimation());
		}
		
	}
	
	IEnumerator ActivateHexagonObj (bool val, float delay, bool stopFans) {
		int startedIn = run;
        yield return new WaitForSeconds(delay);
		// Quits if a later start began during the wait, so an old stop cannot hide the caps of a
		// new run.
		if(startedIn != run) {
			yield break;
		}
     	hexCapsGo.SetActive(val);
		if(stopFans ==true) {
			fanSpeed = 0.0f;
		}
    }
}
