/*
 * Loads the scene and checks the title screen, horse, camera and host start. It then checks that a
 * second run after one started game reads the saved game count without errors.
 */
using UnityEngine;
using Xunit;

public class StartTests : SceneTest
{
    [Fact]
    public void StartShowsTheTitleWithTheHorseOnTheTrackAndASecondRunReadsTheSave()
    {
        Load();
        string sShown = Host.Show();
        Assert.Contains("screens: TitleScreen, ScoreScreen, CoinScreen", sShown);
        Assert.Contains("player HorseClassic: x=0.00 state=Idle score=0", sShown);
        Assert.Contains("camera: x=3.00", sShown);
        Assert.Contains("[network] host started", Printed());

        Click("Start");
        Host.Quit();
        Engine.Reset();
        Load();
        Assert.Equal(1, PlayerPrefs.GetInt("Games"));
        Assert.DoesNotContain("[error]", Printed());
    }
}
