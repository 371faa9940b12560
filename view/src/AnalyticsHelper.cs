/*
 * Sends a named analytics event through the platform, with both flags passed as the event's
 * parameters.
 */
using System.Collections.Generic;

namespace Handelabra.OneDeckDungeon.View
{
    public static class AnalyticsHelper
    {
        public static void LogEvent(string eventName, bool includeGameInfo, bool sendNow)
        {
            Platform.Analytics.LogEvent(eventName, new Dictionary<string, object> { { "includeGameInfo", includeGameInfo }, { "sendNow", sendNow } });
        }
    }
}
