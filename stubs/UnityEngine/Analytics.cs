// Stand-in for Unity Analytics: each custom event is printed with its values.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class AnalyticsEvent
    {
        public static AnalyticsResult Custom(string customEventName, IDictionary<string, object> eventData = null)
        {
            string values = eventData == null ? "" : " " + string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value));
            System.Console.WriteLine("[analytics] " + customEventName + values);
            return AnalyticsResult.Ok;
        }
    }
}
