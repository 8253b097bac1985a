/*
 * Checks remote settings, save data and analytics by restarting the scene against a local HTTP
 * server. Serve keeps running in the background and reads m_sXml and m_iStatus, which the tests
 * change between restarts. It also counts m_iRequests, so download checks read that count after a
 * Restart. Restart quits, resets the engine and loads again with the server's URL. Each test that
 * serves closes the listener at its end, which ends the serving loop.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using UnityEngine;
using Xunit;

/// <summary>Remote settings served from this machine, save data across runs, analytics and the version number.</summary>
public class SettingsTests : RaceSceneTest
{
    readonly HttpListener m_tServer = new HttpListener();
    string m_sUrl, m_sXml = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Assets", "Settings", "Settings.xml"));
    int m_iStatus = 200, m_iRequests;

    /// <summary>Serves m_sXml with m_iStatus (0: never answers) at m_sUrl on a free port, counting the requests.</summary>
    async void Serve()
    {
        // Binding to port 0 lets the system pick a free port, which is released again before the
        // HttpListener takes it.
        TcpListener tFree = new TcpListener(IPAddress.Loopback, 0);
        tFree.Start();
        m_sUrl = "http://127.0.0.1:" + ((IPEndPoint)tFree.LocalEndpoint).Port + "/";
        tFree.Stop();
        m_tServer.Prefixes.Add(m_sUrl);
        m_tServer.Start();
        m_sUrl += "Remote.xml";
        try
        {
            while (true)
            {
                // The code before this first await runs before Serve returns, so m_sUrl is already
                // set when the caller loads. Closing m_tServer makes this await throw, and the
                // empty catch turns that into the end of the loop.
                HttpListenerContext c = await m_tServer.GetContextAsync();
                m_iRequests++;
                // The request is counted but left unanswered, so the client runs into its timeout.
                if (m_iStatus == 0) continue;
                c.Response.StatusCode = m_iStatus;
                c.Response.OutputStream.Write(Encoding.UTF8.GetBytes(m_sXml));
                c.Response.Close();
            }
        }
        catch (Exception) { }
    }

    /// <summary>The next run, an hour later when asked.</summary>
    void Restart(bool i_bHourLater = false, bool i_bDebugBuild = false)
    {
        // A saved download time one hour back makes the next Load treat a download as due.
        if (i_bHourLater) PlayerPrefs.SetString("XmlDownloaderTime", DateTime.Now.AddHours(-1).ToString());
        Host.Quit();
        Engine.Reset();
        Load(o => { o.SettingsUrl = m_sUrl; o.DebugBuild = i_bDebugBuild; });
    }

    static int Skips() { return Settings.Instance.GetSetting(EIntSetting.RateTimesToSkip); }

    [Fact]
    public void SettingsAreDownloadedOnceAnHourKeptOnAnErrorOrTimeoutAndInADebugBuildGivenTheirUrl()
    {
        Serve();
        string sShipped = m_sXml;
        // These edits test parsing: "t" must read as true, "yes" as false, and of the two
        // AndroidShareUrl elements the second, shipped one must be used rather than "x".
        m_sXml = sShipped.Replace("LEADERBOARD_TROTS_ID", "SERVED").Replace(">2</RateTimesToSkip>", ">5</RateTimesToSkip>")
            .Replace(">False</TutorialAlways>", ">t</TutorialAlways>").Replace(">True</FuseRewards>", ">yes</FuseRewards>")
            .Replace("<AndroidShareUrl>", "<AndroidShareUrl>x</AndroidShareUrl><AndroidShareUrl>");
        Load(o => o.SettingsUrl = m_sUrl);
        Restart();
        // Only the first Load downloads. The restart within the hour makes no request, yet the
        // served values are in effect.
        Assert.Equal(1, m_iRequests);
        Assert.Contains("[playgames] load scores SERVED", Printed());
        Assert.Equal(5, Skips());
        Assert.True(Settings.Instance.GetSetting(EBoolSetting.TutorialAlways));
        Assert.False(Settings.Instance.GetSetting(EBoolSetting.FuseRewards));
        Assert.EndsWith("?id=com.studio.horserace", Settings.Instance.GetSetting(EStringSetting.AndroidShareUrl));

        m_iStatus = 404;
        Restart(true);
        Assert.Contains("[error] Xml downloader returned with error", Printed());
        m_iStatus = 0;
        Restart(true);
        Host.Wait(10f);
        Assert.Contains("[error] Xml downloader timed out", Printed());
        // After the 404 and the timeout, the 5 from the earlier download is kept.
        Assert.Equal(5, Skips());
        m_iStatus = 200;
        m_sXml = sShipped.Replace("<RateTimesToSkip>2</RateTimesToSkip>", "");
        Restart(true);
        // With the element removed from the served file, the value reads 2 rather than keeping 5.
        Assert.Equal(2, Skips());
        m_sXml = sShipped.Replace(">2</RateTimesToSkip>", ">5</RateTimesToSkip>");
        Restart(true, true);
        // Five requests: the first Load and each of the four hour-later restarts.
        Assert.Equal(5, m_iRequests);
        Assert.Equal(5, Skips());
        m_tServer.Close();
    }

    [Fact]
    public void AfterTheDeviceChangesRegionTheSavedTimesAndTheServedDecimalsReadTheSame()
    {
        Serve();
        m_sXml = m_sXml.Replace(">1</FuseProbability>", ">0.5</FuseProbability>");
        Load(o => o.SettingsUrl = m_sUrl);
        PlayerPrefs.SetString("XmlDownloaderTime", "01/31/2026 12:00:00");
        PlayerPrefs.SetString("DailyRewardDay", "01/31/2026 12:00:00");
        CultureInfo tCulture = CultureInfo.CurrentCulture;
        // This culture writes decimals with a comma and orders dates differently. The saved times
        // and the served 0.5 must still read as they did before the switch.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            Restart();
            // The saved download time lies in the past, so this restart downloads again.
            Assert.Equal(2, m_iRequests);
            Assert.Equal(0.5f, Settings.Instance.GetSetting(EFloatSetting.FuseProbability));
            Assert.NotNull(Host.FindButton("DailyReward"));
        }
        finally
        {
            // Restoring the culture in finally keeps later tests from running under de-DE even
            // when an assertion fails.
            CultureInfo.CurrentCulture = tCulture;
            m_tServer.Close();
        }
    }

    [Fact]
    public void SaveDataKeepsCoinsUnlocksPlayerBestScoreMissionsAndFlagsForTheNextRunWithinItsLimits()
    {
        Load(o => o.DebugBuild = true);
        Click("Options"); Click("DebugCoins"); Click("Music"); Click("OptionsBack");
        Click("Store"); Click("StoreRight"); Host.Wait(1f); Click("StoreCoins"); Host.Wait(1f); Click("StorePlay");
        Host.Wait(1f);
        int iBest = Race("Start", 4);
        // Each key is read both as a string and as an int, so one line covers keys of either type.
        // Comparing it before and after the restart shows what survives.
        Func<string> Saved = () => string.Join(",", new[] { "Coins", "BestScore", "Player", "HorseCandy", "Games", "Mission", "MissionTrots", "Music" }
            .Select(k => k + PlayerPrefs.GetString(k) + PlayerPrefs.GetInt(k)));
        string sSaved = Saved();
        Restart();
        Assert.Equal(sSaved, Saved());
        Assert.Matches(",HorseCandy1,.*,Music0$", sSaved);
        string sShown = Host.Show();
        Assert.Contains("player HorseCandy:", sShown);
        Assert.Contains("text Coins: " + PlayerPrefs.GetInt("Coins"), sShown);
        Assert.Contains("text BestScoreText: " + iBest, sShown);

        SaveData tSave = SaveData.Instance;
        // Trials reads 0 and its key already exists in the preferences.
        Assert.Equal("0True", tSave.GetInt(ESaveDataKeyInt.Trials) + "" + PlayerPrefs.HasKey("Trials"));
        tSave.DecrementInt(ESaveDataKeyInt.Coins, 1000000);
        tSave.SetInt(ESaveDataKeyInt.BestScore, -3);
        // Taking away more coins than are held and setting a negative best are read back: the
        // coins match the saved value and the best reads 0.
        Assert.Equal(PlayerPrefs.GetInt("Coins") + ",0", tSave.GetInt(ESaveDataKeyInt.Coins) + "," + tSave.GetInt(ESaveDataKeyInt.BestScore));
        tSave.SetInt(ESaveDataKeyInt.Coins, 2000000);
        // Setting 2000000 coins reads back as 999999.
        Assert.Equal(999999, tSave.GetInt(ESaveDataKeyInt.Coins));
    }

    [Fact]
    public void EachEventReachesFlurryOnceWithTheCommonInfoAndTheVersionHasItsParts()
    {
        Load(o => o.DebugBuild = true);
        Printed();
        Click("Start");
        TAnalyticEvent tEvent = AnalyticsManager.Instance.BeginEvent("Probe");
        tEvent.AddParameter("K", 1);
        // The second value for K is dropped and the second LogEvent logs nothing. So Probe appears
        // once with K=1, without the common info that Game Start carries.
        tEvent.AddParameter("K", 2);
        tEvent.LogEvent();
        tEvent.LogEvent();
        Assert.Equal(new[] { "[flurry] event Game Start {Vrsn=1.4.2.17, Pltfrm=Android, Prdct=HorseRace, Dbg=True, Plyr=HorseClassic}", "[flurry] event Probe {K=1}" },
            Printed().Split('\n').Where(l => l.StartsWith("[flurry]")));
        VersionNumber v = VersionNumber.Instance;
        Assert.Equal(new[] { 1, 4, 2, 17 }, new[] { v.MajorVersion(), v.MinorVersion(), v.PatchVersion(), v.BuildVersion() });
    }
}
