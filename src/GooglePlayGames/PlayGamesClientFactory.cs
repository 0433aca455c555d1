namespace GooglePlayGames
{
    using GooglePlayGames.BasicApi;
    using GooglePlayGames.Android;
    using UnityEngine;

    public class PluginVersion {
        public const int VersionInt = 2305;
        public const string VersionString = "0.9.01";
        public const long MinGmsCoreVersionCode = 4323030L;
    }

    internal class PlayGamesClientFactory
    {

        /// <summary>
        /// Returns the platform-specific implementation of IPlayGamesClient.
        /// In the editor this is a dummy client that does nothing,
        /// otherwise it is the Android client.
        /// </summary>
        internal static IPlayGamesClient GetPlatformPlayGamesClient()
        {
            // Only the editor check decides; every player build, whatever its platform, gets the
            // Android client.
            if (Application.isEditor)
            {
                return new DummyClient();
            }
            else
            {
                return new AndroidClient();
            }
        }
    }
}
