/*
 * Declares internal platform hooks: building a PlatformConfiguration from the client
 * configuration, creating a TokenClient, and fetching player stats through a status-and-stats
 * callback.
 */
using System;
using GooglePlayGames.BasicApi;
using GooglePlayGames.Native.PInvoke;

namespace GooglePlayGames
{
    internal interface IClientImpl
    {
		PlatformConfiguration CreatePlatformConfiguration (PlayGamesClientConfiguration clientConfig);
          	
		TokenClient CreateTokenClient (bool reset);

		void GetPlayerStats (System.IntPtr apiClientPtr, Action<GooglePlayGames.BasicApi.CommonStatusCodes, GooglePlayGames.BasicApi.PlayerStats> callback);

    }
}
