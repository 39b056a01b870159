namespace GameAnalyticsSDK
{
    public enum GAErrorSeverity
    {
        /// <summary>
        /// Undefined is 0, so a default-initialised value reads as Undefined.
        /// </summary>
        Undefined = 0, //! Undefined
        Debug = 1,     //! Debug
        Info = 2,      //! Info
        Warning = 3,   //! Warning
        Error = 4,     //! Error
        Critical = 5,  //! Critical
    }
}
