// Stand-in for the Google Analytics client: an analytics service, plain; each hit goes to the log.
using UnityEngine;

namespace SA.Analytics.Google
{
    public static class Manager
    {
        public static AnalyticsClient Client { get; } = new AnalyticsClient();
    }

    public class AnalyticsClient
    {
        public void SendScreenHit(string screenName) { Debug.Log("Analytics screen: " + screenName); }

        public void SendEventHit(string category, string action, string label)
        {
            Debug.Log("Analytics event: " + category + " / " + action + " / " + label);
        }

        /// <summary>
        /// nonInteraction is dropped here, though a Google Analytics event hit can carry it as a
        /// flag.
        /// </summary>
        public void SendEventHit(string category, string action, string label, int value, bool nonInteraction)
        {
            Debug.Log("Analytics event: " + category + " / " + action + " / " + label + " = " + value);
        }

        public void SendUserTimingHit(string category, string variable, int milliseconds, string label)
        {
            Debug.Log("Analytics timing: " + category + " / " + variable + " / " + label + " = " + milliseconds + " ms");
        }
    }
}
