using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class AdsTests {
    static string Log(Action act) {
        TextWriter old = Console.Out;
        StringWriter w = new StringWriter();
        Console.SetOut(w);
        // Console.Out is restored in finally, so an assertion that throws inside act cannot leave
        // later tests writing into this StringWriter.
        try { act(); } finally { Console.SetOut(old); }
        return w.ToString();
    }

    static int Count(string log, string text) {
        // Splitting on the phrase gives one more piece than it has occurrences: "a x b x" split on
        // "x" gives three pieces, so the count is 2.
        return log.Split(text).Length - 1;
    }

    static AdsManager Dummy(Action<AdsManager> set = null) {
        AdsManager m = null;
        Host.Build(() => {
            m = new GameObject("Ads").AddComponent<AdsManager>();
            m.useDummy = true;
            // The caller's setup runs after useDummy is set, so it can change fields such as
            // endGameFrequency or gameplayAdsRepeatInterval on the dummy manager.
            set?.Invoke(m);
        });
        return m;
    }

    [Fact]
    public void MenuExtrasNeedSignInAndShowPopupUrlAndTestSuite() {
        MenuState menu = Play.Boot();
        string log = Log(() => {
            menu.OnHighscorePressed();
            menu.ShowAchievementsUI();
            menu.ShowProVersionPopup();
            Assert.True(menu.proVersionPopup.activeSelf);
            menu.CloseProVersionPopup();
            menu.OpenProVersion();
            menu.ShowTestAds();
        });

        Assert.False(menu.proVersionPopup.activeSelf);
        // Both the highscore and the achievements actions run, yet exactly one sign-in line is
        // expected.
        Assert.Equal(1, Count(log, "local user signed in"));
        Assert.Contains("showing the leaderboard UI", log);
        Assert.Contains("showing the achievements UI", log);
        Assert.Contains("open URL http://google.com", log);
        Assert.Contains("mediation test suite", log);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void EveryThirdPauseReachesTheAdHandler() {
        GameState state = Play.StartGame(GameManager.MapType.FreePlay1);
        string log = Log(() => {
            for (int i = 0; i < 2; i++) {
                state.OnPauseGame();
                state.OnContinueGame();
            }
        });
        // Two pause and continue rounds log no ad error; only the third pause reaches the handler,
        // which logs one.
        Assert.Equal(0, Count(log, "ad error"));
        Assert.Equal(1, Count(Log(state.OnPauseGame), "ad error"));
    }

    [Fact]
    public void AndroidHandlerReportsFailureAndDisabledAdsCloseAtOnce() {
        Play.Boot();
        AdsManager ads = GameRoot.Ads;
        List<bool> got = new List<bool>();
        int paid = 0;
        ads.ShowMissionEndAds(got.Add);
        ads.ShowVideo(() => paid++);
        string log = Log(() => { ads.ShowBanner(); ads.HideBanner(); ads.ShowMoreGames(); });
        // Three seconds of play let the pending ad and video requests settle before their
        // callbacks are checked.
        Host.Run(3f);

        // The mission-end request reports false and the video reward callback never runs.
        Assert.Equal(new[] { false }, got);
        Assert.Equal(0, paid);
        Assert.False(ads.isVideoAdReady);
        Assert.Contains("no banner to show at bottom", log);

        // With ads disabled, the pause request answers true at once and no banner call shows up in
        // the log.
        ads.disableAds = true;
        log = Log(() => { ads.ShowPauseGameAds(got.Add); ads.ShowBanner(); });
        Assert.Equal(new[] { false, true }, got);
        Assert.DoesNotContain("HZBannerAd", log);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void DummyHandlerClosesAdsPaysVideosAndSavesTheBonus() {
        string prefs = Path.GetTempFileName();
        Host.Reset(prefs);
        List<bool> ready = new List<bool>(), got = new List<bool>();
        // endGameFrequency 2 means the first mission-end request yields no result and the second
        // shows an ad whose close, done here by OnAdClosed, reports true.
        AdsManager m = Dummy(a => { a.endGameFrequency = 2; a.onVideoAdEnabled += ready.Add; });
        Host.Run(3f);
        Assert.True(m.isVideoAdReady);
        Assert.Equal(new[] { true }, ready);

        m.ShowMissionEndAds(got.Add);
        Assert.Empty(got);
        m.ShowMissionEndAds(got.Add);
        m.OnAdClosed();
        Assert.Equal(new[] { true }, got);
        m.ShowPauseGameAds(got.Add);
        m.ShowMoreGames();
        // The pause request completes under the dummy handler without a close call, so got grows
        // to two entries.
        Assert.Equal(2, got.Count);
        int paid = 0;
        m.ShowVideo(() => paid++);
        Assert.Equal(1, paid);

        // The bonus starts at 100 and each ProgressVideoBonus adds 50; a new manager built on the
        // same prefs file reads 150 back.
        Assert.Equal(100, m.currentVideoBonus);
        m.ProgressVideoBonus();
        Assert.Equal(150, m.currentVideoBonus);
        Host.Reset(prefs);
        Assert.Equal(150, Dummy().currentVideoBonus);
    }

    [Fact]
    public void GameplayAdFiresWhenTheTimerElapses() {
        Play.Reset();
        AdsManager m = Dummy(a => a.gameplayAdsRepeatInterval = 1f);
        List<bool> got = new List<bool>();
        m.ShowPauseGameAds(got.Add);
        Host.Run(0.5f);
        Assert.Equal(0.5f, m.gameplayAdsTimer, 2);
        Assert.Empty(got);
        // 0.5 + 0.6 = 1.1 seconds passes the 1-second interval, so the pause ad fires during this
        // run.
        Host.Run(0.6f);
        Assert.Equal(new[] { true }, got);
        Assert.True(m.gameplayAdsTimer > 0.8f);
    }
}
