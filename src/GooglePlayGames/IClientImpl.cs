/*
 * Platform hooks the client relies on: building the platform configuration and token clients,
 * fetching player stats through a native API client pointer, and positioning popups.
 */
namespace GooglePlayGames
{
    using System;
    using GooglePlayGames.BasicApi;
    using GooglePlayGames.Native.PInvoke;

    internal interface IClientImpl
    {
        PlatformConfiguration CreatePlatformConfiguration(PlayGamesClientConfiguration clientConfig);

        TokenClient CreateTokenClient(bool reset);

        // Stat calls
        void GetPlayerStats(IntPtr apiClientPtr,
            Action<CommonStatusCodes, PlayerStats> callback);

        // Popup calls
        void SetGravityForPopups(IntPtr apiClient, Gravity gravity);
    }
}
