using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Receives input events from the touch screen at various levels of abstraction and implements 
/// the corresponding actions. Actions can be used by higher classes by subscribing to events.
/// </summary>
public class InputManager : MonoBehaviour
{
    /// <summary>
    /// Scale the core body is lerped toward at the peak of each pulse in PulseCore.
    /// </summary>
    public Vector3 corePulseScale;
    /// <summary>
    /// Seconds between particle bursts in PulseNode.
    /// </summary>
    public float nodePulseDelay;
    /// <summary>
    /// Seconds each half of a core pulse takes, growing and then shrinking.
    /// </summary>
    public float corePulseSpeed;
    Ray ray;
    #region Delegates and Events

    //Player triggered events
    public delegate void OnOrbitEv(bool isOrbiting);
    /// <summary>
    /// Raised with true on entering Orbiting and with false on leaving it.
    /// </summary>
    public event OnOrbitEv OnOrbit;

    /// <summary>
    /// The flag is true only when the core is released toward the outside from the right side of
    /// the screen.
    /// </summary>
    public delegate void OnPlayNextPrevEv(bool playNext);
    public event OnPlayNextPrevEv OnPlayNextPrev;

    /// <summary>
    /// OnHoldReleased passes direction == ToCore as the flag, so a tap while holding, which is sent
    /// as Depth, arrives as false.
    /// </summary>
    public delegate void OnPlayRemoveEv(bool isPlaying, GameObject node); // true if track is being played after initial play action
    public event OnPlayRemoveEv OnPlayRemove;

    public delegate void OnMoodModeChangeEv();
    public event OnMoodModeChangeEv OnMoodChange;

    public delegate void OnPlayPauseEv();
    public event OnPlayPauseEv OnPlayPause;

    public delegate void OnGoBackEv();
    public event OnGoBackEv OnGoBack;

    public delegate void OnVisualizationEv();
    public event OnVisualizationEv OnVisualization;

    #endregion
    /// <summary>
    /// Holding is entered only from Neutral in OnHoldTriggered, and Orbiting only from Neutral in
    /// Update; the pulse coroutines poll this value to know when to stop.
    /// </summary>
    private enum ELocalState { Holding, Orbiting, Neutral }

    private ELocalState m_state = ELocalState.Neutral;
    public float m_holdThreshold = 5.0f;
    /// <summary>
    /// Every per-frame query goes through this reference, so swapping it between m_sensor and
    /// m_mouse changes the input source for all of the logic below.
    /// </summary>
    private IControl m_mainControl;
    private IControl m_mouse, m_sensor;
    /// <summary>
    /// Set when a hold starts on a node or the core; its tag is read on release to choose which
    /// event to raise.
    /// </summary>
    private GameObject m_grabbedObject;
    [Tooltip("Hand object to be instantiated and binded to the hand")]
    public GameObject m_handPrefab;
    private GameObject m_handObject;
    private Transform m_handObjectTransform;
    private HoldGesture m_holdGesture;
    [Tooltip("Bind to hand world position")]
    public bool m_bindToHand = true;

    /// <summary>
    /// The hold callbacks are attached here before Update feeds any positions. The hand object
    /// exists only when a prefab is assigned, and Update skips hand-following while its transform
    /// is null.
    /// </summary>
    void Start()
    {
        InitializeControl();

        m_holdGesture = new HoldGesture();
        m_holdGesture.OnHoldTriggered += new HoldGesture.HoldTriggered(OnHoldTriggered);
        m_holdGesture.OnHoldReleased += new HoldGesture.HoldReleased(OnHoldReleased);

        if (m_handPrefab != null)
        {
            m_handObject = (GameObject)Instantiate(m_handPrefab);
            m_handObjectTransform = m_handObject.transform;
        }
    }

