/*
 * Declares GameAnalytics platform enums: one for sign-up and an internal one that starts with
 * None, which moves iOS to 1 and Android to 2.
 */
namespace GameAnalyticsSDK
{
/// <summary>
/// GA_Mngr enum type for the platforms available for sign-up
/// </summary>
public enum GAPlatformSignUp 
{
    iOS,
    Android
}


/// <summary>
/// GA_Mngr internal enum, do not use for tracking events
/// </summary>
public enum GAPlatform 
{
    None,

    /// <summary>Mobile app tracking on iOS platform</summary>
    iOS,

    /// <summary>Mobile app tracking on Android platform</summary>
    Android
};
}
