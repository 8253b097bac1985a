/*
 * Tests the extra chance an ad buys after a game over, and the pause countdown that both it and
 * going to the background use. Score takes the whole score line from the shown screen so the
 * resumed race can be compared with the ended one. AdsTests.Race plays each game into the water.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class ExtraChanceTests : SceneTest
{
    static string Score() { return Regex.Match(Host.Show(), "text ScoreText: .*").Value; }

    [Fact]
    public void AFinishedAdResumesTheRaceBehindTheCountdownOncePerGameOver()
    {
        Load();
        AdsTests.Race("Start");
        string sScore = Score();
        Printed();
        // A finished ad resumes the same game: the score and game count stay, no new game starts,
        // and the race waits behind a 3 s countdown.
        Click("ExtraChance");
        Host.Wait(0.1f);
        string sShown = Host.Show();
        Assert.Contains("GameScreen", sShown);
        Assert.Contains("PauseScreen", sShown);
        Assert.Contains("text PauseTimer: 3", sShown);
        Assert.Contains(sScore, sShown);
        string s = Printed();
        Assert.Contains("[fuse] show ad", s);
        Assert.DoesNotContain("Game Start", s);
        Assert.Equal(1, PlayerPrefs.GetInt("Games"));
        // After 3.2 s the countdown has run out, the start voice plays and the pause screen is
        // gone.
        Host.Wait(3.2f);
        Assert.Contains("[audio] vox_start_horse", Printed());
        Assert.DoesNotContain("PauseScreen", Host.Show());

        // The chance is spent, so the next game over offers none until a retry starts a new game.
        AdsTests.Race(null);
        Assert.Null(Host.FindButton("ExtraChance"));
        AdsTests.Race("Retry");
        Assert.NotNull(Host.FindButton("ExtraChance"));
    }

    [Fact]
    public void WithNoRewardAdToShowThePressChangesNothingAndTheChanceStays()
    {
        // The launch ad takes Fuse's preloaded ad, the only reward provider.
        LoadWithSettings(("TapdaqInterstitials", false), ("GetMoreGamesInterstitials", false));
        Host.Quit();
        Engine.Reset();
        Load();
        AdsTests.Race("Start");
        string sShown = Host.Show();
        Printed();
        Click("ExtraChance");
        Host.Wait(0.1f);
        // With no reward ad, the first press leaves the screen identical and asks for no ad. The
        // chance stays, so the second press reaches the pause screen.
        Assert.Equal(sShown, Host.Show());
        Assert.DoesNotContain("show ad", Printed());
        Click("ExtraChance");
        Host.Wait(0.1f);
        Assert.Contains("PauseScreen", Host.Show());
    }

    [Fact]
    public void GoingToTheBackgroundMidRaceFreezesTimeThenCountsDownBeforeTheRaceGoesOn()
    {
        Load();
        // Backgrounding on the title brings no countdown; only a running race pauses.
        Host.Pause();
        Host.Resume();
        Host.Wait(0.1f);
        Assert.DoesNotContain("PauseScreen", Host.Show());

        Click("Start");
        Host.Wait(0.6f);
        Host.Tap(true);
        Host.Wait(1f);
        Host.Pause();
        Assert.Equal(0f, Time.timeScale);
        // Time stops while in the background, and the camera x is kept to show the race did not
        // move while paused.
        float fCamera = Camera.main.transform.position.x;
        Host.Wait(2f);
        Host.Resume();
        Host.Wait(1.1f);
        // The countdown runs after resuming. A second trip to the background restarts it at 3.
        Assert.Contains("text PauseTimer: 2", Host.Show());
        Host.Pause();
        Host.Resume();
        Host.Wait(0.1f);
        Assert.Contains("text PauseTimer: 3", Host.Show());
        Assert.Equal(fCamera, Camera.main.transform.position.x);
        Printed();
        Host.Wait(3.2f);
        Assert.Contains("[audio] amb_crowd_race", Printed());
        Assert.DoesNotContain("PauseScreen", Host.Show());
        // After 3.2 s the race goes on: crowd sound, no pause screen, and the camera moving again.
        Assert.True(Camera.main.transform.position.x > fCamera);
    }
}
