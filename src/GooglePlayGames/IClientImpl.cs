using System;
using GooglePlayGames.BasicApi;
using GooglePlayGames.Native.PInvoke;

namespace GooglePlayGames
{
    /// <summary>
    /// Gives each platform one place to build its token client and configuration and to fetch
    /// player stats.
    /// </summary>
    internal interface IClientImpl
    {
        TokenClient CreateTokenClient();

        PlatformConfiguration CreatePlatformConfiguration();

        /// <summary>
        /// The callback receives a status code together with the stats. Check the status before
        /// using the stats.
        /// </summary>
        void GetPlayerStats(System.IntPtr apiClient, System.Action<CommonStatusCodes, GooglePlayGames.PlayGamesLocalUser.PlayerStats> callback);
    }

    /// <summary>
    /// The callback's bool reports whether the progress report succeeded.
    /// </summary>
    internal delegate void ReportProgress(string id, double progress, Action<bool> callback);

    internal interface TokenClient
    {
        /// <summary>
        /// A RPC call which retrieves the Email id information for the signed in user.
        /// This call happens synchronously.
        /// </summary>
        /// <returns>The email.</returns>
        string GetEmail();

        /// <summary>
        /// A RPC call which retrieves the OAuth2 accessToken for the signed in user.
        /// This call is surfaced for testing purposes only.  It should not be used
        /// as part of the official API as it is likely to change in the future.
        ///
        /// This call happens synchronously.
        /// </summary>
        string GetAccessToken();

        /// <summary>
        /// A RPC call which retrieves the federated OAuth2 serverAuthCode for the signed in user.
        /// Developers must pass in a valid client id to retrieve this information, but
        /// they may pass in a separate client id to the one used during configuration.
        /// This call happens synchronously.
        /// </summary>
        /// <returns>The auth code.</returns>
        /// <param name="serverClientId">Server client identifier.</param>
        string GetAuthorizationCode(string serverClientId);

        /// <summary>
        /// A RPC call which retrieves the federated OAuth2 idToken for the signed in user.
        /// Developers must pass in a valid client id to retrieve this information, but
        /// they may pass in a separate client id to the one used during configuration.
        ///
        /// This call happens synchronously.
        /// </summary>
        /// <returns>The identifier token.</returns>
        /// <param name="serverClientId">Server client identifier.</param>
        string GetIdToken(string serverClientId);
    }
}
