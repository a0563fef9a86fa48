// Stand-in for the Google Play Games plug-in: a platform whose user signs in at once and which
// keeps the best score of each leaderboard in memory.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        private Dictionary<string, long> best = new Dictionary<string, long>();
        private bool signedIn;

        public static void Activate()
        {
            if (!(Social.Active is PlayGamesPlatform))
            {
                Social.Active = new PlayGamesPlatform();
            }
        }

        public ILocalUser localUser
        {
            get { return this; }
        }

        public bool authenticated
        {
            get { return signedIn; }
        }

        public void Authenticate(Action<bool> callback)
        {
            // Signs in at once and always reports success, whereas the real plug-in runs a sign-in
            // flow that can fail.
            signedIn = true;
            Engine.Print("Play Games: signed in");
            callback(true);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            long old;
            best[board] = best.TryGetValue(board, out old) ? Math.Max(old, score) : score;
            Engine.Print("Play Games: score " + score + " reported to " + board);
            callback(true);
        }

        public void ShowLeaderboardUI(string board)
        {
            Engine.Print("Play Games: leaderboard " + board + ", best " + best[board]);
        }
    }
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
    public class Invitation
    {
    }

    public class TurnBasedMatch
    {
    }
}
