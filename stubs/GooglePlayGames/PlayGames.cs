// Stand-in for the Google Play Games plug-in: the types src/GooglePlayGames/IClientImpl.cs names, no behaviour.
namespace GooglePlayGames.BasicApi
{
    public enum CommonStatusCodes { }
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
