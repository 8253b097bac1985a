/*
 * Tests the race rules on the seeded track: scoring, where a move is judged, failing off either
 * screen edge and a single game end. Player reads the horse's line from the shown screen, holding
 * x, state, score and material. StartRace loads, starts and taps one jump. Moves taps each listed
 * move, true for a jump, and waits 0.6 s after each.
 */
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>The race on seed 1's track: plain ground to 4.5, a coin at 6, water at 7 and 9.</summary>
public class RaceTests : SceneTest
{
    static string Player() { return Regex.Match(Host.Show(), "player HorseClassic: (.*)").Groups[1].Value; }

    static float CameraX() { return Camera.main.transform.position.x; }

    /// <summary>Starts a race whose start jump lands at 2, then leaves the tutorial with a jump to 4.</summary>
    void StartRace()
    {
        Load();
        Click("Start");
        Host.Wait(0.6f);
        Host.Tap(true);
        Host.Wait(0.6f);
    }

    void Moves(params bool[] i_bJumps)
    {
        foreach (bool b in i_bJumps) { Host.Tap(b); Host.Wait(0.6f); }
    }

    [Fact]
    public void ARaceStartsWithAJumpScoresMovesFailsInTheWaterAndRestartsBehindTheGameOver()
    {
        Load();
        Click("Start");
        // Right after Start the horse is 0.07 into its start jump, and 0.6 s later it has landed
        // with score 2.
        Assert.StartsWith("x=0.07 state=Jump", Player());
        Host.Wait(0.6f);
        Assert.Contains("text ScoreText: 2", Host.Show());
        Host.Wait(2f);
        // The camera sits at 3 while the horse waits.
        Assert.Equal(3f, CameraX(), 1);
        // From 2, a jump to 4 and two trots reach 6 with score 6, and the camera has passed 3.5.
        Moves(true, false, false);
        Assert.StartsWith("x=6.00 state=Idle score=6", Player());
        Assert.True(CameraX() > 3.5f);
        Printed();

        // A trot to 7 lands in the water. The splash is scheduled 0.3 s later, the horse fails
        // with the water material and the crowd neighs.
        Host.Tap(false);
        Host.Wait(0.2f);
        Assert.Contains("[audio] fol_splash after 0.3s", Printed());
        Assert.EndsWith("state=MoveFail score=6 material=HorseWater", Player());
        Assert.Contains("crowd: Neigh", Host.Show());
        // At the game over the horse is back at 0 with the default material and the camera at 3. A
        // share image is written to the data folder, and the best score and death count are saved.
        Host.Wait(1.5f);
        string sShown = Host.Show();
        Assert.Contains("GameOverScreen", sShown);
        Assert.Contains("x=0.00 state=Idle score=6 material=HorseDefault", sShown);
        Assert.Contains("camera: x=3.00", sShown);
        Assert.True(File.Exists(Path.Combine(m_sData, "ScreenToShare.png")));
        Assert.Equal(6, PlayerPrefs.GetInt("BestScore"));
        Assert.Equal(1, PlayerPrefs.GetInt("MissionTotalDeaths"));

        // Retry begins with the start jump again, landing idle at 2.
        Click("Retry");
        Host.Wait(0.6f);
        Assert.StartsWith("x=2.00 state=Idle score=2", Player());
    }

    [Fact]
    public void AMoveIsTestedWhereItLandsSoAJumpClearsWaterThatATrotOrShortJumpFallsInto()
    {
        StartRace();
        // From 4, two trots reach 6 and a jump to 8 clears the water at 7, cheering and raising
        // the obstacle jump count.
        Moves(false, false);
        Printed();
        Moves(true);
        Assert.Contains("[audio] amb_crowd_cheer", Printed());
        Assert.StartsWith("x=8.00 state=Idle score=8", Player());
        int iJumped = PlayerPrefs.GetInt("MissionTotalObstacleJumps");
        Assert.True(iJumped > 0);

        Engine.Reset();
        StartRace();
        // One trot to 5 and a jump to 7 land in the water. The move fails at score 5 and the jump
        // count stays.
        Moves(false);
        Host.Tap(true);
        Host.Wait(0.3f);
        Assert.Contains("state=JumpFail score=5 material=HorseWater", Player());
        Assert.Equal(iJumped, PlayerPrefs.GetInt("MissionTotalObstacleJumps"));
    }

    [Fact]
    public void AHorseFailsOnceItsRightEdgeLeavesTheScreenOnEitherSide()
    {
        StartRace();
        while (Player().Contains("Idle")) Host.Wait(1f / 60f);
        // The collider's right edge (x + 0.25) is behind the screen's left edge (camera x - 5).
        Assert.InRange(CameraX() - 5f - 4.25f, 0f, 0.05f);

        Engine.Reset();
        StartRace();
        // Trots to 5 and 6 and jumps to 8 and 10 carry the horse ahead. Polling each frame catches
        // the fail once its right edge passes camera x plus 5, by at most 0.1.
        Moves(false, false, true);
        Host.Tap(true);
        while (Player().Contains("Jump")) Host.Wait(1f / 60f);
        Assert.Contains("state=Fail", Player());
        float fRightEdge = Camera.main.transform.position.x + 5f;
        // The invariant culture parses the shown x with its dot whatever the machine's culture.
        Assert.InRange(float.Parse(Regex.Match(Player(), "x=([0-9.]+)").Groups[1].Value, CultureInfo.InvariantCulture) + 0.25f - fRightEdge, 0f, 0.1f);
    }

    [Fact]
    public void TheGameEndsOnceTheFailTimerHasRunAndOnlyOnce()
    {
        StartRace();
        // A trot into the water at 7 gives no game over at 1.2 s but one by 1.4 s, and 3 s more
        // still print the game end event once.
        Moves(false, false);
        Host.Tap(false);
        Host.Wait(1.2f);
        Assert.DoesNotContain("GameOverScreen", Host.Show());
        Printed();
        Host.Wait(0.2f);
        Assert.Contains("GameOverScreen", Host.Show());
        Host.Wait(3f);
        Assert.Single(Regex.Matches(Printed(), "event Game End"));
    }
}
