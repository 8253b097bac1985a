// Stand-in for the Google Mobile Ads plug-in's BannerView. A service: it prints what reaches it; a
// banner loads at once and raises OnAdLoaded. A destroyed banner takes no more calls.
using System;

namespace GoogleMobileAds.Api
{
    public class BannerView
    {
        readonly string m_sAdUnitId;
        bool m_bDestroyed;

        public event EventHandler<EventArgs> OnAdLoaded;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            m_sAdUnitId = adUnitId;
            Print(string.Format("created {0} at {1}", adSize, position));
        }

        public void LoadAd(AdRequest request)
        {
            if (m_bDestroyed) return;
            Print("loaded");
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public void Show()
        {
            if (!m_bDestroyed) Print("shown");
        }

        public void Hide()
        {
            if (!m_bDestroyed) Print("hidden");
        }

        public void Destroy()
        {
            if (m_bDestroyed) return;
            m_bDestroyed = true;
            Print("destroyed");
        }

        void Print(string i_sWhat)
        {
            Console.WriteLine(string.Format("[ads] banner {0} {1}", m_sAdUnitId, i_sWhat));
        }
    }
}
