/*
 * Checks how the best score is kept by playing races and reading three things: the printed service
 * lines, the saved preferences and the shown texts. The RaceSceneTest helper plays a race up to a
 * chosen score. Printed() returns only the output since its last call, so each check sees just the
 * lines of the step before it.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>A race from a button: it jumps what lies one step ahead until the score is reached, then trots into the next obstacle.</summary>
public abstract class RaceSceneTest : SceneTest
{
    protected static string Text(string i_sName) { return Host.AllActive<Text>().First(t => t.name == i_sName).text; }

    /// <summary>
    /// Taps until the Retry button appears or 200 rounds pass, then returns the shown score. A
    /// round jumps only while the score is below i_iScore and a water or bush collider is centred
    /// about one unit ahead. With the horse at x 4.0, a collider centred at 5.2 gives |5.2 - 4.0 -
    /// 1| = 0.2 &lt; 0.3, so the horse jumps; otherwise it trots and runs into the next obstacle.
    /// </summary>
    protected static int Race(string i_sButton, int i_iScore)
    {
        Click(i_sButton);
        Host.Wait(0.6f);
        Transform tHorse = Host.AllActive<Player>().First(p => p.isLocalPlayer).transform;
        for (int i = 0; i < 200 && Host.FindButton("Retry") == null; i++)
        {
            float x = tHorse.position.x;
            // While the horse is within 2.5 units of the right screen edge, the round only waits,
            // so the camera catches up before the next tap.
            if (x + 2.5f > Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0f, 0f)).x) { Host.Wait(0.2f); continue; }
            Host.Tap(int.Parse(Text("ScoreText")) < i_iScore && Host.AllActive<BoxCollider2D>().Any(c =>
                (c.gameObject.layer == GameScene.WaterLayer || c.gameObject.layer == GameScene.BushLayer) && Mathf.Abs(c.bounds.center.x - x - 1f) < 0.3f));
            Host.Wait(0.6f);
        }
        return int.Parse(Text("ScoreText"));
    }
}

public class ScoreTests : RaceSceneTest
{
    static bool NewBest() { return Host.AllActive<Text>().Any(t => t.name == "NewBest"); }

    [Fact]
    public void ANewBestIsSavedShownAndPostedWithItsAchievementsALowerOneIsNotAndTheLeaderboardKeepsIt()
    {
        Load();
        int iBest = Race("Start", 10);
        string s = Printed();
        Assert.Contains("[playgames] achievement ACHIEVEMENT_ID_1 100% unlocked", s);
        Assert.DoesNotContain("[playgames] achievement ACHIEVEMENT_ID_2", s);
        Assert.Contains(string.Format("[playgames] score {0} to LEADERBOARD_TROTS_ID (best {0})", iBest), s);
        Assert.True(NewBest());
        Assert.Equal(iBest + "", Text("BestScoreText"));

        // A target of 0 never jumps, so this race ends at the first obstacle, below the best.
        Assert.True(Race("Retry", 0) < iBest);
        Assert.DoesNotContain("[playgames] score", Printed());
        Assert.False(NewBest());
        Assert.Equal(iBest, PlayerPrefs.GetInt("BestScore"));

        Click("GameOverLeaderboards");
        s = Printed();
        Assert.Contains("[flurry] event Leaderboards {Vrsn=1.4.2.17, Pltfrm=Android, Prdct=HorseRace, Dbg=False}", s);
        Assert.Contains("[playgames] leaderboard UI LEADERBOARD_TROTS_ID: 1. Player " + iBest, s);

        // Another device: no save data, the leaderboard's best comes back.
        Host.Quit();
        Engine.Reset();
        // With the preferences file gone after the reset, only the leaderboard can bring the best
        // back on Load.
        File.Delete(Path.Combine(m_sData, "PlayerPrefs.json"));
        Load();
        Assert.Equal(iBest, PlayerPrefs.GetInt("BestScore"));
        Assert.Equal(iBest + "", Text("BestScoreText"));
    }

    [Fact]
    public void EachAchievementIsReportedOnceAndOnlyAHigherLeaderboardBestIsKept()
    {
        Load();
        Printed();
        foreach (int i in new[] { 30, 30, 60 }) UI_Controller.Instance.PostScore(i);
        // Index 39 is the digit right after the 39 characters of "[playgames] achievement
        // ACHIEVEMENT_ID_". The repeated 30 adds no line, so each achievement appears once.
        Assert.Equal(new[] { "1", "2", "3" }, Printed().Split('\n').Where(l => l.StartsWith("[playgames] achievement")).Select(l => l.Substring(39, 1)));
        UI_Controller.Instance.SetBestScore(20);
        // A lower best after 20 changes neither the saved value nor the shown text.
        UI_Controller.Instance.SetBestScore(7);
        Assert.Equal(20, PlayerPrefs.GetInt("BestScore"));
        Assert.Equal("20", Text("BestScoreText"));
    }
}
