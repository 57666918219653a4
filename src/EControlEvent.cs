using UnityEngine;

public enum E2dDirections
{ Up, Down, Left, Right }

public enum EDirection
{
    Undefined , // ca sa nu fie confuz cu Left(0). e problema daca nu e default
    ToCore,
    ToOutside,
    Depth 
}

/// <summary>
/// Queried through IControl.CheckEvent.
/// </summary>
public enum EGestureEvent
{
    OrbitTriggered
    , OrbitReleased
    , MoodMode
    , Tap
    , GoBack
    , Visualization
}
