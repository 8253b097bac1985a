/*
 * Groups crowd pieces so the crowd controller can colour and animate them as one unit. The object
 * registers with that controller on Awake and leaves on destroy. On each enable it can give every
 * piece a random speed and start time so the members don't move in lockstep. Every forwarded
 * animation call also re-rolls the speed while random speed is on.
 */
using UnityEngine;


public class CrowdObject : MonoBehaviour
{
	public CrowdPiece[] m_tCrowdPieces;

	public float m_fMaxAnimSpeed;
	public float m_fMinAnimSpeed;

	public bool m_bRandomSpeed;
	public bool m_bRandomTime;


	void OnDestroy()
	{
		CrowdController.Instance.RemoveCrowdObject(this);
	}

	/// <summary>
	/// This needs the controller's Instance to be set already, so the controller's Awake must run
	/// first.
	/// </summary>
	void Awake()
	{
		CrowdController.Instance.AddCrowdObject(this);
	}

	void OnEnable()
	{
		// Each helper checks its own flag, so with only one flag on, the other helper does
		// nothing.
		if (m_bRandomSpeed || m_bRandomTime)
		{
			RandomSpeed();
			RandomTime();
		}
	}

	public void SetProperties(Color i_tFrontColor, Color i_tMidFrontColor, Color i_tMidBackColor, Color i_tBackColor)
	{
		foreach (CrowdPiece tCrowdPiece in m_tCrowdPieces)
		{
			switch (tCrowdPiece.m_eCrowdType)
			{
				case ECrowdType.Front:
				{
					tCrowdPiece.SetColor(i_tFrontColor);
					break;
				}
				case ECrowdType.MidFront:
				{
					tCrowdPiece.SetColor(i_tMidFrontColor);
					break;
				}
				case ECrowdType.MidBack:
				{
					tCrowdPiece.SetColor(i_tMidBackColor);
					break;
				}
				case ECrowdType.Back:
				{
					tCrowdPiece.SetColor(i_tBackColor);
					break;
				}
			}
		}
	}

	public void PlayAnimation(int i_iHash)
	{
		foreach (CrowdPiece tCrowdPiece in m_tCrowdPieces)
		{
			// A random normalized time in [0, 1] starts each piece at a different point of the
			// state.
			float fTime = m_bRandomTime ? Random.value : 0f;
			tCrowdPiece.PlayAnimation(i_iHash, fTime);
			RandomSpeed(tCrowdPiece);
		}
	}

	public void SetAnimationInteger(int i_iHash, int i_iValue)
	{
		foreach (CrowdPiece tCrowdPiece in m_tCrowdPieces)
		{
			tCrowdPiece.SetAnimationInteger(i_iHash, i_iValue);
			RandomSpeed(tCrowdPiece);
		}
	}

	public void SetAnimationFloat(int i_iHash, float i_fValue)
	{
		foreach (CrowdPiece tCrowdPiece in m_tCrowdPieces)
		{
			tCrowdPiece.SetAnimationFloat(i_iHash, i_fValue);
			RandomSpeed(tCrowdPiece);
		}
	}

	public void SetAnimationBool(int i_iHash, bool i_bValue)
	{
		foreach (CrowdPiece tCrowdPiece in m_tCrowdPieces)
		{
			tCrowdPiece.SetAnimationBool(i_iHash, i_bValue);
			RandomSpeed(tCrowdPiece);
		}
	}

	public void SetAnimationTrigger(int i_iHash)
	{
		foreach (CrowdPiece tCrowdPiece in m_tCrowdPieces)
		{
			tCrowdPiece.SetAnimationTrigger(i_iHash);
			RandomSpeed(tCrowdPiece);
		}
	}

	void RandomSpeed(CrowdPiece i_tCrowdPiece)
	{
		if (m_bRandomSpeed)
		{
			// The float overload of Random.Range returns a value between the min and max, both
			// inclusive.
			float fSpeed = Random.Range(m_fMinAnimSpeed, m_fMaxAnimSpeed);
			i_tCrowdPiece.SetSpeed(fSpeed);
		}
	}

	void RandomSpeed()
	{
		if (m_bRandomSpeed)
		{
			foreach (CrowdPiece tCrowdPiece in m_tCrowdPieces)
			{
				float fSpeed = Random.Range(m_fMinAnimSpeed, m_fMaxAnimSpeed);
				tCrowdPiece.SetSpeed(fSpeed);
			}
		}
	}

	void RandomTime()
	{
		if (m_bRandomTime)
		{
			foreach (CrowdPiece tCrowdPiece in m_tCrowdPieces)
			{
				// The range is the longest clip now playing on layer 0, so a piece with no current
				// clip gets 0.
				float fMaxTime = tCrowdPiece.GetMaxTime();
				float fRandomTime = Random.Range(0f, fMaxTime);
				tCrowdPiece.SetTime(fRandomTime);
			}
		}
	}
}
