// Stand-in for the Unity Analytics service (not Unity's code): each custom event is recorded with
// a copy of its data, in order, for the host or a test to read; nothing is sent anywhere.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static partial class Analytics
    {
        /// <summary>Stand-in only: every event received (name, data or null), in order.</summary>
        public static readonly List<KeyValuePair<string, Dictionary<string, object>>> events = new List<KeyValuePair<string, Dictionary<string, object>>>();

        static Analytics() { EngineLoop.OnReset += () => events.Clear(); }

        public static AnalyticsResult CustomEvent(string customEventName) { return CustomEvent(customEventName, null); }
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            events.Add(new KeyValuePair<string, Dictionary<string, object>>(customEventName, eventData == null ? null : new Dictionary<string, object>(eventData)));
            return AnalyticsResult.Ok;
        }
    }
}
