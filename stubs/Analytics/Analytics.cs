// Stand-in for the analytics service (UnityEngine.Analytics.Analytics).
// Written from the callers in src/AnalyticsManager.cs. Nothing is sent anywhere:
// each event is kept in Analytics.events and printed to the console.

using System;
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public class RecordedEvent
        {
            public string name;
            public Dictionary<string, object> data;

            public RecordedEvent(string name, Dictionary<string, object> data)
            {
                this.name = name;
                this.data = data;
            }
        }

        // Every event sent, oldest first. Tests may read or Clear() it.
        public static readonly List<RecordedEvent> events = new List<RecordedEvent>();

        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            // A copy, so later changes to the caller's dictionary do not show here.
            Dictionary<string, object> data = new Dictionary<string, object>();
            List<string> parts = new List<string>();
            if (eventData != null)
            {
                foreach (KeyValuePair<string, object> pair in eventData)
                {
                    data.Add(pair.Key, pair.Value);
                    parts.Add(pair.Key + "=" + pair.Value);
                }
            }
            events.Add(new RecordedEvent(customEventName, data));
            Console.WriteLine("[Analytics] " + customEventName + " {" + string.Join(", ", parts) + "}");
        }

        // Events are recorded at once, so there is nothing to flush.
        public static void FlushEvents()
        {
        }
    }
}
