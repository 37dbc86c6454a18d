// Stand-in for Google Mobile Ads: initialisation, banners and interstitials. No ad network is
// reached here; each call prints what it stands for and loads succeed at once.
using System;
using Android.App;
using Android.Content;
using Android.Views;

namespace Android.Gms.Ads
{
    /// <summary>
    /// Entry point of the ads SDK.
    /// </summary>
    public static class MobileAds
    {
        public static void Initialize(Context context)
        {
            Console.WriteLine("ads initialised");
        }
    }

    /// <summary>
    /// An ad request. It carries no targeting here.
    /// </summary>
    public class AdRequest
    {
        AdRequest()
        {
        }

        /// <summary>
        /// Builds an AdRequest.
        /// </summary>
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    /// <summary>
    /// Size of a banner in density-independent pixels.
    /// </summary>
    public class AdSize
    {
        public AdSize(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; private set; }

        public int Height { get; private set; }

        /// <summary>
        /// An anchored adaptive banner of the given width. The height is an eighth of the width,
        /// kept between 50 and 90.
        /// </summary>
        public static AdSize GetCurrentOrientationAnchoredAdaptiveBannerAdSize(Context context, int width)
        {
            return new AdSize(width, Math.Clamp(width / 8, 50, 90));
        }
    }

    /// <summary>
    /// A banner view. Loading and disposing print the banner's unit id.
    /// </summary>
    public class AdView : View
    {
        public AdView(Context context)
        {
        }

        public AdSize AdSize { get; set; }

        public string AdUnitId { get; set; }

        public void LoadAd(AdRequest request)
        {
            Console.WriteLine("banner " + AdUnitId + " " + AdSize.Width + "x" + AdSize.Height + " loaded");
        }

        public void Destroy()
        {
            Console.WriteLine("banner " + AdUnitId + " destroyed");
        }

        public override void Dispose()
        {
            Console.WriteLine("banner " + AdUnitId + " removed");
            base.Dispose();
        }
    }

    /// <summary>
    /// Receives the events of a full-screen ad. The base does nothing.
    /// </summary>
    public class FullScreenContentCallback : Java.Lang.Object
    {
        public virtual void OnAdShowedFullScreenContent()
        {
        }

        public virtual void OnAdFailedToShowFullScreenContent(AdError adError)
        {
        }
    }

    /// <summary>
    /// An ads error.
    /// </summary>
    public class AdError
    {
        public AdError(string message)
        {
            Message = message;
        }

        public string Message { get; private set; }
    }

    /// <summary>
    /// An error from loading an ad.
    /// </summary>
    public class LoadAdError : AdError
    {
        public LoadAdError(string message)
            : base(message)
        {
        }
    }
}

namespace Android.Gms.Ads.Interstitial
{
    /// <summary>
    /// A full-screen ad. Loading hands a new ad to the callback at once; showing prints and
    /// reports the ad as shown.
    /// </summary>
    public class InterstitialAd
    {
        InterstitialAd()
        {
        }

        public FullScreenContentCallback FullScreenContentCallback { get; set; }

        public static void Load(Context context, string adUnitId, AdRequest adRequest, InterstitialCallback loadCallback)
        {
            Console.WriteLine("interstitial " + adUnitId + " loaded");
            loadCallback.OnAdLoaded(new InterstitialAd());
        }

        public void Show(Activity activity)
        {
            Console.WriteLine("interstitial shown");
            FullScreenContentCallback?.OnAdShowedFullScreenContent();
        }
    }

    /// <summary>
    /// Receives the result of InterstitialAd.Load. The base does nothing.
    /// </summary>
    public class InterstitialCallback : Java.Lang.Object
    {
        public virtual void OnAdLoaded(InterstitialAd interstitialAd)
        {
        }

        public virtual void OnAdFailedToLoad(LoadAdError loadAdError)
        {
        }
    }
}
