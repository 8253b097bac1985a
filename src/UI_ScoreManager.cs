/*
 * Shows the current and best score and flags new records. SetScore saves a higher best score,
 * shows the record visuals and posts the score through UI_Controller. The record test compares the
 * score with the best score cached by SetBestScoreText, not the saved one, so its result depends
 * on when SetBestScoreText last ran.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_ScoreManager : UI_BaseManager
{
    //=========================================================================

    public GameObject[] m_tBestScoreObjects;

    public Text         m_tBestScoreText;
    public Text         m_tScoreText;

    private int         m_iBestScore;
    private int         m_iScore;

    //=========================================================================

    private bool SetBestScore(int i_iScore)
    {
        int iBestScore = SaveData.Instance.GetInt(ESaveDataKeyInt.BestScore);

        if (i_iScore > iBestScore)
        {
            SaveData.Instance.SetInt(ESaveDataKeyInt.BestScore, i_iScore);
        }

        // For example, a cached best of 50 and a score of 60 give true; the saved best is raised
        // separately above, and only when the score beats the saved value.
        if (i_iScore > m_iBestScore)
        {
            return true;
        }

        return false;
    }

    public void SetScore(int i_iScore, bool i_bBest)
    {
        if (i_bBest)
        {
            if (SetBestScore(i_iScore))
            {
                foreach (GameObject obj in m_tBestScoreObjects)
                {
                    obj.SetActive(true);
                }

                UI_Controller.Instance.PostScore(i_iScore);
            }
            else
            {
                // A score that is not a record hides the record visuals left over from an earlier
                // score.
                ResetBestScore();
            }
        }

        SetScoreText(i_iScore);
    }

    public void ResetBestScore()
    {
        foreach (GameObject obj in m_tBestScoreObjects)
        {
            obj.SetActive(false);
        }
    }

    public void SetBestScoreText()
    {
        int iBestScore = SaveData.Instance.GetInt(ESaveDataKeyInt.BestScore);

        m_tBestScoreText.text = iBestScore.ToString();
        m_iBestScore = iBestScore;
    }
   
    public void SetScoreText(int i_iScore)
    {
        m_tScoreText.text = i_iScore.ToString();
        m_iScore = i_iScore;
    }

    public int GetBestScore()
    {
        return m_iBestScore;
    }

    public int GetScore()
    {
        return m_iScore;
    }

    //=========================================================================
}
