/*
 * Drives one shared animation state for every registered crowd object. Neigh or Yay sets that
 * animator bool on all of them, and Update returns them to Idle once the state's configured time
 * has passed. Theme colours are forwarded to each object.
 */
using UnityEngine;
using System.Collections.Generic;


public class CrowdController : MonoBehaviour
{
	public enum ECrowdState
	{
		Idle = 0, Neigh, Yay
	}


	List<CrowdObject> m_tCrowdObjects;
	ECrowdState m_eCrowdState;
	float m_fTimer;
	public float m_fNeighTime;
	public float m_fYayTime;


	public static CrowdController Instance
	{
		get;
		private set;
	}


	/// <summary>
	/// Parameter hashes computed once and reused for every animator bool set below.
	/// </summary>
	static int ms_tIdleHash = Animator.StringToHash("Idle");
	static int ms_tNeighHash = Animator.StringToHash("Neigh");
	static int ms_tYayHash = Animator.StringToHash("Yay");


	void Awake()
	{
		m_tCrowdObjects = new List<CrowdObject>();
		Instance = this;
	}

	void Update()
	{
		// Are we not in idle?
		if (m_eCrowdState != ECrowdState.Idle)
		{
			// Grab time
			float fCrowdFinishTime = m_eCrowdState == ECrowdState.Neigh ? m_fNeighTime : m_fYayTime;
			// Are we done?
			if (m_fTimer >= fCrowdFinishTime)
			{
				// The check runs before the timer grows, so with a Neigh time of 2 the return to
				// Idle happens on the first frame after at least 2 seconds have accumulated.
				SetCrowdState(ECrowdState.Idle);
			}
			m_fTimer += Time.deltaTime;
		}
	}

	public void RemoveCrowdObject(CrowdObject i_tCrowdObject)
	{
		m_tCrowdObjects.Remove(i_tCrowdObject);
	}

	public void AddCrowdObject(CrowdObject i_tCrowdObject)
	{
		m_tCrowdObjects.Add(i_tCrowdObject);
	}

	public void SetThemeProperties(Color i_tFrontColor, Color i_tMidFrontColor, Color i_tMidBackColor, Color i_tBackColor)
	{
		foreach (CrowdObject tCrowdObject in m_tCrowdObjects)
		{
			tCrowdObject.SetProperties(i_tFrontColor, i_tMidFrontColor, i_tMidBackColor, i_tBackColor);
		}
	}

	public void Neigh()
	{
		SetCrowdState(ECrowdState.Neigh);
	}

	public void Yay()
	{
		SetCrowdState(ECrowdState.Yay);
	}

	void SetCrowdState(ECrowdState i_eCrowdState)
	{
		switch (i_eCrowdState)
		{
			case ECrowdState.Idle:
			{
				SetCrowdAnimation(ms_tIdleHash);
				break;
			}
			case ECrowdState.Neigh:
			{
				SetCrowdAnimation(ms_tNeighHash);
				break;
			}
			case ECrowdState.Yay:
			{
				SetCrowdAnimation(ms_tYayHash);
				break;
			}
		}
		// Calling Neigh or Yay while already in a state restarts its timer from zero.
		m_eCrowdState = i_eCrowdState;
		m_fTimer = 0f;
	}

	void SetCrowdAnimation(int i_iHash)
	{
		foreach (CrowdObject tCrowdObject in m_tCrowdObjects)
		{
			// All three bools are cleared before the chosen one is set, so exactly one is true on
			// each piece afterwards.
			tCrowdObject.SetAnimationBool(ms_tIdleHash, false);
			tCrowdObject.SetAnimationBool(ms_tNeighHash, false);
			tCrowdObject.SetAnimationBool(ms_tYayHash, false);
			tCrowdObject.SetAnimationBool(i_iHash, true);
		}
	}
}
