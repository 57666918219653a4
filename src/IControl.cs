/*
 * Contract for an input source: validity, gesture events, screen, world and nose positions,
 * grabbed object.
 */
using UnityEngine;

public interface IControl 
{
    bool IsValid();

    bool CheckEvent(EGestureEvent ev, bool resetValue = true);

    Vector3 ScreenPositionDelta { get;}

    Vector3 ScreenPosition { get; }

    Vector3 WorldPosition { get; }

    Vector3 NosePosition { get; }

    GameObject GetGrabbedObject();
}
