// Stand-in of the Umeng analytics service (Umeng Unity SDK): nothing is sent; each call prints one
// line, "[Umeng] <Class>.<Method> <arguments>".
using UnityEngine;

namespace Umeng
{
    /// <summary>
    /// Start-up and settings of the Umeng analytics session.
    /// </summary>
    public static class Analytics
    {
        public static void StartWithAppKeyAndChannelId(string appKey, string channelId)
        {
            Debug.Log("[Umeng] Analytics.StartWithAppKeyAndChannelId " + appKey + " " + channelId);
        }

        public static void SetLogEnabled(bool value)
        {
            Debug.Log("[Umeng] Analytics.SetLogEnabled " + (value ? "true" : "false"));
        }
    }

    /// <summary>
    /// Umeng game analytics: level start, finish and fail.
    /// </summary>
    public static class GA
    {
        public static void StartLevel(string level)
        {
            Debug.Log("[Umeng] GA.StartLevel " + level);
        }

        public static void FinishLevel(string level)
        {
            Debug.Log("[Umeng] GA.FinishLevel " + level);
        }

        public static void FailLevel(string level)
        {
            Debug.Log("[Umeng] GA.FailLevel " + level);
        }
    }
}
