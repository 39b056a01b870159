// Stands in for the Play services Java bindings (Com.Google.Android.Gms) that the fragments in
// src/Com use but do not hold, plainly: bare types, since nothing runs on Android here.
namespace Com.Google.Android.Gms.Common.Api
{
    public class Status { }

    public class GoogleApiClient { }

    public abstract class PendingResult<R> { }
}

namespace Com.Google.Android.Gms.Games.Stats
{
    public interface PlayerStats { }

    public class Stats_LoadPlayerStatsResultObject { }
}
