/*
 * Checks coin pickup, the coin spawn chance, mission rewards and video rewards on the seeded
 * track. Race sets PlayerPrefs after loading and before pressing Start. It switches off the
 * tutorial and trial offer, selects a mission by the hash of its full id and stores its progress
 * under the id's first dash-separated part. Trots taps single moves, and GameOver polls for Retry.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Coins on seed 1's track (a coin at 6, water at 7), the coin counter, missions and the video reward.</summary>
public class CoinsTests : SceneTest
{
    /// <summary>A race with no tutorial, no test drive, and this mission active at this progress.</summary>
    void Race(string i_sMission, int i_iProgress, bool i_bJump)
    {
        Load();
        PlayerPrefs.SetInt("TutorialGamesToShow", -1);
        PlayerPrefs.SetInt("TrialOfferTrialProbability", 0);
        // For "GameCoins-3-30-0-0" the key is "GameCoins", so progress lands in MissionGameCoins,
        // the pref the first test reads back.
        string sKey = i_sMission.Split('-')[0];
        PlayerPrefs.SetInt("Mission", Animator.StringToHash(i_sMission));
        PlayerPrefs.SetInt("Mission" + sKey, i_iProgress);
        Assert.True(Host.Click("Start", i_bJump));
        Host.Wait(0.6f);
    }

    static void Trots(int i_iCount)
    {
        for (int i = 0; i < i_iCount; i++) { Host.Tap(false); Host.Wait(0.4f); }
    }

    /// <summary>Waits until the horse has failed (off the screen when nothing is tapped) and the game-over screen is up.</summary>
    static void GameOver()
    {
        // Polls at most 40 times 0.5 s, 20 s of game time, then waits half a second more so the
        // screen is up.
        for (int i = 0; i < 40 && Host.FindButton("Retry") == null; i++) Host.Wait(0.5f);
        Host.Wait(0.5f);
    }

    [Fact]
    public void AnIdleHorseTakesAShownCoinWhichCountsUpOnTheCounterInTheRaceAndStaysSaved()
    {
        Race("GameCoins-3-30-0-0", 0, true);
        // Single throws unless exactly one coin piece sits at x 6.
        CoinPiece tCoin = Object.FindObjectsOfType<CoinPiece>().Single(c => c.transform.position.x == 6f);
        Printed();
        // The trots carry the idle horse onto the coin. The pickup plays its sound, hides the coin
        // and raises both the saved coins and the mission counter to 1.
        Trots(4);
        Assert.Contains("[audio] ui_coin_pickup", Printed());
        Assert.False(tCoin.gameObject.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("Coins"));
        Assert.Equal(1, PlayerPrefs.GetInt("MissionGameCoins"));

        // The next trot steps into the water at 7, and the coin screen still shows the count while
        // the race fails.
        Trots(1);
        string sShown = Host.Show();
        Assert.Contains("screens: ScoreScreen, CoinScreen, GameScreen", sShown);
        Assert.Contains("text Coins: 1", sShown);
        GameOver();
        Assert.Contains("text MissionProgressText: 1 / 3 coins collected", Host.Show());
        // Relaunching on the same data folder shows the count saved in PlayerPrefs.
        Host.Quit();
        Engine.Reset();
        Load();
        Assert.Contains("text Coins: 1", Host.Show());
    }

    [Fact]
    public void ACoinsChanceRisesAlongItsCurveAsTheRaceGoesOn()
    {
        Load();
        CoinPiece tCoin = Object.FindObjectsOfType<CoinPiece>().First();
        // Seeding makes the 1000 rolls at 0 s and at 90 s repeatable.
        Random.InitState(7);
        int iStart = Enumerable.Range(0, 1000).Count(i => tCoin.CalculateSpawn(0f));
        int iEnd = Enumerable.Range(0, 1000).Count(i => tCoin.CalculateSpawn(90f));
        // The roll is 0 to 0.5 at the start and 0 to 1 from 60 s on; it must beat 0.3.
        Assert.InRange(iStart, 340, 460);
        Assert.InRange(iEnd, 650, 750);
    }

    [Fact]
    public void ACompleteMissionPaysItsRewardAndVideosPayUntilTheirLimitForThisGameOnly()
    {
        // Starting at 9 of 10 trots, the race completes the mission before the horse fails.
        Race("Trots-10-20-0-0", 9, false);
        Host.Tap(true);
        GameOver();
        Assert.Equal(0, PlayerPrefs.GetInt("MissionJumps"));
        Assert.Contains("text MissionCompleteText: 10 / 10 trots: done!", Host.Show());

        // Collecting counts the 20 coins from the mission id up over about two seconds. It also
        // marks that id done in its own pref and starts a new mission at 0.
        Click("CollectMission");
        Assert.Contains("Mission Reward {", Printed());
        Host.Wait(2f);
        Assert.Equal(20, PlayerPrefs.GetInt("Coins"));
        Assert.Equal(1, PlayerPrefs.GetInt("_Mission_" + Animator.StringToHash("Trots-10-20-0-0") + "_"));
        Assert.Contains("text MissionProgressText: 0 / ", Host.Show());

        int iCoins = 20;
        // Each press either pays nothing or 10 to 50 coins. The loop ends when the button goes,
        // after at most five presses.
        for (int i = 0; i < 5 && Host.FindButton("VideoReward") != null; i++)
        {
            Click("VideoReward");
            Host.Wait(1f);
            Assert.True(PlayerPrefs.GetInt("Coins") == iCoins || PlayerPrefs.GetInt("Coins") - iCoins >= 10 && PlayerPrefs.GetInt("Coins") - iCoins <= 50);
            iCoins = PlayerPrefs.GetInt("Coins");
        }
        Assert.Contains("Video Reward {", Printed());
        Assert.Contains("text NoVideos: No more videos this game", Host.Show());
        // At least 40 means the videos paid at least 20 beyond the mission's 20.
        Assert.True(iCoins >= 40);

        // The limit holds for one game only: after a retry and a new game over the button is back.
        Assert.True(Host.Click("Retry", false));
        Host.Wait(1f);
        GameOver();
        Assert.NotNull(Host.FindButton("VideoReward"));
    }
}
