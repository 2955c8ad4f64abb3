/*
 * On scene start, reads static flags that other code sets for how this scene was reached, and may
 * show an interstitial. It then counts the visit and clears the flags, so they apply to one start
 * only. ShowWithDelay plays the Show animation, asks AdManager to show the ad with this object as
 * callback, and allows hiding after a minimum time. A close callback or the hide button then plays
 * Hide, and the shared isShowing flag keeps Hide from running twice.
 */
using UnityEngine;
using System.Collections;

public class InterstitialAdController : MonoBehaviour, AdManager.AdManagerInterstitialCallbacks {

    public static bool launchedGarageFromPlay;
    public static bool launchedMapFromPlay;

    public static bool watchedCompletedDoubleCoinsVideoAd;
    public static bool watchedFailedDoubleCoinsVideoAd;

    private readonly float showDelay = .25f;

    private bool canHideAd;
    private bool isShowing;

    private static readonly int minFailedAttempts = 5;
    private static int attemptsCount;

    void Start () {

        if (launchedMapFromPlay && AdManager.instance.IsInterstitialLoaded()) { // The player came back from the ship with double coins

            if (!watchedCompletedDoubleCoinsVideoAd && AdManager.instance.CanShowInterstitialAd (AdManager.placementGarage)) {
                print ("Show the garage completed interstitial because can show is true");
                StartCoroutine (ShowWithDelay (AdManager.placementGarage));
            }

        } else if (launchedGarageFromPlay && AdManager.instance.IsInterstitialLoaded ()) { // The player came back after a failed mission

            // attemptsCount is static and grows on every Start, not only after failures, and it is
            // checked before the increment. With minFailedAttempts 5, this path opens on the sixth
            // Start.
            if (attemptsCount >= minFailedAttempts && !watchedFailedDoubleCoinsVideoAd && AdManager.instance.CanShowInterstitialAd (AdManager.placementGarage)) {
                print ("Show the garage failed interstitial becuase it can be shown");
                StartCoroutine (ShowWithDelay (AdManager.placementGarage));
            }

        }

        attemptsCount++;
        launchedMapFromPlay = false;
        launchedGarageFromPlay = false;

        watchedCompletedDoubleCoinsVideoAd = false;
        watchedFailedDoubleCoinsVideoAd = false;

    }

    IEnumerator ShowWithDelay (string placement) {

        canHideAd = false;
        isShowing = true;

        yield return new WaitForSecondsRealtime (showDelay);

        GetComponent<Animator> ().Play ("Show");

        yield return new WaitForSecondsRealtime (.65f);

        print ("Showing interstitial");

        AdManager.instance.ShowInterstitialAd (this, placement);

        float accum = 0f;
        float minAdDuration = 1f;
        // Time is counted as 1/60 per frame rather than measured, so the wait is about 61 frames
        // whatever the frame rate.
        while (accum <= minAdDuration) {
            accum += 1f / 60f;
            yield return null;
        }

        canHideAd = true;
    }

    public IEnumerator OnInterstitialClosed () {
        // Does nothing when the hide button already closed the panel.
        if (!isShowing) {
            yield return null;
        } else {
            isShowing = false;
            canHideAd = false;

            yield return new WaitForSecondsRealtime (.25f);

            GetComponent<Animator> ().Play ("Hide");

            print ("Interstitial has been closed");

            yield return null;
        }
    }

    public void OnHidePressed () {
        // Clearing both flags here means a later close callback plays no second Hide.
        if (canHideAd && isShowing) {
            GetComponent<Animator> ().Play ("Hide");
            isShowing = false;
            canHideAd = false;
        }
    }
}
