/*
 * Checks when the tutorial shows and that it holds the camera at 3 until the first tap. The checks
 * read the shown texts, the audio lines and the camera position.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class TutorialTests : SceneTest
{
    [Fact]
    public void TheTutorialHoldsTheCameraUntilTheFirstCleanMoveWhichStartsTheVoicesAndNeverShowsAfterAnExtraChance()
    {
        Load();
        Click("Start");
        Host.Wait(1f);
        Assert.Contains("text TutorialTrot: Tap left to trot", Host.Show());
        Assert.Equal(3f, Camera.main.transform.position.x, 1);
        Printed();
        Host.Tap(false);
        // The first trot starts the commentary and then the crowd sound.
        Assert.Contains("[audio] vox_comm_start\n[audio] amb_crowd_race", Printed());
        Host.Wait(1f);
        Assert.DoesNotContain("Tutorial", Host.Show());
        Assert.True(Camera.main.transform.position.x > 3.4f);

        for (int i = 0; i < 4; i++) { Host.Tap(false); Host.Wait(0.5f); }
        Host.Wait(2f);
        // Four trots end the race. Taking the extra chance resumes in a pause with no tutorial.
        Click("ExtraChance");
        Host.Wait(1f);
        string sShown = Host.Show();
        Assert.Contains("PauseScreen", sShown);
        Assert.DoesNotContain("Tutorial", sShown);
    }

    [Fact]
    public void TheTutorialShowsForTheGamesToShowOrAlways()
    {
        LoadWithSettings(("TutorialGamesToShow", 0), ("TutorialAlways", false));
        Click("Start");
        Host.Wait(1f);
        Assert.DoesNotContain("Tutorial", Host.Show());
        Assert.True(Camera.main.transform.position.x > 3.4f);

        Engine.Reset();
        // Deleting the data folder makes the second load a first run again.
        Directory.Delete(m_sData, true);
        LoadWithSettings(("TutorialGamesToShow", 0), ("TutorialAlways", true));
        Click("Start");
        Host.Wait(1f);
        Assert.Contains("text TutorialJump: Tap right to jump", Host.Show());
    }
}
