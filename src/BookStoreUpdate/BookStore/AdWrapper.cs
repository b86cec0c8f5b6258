/*
 * Creates Google Mobile Ads banners and interstitials bound to an ad unit ID and starts loading
 * them with a default request, while adlistener turns the SDK's closed and failed-to-load
 * callbacks into plain C# events. Create an ad first, then pass it to CustomBuild to load it.
 */
using Android.Content;
using Android.Gms.Ads;
using System;

namespace BookStoreUpdate
{
    public static class AdWrapper
    {
        public static AdView ConstructStandardBanner(Context con, AdSize adsize, string UnitID)
        {
            return new AdView(con) { AdSize = adsize, AdUnitId = UnitID };
        }

        public static InterstitialAd ConstructFullPageAdd(Context con, string UnitID)
        {
            return new InterstitialAd(con) { AdUnitId = UnitID };
        }

        /// <summary>
        /// Loading starts here, not when the ad is constructed; the same instance is returned so
        /// the calls can be chained.
        /// </summary>
        public static AdView CustomBuild(AdView ad)
        {
            ad.LoadAd(new AdRequest.Builder().Build());
            return ad;
        }

        public static InterstitialAd CustomBuild(InterstitialAd ad)
        {
            ad.LoadAd(new AdRequest.Builder().Build());
            return ad;
        }
    }

    public class adlistener : AdListener
    {
        public event Action AdClosed, AdFailedToLoad;

        public override void OnAdClosed()
        {
            AdClosed?.Invoke();
        }

        /// <summary>
        /// The error code is dropped, so subscribers only learn that loading failed.
        /// </summary>
        public override void OnAdFailedToLoad(int errorCode)
        {
            AdFailedToLoad?.Invoke();
        }
    }
}
