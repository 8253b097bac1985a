/*
 * Plays failing races under trial-offer settings and follows the test-drive and offer screens. The
 * first failed race lets the player pick a horse to try. Later races offer the tried horse for
 * cash, up to a last chance. The saved Offer and Trials keys track where the flow stands, and
 * purchases come back unpaid until testPurchasesPass is set.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class TrialOfferTests : SceneTest
{
    /// <summary>Starts a race with the button and trots until the horse fails and the game is over.</summary>
    static string Race(string i_sButton)
    {
        Click(i_sButton);
        Host.Wait(1f);
        // This loop only trots, so the horse fails at the first obstacle; the 30 rounds bound the
        // loop.
        for (int i = 0; i < 30 && Host.FindButton("Retry") == null; i++) { Host.Tap(false); Host.Wait(0.5f); }
        Host.Wait(1f);
        return Host.Show();
    }

    /// <summary>The horse that the shown test-drive picture holds.</summary>
    static GameScene.THorse Picture(string i_sShown, string i_sSlot)
    {
        // Takes the text after the slot name up to the next comma or line end, then looks up the
        // horse with that name. For example, "TestDrive2 Candy, ..." gives Candy.
        string sName = i_sShown.Split(i_sSlot + " ")[1].Split(',', '\n')[0];
        return Array.Find(GameScene.Horses, h => h.Name == sName);
    }

    [Fact]
    public void AFailedRaceOffersATestDriveThenTheTrialHorseIsOfferedForCash()
    {
        LoadWithSettings(("TrialOfferTrialProbability", 100), ("TrialOfferFirstOffer", 1), ("TrialOfferLastChance", 3));
        string sShown = Race("Start");
        Assert.Contains("TestDriveScreen", sShown);
        GameScene.THorse[] tTried = { Picture(sShown, "TestDrive1"), Picture(sShown, "TestDrive2"), Picture(sShown, "TestDrive3") };
        // The three pictures show three different horses, none of them Classic.
        Assert.Equal(3, tTried.Select(h => h.Name).Where(n => n != null && n != "Classic").Distinct().Count());
        GameScene.THorse tHorse = tTried[1];
        Click("TestDrive2");
        Host.Wait(1f);
        sShown = Host.Show();
        Assert.Contains("player " + tHorse.Prefab + ":", sShown);
        Assert.Contains("particles " + tHorse.Theme + "Cloud", sShown);
        Assert.Equal(tHorse.Prefab, PlayerPrefs.GetString("Offer"));

        sShown = Race("Start");
        Assert.Equal(1, PlayerPrefs.GetInt("Trials"));
        Assert.Contains("OfferScreen", sShown);
        Assert.Contains("text OfferBonus: +" + tHorse.OfferBonus + " bonus coins", sShown);
        Assert.Contains("text FirstOffer: Special offer!", sShown);
        Assert.Contains("text OfferCost: " + tHorse.Cash, sShown);
        Assert.Contains("text OfferName: " + tHorse.Name, sShown);
        Printed();
        Click("BuyOffer");
        Host.Wait(1f);
        Assert.Contains("[store] purchase " + tHorse.Iap + ": unpaid", Printed());
        Assert.Equal(0, PlayerPrefs.GetInt(tHorse.Prefab));
        Click("OfferClose");
        Host.Wait(1f);
        Assert.Contains("player " + tHorse.Prefab + ":", Host.Show());

        sShown = Race("Start");
        // The race after the first offer shows the mission screen, not an offer.
        Assert.Contains("MissionScreen", sShown);
        Click("Home");
        sShown = Race("Start");
        Assert.Contains("text LastChance: Last chance!", sShown);
        Click("OfferClose");
        Host.Wait(1f);
        sShown = Host.Show();
        Assert.Contains("player HorseClassic:", sShown);
        Assert.Contains("particles RacingCloud", sShown);
        // Closing the last chance puts the Classic horse back and clears Offer and Trials.
        Assert.Equal("", PlayerPrefs.GetString("Offer"));
        Assert.Equal(0, PlayerPrefs.GetInt("Trials"));
    }

    [Fact]
    public void TheTrialRollDecidesAndAPaidOfferUnlocksTheHorseWithItsBonus()
    {
        LoadWithSettings(("TrialOfferTrialProbability", 0), ("TrialOfferFirstOffer", 1), ("TrialOfferLastChance", 1));
        Assert.DoesNotContain("TestDrive", Race("Start"));
        Click("Home");
        // Raising the probability in the preferences during the run changes the outcome of the
        // next roll.
        PlayerPrefs.SetInt("TrialOfferTrialProbability", 100);
        GameScene.THorse tHorse = Picture(Race("Start"), "TestDrive3");
        Click("TestDrive3");
        Host.Wait(1f);

        Assert.Contains("text LastChance: Last chance!", Race("Start"));
        int iCoins = PlayerPrefs.GetInt("Coins");
        // With purchases passing, buying the offer unlocks the horse, adds its bonus, selects it
        // and returns to the title.
        UnityPurchasing.testPurchasesPass = true;
        Click("BuyOffer");
        Host.Wait(3f);
        string sShown = Host.Show();
        Assert.Contains("screens: TitleScreen", sShown);
        Assert.Contains("player " + tHorse.Prefab + ":", sShown);
        Assert.Contains("particles " + tHorse.Theme + "Cloud", sShown);
        Assert.Equal(iCoins + tHorse.OfferBonus, PlayerPrefs.GetInt("Coins"));
        Assert.Equal(1, PlayerPrefs.GetInt(tHorse.Prefab));
        Assert.Equal(tHorse.Prefab, PlayerPrefs.GetString("Player"));
        Assert.Equal("", PlayerPrefs.GetString("Offer"));
    }
}
