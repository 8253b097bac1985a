/*
 * Plays a race to its end, then checks the share and rate actions. The checks go by the platform
 * calls and analytics lines the actions print and the mission counters they save.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ShareTests : RaceSceneTest
{
    [Fact]
    public void DeathSavesAScreenshotShareSendsItWithTheScoreTextShareTextSendsTextAndRateOpensTheRateUrl()
    {
        Load();
        int iScore = Race("Start", 0);
        string sPng = Path.Combine(m_sData, "ScreenToShare.png");
        // The first four bytes must be the PNG file signature.
        Assert.Equal("\x89PNG", new string(File.ReadAllBytes(sPng).Take(4).Select(b => (char)b).ToArray()));
        // The score text, with the share URL from the settings at its end.
        string sText = "android.intent.extra.TEXT=I just trotted " + iScore + " trots in ";
        string sUrl = " https://play.example.com/store/apps/details?id=com.studio.horserace}";
        Printed();
        Click("Share");
        Host.Wait(0.1f);
        string s = Printed();
        Assert.Contains("startActivity action=android.intent.action.SEND type=image/png extras={android.intent.extra.STREAM=file://" + sPng
            + ", android.intent.extra.SUBJECT=", s);
        Assert.Contains(sText, s);
        Assert.Contains(sUrl, s);
        Assert.Contains("[flurry] event Sharing {Vrsn=1.4.2.17, Pltfrm=Android, Prdct=HorseRace, Dbg=False}", s);
        Click("ShareText");
        s = Printed();
        Assert.Contains("startActivity action=android.intent.action.SEND type=text/plain extras={" + sText, s);
        Assert.Contains(sUrl, s);
        // Both the image share and the text share count towards the mission, so it reads 2.
        Assert.Equal(2, PlayerPrefs.GetInt("MissionShared"));

        Click("Rate");
        s = Printed();
        Assert.Contains("[flurry] event Rating {Vrsn=1.4.2.17, Pltfrm=Android, Prdct=HorseRace, Dbg=False}", s);
        Assert.Contains("[url] open market://details?id=com.studio.horserace", s);
        Assert.Equal(1, PlayerPrefs.GetInt("MissionRated"));
    }

    [Fact]
    public void TheUnforcedAskOpensTheRateUrlOnceAfterItsSkipsAndAForcedAskStillOpensIt()
    {
        Load();
        Printed();
        RateManager.Instance.AskToRate(false);
        RateManager.Instance.AskToRate(false);
        Assert.DoesNotContain("[url]", Printed());
        // Of the four unforced asks, only one opens the rate URL once the skips are used up. The
        // forced ask opens it anyway, which gives 2.
        foreach (bool b in new[] { false, false, true }) RateManager.Instance.AskToRate(b);
        Assert.Equal(2, Printed().Split('\n').Count(l => l == "[url] open market://details?id=com.studio.horserace"));
    }
}
