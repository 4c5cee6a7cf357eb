// Stand-in for Google Mobile Ads: an ad-service stand-in that never has an ad (every load fails with "No fill").
using System;

namespace GoogleMobileAds.Api
{
    public class AdSize
    {
        public static AdSize SmartBanner = new AdSize();
    }

    public enum AdPosition { Top, Bottom, TopLeft, TopRight, BottomLeft, BottomRight, Center }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    // What banners and interstitials share: the events and a load that never fills.
    public class AdBase
    {
        public string AdUnitId { get; private set; }
        // No ad ever loads, so these never fire.
#pragma warning disable 67
        public event EventHandler<EventArgs> AdLoaded, AdOpened, AdClosing, AdClosed, AdLeftApplication;
#pragma warning restore 67
        public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;

        protected AdBase(string adUnitId) { AdUnitId = adUnitId; }

        public void LoadAd(AdRequest request)
        {
            if (AdFailedToLoad != null) AdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "No fill" });
        }

        public void Show() { }
        public void Destroy() { }
    }

    public class BannerView : AdBase
    {
        public BannerView(string adUnitId, AdSize adSize, AdPosition position) : base(adUnitId) { }
        public void Hide() { }
    }

    public class InterstitialAd : AdBase
    {
        public InterstitialAd(string adUnitId) : base(adUnitId) { }
        public bool IsLoaded() { return false; }
    }
}
