/*
 * Decides on each call whether a piece should appear. A random draw is scaled by a ceiling that
 * moves along a curve from the minimum to the maximum probability over a set duration. The draw is
 * then compared with a fixed threshold, in the direction the success type picks.
 */
using UnityEngine;


public class CoinPiece : MonoBehaviour
{
	public enum ESuccessType
	{
		GreaterThan = 0, LessThan
	}


	public AnimationCurve m_tProbabilityAnimCurve;
	public float m_fProbabilityDuration;
	public float m_fMaxProbability;
	public float m_fMinProbability;
	public ESuccessType m_eSuccessType;
	public float m_fProbability;


	public int CoinIndex
	{
		get;
		set;
	}


	public bool CalculateSpawn(float i_fTimer)
	{
		float fProbabilityMax = m_fMaxProbability;
		// Are we still changing probability?
		if (i_fTimer < m_fProbabilityDuration)
		{
			// Example: duration 10 and timer 5 give a ratio of 0.5; with min 0.2, max 1 and a
			// curve returning 0.5 there, the ceiling is 0.2 + 0.8 * 0.5 = 0.6.
			float fTimeRatio = Mathf.Clamp01(i_fTimer / m_fProbabilityDuration);
			float fCurveRatio = m_tProbabilityAnimCurve.Evaluate(fTimeRatio);

			float fProbabilityRange = m_fMaxProbability - m_fMinProbability;
			float fProbabilityDifference = fProbabilityRange * fCurveRatio;
			fProbabilityMax = m_fMinProbability + fProbabilityDifference;
		}
		// Random.value lies in [0, 1], so the draw lies in [0, ceiling]; once the timer reaches
		// the duration, the ceiling stays at the maximum.
		float fRandomValue= Random.value * fProbabilityMax;

		bool bShouldSpawn = ShouldSpawn(fRandomValue);
		return bShouldSpawn;
	}

	bool ShouldSpawn(float i_fRandom)
	{
		bool bReturn = false;
		switch (m_eSuccessType)
		{
			case ESuccessType.GreaterThan:
			{
				if (i_fRandom > m_fProbability)
				{
					bReturn = true;
				}
				break;
			}
			case ESuccessType.LessThan:
			{
				if (i_fRandom < m_fProbability)
				{
					bReturn = true;
				}
				break;
			}
		}
		return bReturn;
	}
}
