/*
 * Tests the daily reward wheel: which slot a seed stops on, how coins and horses are paid, and
 * when the wheel is offered again. Spin seeds Unity's random generator just before opening the
 * wheel, so the seed fixes the outcome. Since writes the last reward time as a UTC string to
 * PlayerPrefs, then opens and closes the options so the title runs its check again.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>The daily reward wheel on the title; each spin is seeded just before the wheel opens.</summary>
public class DailyRewardTests : SceneTest
{
    /// <summary>Opens the wheel and spins it until it stops; returns what the screen shows.</summary>
    static string Spin(int i_iSeed)
    {
        UnityEngine.Random.InitState(i_iSeed);
        Click("DailyReward");
        Host.Wait(0.5f);
        Click("Spin");
        Host.Wait(3f);
        return Host.Show();
    }

    /// <summary>The last reward was this long ago (none when negative); the title checks again when it next appears. Returns whether the wheel is offered.</summary>
    static bool Since(double i_dSeconds)
    {
        // An empty string marks no reward ever taken; otherwise the time is moved back by the
        // given seconds.
        PlayerPrefs.SetString("DailyRewardDay", i_dSeconds < 0 ? "" : DateTime.UtcNow.AddSeconds(-i_dSeconds).ToString());
        Click("Options");
        Click("OptionsBack");
        Host.Wait(0.5f);
        return Host.FindButton("DailyReward") != null;
    }

    [Fact]
    public void TheWheelStopsOnASlotWhoseCoinsArePaidThroughTheCounterThenTheCountdownRunsToTheNextOne()
    {
        Load();
        string sShown = Spin(1);
        Assert.Contains("[audio] ui_reward_spin_tick", Printed());
        Assert.Contains("text RewardText: You won 100 coins!", sShown);
        Assert.Contains("text ButtonText: Collect", sShown);

        // Claiming counts the 100 coins up: still 0 at 0.3 s and 100 by 2 s. The 24 hour countdown
        // has begun, so the wheel button is gone.
        Click("Claim");
        Host.Wait(0.3f);
        Assert.Contains("text Coins: 0", Host.Show());
        Host.Wait(2f);
        sShown = Host.Show();
        Assert.Contains("text Coins: 100", sShown);
        Assert.Contains("text DailyRewardTimer: 23:59:5", sShown);
        Assert.Null(Host.FindButton("DailyReward"));

        // A day goes by while the countdown shows.
        PlayerPrefs.SetString("DailyRewardDay", DateTime.UtcNow.AddDays(-1).ToString());
        // The check also runs while the countdown shows, so the button returns within 0.1 s
        // without leaving the title.
        Host.Wait(0.1f);
        Assert.NotNull(Host.FindButton("DailyReward"));
    }

    [Fact]
    public void TheGatchaUnlocksALockedHorseOrPaysTheBackupForAnOwnedOneAndAFreeSpinSpinsAgain()
    {
        Load();
        // Seed 8 stops on the Snowy horse. Claiming sets its pref, puts it on the player and
        // switches the theme to Snowy.
        Assert.Contains("text RewardText: You won HorseSnowy!", Spin(8));
        Click("Claim");
        Host.Wait(1f);
        Assert.Equal(1, PlayerPrefs.GetInt("HorseSnowy"));
        Assert.Contains("player HorseSnowy", Host.Show());
        Assert.Equal(EThemeType.Snowy, ThemeController.Instance.CurrentTheme.m_eThemeType);

        Since(86400);
        // A day later the same seed wins the now-owned horse, so 150 coins are paid instead.
        Assert.Contains("text RewardText: You have HorseSnowy already: 150 coins instead!", Spin(8));
        Click("Claim");
        Host.Wait(2f);
        Assert.Equal(150, PlayerPrefs.GetInt("Coins"));

        Since(86400);
        // A free spin must leave the saved reward day unchanged so the wheel can spin again at
        // once.
        string sDay = PlayerPrefs.GetString("DailyRewardDay");
        Assert.Contains("text ButtonText: Spin again", Spin(11));
        Click("Claim");
        Host.Wait(1f);
        Assert.NotNull(Host.FindButton("Spin"));
        Assert.Equal(sDay, PlayerPrefs.GetString("DailyRewardDay"));
    }

    [Fact]
    public void TheWheelIsOfferedOnceItsTimeHasPassedAndWithResetOnALongAbsenceRestartsTheWait()
    {
        Load();
        // With the first-day reward off, a player never rewarded is not offered the wheel and the
        // countdown starts.
        PlayerPrefs.SetInt("DailyRewardRewardFirstDay", 0);
        Assert.False(Since(-1));
        Assert.Contains("text DailyRewardTimer: 23:59:5", Host.Show());
        // Without the reset flag, both 1.5 and 3 days offer the wheel.
        Assert.True(Since(1.5 * 86400));
        Assert.True(Since(3 * 86400));

        PlayerPrefs.SetInt("DailyRewardResetIfMoreThanADay", 1);
        // With the reset flag, 1.5 days still offers the wheel but 3 days restarts the wait. The
        // stored day is rewritten to within 5 s of now and the countdown shows again.
        Assert.True(Since(1.5 * 86400));
        Assert.False(Since(3 * 86400));
        Assert.Contains("text DailyRewardTimer: 23:59:5", Host.Show());
        Assert.True((DateTime.UtcNow - DateTime.Parse(PlayerPrefs.GetString("DailyRewardDay"))).TotalSeconds < 5);
    }
}
