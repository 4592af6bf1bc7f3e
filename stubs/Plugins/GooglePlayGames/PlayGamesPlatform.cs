// Stand-in for the Google Play Games plug-in (namespace GooglePlayGames): sign-in is the engine's Social.localUser; achievements are kept in memory.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        static PlayGamesPlatform instance;
        readonly Dictionary<string, PlayGamesAchievement> achievements = new Dictionary<string, PlayGamesAchievement>();

        public static PlayGamesPlatform Instance => instance ?? (instance = new PlayGamesPlatform());

        /// <summary>The signed-in player's id, "0" when nobody is signed in.</summary>
        public string GetUserId() => Social.localUser.authenticated ? Social.localUser.id : "0";

        /// <summary>The achievements reported so far (none is known before a report).</summary>
        public void LoadAchievements(Action<IAchievement[]> callback)
        {
            var list = new List<IAchievement>();
            foreach (var a in achievements.Values) list.Add(a);
            callback?.Invoke(list.ToArray());
        }

        /// <summary>Records progress (100 unlocks); fails when nobody is signed in.</summary>
        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            bool ok = Social.localUser.authenticated && !string.IsNullOrEmpty(achievementID);
            if (ok)
            {
                if (!achievements.TryGetValue(achievementID, out var a)) achievements[achievementID] = a = new PlayGamesAchievement { id = achievementID };
                a.percentCompleted = Math.Max(a.percentCompleted, progress);
            }
            Debug.Log("PlayGamesPlatform.ReportProgress(" + achievementID + ", " + progress + ") -> " + ok);
            callback?.Invoke(ok);
        }

        public void SignOut() => Debug.Log("PlayGamesPlatform.SignOut");
    }

    internal sealed class PlayGamesAchievement : IAchievement
    {
        public string id { get; set; }
        public double percentCompleted { get; set; }
        public bool completed => percentCompleted >= 100.0;
    }
}
