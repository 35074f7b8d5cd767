using System;
using System.Collections.Generic;
using UnityEngine.Purchasing;

namespace DorreMex.Framework.Analytics
{
    /// <summary>
    /// Static fan-out hub: every Log call forwards to each registered AnalyticsPlatform in list
    /// order, so adding a backend means adding it to the list, not editing callers.
    /// </summary>
    public static class Analytics
    {
        /// <summary>
        /// Fixed at type initialization; nothing here adds or removes entries afterwards.
        /// </summary>
        static List<AnalyticsPlatform> s_EnabledAnalytics;

        static Analytics()
        {
            // Runs once, before the first Log call, so every forwarding loop sees at least the
            // Unity backend.
            s_EnabledAnalytics = new List<AnalyticsPlatform>();
            s_EnabledAnalytics.Add(new UnityAnalytics());
        }

        /// <summary>
        /// Session index specific to this run.
        /// </summary>
        /// <param name="sessionLifetime">Session lifetime.</param>
        public static void LogSession(int sessionLifetime)
        {
            // Forwarding is synchronous and in list order; an exception from one backend stops the
            // later ones for this event.
            for (int i = 0; i < s_EnabledAnalytics.Count; i++)
            {
                s_EnabledAnalytics[i].LogSession(sessionLifetime);
            }
        }

        /// <summary>
        /// Index of the start of this game across sessions.
        /// game page > start
        /// </summary>
        /// <param name="gameLifetime">Game lifetime.</param>
        public static void LogGameStarted(int gameLifetime)
        {
            for (int i = 0; i < s_EnabledAnalytics.Count; i++)
            {
                s_EnabledAnalytics[i].LogGameStarted(gameLifetime);
            }
        }

        /// <summary>
        /// Each forwarding method keeps the hub and AnalyticsPlatform signatures in step; a new
        /// event needs a method on both.
        /// </summary>
        public static void LogLevelReachedEvent(int level)
        {
            for (int i = 0; i < s_EnabledAnalytics.Count; i++)
            {
                s_EnabledAnalytics[i].LogLevelReachedEvent(level);
            }
        }

        public static void LogCompletedTutorialEvent()
        {
            for (int i = 0; i < s_EnabledAnalytics.Count; i++)
            {
                s_EnabledAnalytics[i].LogCompletedTutorialEvent();
            }
        }

        public static void LogUnlockedAchievementEvent(string achievementname)
        {
            for (int i = 0; i < s_EnabledAnalytics.Count; i++)
            {
                s_EnabledAnalytics[i].LogUnlockedAchievementEvent(achievementname);
            }
        }

        /// <summary>
        /// The level is passed through unchanged; the platform sends it as an int, unlike the
        /// level_reached event, which sends a string.
        /// </summary>
        public static void LogSaveMe(int level)
        {
            for (int i = 0; i < s_EnabledAnalytics.Count; i++)
            {
                s_EnabledAnalytics[i].LogSaveMe(level);
            }
        }

        public static void LogAskRate()
        {
            for (int i = 0; i < s_EnabledAnalytics.Count; i++)
            {
                s_EnabledAnalytics[i].LogAskRate();
            }
        }

        public static void LogAskRateLater()
        {
            for (int i = 0; i < s_EnabledAnalytics.Count; i++)
            {
                s_EnabledAnalytics[i].LogAskRateLater();
            }
        }

        public static void LogAskRateNow()
        {
            for (int i = 0; i < s_EnabledAnalytics.Count; i++)
            {
                s_EnabledAnalytics[i].LogAskRateNow();
            }
        }

        public static void LogAskRateNever()
        {
            for (int i = 0; i < s_EnabledAnalytics.Count; i++)
            {
                s_EnabledAnalytics[i].LogAskRateNever();
            }
        }

        public static void LogRateIntent()
        {
            for (int i = 0; i < s_EnabledAnalytics.Count; i++)
            {
                s_EnabledAnalytics[i].LogRateIntent();
            }
        }

