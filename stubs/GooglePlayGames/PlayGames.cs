// Stand-in for the Google Play Games plug-in: the types src/GooglePlayGames/IClientImpl.cs names, no behaviour.
namespace GooglePlayGames.BasicApi
{
    public enum CommonStatusCodes
    {
        SuccessCached = -1,
        Success = 0,
        SignInRequired = 4,
        NetworkError = 7,
        InternalError = 8,
        Error = 13,
        Timeout = 15,
        Canceled = 16
    }
}

namespace GooglePlayGames.Native.PInvoke
{
    public abstract class PlatformConfiguration
    {
    }
}

namespace GooglePlayGames
{
    public class PlayGamesLocalUser
    {
        public class PlayerStats
        {
        }
    }
}
