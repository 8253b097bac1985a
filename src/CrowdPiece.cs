/*
 * Wraps one crowd member's sprite renderer and animator, giving the crowd object plain calls for
 * colour, speed, time and animator parameters.
 */
using UnityEngine;


public class CrowdPiece : MonoBehaviour
{
	public ECrowdType m_eCrowdType;
	public SpriteRenderer m_tRenderer;
	public Animator m_tAnimator;


	/// <summary>
	/// Awake replaces any references assigned in the inspector with the components on this same
	/// object.
	/// </summary>
	void Awake()
	{
		m_tRenderer = GetComponent<SpriteRenderer>();
		m_tAnimator = GetComponent<Animator>();
	}

	public float GetMaxTime()
	{
		// Only layer 0 is read; the result is the longest length among its current clips, or 0
		// when the array is empty.
		AnimatorClipInfo[] tAnimatorClipInfos = m_tAnimator.GetCurrentAnimatorClipInfo(0);
		float fMax = 0f;
		foreach (AnimatorClipInfo tAnimatorClipInfo in tAnimatorClipInfos)
		{
			fMax = Mathf.Max(tAnimatorClipInfo.clip.length, fMax);
		}
		return fMax;
	}

	public void SetColor(Color i_tColor)
	{
		m_tRenderer.color = i_tColor;
	}

	public void PlayAnimation(int i_iHash, float i_fTime)
	{
		m_tAnimator.Play(i_iHash, 0, i_fTime);
	}

	public void SetAnimationInteger(int i_iHash, int i_iValue)
	{
		m_tAnimator.SetInteger(i_iHash, i_iValue);
	}

	public void SetAnimationFloat(int i_iHash, float i_fValue)
	{
		m_tAnimator.SetFloat(i_iHash, i_fValue);
	}

	public void SetAnimationBool(int i_iHash, bool i_bValue)
	{
		m_tAnimator.SetBool(i_iHash, i_bValue);
	}

	public void SetAnimationTrigger(int i_iHash)
	{
		m_tAnimator.SetTrigger(i_iHash);
	}

	public void SetSpeed(float i_fSpeed)
	{
		m_tAnimator.speed = i_fSpeed;
	}

	public void SetTime(float i_fTime)
	{
		m_tAnimator.SetTime((double)i_fTime);
	}
}
