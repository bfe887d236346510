/*
 * Initialize must run before any show call, because the Heyzap display listeners and the manager
 * reference are set only there. Each ad type's listener sorts its states: some map to video
 * availability or a reward, and the rest go through the shared close and error handling.
 */
using System;
using Heyzap;

namespace Scripts.Ads {
    /// <summary>
    /// Shows ads through Heyzap and reports their states back to AdsManager.
    /// </summary>
    public class AdHandlerAndroid : IAdHandler {
        AdsManager manager;
        Action rewardCallback;

        public void Initialize(AdsManager manager) {
            this.manager = manager;
            HZInterstitialAd.SetDisplayListener(OnAdState);
            // Video availability states go to VideoStateChanged. Any other video state, such as
            // hide or failed, takes the shared path.
            HZVideoAd.SetDisplayListener((state, tag) => {
                if (state == "available") {
                    manager.VideoStateChanged(true);
                } else if (state == "fetch_failed") {
                    manager.VideoStateChanged(false);
                } else {
                    OnAdState(state, tag);
                }
            });
            HZIncentivizedAd.SetDisplayListener((state, tag) => {
                if (state == "incentivized_result_complete") {
                    // the reward is paid once
                    Action callback = rewardCallback;
                    rewardCallback = null;
                    if (callback != null) {
                        callback();
                    }
                } else {
                    OnAdState(state, tag);
                }
            });
        }

        /// <summary>
        /// Shared by all three ad types: hide reports a close, failed reports an error, and all
        /// other states are ignored.
        /// </summary>
        void OnAdState(string state, string tag) {
            if (state == "hide") {
                manager.OnAdClosed();
            } else if (state == "failed") {
                manager.OnAdError();
            }
        }

        public void FetchVideo() {
            HZVideoAd.Fetch();
        }

        public void ShowInterstitial() {
            HZInterstitialAd.Show();
        }

        public void ShowVideo() {
            HZVideoAd.Show();
        }

        public void ShowRewardVideo(Action successCallback) {
            // Only one reward callback is held, so a second reward video shown before the first
            // completes replaces the earlier callback.
            rewardCallback = successCallback;
            HZIncentivizedAd.Show();
        }

        public void ShowBanner() {
            HZBannerAd.Show("bottom");
        }

        public void HideBanner() {
            HZBannerAd.Hide();
        }
    }
}
