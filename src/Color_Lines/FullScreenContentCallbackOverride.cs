/*
 * Clears the activity's stored interstitial ad once that ad has been shown or has failed to show,
 * so the activity no longer holds that ad object afterwards.
 */
using Android.Gms.Ads;
using Android.OS;

namespace Color_Lines
{
    class FullScreenContentCallbackOverride : FullScreenContentCallback
    {
        public override void OnAdShowedFullScreenContent()
        {
            base.OnAdShowedFullScreenContent();
            ((Activity1)Microsoft.Xna.Framework.Game.Activity).interstitialAd = null;
        }

        public override void OnAdFailedToShowFullScreenContent(AdError p0)
        {
            base.OnAdFailedToShowFullScreenContent(p0);
            ((Activity1)Microsoft.Xna.Framework.Game.Activity).interstitialAd = null;
        }
    }
}