        /// <summary>
        /// Logs the ad banner shown.
        /// </summary>
        /// <param name="tag">Tag.</param>
        /// <param name="sessionIndex">Which attempt within this session.</param>
        /// <param name="sessionCount">Running count of this ad played this session.</param>
        /// <param name="lifetimeEventCount">Lifetime event count.</param>
        public static void LogAdBannerShown(string tag, int sessionIndex, int sessionCount, int lifetimeEventCount)
        {
            for (int i = 0; i < s_EnabledAnalytics.Count; i++)
            {
                s_EnabledAnalytics[i].LogAdBannerShown(tag, sessionIndex, sessionCount, lifetimeEventCount);
            }
        }
        
        /// <summary>
        /// Logs the ad banner clicked.
        /// </summary>
        /// <param name="tag">Tag.</param>
        /// <param name="sessionIndex">Which attempt this session.</param>
        /// <param name="sessionCount">Running count of this ad played this session.</param>
        /// <param name="lifetimeEventCount">Lifetime event count.</param>
        public static void LogAdBannerClicked(string tag, int sessionIndex, int sessionCount, int lifetimeEventCount)
        {
            for (int i = 0; i < s_EnabledAnalytics.Count; i++)
            {
                s_EnabledAnalytics[i].LogAdBannerClicked(tag, sessionIndex, sessionCount, lifetimeEventCount);
            }
        }

        /// <summary>
        /// Logs the ad interstitial shown.
        /// </summary>
        /// <param name="tag">Tag.</param>
        /// <param name="sessionIndex">Which attempt this session.</param>
        /// <param name="sessionCount">Running count of this ad played this session.</param>
        /// <param name="lifetimeEventCount">Lifetime event count.</param>
        public static void LogAdInterstitialShown(string tag, int sessionIndex, int sessionCount, int lifetimeEventCount)
        {
            for (int i = 0; i < s_EnabledAnalytics.Count; i++)
            {
                s_EnabledAnalytics[i].LogAdInterstitialShown(tag, sessionIndex, sessionCount, lifetimeEventCount);
            }
        }
        
        /// <summary>
        /// Logs the ad interstitial clicked.
        /// </summary>
        /// <param name="tag">Tag.</param>
        /// <param name="sessionIndex">Which attempt this session.</param>
        /// <param name="sessionCount">Running count of this ad played this session.</param>
        /// <param name="lifetimeEventCount">Lifetime event count.</param>
        public static void LogAdInterstitialClicked(string tag, int sessionIndex, int sessionCount, int lifetimeEventCount)
        {
            for (int i = 0; i < s_EnabledAnalytics.Count; i++)
            {
                s_EnabledAnalytics[i].LogAdInterstitialClicked(tag, sessionIndex, sessionCount, lifetimeEventCount);
            }
        }
        
        /// <summary>
        /// Logs the ad rewarded shown.
        /// </summary>
        /// <param name="tag">Tag.</param>
        /// <param name="sessionIndex">Which attempt this session.</param>
        /// <param name="sessionCount">Running count of this ad played this session.</param>
        /// <param name="lifetimeEventCount">Lifetime event count.</param>
        public static void LogAdRewardedShown(string tag, int sessionIndex, int sessionCount, int lifetimeEventCount)
        {
            for (int i = 0; i < s_EnabledAnalytics.Count; i++)
            {
                s_EnabledAnalytics[i].LogAdRewardedShown(tag, sessionIndex, sessionCount, lifetimeEventCount);
            }
        }
        
        /// <summary>
        /// Logs the ad rewarded clicked.
        /// </summary>
        /// <param name="tag">Tag.</param>
        /// <param name="sessionIndex">Which attempt this session.</param>
        /// <param name="sessionCount">Running count of this ad played this session.</param>
        /// <param name="lifetimeEventCount">Lifetime event count.</param>
        public static void LogAdRewardedClicked(string tag, int sessionIndex, int sessionCount, int lifetimeEventCount)
        {
            for (int i = 0; i < s_EnabledAnalytics.Count; i++)
            {
                s_EnabledAnalytics[i].LogAdRewardedClicked(tag, sessionIndex, sessionCount, lifetimeEventCount);
            }
        }

