using System.Collections.Generic;
using UnityEngine.Purchasing;

namespace DorreMex.Framework.Analytics
{
    /// <summary>
    /// Maps each gameplay event to a fixed event name and parameter keys; subclasses supply only
    /// the transport through the abstract LogEvent overloads and purchase logging.
    /// </summary>
    public abstract class AnalyticsPlatform
    {
        public void LogSession(int sessionLifetime)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            // Sent as a string, while the ad events send their counters as ints; changing the type
            // changes how the service stores the value.
            data["index_lifetime"] = sessionLifetime.ToString();
            LogEvent("session", data);
        }

        public void LogGameStarted(int lifetime)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            data["index_lifetime"] = lifetime.ToString();
            LogEvent("game_start", data);
        }

        public void LogLevelReachedEvent(int level)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            data["level"] = level.ToString();
            LogEvent("level_reached", data);
        }

        public void LogCompletedTutorialEvent()
        {
            LogEvent("tutorial_completed");
        }

        public void LogUnlockedAchievementEvent(string achievement_id)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            data["item_id"] = achievement_id;
            LogEvent("achievement_unlocked", data);
        }

        public void LogSaveMe(int level)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            // Boxed int, not a string, unlike level_reached.
            data["level"] = level;
            LogEvent("save_me", data);
        }

        public void LogAskRate()
        {
            LogEvent("rate_ask");
        }

        public void LogAskRateLater()
        {
            LogEvent("rate_ask_later");
        }

        public void LogAskRateNow()
        {
            LogEvent("rate_ask_now");
        }

        public void LogAskRateNever()
        {
            LogEvent("rate_ask_never");
        }

        public void LogRateIntent()
        {
            LogEvent("rate_intent");
        }

        /// <summary>
        /// Logs the ad banner shown.
        /// </summary>
        /// <param name="tag">Tag.</param>
        /// <param name="sessionIndex">Which attempt this session.</param>
        /// <param name="sessionCount">Running count of this ad played this session.</param>
        /// <param name="lifetimeEventCount">Lifetime event count.</param>
        public void LogAdBannerShown(string tag, int sessionIndex, int sessionCount, int lifetimeEventCount)
        {
            // All four ad events share these keys; session_index is the attempt within the
            // session, index the running count of this ad, index_lifetime the count across
            // sessions.
            Dictionary<string, object> data = new Dictionary<string, object>();
            data["tag"] = tag;
            data["session_index"] = sessionIndex;
            data["index"] = sessionCount;
            data["index_lifetime"] = lifetimeEventCount;
            LogEvent("ad_banner_shown", data);
        }
        
        /// <summary>
        /// Logs the ad banner clicked.
        /// </summary>
        /// <param name="tag">Tag.</param>
        /// <param name="sessionIndex">Which attempt this session.</param>
        /// <param name="sessionCount">Running count of this ad played this session.</param>
        /// <param name="lifetimeEventCount">Lifetime event count.</param>
        public void LogAdBannerClicked(string tag, int sessionIndex, int sessionCount, int lifetimeEventCount)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            data["tag"] = tag;
            data["session_index"] = sessionIndex;
            data["index"] = sessionCount;
            data["index_lifetime"] = lifetimeEventCount;
            LogEvent("ad_banner_clicked", data);
        }

        /// <summary>
        /// Logs the ad interstitial shown.
        /// </summary>
        /// <param name="tag">Tag.</param>
        /// <param name="sessionIndex">Which instance of showing within this session.</param>
        /// <param name="sessionCount">Running count of this ad played this session.</param>
        /// <param name="lifetimeEventCount">Lifetime event count.</param>
        public void LogAdInterstitialShown(string tag, int sessionIndex, int sessionCount, int lifetimeEventCount)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            data["tag"] = tag;
            data["session_index"] = sessionIndex;
            data["index"] = sessionCount;
            data["index_lifetime"] = lifetimeEventCount;
            LogEvent("ad_interstitial_shown", data);
        }
        
        /// <summary>
        /// Logs the ad interstitial clicked.
        /// </summary>
        /// <param name="tag">Tag.</param>
        /// <param name="sessionIndex">Which instance of showing within this session.</param>
        /// <param name="sessionCount">Running count of this ad played this session.</param>
        /// <param name="lifetimeEventCount">Lifetime event count.</param>
        public void LogAdInterstitialClicked(string tag, int sessionIndex, int sessionCount, int lifetimeEventCount)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            data["tag"] = tag;
            data["session_index"] = sessionIndex;
            data["index"] = sessionCount;
            data["index_lifetime"] = lifetimeEventCount;
            LogEvent("ad_interstitial_clicked", data);
        }
        
        /// <summary>
        /// Logs the ad rewarded shown.
        /// </summary>
        /// <param name="tag">Tag.</param>
        /// <param name="sessionIndex">Which instance of showing within this session.</param>
        /// <param name="sessionCount">Running count of this ad played this session.</param>
        /// <param name="lifetimeEventCount">Lifetime event count.</param>
        public void LogAdRewardedShown(string tag, int sessionIndex, int sessionCount, int lifetimeEventCount)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            data["tag"] = tag;
            data["session_index"] = sessionIndex;
            data["index"] = sessionCount;
            data["index_lifetime"] = lifetimeEventCount;
            LogEvent("ad_rewarded_shown", data);
        }
        
        /// <summary>
        /// Logs the ad rewarded clicked.
        /// </summary>
        /// <param name="tag">Tag.</param>
        /// <param name="sessionIndex">Which instance of showing within this session.</param>
        /// <param name="sessionCount">Running count of this ad played this session.</param>
        /// <param name="lifetimeEventCount">Lifetime event count.</param>
        public void LogAdRewardedClicked(string tag, int sessionIndex, int sessionCount, int lifetimeEventCount)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            data["tag"] = tag;
            data["session_index"] = sessionIndex;
            data["index"] = sessionCount;
            data["index_lifetime"] = lifetimeEventCount;
            LogEvent("ad_rewarded_clicked", data);
        }

        public void LogShareIntentGame()
        {
            LogEvent("share_intent_game");
        }

        public void LogShareIntentScore()
        {
            LogEvent("share_intent_score");
        }

        public void LogShareIntentSkinUnlocked(string skinid)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            data["item_id"] = skinid;
            LogEvent("share_intent_skin", data);
        }

        public abstract void LogPurchaseEvent(Product product);

        public void LogGacha(bool new_item)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            // True when the gacha gave a new item.
            data["success"] = new_item;
            LogEvent("gacha", data);
        }

        public void LogGift(int indexLifetime, int baseReward, int? multiplierReward)
        {
            // total is the base reward, multiplied when a bonus is present: base 50 with bonus 3
            // logs currency 50, bonus 3, total 150; without a bonus, total equals currency.
            int total = baseReward;
            Dictionary<string, object> data = new Dictionary<string, object>();
            data["index_lifetime"] = indexLifetime;
            data["currency"] = baseReward;
            if (multiplierReward.HasValue)
            {
                // Stored as the nullable, but it is known to have a value here.
                data["bonus"] = multiplierReward;
                total *= multiplierReward.Value;
            }
            data["total"] = total;
            LogEvent("gift", data);
        }

        public void LogSkinUnlockCurrency(string skinid)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            data["item_id"] = skinid;
            LogEvent("skin_unlock_currency", data);
        }

        public void LogGameServicesLogin()
        {
            LogEvent("game_services_login");
        }

        /// <summary>
        /// Logs the custom event.
        /// </summary>
        /// <param name="eventName">Event name.</param>
        public abstract void LogEvent(string eventName);

        /// <summary>
        /// Logs the custom event with parameters.
        /// </summary>
        /// <param name="eventName">Event name.</param>
        /// <param name="data">Data.</param>
        public abstract void LogEvent(string eventName, Dictionary<string, object> data);

        /// <summary>
        /// Generic event invocation with to-sum value.
        /// </summary>
        /// <param name="eventName">Event name.</param>
        /// <param name="data">Data.</param>
        /// <param name="valueToSum">Value to sum.</param>
        public abstract void LogEvent(string eventName, Dictionary<string, object> data, float valueToSum);
    }
}
