// Stand-in for Unity's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms.ILocalUser),
// the Game Center / Google Play sign-in and leaderboards: the local player signs in at once and
// each reported score is printed on the console.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine
{
    public static class Social
    {
        private class LocalUser : ILocalUser
        {
            public bool authenticated { get; private set; }

            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                if (callback != null) callback(true);
            }
        }

        public static ILocalUser localUser { get; } = new LocalUser();

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            bool ok = localUser.authenticated;
            System.Console.WriteLine("[leaderboard] " + board + ": reported " + score + (ok ? "" : " (not signed in)"));
            if (callback != null) callback(ok);
        }
    }
}
