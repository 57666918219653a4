/*
 * Detects a hold from a position fed each frame. If every step stays below the speed threshold for
 * 1.5 s, OnHoldTriggered fires with that point. The first larger step afterwards fires
 * OnHoldReleased with the direction relative to the screen centre.
 */
using UnityEngine;

public class HoldGesture 
{	

	private EDirection GetMovingDirection(out bool isFromRight)
	{
		EDirection direction = EDirection.Undefined;
	
		// The side is where the hold began relative to half the screen width; moving toward the
		// centre is ToCore.
		bool fromRight = (m_initialPosition.x > Screen.width >> 1);
		isFromRight = fromRight;
		
		if(m_currentPosition.x < m_initialPosition.x)
		{
			if(fromRight)
				direction = EDirection.ToCore;
			else
				direction = EDirection.ToOutside;
		}
		else
		{
			if(!fromRight)
				direction = EDirection.ToCore;
			else
				direction = EDirection.ToOutside;
		}
		
		// A ToCore release that starts within 4.8% of the width from the centre becomes ToOutside
		// with the side flipped. Example: width 1000, start x 530, moving left gives |500−530| =
		// 30 ≤ 48, so ToOutside with isFromRight false.
		float dist = (Screen.width / 2f) - m_initialPosition.x;
		
		if(fromRight && direction == EDirection.ToCore)
		{
			if(Mathf.Abs( dist ) <= 0.048f * Screen.width)
			{
				isFromRight = !isFromRight;
				direction = EDirection.ToOutside;
				Debug.Log("direction inversed");
			}
		}
		else if(!fromRight && direction == EDirection.ToCore)
		{
			if((Mathf.Abs( dist ) <= 0.048f* Screen.width) )
			{
				isFromRight = !isFromRight;
				direction = EDirection.ToOutside;
				Debug.Log("direction inversed");
			}
		}
		
		return direction;
	}
	private float m_speedThreshold = 6.0f;
	private float m_timeThreshold = 1.5f;
	
	public void SetLooseDistanceThreshold()
	{
	}
	
	//events
	public delegate void HoldTriggered(Vector3 atPosition);
	public event HoldTriggered OnHoldTriggered;
	public delegate void HoldReleased(EDirection direction, bool isFromRight);
	public event HoldReleased OnHoldReleased;

	private Vector3 m_currentPosition;
	private Vector3 m_prevPosition;

	private bool m_isHoldTriggered;
	
	private float m_currentSpeedThreshold;
	
	private Vector3 m_initialPosition;
	
	private float m_timer;
	
	public HoldGesture()
	{
		m_currentSpeedThreshold = m_speedThreshold;
	}
	
	public void Update(Vector3 position)
	{
		
		m_prevPosition = m_currentPosition;	
		m_currentPosition = position;
		
		// Measured per Update call, not per second.
		float distance = Vector3.Distance(m_prevPosition, m_currentPosition);
		
		
		
		// The position counts as still while each step stays below the threshold.
		bool still = Mathf.Abs(distance) < m_currentSpeedThreshold;
		
		if(m_isHoldTriggered == false)
		{
			if(still)
			{
				m_timer+= Time.deltaTime;
				
				if(m_timer >= m_timeThreshold)
				{
					m_isHoldTriggered = true;
					m_initialPosition = m_currentPosition;
					
					m_timer = 0;
					
					if (OnHoldTriggered != null)
					{
							OnHoldTriggered (m_currentPosition);
					}
				}
			}
			else
			{
				m_timer = 0;
			}
		}
		else 
		{
			if(!still)
			{
				m_timer = 0;
				m_isHoldTriggered = false;
				if(OnHoldReleased != null)
				{
					bool isFromRight;
					OnHoldReleased( this.GetMovingDirection(out isFromRight),isFromRight);
				}
			}
		}
	}
}
