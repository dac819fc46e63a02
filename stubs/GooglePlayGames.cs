// Stand-in for the Google Play Games plugin and Play services types that the interfaces in
// src/GooglePlayGames and src/Com name: empty declarations, since nothing calls their members.
namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration { }

    public enum CommonStatusCodes { }

    public class PlayerStats { }
}

namespace GooglePlayGames.Native.PInvoke
{
    public class PlatformConfiguration { }
}

namespace Com.Google.Android.Gms.Common.Api
{
    public class Status { }

    public class PendingResult<R> where R : Result { }

    public class GoogleApiClient { }
}

namespace Com.Google.Android.Gms.Games.Stats
{
    public interface Stats_LoadPlayerStatsResultObject : Stats_LoadPlayerStatsResult { }
}
