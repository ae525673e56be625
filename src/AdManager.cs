/*
 * Manages rewarded and interstitial video ads as one persistent object kept across scene loads,
 * while later copies destroy themselves. Awake starts loading one interstitial and one rewarded
 * video. ShowRewardVideo tries the AdMob rewarded video first and falls back to Unity Ads. Either
 * path sets Givehim when the reward is earned, a flag that GameManager polls every frame and
 * clears. ShowInterstitial shows the interstitial if it is loaded, asks for the next one either
 * way, and sets IntersititialClosed once it is closed.
 */
using System;
using UnityEngine;
using GoogleMobileAds.Api;
using UnityEngine.Advertisements;

public class AdManager : MonoBehaviour
{
    public bool InterstitialLoaded = false;
    public bool IntersititialClosed = false;
    public bool Givehim = false;

    public static AdManager Instance { get; set; }
    private const string InterstitialAdId = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";
    private const string RewardVideoAdId = "ca-app-pub-XXXXXXXXXXXXXXXX/YYYYYYYYYY";


    private InterstitialAd interstitialAd;
    private RewardBasedVideoAd rewardBasedVideo;
    private AdRequest request;
    private AdRequest request2;

    private void Awake()
    {
        // This runs before the duplicate check, so the screen stays awake even when this object
        // goes on to destroy itself.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
            // Returning here stops a duplicate from loading a second set of ads and adding
            // handlers to the shared rewarded-video object.
            return;
        }
        DontDestroyOnLoad(gameObject);


        interstitialAd = new InterstitialAd(InterstitialAdId);
        request = new AdRequest.Builder().Build();
        interstitialAd.LoadAd(request);

        // The rewarded-video object is a shared SDK instance, so the ad unit id is passed to
        // LoadAd rather than to a constructor.
        rewardBasedVideo = RewardBasedVideoAd.Instance;
        request2 = new AdRequest.Builder().Build();
        rewardBasedVideo.LoadAd(request2, RewardVideoAdId);
        rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;

        Debug.Log("LOAD");
    }
    /// <summary>
    /// While Givehim stays set, this logs once per frame until GameManager clears the flag.
    /// </summary>
    void Update()
    {
        if (Givehim)
        {
            print("player is rewarded");
        }
    }

    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        // GameManager clears it when it revives the player.
        Givehim = true;
    }

    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
    }


    /// <summary>
    /// Returns true when an ad was started, not when the reward was earned, because the reward
    /// arrives later through the event or callback. It returns false when neither network has an ad
    /// ready.
    /// </summary>
    public bool ShowRewardVideo()
    {
        bool done = false;
        if (rewardBasedVideo.IsLoaded())
        {
            rewardBasedVideo.Show();

            Debug.Log("Reward");
            done = true;
        }
        else
        {
            done = ShowRewardedAd();
        }

        return done;
    }

    public void ShowInterstitial()
    {
        // PlayerPrefs.GetInt returns 0 when "AdsM" has never been stored.
        int showCount = PlayerPrefs.GetInt("AdsM");

        if (showCount >= 0)
        {
            if (interstitialAd.IsLoaded())
            {

                InterstitialLoaded = true;
                interstitialAd.Show();
                print("Interstitial Loaded and Showed");

                // Requesting the next interstitial straight after Show gives it time to load
                // before the next call.
                this.request = new AdRequest.Builder().Build();
                this.interstitialAd.LoadAd(request);
            }
            else
            {
                request = new AdRequest.Builder().Build();
                this.interstitialAd.LoadAd(request);
                print("not Loaded yet");
            }

            // Removing the handler before adding it keeps one subscription no matter how many
            // times this method runs.
            interstitialAd.OnAdClosed -= Interstitial_onAdClosed;
            interstitialAd.OnAdClosed += Interstitial_onAdClosed;

            showCount = 0;
        }
        else
        {
            showCount += 1;
        }

        PlayerPrefs.SetInt("AdsM", showCount);
    }

    private void RequestBanner()
    {
        BannerView banner = new BannerView("", AdSize.SmartBanner, AdPosition.Bottom);
        AdRequest request = new AdRequest.Builder().Build();
        banner.LoadAd(request);
        banner.Show();
        Debug.Log("BANNER");
    }



    private void Interstitial_onAdClosed(object sender, EventArgs e)
    {
        this.interstitialAd.LoadAd(request);
        print("interstitial is closed");
        InterstitialLoaded = false;
        IntersititialClosed = true;
    }

    /// <summary>
    /// Unity Ads fallback. A finished ad sets Givehim, as the AdMob reward does.
    /// </summary>
    public bool ShowRewardedAd()
    {
        // Show is only tried when the placement is ready, so a true result means an ad really
        // started.
        if (Advertisement.IsReady("rewardedVideo"))
        {
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("rewardedVideo", options);
            return true;
        }
        return false;

    }

    /// <summary>
    /// Only Finished grants the reward. A skipped or failed ad leaves Givehim unchanged, so no
    /// revive follows.
    /// </summary>
    private void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown UNITY.");
                Givehim = true;
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");

                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");

                break;
        }
    }

}
