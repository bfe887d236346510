/*
 * Persistent singleton that sends ad requests to an IAdHandler chosen in Awake, either a dummy or
 * the Android handler. Update polls the handler for a video every repeatVideoFetch seconds while
 * none is ready. It also shows a video ad each gameplayAdsRepeatInterval seconds of real time.
 * Pause and mission-end requests are counted, so only every Nth call shows an interstitial. One
 * pending completion callback is stored and then fired once by OnAdClosed or OnAdError. The
 * rewarded-video bonus is kept in PlayerPrefs.
 */
using UnityEngine;
using System;
using System.Collections;
using Scripts.Ads;

/// <summary>
/// Manages all ads and other user screens.
/// </summary>
public class AdsManager : MonoBehaviour 
{
    /// <summary>
    /// PlayerPrefs key for the rewarded-video bonus. DefaultVideoBonus is used when the key is
    /// absent, and each ProgressVideoBonus call adds VideoBonusIncrease, so the bonus goes 100,
    /// then 150, then 200.
    /// </summary>
    const string VideoBonus = "PrefKeys.VideoBonus";
    const int DefaultVideoBonus = 100;
    const int VideoBonusIncrease = 50;

	/// <summary>
	/// Raised from VideoStateChanged with the new readiness flag.
	/// </summary>
	public delegate void VideoAdEnabled(bool ready);
	public event VideoAdEnabled onVideoAdEnabled;

    /// <summary>
    /// Seconds that ShowStartupAdsLater waits before it shows the interstitial.
    /// </summary>
    public float startupAdsTimeout = 3;
    
    /// <summary>
    /// An interstitial is shown on every Nth counted call. A pause frequency of 3 shows ads on
    /// pause calls 3, 6 and 9, and an end-game frequency of 1 shows one on every mission end.
    /// </summary>
    public int pauseGameAdFrequency = 3;
    public int endGameFrequency = 1;
    
    /// <summary>
    /// Seconds of real time between automatic gameplay video ads, where 0 turns them off.
    /// repeatVideoFetch is the number of game-time seconds between readiness polls.
    /// </summary>
    public float gameplayAdsRepeatInterval = 300;
    public float repeatVideoFetch = 2;
    
    /// <summary>
    /// When set, most show methods skip the ad and report completion at once through OnAdClosed.
    /// Video polling in Update continues regardless.
    /// </summary>
    public bool disableAds;
    
    /// <summary>
    /// Read only in Awake, so changing it afterwards does not swap the handler.
    /// </summary>
    public bool useDummy;
    
    /// <summary>
    /// Created in Awake, and every ad call is delegated to it.
    /// </summary>
    IAdHandler adHandler;
    
    /// <summary>
    /// Real-time stamp of the last automatic gameplay ad, initialised in OnEnable.
    /// </summary>
    float lastGameplayAd;
    int pauseAdCounter;
    int endGameCounter;
    
    /// <summary>
    /// Only one callback is held, so a newer ShowPauseGameAds or ShowMissionEndAds call replaces
    /// one that has not fired yet.
    /// </summary>
    Action<bool> adCompleteCallback;
    
    public static AdsManager instance { get; private set; }
    public bool isVideoAdReady { get; private set; }
    public int currentVideoBonus { get; private set; }
    
    /// <summary>
    /// Seconds left until the next automatic gameplay ad. With an interval of 300 and 120 s since
    /// the last ad this gives 180, and it goes negative once the ad is overdue.
    /// </summary>
    public float gameplayAdsTimer 
    { 
        get
        {
            return gameplayAdsRepeatInterval - (Time.realtimeSinceStartup - lastGameplayAd);
        }
    }
    
    void OnEnable() 
    {
        // Keeps the manager alive across scene loads, and the most recently enabled instance
        // becomes the static singleton.
        DontDestroyOnLoad(gameObject);
        instance = this;
        
        lastGameplayAd = Time.realtimeSinceStartup;
    }
    
    /// <summary>
    /// Game-time stamp (Time.time) of the last readiness poll, unlike lastGameplayAd, which uses
    /// real time.
    /// </summary>
    float lastVideoFetch;
    
    void Update()
    {
        // Polling happens before the disableAds return, so videos are still fetched when ads are
        // disabled.
        if (Time.time - lastVideoFetch >= repeatVideoFetch)
        {
            if (!isVideoAdReady)
            {
                FetchVideo();
            }
            
            lastVideoFetch = Time.time;
        }

        if (disableAds) return;
        
        // realtimeSinceStartup keeps counting while timeScale is 0.
        if (gameplayAdsRepeatInterval != 0 && (Time.realtimeSinceStartup - lastGameplayAd) >= gameplayAdsRepeatInterval)
        {
            // The stamp is reset before showing, so the next ad is scheduled a full interval later
            // whatever the handler does.
            lastGameplayAd = Time.realtimeSinceStartup;
            ShowGameplayAds();
        }
    }
    
    void FetchVideo()
    {
        adHandler.FetchVideo();
    }

	/// <summary>
	/// Public entry point for reporting video availability. It stores the flag and forwards it to
	/// onVideoAdEnabled subscribers.
	/// </summary>
	public void VideoStateChanged(bool isReady)
	{
		isVideoAdReady = isReady;
		Debug.Log("AdsManager > video is " + (isVideoAdReady ? "ready" : "not ready"));
		
		if (onVideoAdEnabled != null)
		{
			onVideoAdEnabled(isVideoAdReady);
		}
	}	
    
