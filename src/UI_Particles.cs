/*
 * Emits a particle burst at a given point: it moves this object to the point's x and y, keeping
 * its own z, then emits the requested count. Awake caches both components, so PlayParticle cannot
 * run before it.
 */
using UnityEngine;

public class UI_Particles : MonoBehaviour
{
    //=========================================================================

    private ParticleSystem  m_tMyParticleSystem;
    private Transform       m_tMyTransform;

    //=========================================================================

    private void Awake()
    {
        m_tMyParticleSystem = GetComponent<ParticleSystem>();
        m_tMyTransform      = GetComponent<Transform>();
    }

    //=========================================================================

    public void PlayParticle(Vector3 i_vPosition, int i_iNumParticles)
    {
        Vector3 vPosition   = m_tMyTransform.position;
        vPosition.x         = i_vPosition.x;
        vPosition.y         = i_vPosition.y;

        m_tMyTransform.position = vPosition;

        m_tMyParticleSystem.Emit(i_iNumParticles);
    }
}
