/*
 * Converts a stream of nose positions into a 0-to-1 movement rating. Each Update shifts the
 * current position into the previous one and labels the step by its dominant axis. A long enough
 * step either counts a direction change in Rating or adds to the running movement total. Every
 * Update also adds Time.deltaTime to Rating's elapsed time, and Reset clears both tallies.
 */
using UnityEngine;

public class NoseAnalyzer
{
    private Vector3 m_currentPos, m_previousPos;
    private E2dDirections m_currDir, m_prevDir;
    private float m_minDist, m_totalMovement;
    private Rating m_overalRating;
    private bool m_showDebugLines;

    public NoseAnalyzer(float minDistance, bool showDebugLines)
    {
        m_minDist = minDistance;
        m_showDebugLines = showDebugLines;
        m_overalRating = new Rating();
    }

    public void Update(Vector3 currentPosition)
    {
        m_previousPos = m_currentPos;
        m_currentPos = currentPosition;
        GetDirection();
    }

    public void Reset()
    {
        m_overalRating.Reset();
        m_totalMovement = 0;
    }

    public float GetRating()
    {
        return m_overalRating.GetRating();
    }

    private void GetDirection()
    {
        float dist = Vector3.Distance(m_previousPos, m_currentPos);
        float xDiff = m_currentPos.x - m_previousPos.x;
        float yDiff = m_currentPos.y - m_previousPos.y;

        m_prevDir = m_currDir;
        // Ties, including no movement at all, fall to the vertical branch, and a yDiff of zero
        // counts as Down.
        if (Mathf.Abs(xDiff) > Mathf.Abs(yDiff))
        {
            if (xDiff > 0)
                m_currDir = E2dDirections.Right;
            else
                m_currDir = E2dDirections.Left;
        }
        else
        {
            if (yDiff > 0)
                m_currDir = E2dDirections.Up;
            else
                m_currDir = E2dDirections.Down;
        }

        // Vertical steps need only half the minimum distance. With minDistance 0.1, a horizontal
        // step must exceed 0.1 but a vertical one only 0.05, measured as full 3D distance.
        if (dist > m_minDist || IsEnoughOnVertical(dist))
        {
            if (m_currDir != m_prevDir)
            {
                m_overalRating.IncreaseDirChange(m_showDebugLines);
                m_totalMovement = 0;
            }
            else
            {
                m_totalMovement += dist;
            }
        }

        m_overalRating.AddElapsedTime(Time.deltaTime);
    }

    private bool IsEnoughOnVertical(float dist)
    {
        bool result = false;
        if (m_currDir == E2dDirections.Up || m_currDir == E2dDirections.Down)
        {
            result = dist > m_minDist * 0.5f;
        }
        return result;
    }
}
