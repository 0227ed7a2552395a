// Stand-in for the Google Play services Java bindings: the types the game's stats interfaces name, no behaviour.
namespace Com.Google.Android.Gms.Common.Api
{
    public interface GoogleApiClient
    {
    }

    // The real binding constrains R to the Result interface, which lives in src/ (stubs cannot see it).
    public interface PendingResult<R>
    {
    }

    public class Status
    {
    }
}

namespace Com.Google.Android.Gms.Games.Stats
{
    public class Stats_LoadPlayerStatsResultObject
    {
    }
}
