namespace GooglePlayGames.BasicApi.Nearby
{
    /// <summary>
    /// The status of initializing the nearby connections client.
    /// </summary>
    public enum InitializationStatus
    {
        /// <summary>
        /// The values are implicit: Success is 0 and therefore the default, followed by 1 and 2.
        /// </summary>
        Success,
        VersionUpdateRequired,
        InternalError
    }
}
