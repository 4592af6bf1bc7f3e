// Stand-in for the Google Play services binding (Com.Google.Android.Gms.Common.Api): Status, named by src's Result; no member is called.
namespace Com.Google.Android.Gms.Common.Api
{
    public class Status { }
}
