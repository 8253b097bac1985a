/*
 * Checks the ad flow end to end: the banner and launch interstitial, the more-games screen across
 * game overs, and the no-ads purchase. Tests that need particular remote settings launch once with
 * them, then quit, reset the engine and launch again on the same data folder. Assertions read only
 * what was printed since the last Printed call, and the (?s) patterns check the order of events
 * across lines.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class AdsTests : SceneTest
{
    /// <summary>Presses the button (if any), then trots into the water up to the game over.</summary>
    internal static void Race(string i_sButton)
    {
        if (i_sButton != null) Assert.True(Host.Click(i_sButton), i_sButton + " is not shown");
        // Up to 30 rounds of 0.6 s, about 18 s of game time, give the horse room to reach the
        // water. The loop stops as soon as Retry appears and taps only while it hasn't.
        for (int i = 0; i < 30; i++)
        {
            Host.Wait(0.6f);
            if (Host.FindButton("Retry") != null) break;
            Host.Tap(false);
        }
        Host.Wait(0.3f);
    }

    [Fact]
    public void TheBannerShowsAfterItsDelaySizedByTheScreenGoesForAFullScreenAdAndIsRebuiltOnRotation()
    {
        // A first run downloads the settings, so the next reads them from its first frame on.
        LoadWithSettings(("FuseInterstitials", false), ("GetMoreGamesInterstitials", false));
        Host.Quit();
        Engine.Reset();
        // Drains the first run's output so the patterns below see only the second launch.
        Printed();
        Load(o => { o.Width = 1000; o.Height = 600; });
        // The expected order is: the banner is created, loaded and hidden; the launch interstitial
        // reserves zero banner space; then the banner is destroyed and built again hidden.
        Assert.Matches("(?s)created.*loaded.*hidden.*show interstitial.*banner space 0.*destroyed.*closed.*created.*hidden", Printed());
        Host.Wait(1f);
        // On the 1000 by 600 screen the delayed banner reserves 50, while the 600 by 1000 screen
        // below gets 90.
        Assert.Matches("(?s)banner space 50.*shown", Printed());

        // Rotating must rebuild the banner hidden, and it must not show until its delay has run
        // again.
        Screen.SetResolution(600, 1000, Screen.dpi);
        Host.Wait(0.1f);
        string s = Printed();
        Assert.Matches("(?s)destroyed.*created.*hidden", s);
        Assert.DoesNotContain("shown", s);
        Host.Wait(1f);
        Assert.Matches("(?s)banner space 90.*shown", Printed());
    }

    [Fact]
    public void GetMoreGamesShowsAtLaunchThenOnTheThirdAndEveryOtherGameOverWhenTheOtherProvidersAreOff()
    {
        LoadWithSettings(("FuseInterstitials", false), ("TapdaqInterstitials", false));
        Host.Quit();
        Engine.Reset();
        Load();
        // The launch more-games screen is up with its blocker and banner. A tapped game opens its
        // store page, and closing the screen removes both within about a second, after which the
        // ad banner shows.
        Assert.Contains("text MoreGame2Name: Hay Hopper", Host.Show());
        Assert.Contains("Blocker:", Host.Inspect("Blocker"));
        Assert.Contains("MoreGamesBanner:", Host.Inspect("MoreGamesBanner"));
        Click("MoreGame1");
        Assert.Contains("[url] open https://play.example.com/store/apps/details?id=com.studio.ponypuzzle", Printed());
        Click("MoreGamesClose");
        Host.Wait(1.1f);
        Assert.Contains("no object Blocker", Host.Inspect("Blocker"));
        Assert.Matches("(?s)created.*banner space 90.*shown", Printed());
        Assert.Contains("no object MoreGamesBanner", Host.Inspect("MoreGamesBanner"));

        // Race("Start") ends game one, so the four entries are game overs two to five; only the
        // third entry, game over four, may show the screen.
        Race("Start");
        string sAds = "";
        for (int i = 0; i < 4; i++)
        {
            Race("Retry");
            sAds += Host.Show().Contains("MoreGamesScreen") ? "ad " : "- ";
            if (Host.FindButton("MoreGamesClose") != null) Click("MoreGamesClose");
        }
        Assert.Equal("- - ad - ", sAds);
    }

    [Fact]
    public void NoAdsStaysUnpaidButAPaidPurchaseStopsTheAdsForGood()
    {
        Load();
        Click("NoAds");
        Host.Wait(0.2f);
        Assert.Contains("no_ads: unpaid", Printed());
        Assert.NotNull(Host.FindButton("NoAds"));

        // Once test purchases pass, the second press pays: the banner is destroyed, the button
        // goes and the NoAds pref becomes 1.
        UnityPurchasing.testPurchasesPass = true;
        Click("NoAds");
        Host.Wait(0.2f);
        Assert.Contains("destroyed", Printed());
        Assert.Null(Host.FindButton("NoAds"));
        Assert.Equal(1, PlayerPrefs.GetInt("NoAds"));

        // A fresh launch on the saved pref must print no ad activity and show no more-games screen
        // or button.
        Host.Quit();
        Engine.Reset();
        Load();
        Host.Wait(1f);
        string s = Printed();
        Assert.DoesNotContain("[ads]", s);
        Assert.DoesNotContain("show ad", s);
        Assert.DoesNotContain("show interstitial", s);
        Assert.DoesNotContain("MoreGamesScreen", Host.Show());
        Assert.Null(Host.FindButton("NoAds"));
    }
}
