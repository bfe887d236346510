using System;

namespace Scripts.Ads {
    /// <summary>
    /// One ad network behind AdsManager. Closes, errors and video availability go back through
    /// the manager given to Initialize.
    /// </summary>
    public interface IAdHandler {
        void Initialize(AdsManager manager);
        void FetchVideo();
        void ShowInterstitial();
        void ShowVideo();
        void ShowRewardVideo(Action successCallback);
        void ShowBanner();
        void HideBanner();
    }
}
