/*
 * Android SDK: on wake it runs the base config load, turns off Unity Analytics data collection and
 * starts Umeng analytics, then reports level start, finish and failure to Umeng's game analytics.
 */
using UnityEngine;
using UnityEngine.Analytics;

public class SDK_Android : ISDK
{
    public override void OnAwake()
    {
        base.OnAwake();

        Analytics.enabled = false;
        Analytics.deviceStatsEnabled = false;
        Analytics.limitUserTracking = false;

        string key = "YOUR_UMENG_APP_KEY";
        Umeng.Analytics.StartWithAppKeyAndChannelId(key, "CyreRio");
        Umeng.Analytics.SetLogEnabled(Debug.isDebugBuild);
    }

    public override void StartLevel(string level)
    {
        Umeng.GA.StartLevel(level);
    }

    public override void FinishLevel(string level)
    {
        Umeng.GA.FinishLevel(level);
    }

    public override void FailLevel(string level)
    {
        Umeng.GA.FailLevel(level);
    }
}
