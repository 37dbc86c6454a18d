/*
 * Receives the result of an interstitial ad load. On success it stores the ad on the activity
 * along with a callback that clears it later, on failure it clears the stored ad, and both paths
 * reset Commons.IsAdsLoading.
 */
using Android.Gms.Ads.Interstitial;

namespace Color_Lines
{
    class InterstitialCallbackOverride : InterstitialCallback
    {
        public override void OnAdLoaded(InterstitialAd interstitialAd)
        {
            base.OnAdLoaded(interstitialAd);

            var a = (Activity1)Microsoft.Xna.Framework.Game.Activity;
            a.interstitialAd = interstitialAd;
            a.interstitialAd.FullScreenContentCallback = new FullScreenContentCallbackOverride();


            Commons.IsAdsLoading = false;
        }

        public override void OnAdFailedToLoad(Android.Gms.Ads.LoadAdError p0)
        {
            base.OnAdFailedToLoad(p0);
            var a = (Activity1)Microsoft.Xna.Framework.Game.Activity;
            a.interstitialAd = null;

            Commons.IsAdsLoading = false;
        }

    }
}
