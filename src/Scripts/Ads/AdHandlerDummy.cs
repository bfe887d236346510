using UnityEngine;
using System;

namespace Scripts.Ads {
    /// <summary>
    /// Answers at once, as if every ad had played: a fetched video is ready, ads close, a reward
    /// video pays.
    /// </summary>
    public class AdHandlerDummy : IAdHandler {
        AdsManager manager;

        public void Initialize(AdsManager manager) {
            this.manager = manager;
        }

        public void FetchVideo() {
            manager.VideoStateChanged(true);
        }

        public void ShowInterstitial() {
            manager.OnAdClosed();
        }

        public void ShowVideo() {
            manager.OnAdClosed();
        }

        public void ShowRewardVideo(Action successCallback) {
            successCallback();
            manager.OnAdClosed();
        }

        public void ShowBanner() {
            Debug.Log("AdHandlerDummy > show banner");
        }

        public void HideBanner() {
            Debug.Log("AdHandlerDummy > hide banner");
        }
    }
}
