// Stand-in for the Google Play Games plug-in: there is no Play Games service here. The platform is configured and
// activated as Social.Active, and Authenticate answers at once: signed in when this platform was activated.
using System;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        public static bool DebugLogEnabled;

        public static PlayGamesPlatform Instance { get; private set; }

        readonly PlayGamesClientConfiguration _configuration;

        PlayGamesPlatform(PlayGamesClientConfiguration configuration)
        {
            _configuration = configuration;
        }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            Instance = new PlayGamesPlatform(configuration);
        }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public void Authenticate(Action<bool> callback)
        {
            bool success = Social.Active == this;
            Log("sign-in " + (success ? "succeeded" : "failed") + (_configuration.RequestsEmail ? ", with e-mail" : ""));
            callback(success);
        }

        public void SetGravityForPopups(Gravity gravity)
        {
            Log("popups at " + gravity);
        }

        static void Log(string message)
        {
            if (DebugLogEnabled)
                Debug.Log("Play Games: " + message);
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public enum Gravity
    {
        BOTTOM
    }

    public class PlayGamesClientConfiguration
    {
        internal bool RequestsEmail;

        public class Builder
        {
            bool _requestEmail;

            public Builder RequestEmail()
            {
                _requestEmail = true;
                return this;
            }

            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration { RequestsEmail = _requestEmail };
        }
    }
}
