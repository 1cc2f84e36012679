// Stand-in for the Google Mobile Ads plug-in (GoogleMobileAds.Api): the ad network is not rebuilt.
// A loaded banner shows and an interstitial loads at once; each shown or hidden ad is printed.
using System;

namespace GoogleMobileAds.Api
{
    public enum AdPosition { Top, Bottom }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize(), SmartBanner = new AdSize();
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs { }

    public class BannerView
    {
        readonly AdPosition _position;

        public BannerView(string adUnitId, AdSize size, AdPosition position) => _position = position;

        public void LoadAd(AdRequest request) => Console.WriteLine($"[ads] banner shown at the {_position}");
        public void Hide() => Console.WriteLine("[ads] banner hidden");
    }

    public class InterstitialAd
    {
        bool _loaded;
        public event EventHandler<EventArgs> OnAdLoaded;
#pragma warning disable CS0067
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
#pragma warning restore CS0067
        public event EventHandler<EventArgs> OnAdClosed;

        public InterstitialAd(string adUnitId) { }

        public void LoadAd(AdRequest request)
        {
            _loaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public bool IsLoaded() => _loaded;

        public void Destroy() => _loaded = false;

        // Shown, then closed by the player.
        public void Show()
        {
            if (!_loaded) return;
            _loaded = false;
            Console.WriteLine("[ads] interstitial shown");
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}
