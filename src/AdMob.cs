/*
 * Wraps the Appodeal SDK for rewarded video only. Start initializes the SDK and registers this
 * object as the rewarded-video listener. Callers request a video with or without a result
 * delegate, and onRewardedVideoFinished invokes that delegate with true when a shown video
 * completes.
 */
using UnityEngine;
using Assets.Scripts.Utils.Patterns;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;


public class AdMob : Singleton<AdMob>, IRewardedVideoAdListener
{
    [SerializeField] protected string androidAppKey = "******************";

    [SerializeField] protected string iosAppKey = "******************";

    public AdDelegate _adDelegate;

    public delegate void AdDelegate(bool result);
    
    void Awake()
    {
        base.Awake();
        // Awake runs before Start, so auto-caching is already enabled when initialize is called
        // and the SDK can preload videos for isLoaded to report.
        Appodeal.setAutoCache(Appodeal.REWARDED_VIDEO, true);
    }

    void Start()
    {
        Appodeal.disableLocationPermissionCheck();
        Appodeal.initialize(androidAppKey, Appodeal.REWARDED_VIDEO);
        Appodeal.setRewardedVideoCallbacks(this);
    }

    public void onRewardedVideoLoaded(bool isPrecache) { }

    public void onRewardedVideoFailedToLoad() { }

    public void onRewardedVideoShown() { }

    public void onRewardedVideoClosed(bool closed) { }

    public void ShowRewarded()
    {
        _adDelegate = null;
        if (Appodeal.isLoaded(Appodeal.REWARDED_VIDEO))
        {
            Appodeal.show(Appodeal.REWARDED_VIDEO);
        }
    }

    public void ShowRewardedWithDelegate(AdDelegate adDelegate)
    {
        // The delegate is kept in a field because the reward arrives later through the SDK
        // callback. If no video is loaded, the delegate is invoked at once with true.
        _adDelegate = adDelegate;
        if (Appodeal.isLoaded(Appodeal.REWARDED_VIDEO))
        {
            Appodeal.show(Appodeal.REWARDED_VIDEO);
        }
        else
        {
            _adDelegate.Invoke(true);
        }
    }
    
    public void onRewardedVideoFinished(double amount, string name)
    {
        Debug.Log("ShowRewarded");
        // A plain ShowRewarded clears the delegate, so only a video shown with one grants it.
        if (_adDelegate != null)
        {
            _adDelegate.Invoke(true);
        }
    }

    public void onRewardedVideoExpired()
    {
    }
}