    void InitializeControl()
    {
        m_sensor = GetComponentInChildren<HandControl2>();
        m_mouse = GetComponent<MouseControl>();

        if (m_sensor != null && m_sensor.IsValid())
        {
            Debug.Log("success. Hand control found");
            m_mainControl = m_sensor;
        }
        else
        {
            Debug.Log("No hand control found here :(");
            m_mainControl = m_mouse;
        }
    }
    #region Event handlers
    private void OnHoldTriggered(Vector3 atPosition)
    {
        // A hold that starts while orbiting or already holding is ignored, so at most one object
        // is grabbed at a time.
        if (m_state != ELocalState.Neutral)
        {
            Debug.Log("hold triggered but returned because of state" + m_state);
            return;
        }
        GameObject grabbed = m_mainControl.GetGrabbedObject();
        if (grabbed != null)
        {
            // Objects with any other tag are ignored, and the state stays Neutral.
            if (grabbed.tag.Equals(Tags.Node))
            {
                Debug.Log("grabbed a node!");
                m_grabbedObject = grabbed;
                m_state = ELocalState.Holding;

                // Only direct children are checked, and each matching child gets its own emitter
                // coroutine.
                foreach (Transform child in m_grabbedObject.transform)
                {
                    if (child.tag == "SpellEffectE")
                    {
                        StartCoroutine(PulseNode(child.gameObject));
                    }
                }
            }
            else if (grabbed.tag.Equals(Tags.Core))
            {
                Debug.Log("grabbed core");
                m_grabbedObject = grabbed;
                m_state = ELocalState.Holding;

                StartCoroutine(PulseCore());
            }
        }
        else
        {
            Debug.Log("grabbed = null");
        }
    }

    private void OnHoldReleased(EDirection direction, bool isFromRightSideOfScreen)
    {
        // Releases without a successful grab are dropped. Returning to Neutral first also ends the
        // pulse coroutines at their next state check.
        if (m_state != ELocalState.Holding)
        {
            return;
        }
        m_state = ELocalState.Neutral;

        if (m_grabbedObject.tag.Equals(Tags.Node))
        {
            if (OnPlayRemove != null)
                OnPlayRemove(direction == EDirection.ToCore, m_grabbedObject);
        }
        else if (m_grabbedObject.tag.Equals(Tags.Core))
        {
            if (direction == EDirection.Depth)
            {
                if (OnPlayPause != null)
                    OnPlayPause();
            }
            else if (direction == EDirection.ToCore || direction == EDirection.ToOutside)
            {
                bool isNextTrack = false;
                // A core release ToOutside from the right gives true (next); a release ToOutside
                // from the left or ToCore gives false. Any other direction on the core raises
                // nothing.
                if (direction == EDirection.ToOutside && isFromRightSideOfScreen)
                {
                    isNextTrack = true;
                }

                Debug.Log("play next is " + isNextTrack);

                if (OnPlayNextPrev != null)
                    OnPlayNextPrev(isNextTrack);
            }
        }
    }


    #endregion

