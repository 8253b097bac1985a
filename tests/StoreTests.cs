/*
 * Drives the store carousel by clicks and drags. The checks read the shown cards, prices and
 * buttons, and the saved coins, unlocks and chosen horse. The Host.Wait after each step lets the
 * carousel settle before Host.Show reads it.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class StoreTests : SceneTest
{
    [Fact]
    public void TheStoreBrowsesTheCarouselAndBuysAHorseWithCoinsChangingPlayerAndTheme()
    {
        Load(o => o.DebugBuild = true);
        Click("Options"); Click("DebugCoins"); Click("OptionsBack");
        Click("Store");
        Host.Wait(1f);
        string sShown = Host.Show();
        // Cards sit 360 apart and only the centred one is at full colour. The player is not shown
        // while the store is open.
        Assert.Contains("cards: Snowy@-1080 colour 0.3, Toys@-720 colour 0.3, Chess@-360 colour 0.3, Classic@0 colour 1.0, Candy@360 colour 0.3", sShown);
        Assert.Contains("buttons: StoreLeft, StoreRight, StorePlay, StoreBack", sShown);
        Assert.DoesNotContain("player ", sShown);
        Printed();

        Click("StoreRight");
        Host.Wait(1f);
        Assert.Contains("[audio] ui_reward_spin_tick", Printed());
        sShown = Host.Show();
        Assert.Contains("text ItemName: Candy", sShown);
        Assert.Contains("text ItemCashCost: $0.99", sShown);
        Assert.Contains("text ItemCoinCost: 100", sShown);
        Assert.Contains("Classic@-360 colour 0.8, Candy@-0 colour 1.0", sShown);
        Assert.Contains("StoreRight, StoreCoins, StoreCash, StoreBack", sShown);

        Click("StoreCoins");
        Host.Wait(1f);
        // The 100-coin price shown for Candy is taken off, leaving 900.
        Assert.Equal(900, PlayerPrefs.GetInt("Coins"));
        Assert.Contains("particles CandyCloud CandyConfetti", Host.Show());
        Click("StorePlay");
        Host.Wait(1f);
        sShown = Host.Show();
        Assert.Contains("player HorseCandy:", sShown);
        Assert.Contains("crowd front RGBA(0.154,", sShown);
        Assert.Equal("HorseCandy", PlayerPrefs.GetString("Player"));

        Click("Store");
        Click("StoreLeft");
        Host.Wait(1f);
        // After one step left, Classic is centred again and Candy, next to it, shows at 0.8.
        Assert.Contains("Classic@0 colour 1.0, Candy@360 colour 0.8", Host.Show());
        Click("StorePlay");
        Host.Wait(1f);
        sShown = Host.Show();
        Assert.Contains("player HorseClassic:", sShown);
        Assert.Contains("particles RacingCloud", sShown);
    }

    [Fact]
    public void ASavedHorseThatNoCardSellsOpensTheStoreOnTheFirstCardWithEveryCardAtItsScale()
    {
        Load();
        PlayerPrefs.SetString("Player", "HorseGone");
        Host.Quit();
        Engine.Reset();
        Load();
        Click("Store");
        Host.Wait(1f);
        // A saved horse that no card sells falls back to the first card, Classic, at full scale,
        // while the others stay at 0.7.
        Assert.Contains("scale=1.00", Host.Inspect("CardClassic(Clone)"));
        Assert.Contains("scale=0.70", Host.Inspect("CardCandy(Clone)"));
    }

    [Fact]
    public void StorePricesReachTheCardsDragsSnapAndUnpaidOrTooFewCoinsUnlockNothing()
    {
        // Loading directly with only the data folder set leaves debug coins off. The localized
        // price is set before the store opens so that the Chess card shows it.
        GameScene.Load(new GameScene.Options { DataFolder = m_sData });
        UnityPurchasing.localizedPrices["horse_chess"] = "3,49 €";
        Host.Wait(1f);
        Click("Store");
        Host.Wait(1f);
        // A 300-unit drag moves the carousel one card over, to Chess.
        Host.Drag(300f);
        Host.Wait(1f);
        string sShown = Host.Show();
        Assert.Contains("text ItemName: Chess", sShown);
        Assert.Contains("text ItemCashCost: 3,49 €", sShown);
        Assert.Contains("text ItemDescription: Comes with 500 bonus coins!", sShown);
        Assert.DoesNotContain("StoreCoins", sShown);

        Click("StoreCash");
        Host.Wait(1f);
        Assert.Contains("[store] purchase horse_chess: unpaid", Printed());
        // A 150-unit drag back does not leave the card, so it snaps back to Chess.
        Host.Drag(-150f);
        Host.Wait(1f);
        Assert.Contains("text ItemName: Chess", Host.Show());
        Assert.Equal(0, PlayerPrefs.GetInt("HorseChess"));

        // Two long drags land on Candy. Without coins the coin purchase unlocks nothing and the
        // player stays Classic.
        Host.Drag(-400f);
        Host.Drag(-400f);
        Host.Wait(1f);
        Assert.Contains("text ItemName: Candy", Host.Show());
        Click("StoreCoins");
        Host.Wait(1f);
        Assert.Equal(0, PlayerPrefs.GetInt("HorseCandy"));
        Assert.Equal("HorseClassic", PlayerPrefs.GetString("Player"));
    }
}
