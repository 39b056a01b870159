// Stands in for the native Game Center bridge SealGameCenter, plainly: there is no Game Center
// here, so no signature ever arrives and achievements go nowhere.
using System;

public static class SealGameCenter
{
    public static void GetIdentityVerificationSignature(Action<string, string, string, string> onResult) { }

    public static void ReportAchievement(string achievementId, float percentCompleted, bool showBanner) { }
}
