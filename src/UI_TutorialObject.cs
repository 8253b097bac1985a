/*
 * Shows or hides its GameObject and, on each Show, restarts a named Animator state at m_fTime.
 */
using UnityEngine;

public class UI_TutorialObject : MonoBehaviour {
  public Animator m_tAnimator;
  public string m_sStateName;
  public float m_fTime;

  int m_iHash;

  void Awake() {
    m_iHash = Animator.StringToHash(m_sStateName);
  }

  void Play() {
    // Plays on layer 0, with m_fTime as the normalized start time.
    m_tAnimator.Play(m_iHash, 0, m_fTime);
  }

  public void Show() {
    gameObject.SetActive(true);
    Play();
  }

  public void Hide() {
    gameObject.SetActive(false);
  }
}
