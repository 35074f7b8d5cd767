/*
 * Checks that the Analytics helpers and a completed store purchase each log one Unity Analytics
 * event, in call order, with the expected names and parameters.
 */
using System.Collections.Generic;
using DorreMex.Framework.Analytics;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using static Photosphere.Tests.Services.ServiceScene;

namespace Photosphere.Tests.Services
{
    [Collection("Engine")]
    public class AnalyticsTests
    {
        [Fact]
        public void LogCallsReachUnityAnalytics()
        {
            Fresh();
            // The level number is logged as the string "3".
            Analytics.LogLevelReachedEvent(3);
            Analytics.LogAskRate();
            Analytics.LogEvent("bought", new Dictionary<string, object> { { "item", "skin" } }, 2f);
            RecordingShop shop = RecordingShop.Open();
            // Two frames let the shop initialize; paymentsAccepted then lets the purchase succeed,
            // which logs the item id and the catalogue price.
            EngineLoop.RunFrames(2);
            UnityPurchasing.paymentsAccepted = true;
            shop.BuyProduct("removeads");
            EngineLoop.RunFrame();

            var events = UnityEngine.Analytics.Analytics.events;
            Assert.Equal(new[] { "level_reached", "rate_ask", "bought", "purchase" }, events.ConvertAll(e => e.Key));
            Assert.Equal("3", events[0].Value["level"]);
            // rate_ask is logged with no parameters, so its value is null.
            Assert.Null(events[1].Value);
            Assert.Equal("skin", events[2].Value["item"]);
            Assert.Equal("removeads", events[3].Value["item_id"]);
            Assert.Equal("$1.99", events[3].Value["price"]);
        }
    }
}