    void Update()
    {
        // The toggle moves to the sensor only while it is still valid; otherwise input stays on
        // the mouse.
        if (Input.GetKeyUp(KeyCode.I))
        {
            if (m_mainControl == m_sensor)
            {
                m_mainControl = m_mouse;
                Debug.Log("change input to mouse");
            }
            else if (m_sensor != null && m_sensor.IsValid())
            {
                m_mainControl = m_sensor;
                Debug.Log("change input to sensor");
            }
        }
        // The gesture is fed every frame in every state, and its callbacks can fire inside this
        // call, before the state checks below run.
        m_holdGesture.Update(m_mainControl.ScreenPosition);

        if (m_bindToHand && m_handObjectTransform != null)
        {
            // A factor of deltaTime * 7 closes about 0.117 of the remaining gap per frame at 60
            // fps, so the hand eases toward the pointer instead of snapping to it.
            m_handObjectTransform.position = Vector3.Lerp(m_handObjectTransform.position, m_mainControl.WorldPosition, Time.deltaTime * 7f);
        }

        // Check for orbitting
        if (m_state == ELocalState.Neutral)
        {
            // In Neutral at most one gesture acts per frame, in this priority: orbit, mood, go
            // back, visualization.
            if (m_mainControl.CheckEvent(EGestureEvent.OrbitTriggered))
            {
                m_state = ELocalState.Orbiting;
                if (OnOrbit != null)
                    OnOrbit(true);
            }
            else if (m_mainControl.CheckEvent(EGestureEvent.MoodMode))
            {
                Debug.Log("mood mode changed");
                if (OnMoodChange != null)
                    OnMoodChange();
            }
            else if (m_mainControl.CheckEvent(EGestureEvent.GoBack))
            {
                Debug.Log("go back");
                if (OnGoBack != null)
                    OnGoBack();
            }
            else if (m_mainControl.CheckEvent(EGestureEvent.Visualization))
            {
                Debug.Log("thumbs up");
                if (OnVisualization != null)
                    OnVisualization();
            }
        }
        else if (m_state == ELocalState.Orbiting)
        {
            if (m_mainControl.CheckEvent(EGestureEvent.OrbitReleased))
            {
                m_state = ELocalState.Neutral;
                if (OnOrbit != null)
                    OnOrbit(false);
            }
        }
        else if (m_mainControl.CheckEvent(EGestureEvent.Tap))
        {
            Debug.Log("taaaaaap");
            // This branch is reached only in Holding. A tap releases the grab as a Depth move, so
            // a held core toggles play/pause and a held node raises OnPlayRemove with false.
            OnHoldReleased(EDirection.Depth, false);
        }

    }

    IEnumerator PulseNode(GameObject emitter)
    {
        // Each pass emits one burst and then waits; the state is checked only on waking, so bursts
        // stop within one delay after release.
        while (m_state == ELocalState.Holding)
        {
            emitter.GetComponent<ParticleEmitter>().Emit();
            yield return new WaitForSeconds(nodePulseDelay);
        }
    }
    IEnumerator PulseCore()
    {
        // The state is checked only between full cycles, so a release lets the current
        // grow-and-shrink cycle run to its end.
        var coreBody = GameObject.FindGameObjectWithTag("CoreBody");
        var initialCoreScale = coreBody.transform.localScale;

        while (m_state == ELocalState.Holding)
        {
            var elapsedTime = 0.0f;

            while (elapsedTime < corePulseSpeed)
            {
                // With corePulseSpeed 0.5 and 0.25 seconds elapsed, the scale sits halfway between
                // the initial scale and corePulseScale.
                coreBody.transform.localScale = Vector3.Lerp(initialCoreScale, corePulseScale, (elapsedTime / corePulseSpeed));
                elapsedTime += Time.deltaTime;
                yield return 0;
            }
            elapsedTime = 0.0f;

            while (elapsedTime < corePulseSpeed)
            {
                coreBody.transform.localScale = Vector3.Lerp(corePulseScale, initialCoreScale, (elapsedTime / corePulseSpeed));
                elapsedTime += Time.deltaTime;
                yield return 0;
            }
            // With a corePulseSpeed of zero or less neither half runs, so the cycle waits a frame
            // here instead of spinning within one.
            yield return 0;
        }
    }

    private void ResetState()
    {
        m_state = ELocalState.Neutral;
        m_grabbedObject = null;
    }

    internal Vector3 GetScreenPosition()
    {
        return m_mainControl.ScreenPosition;
    }

    internal void GetMovementDelta(out float xDeg, out float yDeg)
    {
        // The delta comes from the active control. For MouseControl it is the previous position
        // minus the current one, so its sign follows that convention.
        Vector3 deltaPos = m_mainControl.ScreenPositionDelta;
        xDeg = deltaPos.x;
        yDeg = deltaPos.y;
    }

    internal Vector3 GetNosePosition()
    {
        Vector3 nosePosition;
        // The sensor supplies the nose position whenever it is valid, even while the mouse is the
        // active control. Otherwise the active control supplies it, which MouseControl reports as
        // Vector3.zero.
        if (m_sensor != null && m_sensor.IsValid())
        {
            nosePosition = m_sensor.NosePosition;
        }
        else
        {
            nosePosition = m_mainControl.NosePosition;
        }
        return nosePosition;
    }
}
