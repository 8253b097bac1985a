// Stand-in for the Fuse SDK plug-in (FuseSDK): ads by zone and push registration. A service: it prints
// what reaches it. An ad is available once preloaded for its zone; showing one uses up the preload, and
// the ad closes (AdWillClose) in the next frame. Push registration records the sender id;
// "invalidgcmstring" is how the game unregisters.
using System;
using System.Collections.Generic;
using PluginStandIns;

public static class FuseSDK
{
    public static event Action AdFailedToDisplay;
    public static event Action AdWillClose;

    static readonly HashSet<string> ms_tPreloadedZones = new HashSet<string>();
    static string ms_sPushSenderId;

    public static void PreloadAdForZoneID(string zoneId)
    {
        ms_tPreloadedZones.Add(zoneId ?? "");
        Console.WriteLine(string.Format("[fuse] preload ad zone={0}", zoneId));
    }

    public static bool IsAdAvailableForZoneID(string zoneId)
    {
        return ms_tPreloadedZones.Contains(zoneId ?? "");
    }

    public static void ShowAdForZoneID(string zoneId, Dictionary<string, string> options)
    {
        if (!ms_tPreloadedZones.Remove(zoneId ?? ""))
        {
            Console.WriteLine(string.Format("[fuse] show ad zone={0}: none loaded", zoneId));
            PluginCallbacks.Post(() => AdFailedToDisplay?.Invoke());
            return;
        }
        Console.WriteLine(string.Format("[fuse] show ad zone={0}", zoneId));
        PluginCallbacks.Post(() =>
        {
            Console.WriteLine(string.Format("[fuse] ad closed zone={0}", zoneId));
            AdWillClose?.Invoke();
        });
    }

    public static void ManualRegisterForPushNotifications(string gcmSenderID)
    {
        if (gcmSenderID == "invalidgcmstring")
        {
            Console.WriteLine(string.Format("[fuse] push unregistered (was sender={0})", ms_sPushSenderId));
            ms_sPushSenderId = null;
            return;
        }
        ms_sPushSenderId = gcmSenderID;
        Console.WriteLine(string.Format("[fuse] push registered sender={0}", gcmSenderID));
    }

    /// <summary>For the host or a test: back to a fresh app process (no preloads, no push sender, no listeners).</summary>
    public static void Reset()
    {
        ms_tPreloadedZones.Clear();
        ms_sPushSenderId = null;
        AdFailedToDisplay = null;
        AdWillClose = null;
    }
}
