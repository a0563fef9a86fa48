// Stand-in for the Unity engine's social API: until a platform is activated, the plain one has no
// signed-in user and every report fails.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        static ISocialPlatform active;

        public static ISocialPlatform Active
        {
            get { return active ?? (active = new Plain()); }
            set { active = value; }
        }

        public static ILocalUser localUser
        {
            get { return Active.localUser; }
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Active.ReportScore(score, board, callback);
        }

        class Plain : ISocialPlatform, ILocalUser
        {
            public ILocalUser localUser
            {
                get { return this; }
            }

            public bool authenticated
            {
                get { return false; }
            }

            public void Authenticate(Action<bool> callback)
            {
                callback(false);
            }

            public void ReportScore(long score, string board, Action<bool> callback)
            {
                callback(false);
            }
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
    }

    public enum TimeScope
    {
        AllTime,
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    public class GameCenterPlatform
    {
        /// <summary>
        /// Ignores the scope and only prints the board name. Unity's call shows the Game Center
        /// leaderboard view.
        /// </summary>
        public static void ShowLeaderboardUI(string board, TimeScope scope)
        {
            Engine.Print("leaderboard " + board);
        }
    }
}
