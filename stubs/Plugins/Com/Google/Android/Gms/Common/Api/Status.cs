// Stand-in for the Google Play services binding's Status (com.google.android.gms.common.api.Status),
// the type that Result.getStatus() returns. Nothing in the project reads one, so it holds nothing.
namespace Com.Google.Android.Gms.Common.Api
{
    public class Status
    {
    }
}
