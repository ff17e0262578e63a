// Stand-in for the mobile ads SDK (not the SDK's code): no ad server is reached, so no ad ever arrives;
// a banner keeps its request and whether it is shown, for the host to read.
using System;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        /// <summary>Host: the id the SDK was started with.</summary>
        public static string AppId { get; private set; }

        public static void Initialize(string appId) => AppId = appId;
    }

    public sealed class AdSize
    {
        AdSize(int width, int height) { Width = width; Height = height; }

        public static readonly AdSize Banner = new AdSize(320, 50);
        public int Width { get; }
        public int Height { get; }
    }

    public enum AdPosition { Top, Bottom, TopLeft, TopRight, BottomLeft, BottomRight, Center }

    public sealed class AdRequest
    {
        AdRequest() { }

        public sealed class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public sealed class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public sealed class BannerView
    {
        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            AdUnitId = adUnitId;
            Size = adSize;
            Position = position;
            IsShowing = true;
        }

        /// <summary>Host: what the banner was made with, its request and whether it shows.</summary>
        public string AdUnitId { get; }
        public AdSize Size { get; }
        public AdPosition Position { get; }
        public AdRequest Request { get; private set; }
        public bool IsShowing { get; private set; }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        /// <summary>Keeps the request; with no ad server no ad arrives, so no event is raised.</summary>
        public void LoadAd(AdRequest request) => Request = request;
        public void Show() => IsShowing = true;
        public void Hide() => IsShowing = false;
        /// <summary>The banner is removed: it shows no more.</summary>
        public void Destroy() => IsShowing = false;
    }
}
