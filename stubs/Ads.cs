// Stand-in for the ad network's SDK (the global class Ads that the scripts call). RequestAds loads
// a reward video at once; ShowAds of a loaded reward video plays it for a second of game time,
// leaves nothing loaded and then calls OnAdsFinished with its type, a reward type and an amount;
// ShowAds with nothing loaded does nothing. A banner is shown and destroyed with no effect on play.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Ads
{
    public enum AdsType
    {
        banner,
        rewardVideo,
    }

    public static Action<AdsType, string, double> OnAdsFinished;
    static readonly HashSet<AdsType> loaded = new HashSet<AdsType>();

    class Player : MonoBehaviour
    {
        public float endTime;

        void Update()
        {
            if (Time.time < endTime) return;
            Console.WriteLine("ads: reward video finished");
            gameObject.SetActive(false);
            if (OnAdsFinished != null) OnAdsFinished(AdsType.rewardVideo, "reward", 1);
        }
    }

    public static bool IsLoad(AdsType type)
    {
        return loaded.Contains(type);
    }

    public static void RequestAds(AdsType type)
    {
        loaded.Add(type);
        Console.WriteLine("ads: " + type + " loaded");
    }

    public static void ShowAds(AdsType type)
    {
        if (type == AdsType.banner)
        {
            Console.WriteLine("ads: banner shown");
            return;
        }
        if (!loaded.Remove(type)) return;
        Console.WriteLine("ads: reward video playing");
        new GameObject("ads").AddComponent<Player>().endTime = Time.time + 1;
    }

    public static void DestoryAds(AdsType type)
    {
        Console.WriteLine("ads: " + type + " destroyed");
    }
}
