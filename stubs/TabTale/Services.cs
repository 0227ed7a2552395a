// Stand-in for the publishing SDK's small services (rate-us, analytics, network check, session start signal).
using System.Collections.Generic;
using System.Linq;
using strange.extensions.signal.impl;
using UnityEngine;

namespace TabTale
{
    public interface IRateUsService { }

    public class RateUsService : IRateUsService
    {
        public bool NeverShow { get; set; }
    }

    public interface IAnalyticsService
    {
        void LogEvent(string eventName, Dictionary<string, object> eventParams, bool timed);
        void EndLogEvent(string eventName, Dictionary<string, object> eventParams);
    }

    // Prints each event with its parameters.
    public class AnalyticsService : IAnalyticsService
    {
        public void LogEvent(string eventName, Dictionary<string, object> eventParams, bool timed)
        {
            Debug.Log("Analytics: " + eventName + Format(eventParams) + (timed ? " (timed)" : ""));
        }

        public void EndLogEvent(string eventName, Dictionary<string, object> eventParams)
        {
            Debug.Log("Analytics: end " + eventName + Format(eventParams));
        }

        static string Format(Dictionary<string, object> p)
        {
            if (p == null || p.Count == 0) return "";
            return " {" + string.Join(", ", p.Select(kv => kv.Key + "=" + kv.Value)) + "}";
        }
    }

    // This machine has no network: the callers' offline paths run.
    public class NetworkCheck
    {
        public bool HasInternetConnection() { return false; }

        public void ShowNoConnectionPopup() { Debug.Log("No internet connection."); }

        public void ShowNoSocialServicePopup() { Debug.Log("Social service unavailable."); }
    }

    public class PsdkSessionStartSignal : Signal { }
}
