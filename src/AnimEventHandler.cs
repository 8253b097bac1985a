/*
 * Forwards animation event calls to the Player on this object or a parent. A particle or sound id
 * is passed on only when the player lists that id in its configured particles or sounds, and any
 * other id is ignored.
 */
using UnityEngine;

public class AnimEventHandler : MonoBehaviour
{
    public Player MyPlayer
    {
        get; private set;
    }

    private void Awake()
    {
        // Looked up once, so a Player must already be in the parent chain when this object wakes.
        MyPlayer = GetComponentInParent<Player>();
    }

    public void PlayParticle(int i_iParticle)
    {
        if (MyPlayer.m_tPlayerParticles.Length > 0)
        {
            foreach (Player.TPlayerParticle tParticle in MyPlayer.m_tPlayerParticles)
            {
                if (tParticle.m_iId == i_iParticle)
                {
                    MyPlayer.CmdOrDoPlayParticle(i_iParticle);
                    return;
                }
            }
        }
    }

    public void PlaySound(int i_iSound)
    {
        if (MyPlayer.m_tPlayerSounds.Length > 0)
        {
            foreach (Player.TPlayerSound tSound in MyPlayer.m_tPlayerSounds)
            {
                if (tSound.m_iId == i_iSound)
                {
                    MyPlayer.CmdOrDoPlaySound(i_iSound);
                    return;
                }
            }
        }
    }
}
