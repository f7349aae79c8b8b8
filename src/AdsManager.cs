/*
 * Serves AdMob banner, interstitial and rewarded video ads through a single instance that Awake
 * exposes as `_inst`. Start initializes the SDK, requests one ad of each kind and hooks the
 * rewarded video events. A no-ads flag, read from PlayerPrefs and set after purchase, stops banner
 * and interstitial requests. Closed interstitials and rewarded videos are requested again at once,
 * and a failed rewarded video load is retried on a timer in Update. The reward callback handed to
 * ShowRewardVideo is not run from the ad event: the event only raises a flag that Update checks on
 * a later frame.
 */
using System;
using GoogleMobileAds.Api;
using UnityEngine;


public class AdsManager : MonoBehaviour
{

    public static AdsManager _inst = null;

    private float bannerCDTime = 60f;
    private float interCDTime = 60f;
    /// <summary>
    /// Counts down only while RVFailed is set. The first retry comes 60 seconds after a failure,
    /// and every later retry comes after CDTimes, 150 seconds.
    /// </summary>
    private float RVCDTime = 60f;

    //CD时间
    public const float CDTimes = 150f;

    /// <summary>
    /// Blocks only banner and interstitial requests, because RequestRewardBasedVideo never checks
    /// it.
    /// </summary>
    private bool isNoAds = false;

    //项目AdMob ID
    public const string appId = "YOUR_ADMOB_APP_ID";

    //Banner广告ID
    public const string BannerAdUnitId = "YOUR_BANNER_AD_UNIT_ID";

    //插屏广告ID
    public const string InterstitialAdUnitId = "YOUR_INTERSTITIAL_AD_UNIT_ID";

    //激励视频ID
    public const string RVadUnitId = "YOUR_REWARDED_VIDEO_AD_UNIT_ID";

    private static bool isInterstitialLoaded = false;
    private static bool isRewardVideoLoaded = false;
    private static bool isGetReward = false;

    private BannerView bannerView;
    private bool bannerFailed = false;//退后台返回会导致Banner无法自动加载



    void Awake()
    {
        _inst = this;
        // PlayerPrefs.GetString returns an empty string for a missing key, so only a stored "true"
        // turns ads off.
        string noads = PlayerPrefs.GetString("noads");
        if (noads != null && noads == "true")
        {
            isNoAds = true;
        }
    }

    // Use this for initialization
    void Start()
    {
        MobileAds.Initialize(appId);
        RequestBannerAD();
        RequestInterstitial();
        // This must be assigned before RequestRewardBasedVideo, which calls LoadAd on this field.
        rewardBasedVideo = RewardBasedVideoAd.Instance;
        RequestRewardBasedVideo();
        rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
        rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
        rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
    }

    // Update is called once per frame
    void Update()
    {
        // A failed rewarded video load is retried here rather than in the failure handler, so
        // retries happen at most once per countdown.
        if (RVFailed)
        {
            RVCDTime -= Time.deltaTime;
            if (RVCDTime < 0)
            {
                RVCDTime = CDTimes;
                RVFailed = false;
                RequestRewardBasedVideo();
            }
        }

        // NeedReward is cleared before the call and the callback is cleared in finally, so each
        // reward runs the callback at most once, even if it throws. A null callback, as from
        // ShowRewardVideo(null), simply drops the reward.
        if (NeedReward)
        {
            NeedReward = false;
            if (RewardCallBack != null)
            {
                try
                {
                    RewardCallBack();
                }
                catch (Exception e)
                {
                    Debug.LogError(e.ToString());
                }
                finally
                {
                    RewardCallBack = null;
                }
            }
        }
    }
    #region


    private void RequestBannerAD()
    {
        if (isNoAds)
        {
            return;
        }
        // The old banner is destroyed before it is replaced, so only one BannerView stays alive.
        if (bannerView != null)
        {
            bannerView.Destroy();
        }
        bannerView = new BannerView(BannerAdUnitId, AdSize.SmartBanner, AdPosition.Bottom);
        bannerView.OnAdFailedToLoad += this.HandleOnAdBannerFailedToLoad;



        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder().Build();
        // Load the banner with the request.
        bannerView.LoadAd(request);
    }

    public void HandleOnAdBannerFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        bannerFailed = true;
    }
    #endregion




    #region 插屏
    private InterstitialAd interstitial;
    private bool interFailed = false;


    private void RequestInterstitial()
    {
        if (isNoAds)
        {
            return;
        }
        // Initialize an InterstitialAd.
        if (interstitial != null)
        {
            interstitial.Destroy();
        }
        interstitial = new InterstitialAd(InterstitialAdUnitId);
        // Create an empty ad request.
        AdRequest requestInter = new AdRequest.Builder().Build();
        interstitial.LoadAd(requestInter);
        interstitial.OnAdFailedToLoad += this.HandleOnAdInterFailedToLoad;
        interstitial.OnAdClosed += HandleOnInterAdClosed;

    }
    /// <summary>
    /// Each closed interstitial is replaced by a new request, so a later ShowInterstitialAd can
    /// show again once that load finishes.
    /// </summary>
    public void HandleOnInterAdClosed(object sender, EventArgs args)
    {
        RequestInterstitial();
    }



    public void ShowInterstitialAd()
    {
        Debug.Log("显示插屏：" + isInterstitialLoaded);
        // Shows nothing if no interstitial was requested (no-ads) or none has finished loading.
        if (interstitial != null && interstitial.IsLoaded())
        {
            interstitial.Show();
        }
    }

    public void HandleOnAdInterFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        interFailed = true;
    }
    #endregion


    #region 激励视频广告
    private RewardBasedVideoAd rewardBasedVideo;
    private bool RVFailed = false;


    private void RequestRewardBasedVideo()
    {
        AdRequest request = new AdRequest.Builder().Build();
        rewardBasedVideo.LoadAd(request, RVadUnitId);
    }
    bool NeedReward = false;
    System.Action RewardCallBack;
    /// <summary>
    /// The callback is stored only when a video is loaded. Otherwise it is dropped and nothing is
    /// shown.
    /// </summary>
    public void ShowRewardVideo(System.Action callback)
    {
        if (rewardBasedVideo.IsLoaded())
        {
            this.RewardCallBack = callback;
            rewardBasedVideo.Show();
        }
    }
    public bool IsRewardVideoLoaded()
    {
        return rewardBasedVideo.IsLoaded();
    }

    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        RVFailed = true;
    }
    /// <summary>
    /// Closing a video starts the next load right away, whether or not a reward was earned.
    /// </summary>
    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        RequestRewardBasedVideo();
    }
    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        NeedReward = true;
    }
    #endregion


    #region 去广告功能
    /// <summary>
    /// Saving "true" makes Awake restore the no-ads state on the next launch. Setting isNoAds makes
    /// later banner and interstitial requests return early.
    /// </summary>
    public void noadsIapSucss()
    {
        PlayerPrefs.SetString("noads", "true");
        isNoAds = true;
        if (bannerView != null)
        { bannerView.Destroy(); }
    }
    #endregion



}
