/*
 * Sends analytics events to Unity Analytics. The abstract platform base builds each event name and
 * data dictionary, then calls one of these LogEvent overrides, which pass the name and data to
 * CustomEvent. Purchases are built here from the product id and localized price.
 */
using System.Collections.Generic;
using UnityEngine.Analytics;
using UnityEngine.Purchasing;

namespace DorreMex.Framework.Analytics
{
    class UnityAnalytics : AnalyticsPlatform
    {
        public UnityAnalytics()
        {
        }

        public override void LogEvent(string eventName)
        {
            UnityEngine.Analytics.Analytics.CustomEvent(eventName);
        }

        public override void LogEvent(string eventName, Dictionary<string, object> data)
        {
            UnityEngine.Analytics.Analytics.CustomEvent(eventName, data);
        }

        public override void LogEvent(string eventName, Dictionary<string, object> data, float valueToSum)
        {
            UnityEngine.Analytics.Analytics.CustomEvent(eventName, data);
        }

        public override void LogPurchaseEvent(Product product)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            data["item_id"] = product.definition.id;
            // The price is the store's formatted display string, so it carries currency text
            // rather than a plain number.
            data["price"] = product.metadata.localizedPriceString;
            UnityEngine.Analytics.Analytics.CustomEvent("purchase", data);
        }
    }
}
