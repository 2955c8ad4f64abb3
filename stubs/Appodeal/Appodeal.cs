// Stand-in for the ad network API (AppodealAds.Unity.Api.Appodeal).
// Written from the callers in src/AdManager.cs.
//
// This is an ad stand-in: it shows nothing and pays nothing. initialize() makes the
// given ad types loaded (never precache); show() "plays" the ad at once, printing a line
// and calling the listener's shown/finished/closed methods.

using System;
using System.Collections.Generic;
using AppodealAds.Unity.Common;

namespace AppodealAds.Unity.Api
{
    public static class Appodeal
    {
        // Ad types, as bit flags.
        public const int INTERSTITIAL = 1;
        public const int REWARDED_VIDEO = 2;

        public enum LogLevel
        {
            None,
            Debug,
            Verbose
        }

        // Counts of ads "shown", for tests to read.
        public static int shownInterstitials;
        public static int shownRewardedVideos;

        // Values kept from the setters.
        public static LogLevel logLevel = LogLevel.None;
        public static bool testing;
        public static bool childDirectedTreatment;
        public static bool muteVideosWhenCallsMuted;
        public static bool locationPermissionCheckDisabled;
        public static bool writeExternalStoragePermissionCheckDisabled;
        public static readonly List<string> disabledNetworks = new List<string>();
        public static string appKey;

        private static int initializedTypes;
        private static int loadedTypes;
        private static int autoCacheTypes;
        private static int triggerOnLoadedOnPrecacheTypes;

        private static IInterstitialAdListener interstitialListener;
        private static IRewardedVideoAdListener rewardedVideoListener;
        private static IPermissionGrantedListener permissionListener;

        // Test only: back to the state before initialize, with zero counts.
        public static void ResetForTests()
        {
            shownInterstitials = 0;
            shownRewardedVideos = 0;
            logLevel = LogLevel.None;
            testing = false;
            childDirectedTreatment = false;
            muteVideosWhenCallsMuted = false;
            locationPermissionCheckDisabled = false;
            writeExternalStoragePermissionCheckDisabled = false;
            disabledNetworks.Clear();
            appKey = null;
            initializedTypes = 0;
            loadedTypes = 0;
            autoCacheTypes = 0;
            triggerOnLoadedOnPrecacheTypes = 0;
            interstitialListener = null;
            rewardedVideoListener = null;
            permissionListener = null;
        }

        public static void initialize(string key, int adTypes)
        {
            appKey = key;
            initializedTypes |= adTypes;
            loadedTypes |= adTypes;
        }

        // No Android here: the listener is kept and never asked.
        public static void requestAndroidMPermissions(IPermissionGrantedListener listener)
        {
            permissionListener = listener;
        }

        public static void setLogLevel(LogLevel level)
        {
            logLevel = level;
        }

        public static void setTesting(bool test)
        {
            testing = test;
        }

        public static void disableNetwork(string network)
        {
            disabledNetworks.Add(network);
        }

        public static void disableLocationPermissionCheck()
        {
            locationPermissionCheckDisabled = true;
        }

        public static void disableWriteExternalStoragePermissionCheck()
        {
            writeExternalStoragePermissionCheckDisabled = true;
        }

        public static void setAutoCache(int adTypes, bool autoCache)
        {
            if (autoCache)
                autoCacheTypes |= adTypes;
            else
                autoCacheTypes &= ~adTypes;
        }

        public static void setTriggerOnLoadedOnPrecache(int adTypes, bool onLoadedTriggerBoth)
        {
            if (onLoadedTriggerBoth)
                triggerOnLoadedOnPrecacheTypes |= adTypes;
            else
                triggerOnLoadedOnPrecacheTypes &= ~adTypes;
        }

        public static void setChildDirectedTreatment(bool value)
        {
            childDirectedTreatment = value;
        }

        public static void muteVideosIfCallsMuted(bool value)
        {
            muteVideosWhenCallsMuted = value;
        }

        public static void setInterstitialCallbacks(IInterstitialAdListener listener)
        {
            interstitialListener = listener;
        }

        public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener)
        {
            rewardedVideoListener = listener;
        }

        public static void onResume()
        {
        }

        // Loads the given types at once (only those that were initialized).
        public static void cache(int adTypes)
        {
            loadedTypes |= adTypes & initializedTypes;
        }

        public static bool isLoaded(int adTypes)
        {
            return (loadedTypes & adTypes) == adTypes && adTypes != 0;
        }

        // Nothing here is ever a precache.
        public static bool isPrecache(int adTypes)
        {
            return false;
        }

        /// <summary>
        /// The placement is ignored in this stub, and only whether the type is loaded decides;
        /// Appodeal also weighs the placement's own settings.
        /// </summary>
        public static bool canShow(int adTypes, string placement)
        {
            return isLoaded(adTypes);
        }

        /// <summary>
        /// Only a single type matches here, so a combined mask such as INTERSTITIAL |
        /// REWARDED_VIDEO shows nothing and returns false, whereas Appodeal accepts combined types
        /// and shows whichever is loaded.
        /// </summary>
        public static bool show(int adTypes, string placement)
        {
            if (adTypes == INTERSTITIAL && isLoaded(INTERSTITIAL))
            {
                Used(INTERSTITIAL);
                shownInterstitials++;
                Console.WriteLine("[Ad stand-in] interstitial ad shown at '" + placement + "' (nothing to see)");
                if (interstitialListener != null)
                {
                    interstitialListener.onInterstitialShown();
                    interstitialListener.onInterstitialClosed();
                }
                return true;
            }

            if (adTypes == REWARDED_VIDEO && isLoaded(REWARDED_VIDEO))
            {
                Used(REWARDED_VIDEO);
                shownRewardedVideos++;
                Console.WriteLine("[Ad stand-in] rewarded video shown at '" + placement + "' (nothing to see)");
                if (rewardedVideoListener != null)
                {
                    rewardedVideoListener.onRewardedVideoShown();
                    // The stub always reports an amount of 0 and the name "none"; Appodeal passes
                    // the reward amount and currency name set for the placement.
                    rewardedVideoListener.onRewardedVideoFinished(0, "none");
                    rewardedVideoListener.onRewardedVideoClosed(true);
                }
                return true;
            }

            Console.WriteLine("[Ad stand-in] no ad loaded to show at '" + placement + "'");
            return false;
        }

        // A shown ad is used up unless auto cache loads the next one.
        private static void Used(int adType)
        {
            if ((autoCacheTypes & adType) == 0)
                loadedTypes &= ~adType;
        }
    }
}
