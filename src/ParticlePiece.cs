/*
 * Wraps one particle system whose visibility follows its material. SetMaterial caches the renderer
 * on first use and hides the object when given a null material, and Play emits a fixed count only
 * while the object is active.
 */
using UnityEngine;

public class ParticlePiece : MonoBehaviour
{
	#region Public Properties
	
	public int ParticleIndex {set;get;}

	#endregion


	#region Private Variables

	ParticleSystemRenderer m_tParticleRenderer;

	#endregion


	#region Public Variables
		
		public EParticleType m_eParticleType;
	public ParticleSystem m_tParticleSystem;
	public int m_iNumParticles;

	#endregion

	#region Public MonoBehavior Functions

	#endregion

	#region Public Functions
		
	public void SetMaterial(Material i_tMaterial)
	{
		if ( m_tParticleRenderer == null )
		{
			m_tParticleRenderer = m_tParticleSystem.GetComponent<ParticleSystemRenderer>();
		}

		if ( i_tMaterial != null )
		{
			m_tParticleRenderer.sharedMaterial = i_tMaterial;
			m_tParticleSystem.gameObject.SetActive(true);
		}
		else
		{
			m_tParticleSystem.gameObject.SetActive(false);
		}
	}

	public void Play()
	{
		// A piece hidden by a null material ignores play requests.
		if ( m_tParticleSystem.gameObject.activeSelf )
		{
			m_tParticleSystem.Emit(m_iNumParticles);
		}
	}

	#endregion
}
