/*
 * Direction of a resource flow; zero, the default value, means Undefined.
 */
namespace GameAnalyticsSDK
{
    public enum GAResourceFlowType
    {
        Undefined = 0, ///< Undefined
        Source = 1,    ///< Source
        Sink = 2       ///< Sink
    }
}
