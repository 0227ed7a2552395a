// Stand-in for the publishing SDK's social service (TabTale.ISocialService, leaderboard/achievement signals and config models): never signed in; progress is kept, progress and scores are printed.
using System;
using System.Collections.Generic;
using strange.extensions.signal.impl;
using UnityEngine;

namespace TabTale
{
    public class RequestShowLeaderboardSignal : Signal { }
    public class RequestShowAchievementsSignal : Signal { }

    public interface ISocialService
    {
        bool IsAuthenticated { get; }
        event Action<bool> onAuthenticateEvent;
        void Init();
        void Authenticate();
        void ReportProgress(string achievementId, double progress);
        void SetPlayerScore(string leaderboardId, long score);
    }

    public class SocialService : ISocialService
    {
        public readonly Dictionary<string, double> Progress = new Dictionary<string, double>();

        public bool IsAuthenticated { get { return false; } }
        public event Action<bool> onAuthenticateEvent;

        public void Init() { Authenticate(); }

        public void Authenticate()
        {
            Debug.Log("Social: sign-in unavailable");
            if (onAuthenticateEvent != null) onAuthenticateEvent(false);
        }

        public void ReportProgress(string achievementId, double progress)
        {
            Progress[achievementId] = progress;
            Debug.Log("Social: achievement " + achievementId + " progress " + progress);
        }

        public void SetPlayerScore(string leaderboardId, long score)
        {
            Debug.Log("Social: leaderboard " + leaderboardId + " score " + score);
        }
    }

    // No platform configuration here: the ids are the game's keys.
    public class LeaderboardConfigModel
    {
        public string GetLeaderboardId(string key) { return key; }
    }

    public class AchievementsConfigModel
    {
        public string GetAchievementId(string key) { return key; }
    }
}
