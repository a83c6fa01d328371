// Stand-in for the Appodeal ad SDK's Unity API (AppodealAds.Unity.Api, .Common, .Android): the calls
// that AdMob makes, going through the project's AppodealAdsClientFactory to the Android client.
// There is no ad network here: the client never has a video loaded and shows none.
using AppodealAds.Unity.Common;
using UnityEngine;

namespace AppodealAds.Unity.Common
{
    public interface IRewardedVideoAdListener
    {
        void onRewardedVideoLoaded(bool isPrecache);
        void onRewardedVideoFailedToLoad();
        void onRewardedVideoShown();
        void onRewardedVideoFinished(double amount, string name);
        void onRewardedVideoClosed(bool finished);
        void onRewardedVideoExpired();
    }

    public interface IAppodealAdsClient
    {
        void initialize(string appKey, int adTypes);
        void setAutoCache(int adTypes, bool autoCache);
        void disableLocationPermissionCheck();
        void setRewardedVideoCallbacks(IRewardedVideoAdListener listener);
        bool isLoaded(int adTypes);
        bool show(int adTypes);
    }
}

namespace AppodealAds.Unity.Android
{
    public class AndroidAppodealClient : IAppodealAdsClient
    {
        private IRewardedVideoAdListener m_listener;

        public void initialize(string appKey, int adTypes) => Debug.Log("ads: initialized for ad types " + adTypes);

        public void setAutoCache(int adTypes, bool autoCache)
        {
        }

        public void disableLocationPermissionCheck()
        {
        }

        public void setRewardedVideoCallbacks(IRewardedVideoAdListener listener) => m_listener = listener;

        /// <summary>No ad network: nothing is ever loaded.</summary>
        public bool isLoaded(int adTypes) => false;

        /// <summary>
        /// In the SDK, show plays a loaded video and fires the shown, finished and closed
        /// callbacks. This stub never shows one: it reports a load failure to the listener and
        /// returns false.
        /// </summary>
        public bool show(int adTypes)
        {
            m_listener?.onRewardedVideoFailedToLoad();
            return false;
        }
    }
}

namespace AppodealAds.Unity.Api
{
    public static class Appodeal
    {
        public const int REWARDED_VIDEO = 128;

        private static IAppodealAdsClient s_client;

        private static IAppodealAdsClient Client => s_client ??= AppodealAdsClientFactory.GetAppodealAdsClient();

        public static void initialize(string appKey, int adTypes) => Client.initialize(appKey, adTypes);

        public static void setAutoCache(int adTypes, bool autoCache) => Client.setAutoCache(adTypes, autoCache);

        public static void disableLocationPermissionCheck() => Client.disableLocationPermissionCheck();

        public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener) => Client.setRewardedVideoCallbacks(listener);

        public static bool isLoaded(int adTypes) => Client.isLoaded(adTypes);

        public static bool show(int adTypes) => Client.show(adTypes);
    }
}
