namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Data source where the data should be fetched from.
    /// </summary>
    public enum DataSource
    {
        /// <summary>
        /// Read data from cache, if there is no value in cache, then read from
        /// network.
        /// </summary>
        ReadCacheOrNetwork = 0,

        /// <summary>
        /// Read data from network.
        /// </summary>
        ReadNetworkOnly = 1,
    }
}
