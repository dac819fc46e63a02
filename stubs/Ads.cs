// Stand-in for the ad service (not rebuilt): every ad is ready and counts as watched at once.
using System;
using UnityEngine;

public class Ads
{
    public static Ads Instance = new Ads();

    public bool IsRewardedAdReady()
    {
        return true;
    }

    public bool IsSkippableAdReady()
    {
        return true;
    }

    public void ShowAd(Action onFinish)
    {
        Debug.Log("Ads: skippable ad shown");
        onFinish();
    }

    public void ShowRewardedAd(Action onFinish)
    {
        Debug.Log("Ads: rewarded ad shown");
        onFinish();
    }
}
