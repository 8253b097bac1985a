// Stand-in for the Google Mobile Ads plug-in's AdFailedToLoadEventArgs, named by IBannerClient; the
// banner stand-in always loads, so nothing raises it.
using System;

namespace GoogleMobileAds.Api
{
    public class AdFailedToLoadEventArgs : EventArgs
    {
    }
}