    /// <summary>
    /// Unity runs Awake before OnEnable and Update, so the handler exists before the first poll.
    /// </summary>
    void Awake()
    {
        if (useDummy)
        {
            adHandler = new AdHandlerDummy();
        }
        else
        {
            adHandler = new AdHandlerAndroid();
        }
        
        Debug.Log("AdsManager > Awake(), using: " + adHandler.GetType());
        
        // The handler is given this manager, which exposes the public callbacks such as
        // VideoStateChanged, OnAdClosed and OnAdError.
        adHandler.Initialize(this);
    
        // Loads the saved bonus, falling back to 100 when nothing has been stored.
        currentVideoBonus = PlayerPrefs.GetInt(VideoBonus, DefaultVideoBonus);
        FetchVideo();
    
        Debug.Log("AdsManager > Awake(), init complete, ads are: " + (disableAds ? "disabled" : "enabled"));
    }
    
    public void ShowTestSuit()
    {
        Heyzap.HeyzapAds.ShowMediationTestSuite();
    }
    
    /// <summary>
    /// With ads disabled, this completes at once through OnAdClosed. Otherwise a coroutine shows
    /// the interstitial after startupAdsTimeout seconds.
    /// </summary>
    public void ShowStartupAds()
    {
        Debug.Log("AdsManager > ShowStartupAds(), ads are: " + (disableAds ? "disabled" : "enabled"));
        if (disableAds) 
        {
            OnAdClosed();
            return;
        }
        
        StartCoroutine(ShowStartupAdsLater());
    }
    
    public IEnumerator ShowStartupAdsLater()
    {
        // WaitForSeconds uses scaled time, so a timeScale of 0 holds this wait.
        yield return new WaitForSeconds(startupAdsTimeout);
        
        if (adHandler != null)
        {
            adHandler.ShowInterstitial();
        }
    }
    
    public void ShowGameplayAds()
    {
        Debug.Log("AdsManager > ShowGameplayAds(), ads are: " + (disableAds ? "disabled" : "enabled"));
        if (disableAds) 
        {
            OnAdClosed();
            return;
        }
        
        if (adHandler != null)
        {
            adHandler.ShowVideo();
        }
    }
    
    public void ShowReturnToMenuAds()
    {
        Debug.Log("AdsManager > ShowReturnToMenuAds(), ads are: " + (disableAds ? "disabled" : "enabled"));
        if (disableAds) 
        {
            OnAdClosed();
            return;
        }
        
        if (adHandler != null)
        {
            adHandler.ShowInterstitial();
        }
    }
    
    /// <summary>
    /// This path does not check disableAds and does not touch adCompleteCallback.
    /// </summary>
    public void ShowMissionStartAds()
    {
        Debug.Log("AdsManager > ShowMissionStartAds(), ads are: " + (disableAds ? "disabled" : "enabled"));
        
        if (adHandler != null)
        {
            adHandler.ShowInterstitial();
        }
    }
    
    /// <summary>
    /// The callback is stored before the disabled check so that the disabled path can invoke it
    /// with true right away.
    /// </summary>
    public void ShowMissionEndAds(Action<bool> adComplete = null)
    {
        Debug.Log("AdsManager > ShowMissionEndAds(), ads are: " + (disableAds ? "disabled" : "enabled"));
        
        adCompleteCallback = adComplete;
        
        if (disableAds) 
        {
            OnAdClosed();
            return;
        }

        // The counter advances only on enabled calls. With a frequency of 2 every second call
        // shows an interstitial, and when no ad is shown the stored callback stays pending until a
        // later close or error.
        endGameCounter++;
        if (endGameCounter % endGameFrequency == 0)
        {
            if (adHandler != null)
            {
                adHandler.ShowInterstitial();
            }
        }
    }
    
    public void ShowPauseGameAds(Action<bool> adComplete = null)
    {
        Debug.Log("AdsManager > ShowPauseGameAds(), ads are: " + (disableAds ? "disabled" : "enabled"));
        
        adCompleteCallback = adComplete;
        
        if (disableAds) 
        {
            OnAdClosed();
            return;
        }
            
        // With a frequency of 3, calls 1 and 2 skip the ad and call 3 shows it, because 3 % 3 ==
        // 0.
        pauseAdCounter++;
        if (pauseAdCounter % pauseGameAdFrequency == 0)
        {
            if (adHandler != null)
            {
                adHandler.ShowInterstitial();
            }
        }
    }
    
    /// <summary>
    /// Rewarded video goes straight to the handler without consulting disableAds. Success is
    /// reported through successCallback, not adCompleteCallback.
    /// </summary>
    public void ShowVideo(Action successCallback)
    {
        if (adHandler != null)
        {
            adHandler.ShowRewardVideo(successCallback);
        }
    }
    
    /// <summary>
    /// Invokes the pending callback with true and clears it, so a repeated close does nothing.
    /// </summary>
    public void OnAdClosed()
    {
        Debug.Log("AdsManager > ad closed");
        if (adCompleteCallback != null)
        {
            adCompleteCallback(true);
            adCompleteCallback = null;
        }
    }
    
    /// <summary>
    /// Same one-shot behaviour as OnAdClosed, but it reports false.
    /// </summary>
    public void OnAdError()
    {
        Debug.Log("AdsManager > ad error");
        
        if (adCompleteCallback != null)
        {
            adCompleteCallback(false);
            adCompleteCallback = null;
        }
    }
    
    public void ShowBanner()
    {
        if (disableAds) return;
        
        adHandler.ShowBanner();
    }
    
    public void HideBanner()
    {
        adHandler.HideBanner();
    }

    /// <summary>
    /// Raises the bonus by 50 and saves PlayerPrefs at once.
    /// </summary>
    public void ProgressVideoBonus()
    {
        currentVideoBonus += VideoBonusIncrease;
        PlayerPrefs.SetInt(VideoBonus, currentVideoBonus);
        PlayerPrefs.Save();
    }
    
    public void ShowMoreGames()
    {
        adHandler.ShowInterstitial();
    }
}
