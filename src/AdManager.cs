using System;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;

/// <summary>
/// AdMob interstitial and banner, and the Unity Ads rewarded video behind the offer panel. The first
/// copy is kept across scene loads; later copies remove themselves.
/// </summary>
public class AdManager : MonoBehaviour
{
    public static AdManager singleton;

    public string AndroidUnityRewardID;
    public string rewardedPlacementID = "rewardedVideo";
    public string interstitialID;
    public string bannerID;

    [HideInInspector] public InterstitialAd interstitial;
    public Action onInterstitialClosed;
    BannerView banner;

    private void Awake()
    {
        if (singleton == null)
        {
            singleton = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (singleton != this)
        {
            Destroy(gameObject);
        }
    }

    public void RequestInterstitial()
    {
        interstitial = new InterstitialAd(interstitialID);
        interstitial.OnAdClosed += (sender, args) =>
        {
            if (onInterstitialClosed != null)
            {
                onInterstitialClosed();
            }
        };
        interstitial.LoadAd(new AdRequest.Builder().Build());
    }

    public void ShowBanner()
    {
        if (banner == null)
        {
            banner = new BannerView(bannerID, AdSize.Banner, AdPosition.Bottom);
            banner.LoadAd(new AdRequest.Builder().Build());
        }
        banner.Show();
    }

    public void HideBanner()
    {
        if (banner != null)
        {
            banner.Hide();
        }
    }

    // The offer panel's watch button: a finished video grants one more life in the next scene.
    public void ShowRewardedVideo()
    {
        ShowOptions options = new ShowOptions();
        options.resultCallback = (result) =>
        {
            if (result == ShowResult.Finished)
            {
                LevelPass.singleton.rewardedAd = true;
            }
            LoadOfferLevel();
        };
        Advertisement.Show(rewardedPlacementID, options);
    }

    // The offer panel's other button: on to the stored scene with no reward.
    public void LoadOfferLevel()
    {
        SceneManager.LoadScene(LevelPass.singleton.levelName);
    }
}
