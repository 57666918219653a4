/*
 * Rates direction changes per elapsed second: 0.3 per change divided by elapsed time, clamped to
 * 0..1. Elapsed starts at 1, so 5 changes with elapsedTime 2 give 0.75.
 */
using UnityEngine;

class Rating
{
    private float dirChangeCount = 0, elapsedTime = 1;

    public void Reset()
    {
        elapsedTime = 1;
        dirChangeCount = 0;
    }

    public float GetRating()
    {
        return Mathf.Clamp((dirChangeCount * 0.3f) / elapsedTime, 0f, 1f);
    }

    public void IncreaseDirChange(bool showDebugLine)
    {
        dirChangeCount++;
        if (showDebugLine)
            Debug.Log("direction change count " + dirChangeCount);
    }

    public void AddElapsedTime(float delta)
    {
        elapsedTime += delta;
    }
}
