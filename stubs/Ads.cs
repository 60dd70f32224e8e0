// Stand-ins for the Appodeal and Chartboost ad services: they print which ad is shown or cached.
using System.Collections.Generic;
using UnityEngine;

namespace AppodealAds.Unity.Api
{
    public static class Appodeal
    {
        public static void disableLocationPermissionCheck()
        {
        }

        public static void disableNetwork(string network)
        {
            Debug.Log("Appodeal: network " + network + " disabled");
        }

        public static void initialize(string appKey, int adTypes)
        {
            Debug.Log("Appodeal: initialized for ad types " + adTypes);
        }

        public static void show(int adTypes)
        {
            Debug.Log("Appodeal: show ad type " + adTypes);
        }
    }
}

namespace ChartboostSDK
{
    public static class CBLocation
    {
        public const string HomeScreen = "Home Screen";
    }

    public static class Chartboost
    {
        static readonly HashSet<string> cached = new HashSet<string>();

        public static bool hasInterstitial(string location)
        {
            return cached.Contains(location);
        }

        public static void cacheInterstitial(string location)
        {
            // Here a cached interstitial is ready at once, while the real Chartboost SDK downloads
            // it and only reports it later.
            cached.Add(location);
            Debug.Log("Chartboost: interstitial cached for " + location);
        }

        public static void showInterstitial(string location)
        {
            cached.Remove(location);
            Debug.Log("Chartboost: interstitial shown at " + location);
        }
    }
}
