/*
 * Tests the options screen: music and sound toggles with their icon and fading message, push
 * notification registration, restore purchases and the debug coins button. Restart quits, resets
 * the engine and loads again on the same data folder, optionally as a development build. It then
 * drains the printed output so later assertions see only the new run.
 */
using UnityEngine;
using Xunit;

public class OptionsTests : SceneTest
{
    void Restart(bool i_bDebugBuild = false)
    {
        Host.Quit();
        Engine.Reset();
        Load(o => o.DebugBuild = i_bDebugBuild);
        Printed();
    }

    [Fact]
    public void TogglesFlipTheirFlagIconAndFadingMessageMuteTheirSoundsAndApplyAtTheNextStart()
    {
        Load();
        Click("Options");
        // Music off writes 0 to its pref and swaps the icon. Its message fades to alpha 0.5 after
        // 1 s and to 0 after 2.1 s.
        Click("Music");
        Assert.Equal(0, PlayerPrefs.GetInt("Music"));
        Assert.Contains("sprite=DisabledSprite", Host.Inspect("MusicIcon"));
        Assert.Contains("text OptionsMessage: Music off", Host.Show());
        Host.Wait(1f);
        Assert.Contains("alpha=0.50", Host.Inspect("OptionsMessage"));
        Host.Wait(1.1f);
        Assert.Contains("alpha=0.00", Host.Inspect("OptionsMessage"));
        Click("Sfx");
        Assert.Contains("text OptionsMessage: Sound off", Host.Show());
        // Music goes back on and sound stays off, so the race start plays the crowd ambience
        // normally and the start voice muted.
        Click("Music");
        Assert.Contains("sprite=EnabledSprite", Host.Inspect("MusicIcon"));
        Click("OptionsBack");
        Host.Wait(0.4f);
        Click("Start");
        string s = Printed();
        Assert.Contains("[audio] amb_crowd_race\n", s);
        Assert.Contains("[audio] vox_start_horse (muted)", s);

        // The restart reads both flags from PlayerPrefs again, giving the same sounds.
        Restart();
        Click("Start");
        s = Printed();
        Assert.Contains("[audio] amb_crowd_race\n", s);
        Assert.Contains("[audio] vox_start_horse (muted)", s);
    }

    [Fact]
    public void NotificationsFollowWhatSucceededAcrossRunsAndHomeAsksOnceAfterTheSkips()
    {
        Load();
        // No registration is printed before any of the three rounds of racing and going home. It
        // registers after the third Home and saves 1.
        for (int i = 0; i < 3; i++)
        {
            Assert.DoesNotContain("[fuse] push", Printed());
            AdsTests.Race("Start");
            Click("Home");
        }
        Assert.Contains("[fuse] push registered sender=424242424242", Printed());
        Assert.Equal(1, PlayerPrefs.GetInt("Notifications"));

        Restart();
        Click("Options");
        // The saved 1 survives the restart. The toggle unregisters and then registers again,
        // saving 0 and 1 in turn.
        Click("Notifications");
        Assert.Contains("[fuse] push unregistered", Printed());
        Assert.Equal(0, PlayerPrefs.GetInt("Notifications"));
        Assert.Contains("text OptionsMessage: Notifications off", Host.Show());
        Click("Notifications");
        Assert.Contains("[fuse] push registered", Printed());
        Assert.Equal(1, PlayerPrefs.GetInt("Notifications"));
    }

    [Fact]
    public void RestoreLogsThatAndroidCannotAndDebugCoinsPayOnlyInADevelopmentBuildWhichBuysNoHorse()
    {
        Load();
        Click("Options");
        // Restore fails on this platform with an error log, and a normal build has no debug coins
        // button.
        Click("Restore");
        Assert.Contains("[error] IAP: Fail. Platform not supported", Printed());
        Assert.Null(Host.FindButton("DebugCoins"));

        Restart(true);
        Click("Options");
        // In a development build the button sets coins to 1000, yet the store offers only play,
        // not the debug buy.
        Click("DebugCoins");
        Assert.Equal(1000, PlayerPrefs.GetInt("Coins"));
        Click("OptionsBack");
        Click("Store");
        Host.Wait(1f);
        string sShown = Host.Show();
        Assert.Contains("StorePlay", sShown);
        Assert.DoesNotContain("StoreDebugBuy", sShown);
    }
}
