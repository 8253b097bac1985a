// Stand-in for the Google Mobile Ads plug-in's AdSize: only the smart banner size is used.
namespace GoogleMobileAds.Api
{
    public class AdSize
    {
        readonly string m_sName;

        public static readonly AdSize SmartBanner = new AdSize("SmartBanner");

        AdSize(string i_sName) { m_sName = i_sName; }

        public override string ToString() { return m_sName; }
    }
}
