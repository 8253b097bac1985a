// Stand-in for the Google Mobile Ads plug-in's AdRequest and its Builder: a plain request, no targeting.
namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        AdRequest() { }

        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }
}