        public static void LogShareIntentGame()
        {
            for (int i = 0; i < s_EnabledAnalytics.Count; i++)
            {
                s_EnabledAnalytics[i].LogShareIntentGame();
            }
        }

        public static void LogShareIntentScore()
        {
            for (int i = 0; i < s_EnabledAnalytics.Count; i++)
            {
                s_EnabledAnalytics[i].LogShareIntentScore();
            }
        }

        public static void LogShareIntentSkinUnlocked(string skinid)
        {
            for (int i = 0; i < s_EnabledAnalytics.Count; i++)
            {
                s_EnabledAnalytics[i].LogShareIntentSkinUnlocked(skinid);
            }
        }

        /// <summary>
        /// The Unity backend sends it as a "purchase" event with the product id and localized price.
        /// </summary>
        public static void LogPurchaseEvent(Product product)
        {
            for (int i = 0; i < s_EnabledAnalytics.Count; i++)
            {
                s_EnabledAnalytics[i].LogPurchaseEvent(product);
            }
        }

        public static void LogSkinUnlockCurrency(string skinid)
        {
            for (int i = 0; i < s_EnabledAnalytics.Count; i++)
            {
                s_EnabledAnalytics[i].LogSkinUnlockCurrency(skinid);
            }
        }

        /// <summary>
        /// Session index specific to this instance of opening the gacha wall.
        /// </summary>
        /// <param name="newitem">If set to <c>true</c> new item.</param>
        public static void LogGacha(bool newitem)
        {
            for (int i = 0; i < s_EnabledAnalytics.Count; i++)
            {
                s_EnabledAnalytics[i].LogGacha(newitem);
            }
        }

        /// <summary>
        /// Logs the gift acquired.
        /// </summary>
        /// <param name="indexLifetime">Index lifetime.</param>
        /// <param name="baseReward">Base reward.</param>
        /// <param name="multiplierReward">Multiplier reward.</param>
        public static void LogGift(int indexLifetime, int baseReward, int? multiplierReward)
        {
            for (int i = 0; i < s_EnabledAnalytics.Count; i++)
            {
                s_EnabledAnalytics[i].LogGift(indexLifetime, baseReward, multiplierReward);
            }
        }

        /// <summary>
        /// Logs the Game Services login.
        /// </summary>
        public static void LogGameServicesLogin()
        {
            for (int i = 0; i < s_EnabledAnalytics.Count; i++)
            {
                s_EnabledAnalytics[i].LogGameServicesLogin();
            }
        }

        /// <summary>
        /// Generic event invocation.
        /// </summary>
        /// <param name="eventName">Event name.</param>
        public static void LogEvent(string eventName)
        {
            for (int i = 0; i < s_EnabledAnalytics.Count; i++)
            {
                s_EnabledAnalytics[i].LogEvent(eventName);
            }
        }

        /// <summary>
        /// Generic event invocation with parameters.
        /// </summary>
        /// <param name="eventName">Event name.</param>
        /// <param name="data">Data.</param>
        public static void LogEvent(string eventName, Dictionary<string, object> data)
        {
            for (int i = 0; i < s_EnabledAnalytics.Count; i++)
            {
                s_EnabledAnalytics[i].LogEvent(eventName, data);
            }
        }

        /// <summary>
        /// Generic event invocation with to-sum value.
        /// </summary>
        /// <param name="eventName">Event name.</param>
        /// <param name="data">Data.</param>
        /// <param name="valueToSum">Value to sum.</param>
        public static void LogEvent(string eventName, Dictionary<string, object> data, float valueToSum)
        {
            for (int i = 0; i < s_EnabledAnalytics.Count; i++)
            {
                s_EnabledAnalytics[i].LogEvent(eventName, data, valueToSum);
            }
        }
    }
}
