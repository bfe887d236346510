// Stand-in for the Heyzap ad SDK: an ad service that is not rebuilt here. Nothing is ever available to show; fetches and shows report failure to their listeners.
using UnityEngine;

namespace Heyzap {
    public static class HeyzapAds {
        public static void ShowMediationTestSuite() {
            Debug.Log("HeyzapAds > would open the mediation test suite");
        }
    }

    // T only gives each ad class its own listener
    public abstract class HZAd<T> {
        public delegate void AdDisplayListener(string state, string tag);
        static AdDisplayListener listener;

        public static void SetDisplayListener(AdDisplayListener displayListener) {
            listener = displayListener;
        }

        public static void Show() {
            Report("failed");
        }

        protected static void Report(string state) {
            if (listener != null) {
                listener(state, "default");
            }
        }
    }

    public class HZInterstitialAd : HZAd<HZInterstitialAd> {
    }

    public class HZVideoAd : HZAd<HZVideoAd> {
        public static void Fetch() {
            Report("fetch_failed");
        }
    }

    public class HZIncentivizedAd : HZAd<HZIncentivizedAd> {
    }

    public static class HZBannerAd {
        public static void Show(string position) {
            Debug.Log("HZBannerAd > no banner to show at " + position);
        }

        public static void Hide() {
            Debug.Log("HZBannerAd > hide");
        }
    }
}
