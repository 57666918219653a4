/*
 * Implements IControl with the mouse. Update samples the cursor each frame and keeps the previous
 * sample for the delta. The left button's press and release map to orbit trigger and release, the
 * middle press to mood mode and the right press to tap; every other event reports false. Grabbing
 * sphere-casts a 0.2 radius ray from the cursor for up to 100 units and returns the first
 * collider's object.
 */
using UnityEngine;

/// <summary>
/// Handles control of the music player with the mouse
/// </summary>
public class MouseControl : MonoBehaviour, IControl
{
    const float DEFAULT_Z = -2.0f;
    private Vector3 m_prevScreenPosition, m_screenPosition;
    private float m_raycastRadius = 0.2f;

    #region IControl members

    bool IControl.IsValid()
    {
        return true;
    }

    bool IControl.CheckEvent(EGestureEvent ev, bool resetValue)
    {
        bool result = false;
        switch (ev)
        {
            case EGestureEvent.OrbitTriggered:
                result = Input.GetMouseButtonDown(0);
                break;
            case EGestureEvent.OrbitReleased:
                result = Input.GetMouseButtonUp(0);
                break;
            case EGestureEvent.MoodMode:
                result = Input.GetMouseButtonDown(2);
                break;
            case EGestureEvent.Tap:
                result = Input.GetMouseButtonDown(1);
                break;

            default:
                break;
        }
        return result;
    }

    Vector3 IControl.ScreenPositionDelta
    {
        // Previous minus current, so moving the cursor 10 px to the right gives x = -10.
        get { return m_prevScreenPosition - m_screenPosition; }
    }

    Vector3 IControl.ScreenPosition
    {
        get { return m_screenPosition; }
    }

    Vector3 IControl.WorldPosition
    {
        get
        {
            return Camera.main.ScreenToWorldPoint(m_screenPosition);
        }
    }

    Vector3 IControl.NosePosition
    {
        // The mouse has no nose tracking, so this is always zero.
        get { return Vector3.zero; }
    }

    GameObject IControl.GetGrabbedObject()
    {
        GameObject result = null;
        RaycastHit hitInfo;
        Ray ray = Camera.main.ScreenPointToRay(m_screenPosition);
        if (Physics.SphereCast(ray, m_raycastRadius, out hitInfo, 100))
        {
            result = hitInfo.collider.gameObject;
        }
        return result;
    }
    #endregion

    void Start()
    {
    }

    void Update()
    {
        m_prevScreenPosition = m_screenPosition;
        m_screenPosition = Input.mousePosition;
        // Screen z is a depth from the camera, so this depth makes ScreenToWorldPoint land on
        // world z = -2 for a camera looking along +z.
        m_screenPosition.z = DEFAULT_Z - Camera.main.transform.position.z;
    }

}
