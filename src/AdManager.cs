using System.Collections;
using UnityEngine;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;

/// <summary>
/// AdManager initializes the ad network and shows interstitial and rewarded video ads,
/// forwarding their close events to the given callbacks on the main thread.
/// </summary>
public class AdManager : MonoBehaviour, IInterstitialAdListener, IRewardedVideoAdListener, IPermissionGrantedListener
{
    /// <summary>
    /// Only the latest caller's callbacks are kept; a new show call replaces them.
    /// </summary>
    private AdManagerVideoCallbacks videoAdCallback;
    private AdManagerInterstitialCallbacks interstitialCallback;

    public bool testingToggle;
    public bool loggingToggle;

    public interface AdManagerVideoCallbacks
    {
        IEnumerator OnVideoClosedAndFinished();

        IEnumerator OnVideoClosedIncompleted();
    }

    public interface AdManagerInterstitialCallbacks
    {
        IEnumerator OnInterstitialClosed();
    }

    public static readonly string placementDoubleCoinsMissionFailed = "Mission Failed";
    public static readonly string placementDoubleCoinsMissionCompleted = "Mission Completed";
    public static readonly string placementGarageCompletedInterstitial = "Garage Ad After Mission Completed";
    public static readonly string placementGarageFailedInterstitial = "Garage Ad After Failed Play Attempts";
    public static readonly string placementGarage = "Garage Ad";

    /// <summary>
    /// First instance wins; later instances neither register nor initialize the ad network.
    /// </summary>
    public static AdManager instance;

    private bool isAdsRemoved;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;

