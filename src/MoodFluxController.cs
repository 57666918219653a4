/*
 * Drives a music browser built around a central core. On startup it plays an intro sequence and
 * shows nodes for genres; grabbing a node drills down to bands and then songs. A separate mood
 * mode shows the player's playlist, and a visualizer mode zooms the camera. Input arrives through
 * InputManager events wired in Start and, once Space toggles it, an on-screen button panel; both
 * call the same handlers. A view change collapses the current nodes into the controller, destroys
 * them, has SongNodeGenerator build the next set and flies that set to its default positions. The
 * coroutines share isAnimating so only one node animation runs at a time, while
 * startStopAnimationInProgress marks the intro and shutdown sequences.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MoodFluxController : MonoBehaviour {

	/// <summary>
	/// Orbit sensitivities: each frame's input delta is multiplied by these and by 0.02, so a delta
	/// of 5 at speed 10 turns the yaw by 1 degree.
	/// </summary>
	public float m_xSpeed = 10.0f, m_ySpeed = 20.0f;
	/// <summary>
	/// Pitch limits in degrees passed to ClampAngle; the defaults let the orbit tilt 20 degrees
	/// either way.
	/// </summary>
	public int yMinLimit = -20, yMaxLimit = 20;
	/// <summary>
	/// zoomDampening scales the per-frame Slerp toward the orbit target, and nodeMoveSpeed is the
	/// units per second that nodes travel in MoveTowards and Translate.
	/// </summary>
	public float zoomDampening = 5.0f, nodeMoveSpeed = 10.0f;
	/// <summary>
	/// visualizerAnimationSpeed is the field of view change in degrees per second;
	/// visualizerFieldOfView is the zoomed-in value, and startFoV is the value before the intro and
	/// after shutdown.
	/// </summary>
	public float visualizerAnimationSpeed = 10.0f, visualizerFieldOfView = 20.0f, startFoV = 40.0f;
	/// <summary>
	/// Seconds to wait after the aura appears before the nodes fly out.
	/// </summary>
	public int generateNodesDelay = 2;
	/// <summary>
	/// Target _RimBrightness values that the intro fades each layer up to and that shutdown fades
	/// them down from.
	/// </summary>
	public float outerLayerBrightness = 35.0f, middleLayerBrightness = 20.0f, innerLayerBrightness = 35.0f;
	/// <summary>
	/// Durations in seconds for each layer fade, the core rotations and hue transitions;
	/// huePlayingSpeed is hue units per second while music plays.
	/// </summary>
	public float layerFadeTime = 2.0f, coreButtonRotationDuration = 3.0f, genreHueTransition = 3.0f, huePlayingSpeed = 10.0f;
	/// <summary>
	/// World z at or beyond which CheckIfNodeIsBehind hides a node's label.
	/// </summary>
	public float hideTextZ = 10.0f;

	private Transform referenceCamera;

	private MoodFluxPlayer moodFluxPlayer;
	/// <summary>
	/// Accumulated yaw and pitch in degrees; the quaternions below hold the orbit target and the
	/// slerped step toward it.
	/// </summary>
	private float xDeg, yDeg;
	private Quaternion currentRotation;
	private Quaternion desiredRotation;
	private Quaternion rotation;

	private SongNodeGenerator songNodeGenerator;
	private Ray ray;
	private GameObject m_grabbedObject;
	/// <summary>
	/// Set when the intro starts rather than when the nodes arrive; Update uses it to start
	/// InitializeMoodFlux once, and the input handlers wait for it.
	/// </summary>
	private bool nodesMovedToPositions;
	private bool m_isMoodMode;
	private bool visualizerMode;
	private InputManager m_input;
	private bool m_isCoreGrabbed;
	/// <summary>
	/// Set by MoveToPosition when a grabbed node reaches the core; Update consumes and clears it.
	/// </summary>
	private bool m_transitionFinished;
	/// <summary>
	/// Where the grabbed node sat, so it can fly back after its song starts playing.
	/// </summary>
	private Vector3 m_originalPosition;

	/// <summary>
	/// Which level the nodes show, and the node data that led there; the Bands and Songs views read
	/// Genre and Artist from this context.
	/// </summary>
	private ViewType currentView;
	private SongData currentViewContext;
	/// <summary>
	/// Set when MoodTransition had to rebuild the playlist, telling ExecuteViewTransition to pass
	/// true to PlayPlaylist once.
	/// </summary>
	private bool moodSongsReinitialized;

	/// <summary>
	/// Guard shared by the node coroutines: most give up when it is set, while the first
	/// MoveToPosition overload waits for it to clear.
	/// </summary>
	private bool isAnimating;

	/// <summary>
	/// Camera field of view from the scene, restored after the intro and when leaving visualizer
	/// mode.
	/// </summary>
	private float defaultFieldOfView;

	private bool m_isOrbiting;

	/// <summary>
	/// Core rotation at launch; the intro turns the core to identity and shutdown turns it back to
	/// this.
	/// </summary>
	private Quaternion initialCoreRotation;

	private HSVScript hueScript;
	/// <summary>
	/// Hue targets keyed by genre name, used when entering a genre's bands view while no music
	/// plays; a genre missing from the map keeps the current hue.
	/// </summary>
	private Dictionary<string, float> genreHueMap;
	private bool hueAscending;

	/// <summary>
	/// True from the start of the intro until the nodes settle in MoveNodesToPositions, and again
	/// during shutdown; it blocks orbiting, mood mode, hue cycling and label checks.
	/// </summary>
	private bool startStopAnimationInProgress;
	/// <summary>
	/// Toggled with Space to show the OnGUI button panel.
	/// </summary>
	private bool guiEnabled;

	void Awake() {
	}

	// Use this for initialization
	void Start () {
		EmotionManager emotionManager = GetComponent<EmotionManager>();

        // The player is handed an AudioSource created on the main camera.
        AudioSource audioSource = Camera.main.gameObject.AddComponent<AudioSource>();
        this.moodFluxPlayer = new MoodFluxPlayer(audioSource, emotionManager);
		this.songNodeGenerator = GetComponent<SongNodeGenerator>();

		// generate starting nodes
		List<SongData> genreList = PlayerUtil.GetAllGenreDatas(moodFluxPlayer.LibrarySongs);
		// Genre nodes are built here, but they only move to their default positions when
		// InitializeMoodFlux flies them out.
		songNodeGenerator.GenerateSongNodes(genreList);

		currentView = ViewType.Genres;

		nodesMovedToPositions = false;
		m_isMoodMode = false;
		visualizerMode = false;

		m_input = GetComponent<InputManager>();
		if(m_input != null) {
			// Orbit changes are ignored before the intro and during any animation, so a drag can't
			// begin mid-transition.
			m_input.OnOrbit += ((isOrbiting) => {
				if(nodesMovedToPositions && !isAnimating && !startStopAnimationInProgress)
					m_isOrbiting = isOrbiting;
			});

			m_input.OnMoodChange += (() => {
				OnMoodMode();
			});

			m_input.OnVisualization += (() => {
				OnVisualizationMode();
			});

			m_input.OnGoBack += (() => {
				GoBack();	
			});

			// Play/pause is only honoured after the intro has begun and while a current song
			// exists.
			m_input.OnPlayPause += (() => {
				if(nodesMovedToPositions) {
					Debug.Log("playpause");

					if(moodFluxPlayer.CurrentSong != null) {
						if (moodFluxPlayer.isPlaying()) {
							moodFluxPlayer.Pause();
						} else {
							moodFluxPlayer.Play();
						}
					}


				}
			});

			m_input.OnPlayNextPrev += ((playNext) => {
				if(playNext) {
					PlayNextMoodSong();

				} else {
					moodFluxPlayer.PlayPrevious();
				}
			});

			// When isPlaying is true, the node is grabbed: only an object tagged Node is taken,
			// and only when no grab is pending. It flies to the core, or to the world origin if no
			// Core exists, and Update finishes the grab. When isPlaying is false, the node is
			// removed, but only in mood mode.
			m_input.OnPlayRemove += ((isPlaying, obj) => {
				if(isPlaying) {
					if(m_grabbedObject == null && obj.tag.Equals("Node")) {
						m_grabbedObject = obj;
						GameObject core = GameObject.FindWithTag("Core");
						Vector3 c_position = (core != null) ? core.transform.position : Vector3.zero;

						m_originalPosition = m_grabbedObject.transform.position;

						StartCoroutine(MoveToPosition(m_grabbedObject, c_position,true));
					}

				} else {
					if(m_isMoodMode) {
						RemoveNode(obj);	
					}

				}
			});
		} else {
			Debug.LogError("you little fucker. You should have an input manager on this game object");
		}

		// camera stuff
		defaultFieldOfView = Camera.main.fieldOfView;
		Camera.main.fieldOfView = startFoV;

		// The core's rotation is recorded for shutdown, and the aura and all three layers start
		// dark; brightness is set on shared materials, so every renderer using them changes too.
		initialCoreRotation = GameObject.FindGameObjectWithTag ("CoreBody").transform.rotation;
		GameObject.FindGameObjectWithTag ("CoreAura").renderer.enabled = false;
		GameObject.FindGameObjectWithTag ("InnerLayer").renderer.sharedMaterial.SetFloat ("_RimBrightness", 0.0f);
		GameObject.FindGameObjectWithTag ("MiddleLayer").renderer.sharedMaterial.SetFloat ("_RimBrightness", 0.0f);
		GameObject.FindGameObjectWithTag ("OuterLayer").renderer.sharedMaterial.SetFloat ("_RimBrightness", 0.0f);

		// hue stuff
		hueScript = Camera.main.GetComponent<HSVScript> ();
		// Keys must match SongData.Genre exactly; each value is handed to ChangeHueValue as a
		// target.
		genreHueMap = new Dictionary<string, float>() {
			{"Rock", -720.0f},{"Metal", -720.0f},{"Metalcore", -720.0f}, {"Electronic", 200.0f}, {"Alternative", -24.0f}, {"Dubstep", 200.0f}, {"Pop", 45.0f}, { "Raggae", 600.0f}, { "Classical", 520.0f}, {"Punk", 120.0f}
		};
		hueAscending = true;
		startStopAnimationInProgress = false;
	}

	/// <summary>
	/// A debug panel that calls the same handlers as the input events; it draws only after Space
	/// has set guiEnabled.
	/// </summary>
	void OnGUI() {
		if(guiEnabled) {
			if(GUI.Button(new Rect(10, 10, 100, 40),"MoodMode")) {
				OnMoodMode();
			}

			if(GUI.Button (new Rect(10,50,40,40),"<")) {
				moodFluxPlayer.PlayPrevious();
			}

			if(GUI.Button (new Rect(50,50,40,40),">")) {
				PlayNextMoodSong();

			}
			
			if(GUI.Button (new Rect(10,100,40,40),"Vol -")) {
				moodFluxPlayer.DecreaseVolume();
			}

			if(GUI.Button (new Rect(50,100,40,40),"Vol +")) {
				moodFluxPlayer.IncreaseVolume();
			}

			if(GUI.Button (new Rect(10,150,40,40),"Mute")) {
				moodFluxPlayer.MuteUnmute();
			}
			
			if(GUI.Button (new Rect(10,200,80,40),"Prev View")) {
				GoBack();
			}
			
			if(GUI.Button (new Rect(90,200,80,40),"Visualizer")) {
				OnVisualizationMode();
			}
		}
	}

	#region Buttons
	/// <summary>
	/// The mode flag flips before the transition starts, so ExecuteViewTransition reads the new
	/// state; nothing happens in mood mode or while nodes animate.
	/// </summary>
	private void OnVisualizationMode() {
		if(!m_isMoodMode && !isAnimating) {
			if(!visualizerMode) {
				visualizerMode = true;

			} else {
				visualizerMode = false;
			}
			StartCoroutine(ExecuteViewTransition(false,true,null));
		}
	}
	
	/// <summary>
	/// Goes up one level from Songs or Bands; Genres is the top level, and mood and visualizer
	/// modes block the move.
	/// </summary>
	private void GoBack() {
		if(currentView == ViewType.Songs || currentView == ViewType.Bands) {
			if(!m_isMoodMode && !visualizerMode)
				StartCoroutine(ExecutePrevViewTransition());
		}
	}

	/// <summary>
	/// Flips mood mode and rebuilds the nodes from the playlist or from the current view; it waits
	/// for the intro and is blocked in visualizer mode.
	/// </summary>
	private void OnMoodMode() {
		if(!visualizerMode && nodesMovedToPositions && !startStopAnimationInProgress) {
			
			if(!m_isMoodMode) {
				m_isMoodMode = true;
			} else {
				m_isMoodMode = false;
			}
			
			StartCoroutine(ExecuteViewTransition(true,false,null));
		}
	}
	#endregion

	/// <summary>
	/// Converts degrees to a point on a sphere with y up; polar 0 with elevation 0 gives
	/// (0,0,radius), and polar 90 with elevation 0 gives (-radius,0,0) because the angle is
	/// negated.
	/// </summary>
	public static Vector3 SphericalToCartesian(float radius, float polar, float elevation) {
		polar *= Mathf.Deg2Rad;
		elevation *= Mathf.Deg2Rad;
		
		var a = radius * Mathf.Cos(elevation);
		return new Vector3((a * Mathf.Sin(-polar)), radius * Mathf.Sin(elevation), (a * Mathf.Cos(-polar)));
	}

	void Update () {
	
		// Starts the intro once: InitializeMoodFlux sets both flags before its first yield, so
		// this check fails on later frames.
		if(!nodesMovedToPositions && !startStopAnimationInProgress) {
			StartCoroutine(InitializeMoodFlux());
		}
		
		if(m_isOrbiting) {
			// Get the mouse delta. This is the amount the mouse moved from the last frame
			float y_mouse, x_mouse;
			m_input.GetMovementDelta(out x_mouse, out y_mouse);

			xDeg += x_mouse * m_xSpeed * 0.02f;
			// Moving the mouse up lowers yDeg; ClampAngle below returns a value wrapped into 0 to
			// 360, so a pitch of -20 is stored as 340.
			yDeg -= y_mouse * m_ySpeed * 0.02f;
			
			// clamp the deg of rotation to avoid flipping over
			yDeg = ClampAngle(yDeg, yMinLimit, yMaxLimit);
			
			Quaternion q = Quaternion.AngleAxis(xDeg, Vector3.up);
			// The pitch turns about the right axis before the yaw, so it stays level with the
			// current heading and does not roll.
			Quaternion d = Quaternion.AngleAxis(yDeg, Vector3.right);
			
			desiredRotation = q*d;
			currentRotation = transform.rotation;
			
			// Eases toward the target instead of snapping; at 60 frames per second with
			// zoomDampening 5, each frame covers about 8 percent of the remaining angle.
			rotation = Quaternion.Slerp(currentRotation, desiredRotation, Time.deltaTime * zoomDampening);
			transform.rotation = rotation;
		}

		// A grabbed node first flies into the core, and only when m_transitionFinished is set does
		// the grab take effect. It plays the song in the songs view or in mood mode, and otherwise
		// drills down into the view for that node.
		if(m_grabbedObject != null) {
			if(m_transitionFinished) {
				SongData songData = m_grabbedObject.GetComponent<SongNodeData>().SongData;

				if(currentView == ViewType.Songs || m_isMoodMode) {
					moodFluxPlayer.CurrentSong = songData;
					moodFluxPlayer.Play();

					StartCoroutine(MoveToPosition(m_grabbedObject, m_originalPosition));
				} else {
					StartCoroutine(ExecuteViewTransition(false,false,songData));
				}
				
				// Clearing both lets OnPlayRemove accept the next grab and keeps this block from
				// firing again while the node is in flight.
				m_grabbedObject = null;
				m_transitionFinished = false;
			}
		}

		CheckSongChange();
		CheckNodeVisibility();
		UpdatePlayingHue();
		CheckIfNodeIsBehind();

		if(Input.GetKeyUp(KeyCode.Space)) {
			guiEnabled = !guiEnabled;
		} 

		// Escape fades the hue to 0 and runs the shutdown sequence, which ends by quitting.
		if(Input.GetKeyUp(KeyCode.Escape)) {
			StartCoroutine(ChangeHueValue(0.0f));
			StartCoroutine(CloseMoodFlux());
		}

	}

	/// <summary>
	/// Hides a label once its node's world z reaches hideTextZ: with hideTextZ 10, a node at z 12
	/// loses its label and one at z 9 shows it. It runs only when idle, so it doesn't undo labels
	/// that animations hid.
	/// </summary>
	private void CheckIfNodeIsBehind() {
		if(nodesMovedToPositions && !isAnimating && !startStopAnimationInProgress) {
			GameObject[] textNodes = GameObject.FindGameObjectsWithTag("NodeText");
			
			foreach(GameObject textNode in textNodes) {
												
				if(textNode.transform.parent.position.z >= hideTextZ) {
					textNode.guiText.enabled = false;
				} else {
					textNode.guiText.enabled = true;
				}
			}
		}
	}
	
	/// <summary>
	/// Sweeps the hue up to 360 and back down to 0 while music plays; at huePlayingSpeed 10, one
	/// sweep takes about 36 seconds. A hue below 0 always climbs, whatever the direction flag says.
	/// </summary>
	private void UpdatePlayingHue() {
		if(moodFluxPlayer.isPlaying() && !startStopAnimationInProgress) {
			float hue = hueScript.Hue;
			if(hue < 0 || hueAscending) {
				hue += Time.deltaTime * huePlayingSpeed;
				// Rounding catches the turning point even though each step is a fraction of a
				// degree, as long as a frame lands within half a degree of it.
				if(Mathf.Round(hue) == 360.0f) {
					hueAscending = false;
				}
			} else if(hue > 360.0f || !hueAscending) {
				hue -= Time.deltaTime * huePlayingSpeed;
				if(Mathf.Round(hue) == 0.0f) {
					hueAscending = true;
				}
			}
			
			hueScript.Hue = hue;
		}
	}
	
	/// <summary>
	/// Intro sequence, each stage waiting for the last: it turns the core to identity, plays the
	/// core's start animation, widens the camera, fades the layers in from inner to outer, shows
	/// the aura and then flies every node to its default position.
	/// </summary>
	public IEnumerator InitializeMoodFlux() {
		startStopAnimationInProgress = true;
		nodesMovedToPositions = true;
		yield return new WaitForSeconds(1.0f);
		
		float elapsedTime = 0.0f;
		Quaternion currentCoreRotation = GameObject.FindGameObjectWithTag("CoreBody").transform.rotation;
		while(elapsedTime < coreButtonRotationDuration) {
			// Lerps from the rotation captured before the loop by elapsed over duration; with a 3
			// second duration, 1.5 seconds in gives the halfway rotation.
			Quaternion newCoreRotation = Quaternion.Lerp(currentCoreRotation, Quaternion.identity, elapsedTime / coreButtonRotationDuration);
			GameObject.FindGameObjectWithTag("CoreBody").transform.rotation = newCoreRotation;
			elapsedTime += Time.deltaTime;
			
			yield return 0;
		}
		
		GameObject.FindGameObjectWithTag("CoreAnimationController").GetComponent<AnimationController>().StartCoreAnimation();
		
		// Waits for the length of the start clip plus one fade before widening the camera.
		yield return new WaitForSeconds(GameObject.FindGameObjectWithTag("CoreBody").animation["Start"].length + layerFadeTime);
		
		while(Camera.main.fieldOfView < defaultFieldOfView) {
			Camera.main.fieldOfView += Time.deltaTime * visualizerAnimationSpeed;
			yield return 0;
		}
		
		GameObject layer = GameObject.FindGameObjectWithTag("InnerLayer");
		elapsedTime = 0.0f;
		while(elapsedTime < layerFadeTime) {
			float newBrightness = Mathf.Lerp(0.0f, innerLayerBrightness, elapsedTime / layerFadeTime);
			layer.renderer.sharedMaterial.SetFloat("_RimBrightness", newBrightness);
			elapsedTime += Time.deltaTime;
			
			yield return 0;
		}
		
		layer = GameObject.FindGameObjectWithTag("MiddleLayer");
		elapsedTime = 0.0f;
		while(elapsedTime < layerFadeTime) {
			float newBrightness = Mathf.Lerp(0.0f, middleLayerBrightness, elapsedTime / layerFadeTime);
			layer.renderer.sharedMaterial.SetFloat("_RimBrightness", newBrightness);
			elapsedTime += Time.deltaTime;
			
			yield return 0;
		}
		
		layer = GameObject.FindGameObjectWithTag("OuterLayer");
		elapsedTime = 0.0f;
		while(elapsedTime < layerFadeTime) {
			float newBrightness = Mathf.Lerp(0.0f, outerLayerBrightness, elapsedTime / layerFadeTime);
			layer.renderer.sharedMaterial.SetFloat("_RimBrightness", newBrightness);
			elapsedTime += Time.deltaTime;
			
			yield return 0;
		}
		
		GameObject.FindGameObjectWithTag ("CoreAura").renderer.enabled = true;
		
		yield return new WaitForSeconds(generateNodesDelay);
		
		GameObject[] nodes = GameObject.FindGameObjectsWithTag("Node");
		Dictionary<GameObject, Vector3> nodePositionMap = new Dictionary<GameObject, Vector3>();
		for(int i = 0; i < nodes.Length; i++) {
			nodePositionMap.Add(nodes[i], nodes[i].GetComponent<SongNodeData>().NodeDefaultPosition);
		}
		
		// startStopAnimationInProgress stays set until MoveNodesToPositions completes, which is
		// what ends the intro.
		StartCoroutine(MoveNodesToPositions(nodePositionMap));
	}
	
	/// <summary>
	/// Shutdown reverses the intro: nodes pull into the controller at half speed and are destroyed,
	/// and the aura goes off. The layers then fade from outer to inner, the camera narrows to
	/// startFoV and the core's end animation plays. Finally the core turns back to its launch
	/// rotation and the application quits.
	/// </summary>
	private IEnumerator CloseMoodFlux() {
		startStopAnimationInProgress = true;
		HideTextLabels();
		GameObject[] nodes = GameObject.FindGameObjectsWithTag("Node");
		Dictionary<GameObject, Vector3> nodePositionMap = new Dictionary<GameObject, Vector3>();
		for(int i = 0; i < nodes.Length; i++) {
			nodePositionMap.Add(nodes[i], transform.position);
		}
		
		while(!allObjectsInPlace(nodePositionMap)) {
			foreach(KeyValuePair<GameObject,Vector3> node in nodePositionMap) {
				node.Key.transform.position = Vector3.MoveTowards(node.Key.transform.position, node.Value,(nodeMoveSpeed/2.0f) * Time.deltaTime);
			}
			
			yield return 0;
		}
		
		foreach(KeyValuePair<GameObject,Vector3> node in nodePositionMap) {
				Destroy(node.Key);
		}
		
		yield return 0;
		
		GameObject.FindGameObjectWithTag ("CoreAura").renderer.enabled = false;
		yield return 0;
		
		GameObject layer = GameObject.FindGameObjectWithTag("OuterLayer");
		float elapsedTime = 0.0f;
		while(elapsedTime < layerFadeTime) {
			float newBrightness = Mathf.Lerp(outerLayerBrightness, 0.0f, elapsedTime / layerFadeTime);
			layer.renderer.sharedMaterial.SetFloat("_RimBrightness", newBrightness);
			elapsedTime += Time.deltaTime;
			yield return 0;
		}
		
		layer = GameObject.FindGameObjectWithTag("MiddleLayer");
		elapsedTime = 0.0f;
		while(elapsedTime < layerFadeTime) {
			float newBrightness = Mathf.Lerp(middleLayerBrightness, 0.0f, elapsedTime / layerFadeTime);
			layer.renderer.sharedMaterial.SetFloat("_RimBrightness", newBrightness);
			elapsedTime += Time.deltaTime;
			yield return 0;
		}
		
		layer = GameObject.FindGameObjectWithTag("InnerLayer");
		elapsedTime = 0.0f;
		while(elapsedTime < layerFadeTime) {
			float newBrightness = Mathf.Lerp(innerLayerBrightness, 0.0f, elapsedTime / layerFadeTime);
			layer.renderer.sharedMaterial.SetFloat("_RimBrightness", newBrightness);
			// Volume falls in step with the inner layer, from 1 at the start of the fade toward 0,
			// before Stop.
			moodFluxPlayer.SetVolume(1f - (elapsedTime / layerFadeTime));
			elapsedTime += Time.deltaTime;
			yield return 0;
		}
		
		moodFluxPlayer.Stop();
		yield return new WaitForSeconds(layerFadeTime);
		
		while(Camera.main.fieldOfView > startFoV) {
			Camera.main.fieldOfView -= Time.deltaTime * visualizerAnimationSpeed;
			yield return 0;
		}
		
		GameObject.FindGameObjectWithTag("CoreAnimationController").GetComponent<AnimationController>().StopCoreAnimation();

		yield return new WaitForSeconds(GameObject.FindGameObjectWithTag("CoreBody").animation["End"].length + 1.0f);
		
		elapsedTime = 0.0f;
		Quaternion currentCoreRotation = GameObject.FindGameObjectWithTag("CoreBody").transform.rotation;
		while(elapsedTime < coreButtonRotationDuration) {
			Quaternion newCoreRotation = Quaternion.Lerp(currentCoreRotation, initialCoreRotation, elapsedTime / coreButtonRotationDuration);
			GameObject.FindGameObjectWithTag ("CoreBody").transform.rotation = newCoreRotation;
			elapsedTime += Time.deltaTime;
			
			yield return 0;
		}

		nodesMovedToPositions = false;
		// If Quit does not end the process, as in the editor, clearing both flags lets Update run
		// the intro again on the next frame.
		startStopAnimationInProgress = false;
		Application.Quit();
	}
	
	#region My Methods
	/// <summary>
	/// RemoveMoodSong retags the node once it goes ahead, which takes it out of the "Node" searches,
	/// so view transitions and the visibility checks ignore it while it flies out. While another
	/// animation runs it gives up and the node stays as it was.
	/// </summary>
	private void RemoveNode(GameObject grabbedObject) {
		// The direction points from the core through the node, so the node leaves radially
		// outward.
		GameObject core = GameObject.FindGameObjectWithTag("Core");
		Vector3 dir = (grabbedObject.transform.position - core.transform.position).normalized;

		StartCoroutine(RemoveMoodSong(grabbedObject, dir,core));
	}
	
	/// <summary>
	/// Moves to the next song once the gap between song length and play position drops under
	/// Constants.PLAYLIST_CHANGE_DELAY; for example, a 200 second song at 198.5 seconds has a gap
	/// of 1.5. Math.Abs means an overshoot past the end also counts.
	/// </summary>
	private void CheckSongChange() {
		if(moodFluxPlayer.isPlaying()) {
			if (Math.Abs(moodFluxPlayer.CurrentSong.Duration.TotalSeconds - moodFluxPlayer.CurrentPlayTime().TotalSeconds) < Constants.PLAYLIST_CHANGE_DELAY) {
				PlayNextMoodSong();
			}
		}
	}
	
	/// <summary>
	/// Disables a node's Connector children while the node is closer to the controller than
	/// coreRadius, and enables them otherwise. coreRadius is read from the SongNodeGenerator on the
	/// object tagged Player. This runs for every node each frame, including nodes in flight.
	/// </summary>
	private void CheckNodeVisibility() {
		GameObject[] nodeObjects = GameObject.FindGameObjectsWithTag("Node");
		
		foreach(GameObject nodeObject in nodeObjects) {
			float distFromCore = Vector3.Distance(transform.position, nodeObject.transform.position);
			float coreRadius = GameObject.FindGameObjectWithTag("Player").GetComponent<SongNodeGenerator>().coreRadius;
			
			if(distFromCore < coreRadius) {
				foreach (Transform child in nodeObject.transform) {
					if (child.tag == "Connector") {
						child.gameObject.SetActive(false); 
					}
				}
			} else {
				foreach (Transform child in nodeObject.transform) {
					if (child.tag == "Connector") {
						child.gameObject.SetActive(true); 
					}
				}
			}
		}	
	}
	
	/// <summary>
	/// Moves one node and, unlike the other coroutines, waits for isAnimating to clear instead of
	/// giving up, so a return flight queued behind another animation still happens. With the flag
	/// set, it marks the grab finished for Update and leaves the label hidden; without the flag, it
	/// shows the label again at the end.
	/// </summary>
	private IEnumerator MoveToPosition(GameObject moveObject, Vector3 target, bool setTransitionFinishFlag = false) {
		while(isAnimating) {
			yield return 0;
		}
		isAnimating = true;

		foreach (Transform child in moveObject.transform) {
			if (child.tag == "NodeText") {
				HideTextLabels(child.gameObject);
			}
		}
		
		while(moveObject.transform.position != target) {
			moveObject.transform.position = Vector3.MoveTowards(moveObject.transform.position,target, nodeMoveSpeed * Time.deltaTime);
			yield return 0;
		}

		if(setTransitionFinishFlag)
			m_transitionFinished = true;

		isAnimating = false;

		if(!setTransitionFinishFlag) {
			foreach (Transform child in moveObject.transform) {
				if (child.tag == "NodeText") {
					ShowTextLabels(child.gameObject);
				}
			}
		}
	}
	
	/// <summary>
	/// Two-leg move through an interim point; it gives up if another animation runs, and it hides
	/// and shows every label, not just this node's.
	/// </summary>
	private IEnumerator MoveToPosition(GameObject moveObject, Vector3 target, Vector3 interim) {
		
		if(isAnimating)
			yield break;
					
		isAnimating = true;
		HideTextLabels();
	
		bool toInterim = true;
		
		while(toInterim && moveObject.transform.position != interim) {
			moveObject.transform.position = Vector3.MoveTowards(moveObject.transform.position,interim,nodeMoveSpeed * Time.deltaTime);
			yield return 0;		
		}
		
		while(moveObject.transform.position != target) {
			moveObject.transform.position = Vector3.MoveTowards(moveObject.transform.position,target,nodeMoveSpeed * Time.deltaTime);
			yield return 0;			
		}
		
		isAnimating = false;
		ShowTextLabels();
	}
	
	/// <summary>
	/// Flies all given nodes together at nodeMoveSpeed until each sits exactly on its target;
	/// finishing also clears startStopAnimationInProgress.
	/// </summary>
	public IEnumerator MoveNodesToPositions(Dictionary<GameObject,Vector3> objectMoveValues) {
		
		if(isAnimating)
			yield break;
		
		isAnimating = true;
		HideTextLabels();
		
		while(!allObjectsInPlace(objectMoveValues)) {
			foreach(KeyValuePair<GameObject,Vector3> node in objectMoveValues) {
				node.Key.transform.position = Vector3.MoveTowards(node.Key.transform.position, node.Value, nodeMoveSpeed * Time.deltaTime);
			}
			
			yield return 0;
		}
		
		isAnimating = false;
		startStopAnimationInProgress = false;
		ShowTextLabels();
	}
	
	/// <summary>
	/// Swaps the node set in three phases: collapse the current nodes into the controller and
	/// destroy them, build the next set, then fly it out to default positions. The flags choose the
	/// build: a mood transition, a visualizer toggle, or a drill-down from Genres to Bands or from
	/// Bands to Songs using the grabbed node's data.
	/// </summary>
	private IEnumerator ExecuteViewTransition(bool moodTransition, bool visualizerTransition, SongData data) {		
		
		if(isAnimating)
			yield break;
		
		isAnimating = true;
		
		HideTextLabels();
	
		GameObject[] nodes = GameObject.FindGameObjectsWithTag("Node");
		Dictionary<GameObject, Vector3> nodePositionMap = new Dictionary<GameObject, Vector3>();
		for(int i = 0; i < nodes.Length; i++) {
			nodePositionMap.Add(nodes[i], transform.position);
		}
		
		while(!allObjectsInPlace(nodePositionMap)) {
			foreach(KeyValuePair<GameObject,Vector3> node in nodePositionMap) {
				node.Key.transform.position = Vector3.MoveTowards(node.Key.transform.position, node.Value,nodeMoveSpeed * Time.deltaTime);
			}
			
			yield return 0;
		}
		
		foreach(KeyValuePair<GameObject,Vector3> node in nodePositionMap) {
			Destroy(node.Key);
		}
		
		// Destroy takes effect at the end of the frame, so this yield keeps the next
		// FindGameObjectsWithTag from returning the old nodes.
		yield return 0;
		
		if(moodTransition) {
			MoodTransition();
			if(m_isMoodMode) {
				StartCoroutine(ChangeHueValue(0f));
			} else {
				// The view check comes first, so currentViewContext is only read once a Bands view
				// has set it.
				if(currentView == ViewType.Bands && !moodFluxPlayer.isPlaying() && genreHueMap.ContainsKey(currentViewContext.Genre)) {
					StartCoroutine(ChangeHueValue(genreHueMap[currentViewContext.Genre]));
				}
			}
			
		} else if(visualizerTransition) {
			// Entering the visualizer builds no nodes, so the fly-out phase finds none and ends at
			// once.
			if(visualizerMode) {
				while(Camera.main.fieldOfView > visualizerFieldOfView) {
					Camera.main.fieldOfView -= Time.deltaTime * visualizerAnimationSpeed;
					yield return 0;
				}
				StartCoroutine(ChangeHueValue(0f));
			} else {
				while(Camera.main.fieldOfView < defaultFieldOfView) {
					Camera.main.fieldOfView += Time.deltaTime * visualizerAnimationSpeed;
					yield return 0;
				}
				if(currentView == ViewType.Bands && !moodFluxPlayer.isPlaying() && genreHueMap.ContainsKey(currentViewContext.Genre)) {
					StartCoroutine(ChangeHueValue(genreHueMap[currentViewContext.Genre]));
				}
				List<SongData> datas = GetContextSongs();
				songNodeGenerator.GenerateSongNodes(datas);
			}
			
		} else if(currentView == ViewType.Genres) {
			// Drill-down uses the grabbed node's data, its Genre here and its Artist below, and
			// keeps that data as context for going back.
			List<SongData> genreBands = PlayerUtil.GetBandDatasForGenre(moodFluxPlayer.LibrarySongs, data.Genre);
			songNodeGenerator.GenerateSongNodes(genreBands);
			
			currentView = ViewType.Bands;
			currentViewContext = data;
			
			if(genreHueMap.ContainsKey(data.Genre) && !moodFluxPlayer.isPlaying()) {
				float genreHue = genreHueMap[data.Genre];
				StartCoroutine(ChangeHueValue(genreHue));
			}
			
		} else if(currentView == ViewType.Bands) {
			List<SongData> bandSongs = PlayerUtil.GetSongDatasForBand(moodFluxPlayer.LibrarySongs, data.Artist);
			songNodeGenerator.GenerateSongNodes(bandSongs);
			
			currentView = ViewType.Songs;
			currentViewContext = data;
		}
		
		nodes = GameObject.FindGameObjectsWithTag("Node");
		nodePositionMap = new Dictionary<GameObject, Vector3>();
		for(int i = 0; i < nodes.Length; i++) {
			nodePositionMap.Add(nodes[i], nodes[i].GetComponent<SongNodeData>().NodeDefaultPosition);
		}
		
		while(!allObjectsInPlace(nodePositionMap)) {
			foreach(KeyValuePair<GameObject,Vector3> node in nodePositionMap) {
				node.Key.transform.position = Vector3.MoveTowards(node.Key.transform.position, node.Value,nodeMoveSpeed * Time.deltaTime);
			}
			
			yield return 0;
		}
		
		// After entering mood mode, a rating is requested and the playlist starts; PlayPlaylist
		// gets true only right after MoodTransition rebuilt the playlist.
		if(m_isMoodMode && moodTransition) {
			if(moodSongsReinitialized) {
				transform.GetComponent<EmotionManager>().GetRating(true);
				moodFluxPlayer.PlayPlaylist(true);
				moodSongsReinitialized = false;
			} else {
				transform.GetComponent<EmotionManager>().GetRating(true);
				moodFluxPlayer.PlayPlaylist(false);
			}
		}
		
		isAnimating = false;
		ShowTextLabels();	
	}

	/// <summary>
	/// Goes up one level with the same collapse, rebuild and fly-out phases. currentViewContext is
	/// left unchanged, so returning from Songs reads the genre from the band node that was opened.
	/// </summary>
	private IEnumerator ExecutePrevViewTransition() {

		if(isAnimating)
			yield break;
		
		isAnimating = true;
		
		HideTextLabels();
	
		GameObject[] nodes = GameObject.FindGameObjectsWithTag("Node");
		Dictionary<GameObject, Vector3> nodePositionMap = new Dictionary<GameObject, Vector3>();
		for(int i = 0; i < nodes.Length; i++) {
			nodePositionMap.Add(nodes[i], transform.position);
		}
		
		while(!allObjectsInPlace(nodePositionMap)) {
			foreach(KeyValuePair<GameObject,Vector3> node in nodePositionMap) {
				node.Key.transform.position = Vector3.MoveTowards(node.Key.transform.position, node.Value,nodeMoveSpeed * Time.deltaTime);
			}
			
			yield return 0;
		}
		
		foreach(KeyValuePair<GameObject,Vector3> node in nodePositionMap) {
			Destroy(node.Key);
		}
		
		yield return 0;

		if(currentView == ViewType.Songs) {
			List<SongData> genreBands = PlayerUtil.GetBandDatasForGenre(moodFluxPlayer.LibrarySongs,currentViewContext.Genre);
			songNodeGenerator.GenerateSongNodes(genreBands);
			
			currentView = ViewType.Bands;
		} else if(currentView == ViewType.Bands) {
			List<SongData> genreList = PlayerUtil.GetAllGenreDatas(moodFluxPlayer.LibrarySongs);
			songNodeGenerator.GenerateSongNodes(genreList);
			
			currentView = ViewType.Genres;
			// Leaving a genre resets the hue to 0 unless music is playing.
			if(!moodFluxPlayer.isPlaying()) {
				StartCoroutine(ChangeHueValue(0f));
			}
		}
		
		nodes = GameObject.FindGameObjectsWithTag("Node");
		nodePositionMap = new Dictionary<GameObject, Vector3>();
		for(int i = 0; i < nodes.Length; i++) {
			nodePositionMap.Add(nodes[i], nodes[i].GetComponent<SongNodeData>().NodeDefaultPosition);
		}
		
		while(!allObjectsInPlace(nodePositionMap)) {
			foreach(KeyValuePair<GameObject,Vector3> node in nodePositionMap) {
				node.Key.transform.position = Vector3.MoveTowards(node.Key.transform.position, node.Value,nodeMoveSpeed * Time.deltaTime);
			}

			yield return 0;
		}
		
		isAnimating = false;
		ShowTextLabels();
	
	}
	
	
	/// <summary>
	/// Flies the node straight out until no camera renders it or it is 50 units from the core, then
	/// drops its song from the playlist and destroys it.
	/// </summary>
	private IEnumerator RemoveMoodSong(GameObject grabbedObject, Vector3 direction, GameObject core) {
		
		if(isAnimating)
			yield break;
		
		isAnimating = true;
		grabbedObject.tag = "RemovedNode";
		
		foreach (Transform child in grabbedObject.transform) {
			if (child.tag == "NodeText") {
				HideTextLabels(child.gameObject);
			}
		}

		while(grabbedObject.renderer.isVisible && Vector3.Distance(grabbedObject.transform.position,core.transform.position) < 50) {
			grabbedObject.transform.Translate (direction * Time.deltaTime * nodeMoveSpeed, Space.World);
			yield return 0;
		}
		
		moodFluxPlayer.RemoveFromPlaylist(grabbedObject.GetComponent<SongNodeData>().SongData);
		
		Destroy(grabbedObject);
		isAnimating = false;
		yield return 0;
	}
	
	/// <summary>
	/// Lerps from the hue at call time to the target over genreHueTransition seconds; going from 0
	/// to 120 over 3 seconds passes 60 at 1.5 seconds.
	/// </summary>
	private IEnumerator ChangeHueValue(float hue) {
		float elapsedTime = 0.0f;
		float initialHue = hueScript.Hue;
		
		while(elapsedTime < genreHueTransition) {
			float newHue = Mathf.Lerp(initialHue, hue, elapsedTime / genreHueTransition);
			hueScript.Hue = newHue;
			elapsedTime += Time.deltaTime;
			
			yield return 0;
			
		}
	}
	
	#endregion
	
	#region Helper Methods
	/// <summary>
	/// The nodes are rebuilt through a mood transition only when the player actually advances; the
	/// transition re-reads the current mode rather than toggling it.
	/// </summary>
	private void PlayNextMoodSong() {
		bool result = moodFluxPlayer.PlayNext();
		if(result) {
			StartCoroutine(ExecuteViewTransition(true,false,null));
		}
	}
	
	
	/// <summary>
	/// Requires an exact match for every node; MoveTowards lands exactly on its target, so the
	/// movement loops end. An empty map counts as in place.
	/// </summary>
	private bool allObjectsInPlace(Dictionary<GameObject,Vector3> objectMoveValues) {
		bool allObjectsInPlace = true;
		foreach(KeyValuePair<GameObject,Vector3> node in objectMoveValues) {
			if(node.Key.transform.position != node.Value) {
				allObjectsInPlace = false;
			}
		}
		
		return allObjectsInPlace;
	}
	
	/// <summary>
	/// With no argument it acts on every NodeText label in the scene; otherwise it acts on the one
	/// given.
	/// </summary>
	private void HideTextLabels(GameObject textNode = null) {
		if(textNode == null) {
			GameObject[] textNodes = GameObject.FindGameObjectsWithTag("NodeText");
		
			foreach(GameObject node in textNodes) {
				node.guiText.enabled = false;
			}
		} else {
			textNode.guiText.enabled = false;
		}
	}
	
	private void ShowTextLabels(GameObject textNode = null) {		
		if(textNode == null) {
			GameObject[] textNodes = GameObject.FindGameObjectsWithTag("NodeText");
		
			foreach(GameObject node in textNodes) {
				node.guiText.enabled = true;
			}
		}else {
			textNode.guiText.enabled = true;
		}
	}
	
	/// <summary>
	/// In mood mode it shows the player's playlist, building it with InitializeMoodMode when the
	/// playlist is null or empty and recording that in moodSongsReinitialized; otherwise it
	/// rebuilds the current view's nodes.
	/// </summary>
	private void MoodTransition() {
		if(m_isMoodMode) {
			List<SongData> moodSongs = moodFluxPlayer.Playlist;


			if(moodSongs == null || moodSongs.Count == 0) {
					moodFluxPlayer.InitializeMoodMode();
					moodSongs = moodFluxPlayer.Playlist;
					moodSongsReinitialized = true;
			}

			songNodeGenerator.GenerateSongNodes(moodSongs);
		} else {
			List<SongData> datas = GetContextSongs();
			songNodeGenerator.GenerateSongNodes(datas);
		}
	}
	
	/// <summary>
	/// Returns the node data for the current view from the library; a view other than these three
	/// yields an empty list.
	/// </summary>
	private List<SongData> GetContextSongs() {
		
		List<SongData> datas = new List<SongData>();
		
		if(currentView == ViewType.Genres) {
			datas = PlayerUtil.GetAllGenreDatas(moodFluxPlayer.LibrarySongs);
		} if(currentView == ViewType.Bands) {
			datas = PlayerUtil.GetBandDatasForGenre(moodFluxPlayer.LibrarySongs, currentViewContext.Genre);
		} if(currentView == ViewType.Songs) {
			datas = PlayerUtil.GetSongDatasForBand(moodFluxPlayer.LibrarySongs, currentViewContext.Artist);
		}
		
		
		return datas;
	}
	
	/// <summary>
	/// Clamps an angle to the arc from min to max after wrapping all three into 0 to 360, comparing
	/// within half turns to handle the wrap. With min -20 and max 20, an angle of 30 passes the min
	/// test and becomes 20; -30 wraps to 330, fails the min test and becomes 340, which is -20
	/// wrapped.
	/// </summary>
	public static float ClampAngle (float angle, float min, float max) {
	    angle = Mathf.Repeat(angle, 360);
	    min = Mathf.Repeat(min, 360);
	    max = Mathf.Repeat(max, 360);
	    bool inverse = false;
	    var tmin = min;
	    var tangle = angle;
	    if(min > 180) {
	        inverse = !inverse;
	        tmin -= 180;
	    }
	    if(angle > 180) {
	        inverse = !inverse;
	        tangle -= 180;
	    }
	    var result = !inverse ? tangle > tmin : tangle < tmin;
	    if(!result)
	        angle = min;
	    
	    inverse = false;
	    tangle = angle;
	    var tmax = max;
	    if(angle > 180) {
	        inverse = !inverse;
	        tangle -= 180;
	    }
	    if(max > 180) {
	        inverse = !inverse;
	        tmax -= 180;
	    }
	    
	    result = !inverse ? tangle < tmax : tangle > tmax;
	    if(!result)
	        angle = max;
	    return angle;
	}
	
	#endregion


	/// <summary>
	/// Reports true from the moment the intro starts, not only once it finishes.
	/// </summary>
	public bool isAppInitialized() {
		return nodesMovedToPositions;
	}
}
