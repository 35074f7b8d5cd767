using System.Collections.Generic;
using DorreMex.Framework.Analytics;
using UnityEngine;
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
            Analytics.LogLevelReachedEvent(3);
            Analytics.LogAskRate();
            Analytics.LogEvent("bought", new Dictionary<string, object> { { "item", "skin" } }, 2f);

            var events = UnityEngine.Analytics.Analytics.events;
            Assert.Equal(new[] { "level_reached", "rate_ask", "bought" }, events.ConvertAll(e => e.Key));
            Assert.Equal("3", events[0].Value["level"]);
            Assert.Null(events[1].Value);
            Assert.Equal("skin", events[2].Value["item"]);
        }
    }
}