            Initialize();
        }
    }

	// Use this for initialization
    private void Start()
    {
        // Read in Start, so ad checks made before Start see ads as not removed.
        isAdsRemoved = GamePreferences.preferences.IsAdsRemoved();
        print("IS ADS REMOVED: " + isAdsRemoved);
    }

    /// <summary>
    /// Initialize this instance.
    /// </summary>
    private void Initialize()
    {
        AppodealAds.Unity.Api.Appodeal.requestAndroidMPermissions(this);

        string appKey = "YOUR_APPODEAL_APP_KEY";

        //Configure the AD intitializer
        if (loggingToggle)
        {
            Appodeal.setLogLevel(Appodeal.LogLevel.Verbose);
        }
        else
        {
            Appodeal.setLogLevel(Appodeal.LogLevel.None);
        }

        //Set testing mode
        Appodeal.setTesting(testingToggle);

        //Disable preffered networks
        Appodeal.disableNetwork("cheetah");
        Appodeal.disableNetwork("chartboost");

        Appodeal.disableLocationPermissionCheck();
        Appodeal.disableWriteExternalStoragePermissionCheck();

        // Both ad types reload automatically after each show.
        Appodeal.setAutoCache(Appodeal.INTERSTITIAL, true);
        Appodeal.setAutoCache(Appodeal.REWARDED_VIDEO, true);

        Appodeal.setTriggerOnLoadedOnPrecache(Appodeal.INTERSTITIAL, true);

        Appodeal.setChildDirectedTreatment(false);

        Appodeal.muteVideosIfCallsMuted(true);

        //Initialize appodeal
        Appodeal.initialize(appKey, Appodeal.INTERSTITIAL | Appodeal.REWARDED_VIDEO);

        // Callbacks are set after initialize.
        Appodeal.setInterstitialCallbacks(this);
        Appodeal.setRewardedVideoCallbacks(this);
    }

    void OnApplicationFocus(bool hasFocus)
    {
        // Lets the ad network resume when the app regains focus.
        if (hasFocus)
            Appodeal.onResume();
    }

    #region ADs stuff
    // Called when interstitial was loaded (is_precache - if interstitial was loaded from cache)
    public void onInterstitialLoaded(bool isPrecache)
    {
        Debug.Log("Interstitial loaded");
    }

    // Called when interstitial failed to load
    public void onInterstitialFailedToLoad()
    {
        Debug.Log("Interstitial failed to load");
    }

    // Called when interstitial is shown
    public void onInterstitialShown()
    {
        Debug.Log("Interstitial opened");
    }

    // Called when interstitial is clicked
    public void onInterstitialClicked()
    {
        Debug.Log("Interstitial clicked");
    }

    // Called when interstitial is closed
    public void onInterstitialClosed()
    {
        // Ad callbacks may arrive off the Unity main thread, so the callback coroutine is queued
        // on the main thread. interstitialCallback must have been set by ShowInterstitialAd first.
        UnityMainThreadDispatcher.Instance().Enqueue(interstitialCallback.OnInterstitialClosed());
        Debug.Log("Interstitial closed");
    }

    // Called when rewarded video was loaded (or precache loaded)
    public void onRewardedVideoLoaded()
    {
        Debug.Log("Rewarded Video loaded");
    }


    // Called when rewarded video failed to load
    public void onRewardedVideoFailedToLoad()
    {
        Debug.Log("Rewarded Video failed to load");
    }
		
    // Called when rewarded video is shown
    public void onRewardedVideoShown()
    {
        Debug.Log("Rewarded Video opened");
    }

    // Called when rewarded video is closed (is_finished - if video was watched completely)
    public void onRewardedVideoClosed(bool isFinished)
    {
        // A finished video and an early close go to different callbacks; only the finished one
        // should grant a reward.
        if (isFinished)
            UnityMainThreadDispatcher.Instance().Enqueue(videoAdCallback.OnVideoClosedAndFinished());
        else
            UnityMainThreadDispatcher.Instance().Enqueue(videoAdCallback.OnVideoClosedIncompleted());
        
        Debug.Log("Rewarded Video closed, finished:" + isFinished);
    }

    // Called when rewarded was finished and user should be rewarded
    public void onRewardedVideoFinished(int amount, string name)
    {
        Debug.Log("Rewarded Video Reward: " + amount + " " + name);
        
        //Cache the next video once this one has been watched
        Appodeal.cache(Appodeal.REWARDED_VIDEO);
    }

    public bool IsRewardedVideoLoaded()
    {
        return AppodealAds.Unity.Api.Appodeal.isLoaded(Appodeal.REWARDED_VIDEO);
    }

    /// <summary>
    /// Store the callbacks before showing so the close event finds them.
    /// </summary>
    public void ShowRewardedVideoAd(AdManagerVideoCallbacks videoCallback, string placement)
    {
        this.videoAdCallback = videoCallback;
        print("Should show rewarded ad at " + placement);
        Appodeal.show(Appodeal.REWARDED_VIDEO, placement);
    }

    /// <summary>
    /// Determines whether this instance can show rewarded video ad at the specified placement.
    /// </summary>
    /// <returns>The question.</returns>
    /// <param name="placement">Placement.</param>
    public bool CanShowRewardedVideoAd(string placement)
    {
        if (Appodeal.canShow(Appodeal.REWARDED_VIDEO, placement))
        {
            print("Can show the video ad at: " + placement);
            return true;
        }
        else
        {
            print("Can not show the video ad at: " + placement);
            return false;
        }
    }


    /// <summary>
    /// Determines whether the interstitial is loaded.
    /// </summary>
    /// <returns><c>true</c> if this instance is interstitial loaded; otherwise, <c>false</c>.</returns>
    public bool IsInterstitialLoaded()
    {
        //Do not show ads to the players who bought no ads
        if (isAdsRemoved)
        {
            print("Not going to show an ad because ads are removed");
            return false;
        }

        print("Is iterstitial loaded: " + Appodeal.isLoaded(Appodeal.INTERSTITIAL));
        print("Is iterstitial loaded a precache?: " + Appodeal.isPrecache(Appodeal.INTERSTITIAL));
        //Does not show precaches
        return Appodeal.isLoaded(Appodeal.INTERSTITIAL) && !Appodeal.isPrecache(Appodeal.INTERSTITIAL);
    }

    /// <summary>
    /// Shows the interstitial ad.
    /// </summary>
    /// <param name="interstitialCallback">Interstitial callback.</param>
    /// <param name="placement">Placement.</param>
    public void ShowInterstitialAd(AdManagerInterstitialCallbacks interstitialCallback, string placement)
    {
        this.interstitialCallback = interstitialCallback;
        print("Should open an interstitial ad at " + placement);
        Appodeal.show(Appodeal.INTERSTITIAL, placement);
    }

    /// <summary>
    /// Determines whether this instance can show interstitial ad at the specified placement.
    /// </summary>
    /// <returns><c>true</c> if this instance can show interstitial ad at the specified placement; otherwise, <c>false</c>.</returns>
    /// <param name="placement">Placement.</param>
    public bool CanShowInterstitialAd(string placement)
    {
        //Do not show ads to the players who bought no ads
        if (isAdsRemoved)
        {
            print("Not going to show an ad because ads are removed");
            return false;
        }

        if (Appodeal.canShow(Appodeal.INTERSTITIAL, placement))
        {
            print("Can show the interstitial ad at: " + placement);
            return true;
        }
        else
        {
            print("Can not show the interstitial ad at: " + placement);
            return false;
        }
    }

    /// <summary>
    /// Sets to not show ads.
    /// </summary>
    public void SetAdsRemoved()
    {
        // Applies to this session only; the persisted value is read in Start.
        isAdsRemoved = true;
    }
    #endregion

    #region Native android code
    public void writeExternalStorageResponse(int result)
    {
        // 0 is treated as granted and any other value as refused.
        if (result == 0)
            Debug.Log("WRITE_EXTERNAL_STORAGE permission granted");
        else
            Debug.Log("WRITE_EXTERNAL_STORAGE permission grant refused");
    }

    public void accessCoarseLocationResponse(int result)
    {
        if (result == 0)
            Debug.Log("ACCESS_COARSE_LOCATION permission granted");
        else
            Debug.Log("ACCESS_COARSE_LOCATION permission grant refused");
    }
    #endregion
}
