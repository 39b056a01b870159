/*
 * Gender values with Undefined as zero, the enum's default value.
 */
namespace GameAnalyticsSDK
{
    public enum GAGender
    {
        Undefined = 0, //! Undefined
        male = 1,      //! Male
        female = 2     //! Female
    }
}
