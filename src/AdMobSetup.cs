using UnityEngine;
using GoogleMobileAds.Api;

/// <summary>
/// Keeps a single banner across scene loads; the banner starts hidden and is shown or hidden
/// through ShowAd and HideAd.
/// </summary>
public class AdMobSetup : MonoBehaviour
{
    private BannerView bannerView;

    void Start()
    {
        // Counts this object too, so more than one tagged object means another copy already
        // survived a scene load and this one is removed.
        if (GameObject.FindGameObjectsWithTag("AdMob").Length > 1)
        {
            DestroyImmediate(gameObject);
            return;
        }
        // Must run only for the surviving copy, otherwise every reloaded scene would keep adding
        // persistent banners.
        DontDestroyOnLoad(gameObject);
        string appID = "ca-app-pub-0000000000000000~0000000000";
        MobileAds.Initialize(appID);
        RequestBanner();
    }

    private void RequestBanner()
    {
        string adUnitId = "ca-app-pub-0000000000000000/0000000000";

        // Create a 320x50 banner at the bottom of the screen.
        this.bannerView = new BannerView(adUnitId, AdSize.Banner ,AdPosition.Bottom);
        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder().Build();
        // Load the banner with the request.
        this.bannerView.LoadAd(request);

        this.bannerView.OnAdLoaded += this.HandleOnAdLoaded;
        // Called when an ad request failed to load.
        this.bannerView.OnAdFailedToLoad += this.HandleOnAdFailedToLoad;
        // Called when an ad is clicked.
        this.bannerView.OnAdOpening += this.HandleOnAdOpened;
        // Called when the user returned from the app after an ad click.
        this.bannerView.OnAdClosed += this.HandleOnAdClosed;
        // Called when the ad click caused the user to leave the application.
        this.bannerView.OnAdLeavingApplication += this.HandleOnAdLeavingApplication;

        // The banner is hidden right after it is created, so nothing shows until ShowAd is called.
        HideAd();
    }

    public void ShowAd()
    {
        // Needs RequestBanner to have run first; before Start the field is still null.
        bannerView.Show();
    }

    public void HideAd()
    {
        bannerView.Hide();
    }

    #region Banner callback handlers

    private void HandleOnAdLeavingApplication(object sender, System.EventArgs e)
    {
        print("Leaving App");
    }

    public void HandleOnAdLoaded(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleAdLoaded event received");
    }

    public void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        MonoBehaviour.print("HandleFailedToReceiveAd event received with message: " + args.Message);
    }

    public void HandleOnAdOpened(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleAdOpened event received");
    }

    public void HandleOnAdClosed(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleAdClosed event received");
    }

    public void HandleOnAdLeftApplication(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleAdLeftApplication event received");
    }

    #endregion
}
