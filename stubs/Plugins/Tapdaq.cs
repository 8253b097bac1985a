// Stand-in for the Tapdaq ads plug-in (Tapdaq). A service: it prints what reaches it. An interstitial
// always shows: in the next frame it will display, did display and closes, raising those events.
using System;
using PluginStandIns;

public static class Tapdaq
{
    public static event Action<string> didFailToConnectToServer;
    public static event Action hasNoInterstitialsAvailable;
    public static event Action didFailToLoadInterstitial;
    public static event Action didCloseInterstitial;
    public static event Action willDisplayInterstitial;
    public static event Action didDisplayInterstitial;

    public static void ShowInterstitial()
    {
        Console.WriteLine("[tapdaq] show interstitial");
        PluginCallbacks.Post(() =>
        {
            willDisplayInterstitial?.Invoke();
            Console.WriteLine("[tapdaq] interstitial displayed");
            didDisplayInterstitial?.Invoke();
            Console.WriteLine("[tapdaq] interstitial closed");
            didCloseInterstitial?.Invoke();
        });
    }
}
