namespace GooglePlayGames.BasicApi
{

    /// <summary>
    /// Represents the possible sources from which the saved game can be read.
    /// </summary>
    public enum DataSource
    {
        /// <summary>
        /// Read from the cache if data is available, but try the network too, without blocking.
        /// </summary>
        ReadCacheOrNetwork,

        /// <summary>
        /// Read only from the internet, bypassing the cache.
        /// </summary>
        ReadNetworkOnly,
    };
}
