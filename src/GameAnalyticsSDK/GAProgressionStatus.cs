namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus
    {
        /// <summary>
        /// Undefined is 0, so a default-initialised value reads as Undefined.
        /// </summary>
        Undefined = 0, ///< Undefined
        Start = 1,     ///< Progression attempt start
        Complete = 2,  ///< Progression attempt succeed
        Fail = 3       ///< Progression attempt failed
    }
}
