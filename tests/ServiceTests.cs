/*
 * Checks the services around play: ad banners and rewarded videos, the no-ads flag, daily
 * notifications, the debug panel, skins and faces, and the settings panel. BannerView.Shown is
 * read before a test acts, so its checks compare changes rather than totals. One test redirects
 * Console to read log lines and restores it in a finally block.
 */
using System;
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.iOS;
using UnityEngine.UI;
using Xunit;

public class ServiceTests
{
    static void WinARound()
    {
        Play.StartRound();
        Play.Run("press DebugGMUI.VictoryAction");
        Play.Until(() => Play.State == GameState.GameStateResult);
    }

    [Fact]
    public void AdsLoadAtStartARewardedVideoFollowsEachRoundAndAFailedLoadIsRetriedAfterItsCountdown()
    {
        int banners = BannerView.Shown;
        Play.Start();
        Assert.Equal(banners + 1, BannerView.Shown);
        // No assertion follows; the call only has to run through.
        AdsManager._inst.ShowInterstitialAd();
        var output = new System.IO.StringWriter();
        Console.SetOut(output);
        try
        {
            WinARound();
            // failLoads is set before Continue, so the video that follows the round shows but the
            // next load fails. The finally block restores Console and failLoads for the tests
            // after this one.
            RewardBasedVideoAd.Instance.failLoads = true;
            Play.Run("press ResultUI.ContinueAction", "wait 0.1");
            Assert.Contains("Rewarded video shown", output.ToString());
            Assert.Contains("[social] score " + SaveManager.Instance.killCount + " reported", output.ToString());
        }
        finally
        {
            Console.SetOut(new System.IO.StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
            RewardBasedVideoAd.Instance.failLoads = false;
        }
        Assert.False(AdsManager._inst.IsRewardVideoLoaded());
        // The failed load has not been retried by 59 s but has by 60.1 s.
        Play.Run("wait 59");
        Assert.False(AdsManager._inst.IsRewardVideoLoaded());
        Play.Run("wait 1.1");
        Assert.True(AdsManager._inst.IsRewardVideoLoaded());
    }

    [Fact]
    public void NoAdsBannerAfterThePurchaseIsSavedAcrossARestart()
    {
        Play.Start();
        PlayerPrefs.SetString("noads", "true");
        Application.Quit();
        int banners = BannerView.Shown;
        Play.Start(keepSave: true);
        // A saved noads of "true", read at relaunch, sets isNoAds and shows no banner.
        Assert.Equal(banners, BannerView.Shown);
        Assert.True(PurchaseManager.isNoAds);
        AdsManager._inst.ShowInterstitialAd();
    }

    [Fact]
    public void TheDailyReminderForATimeAlreadyPastIsSetForTomorrow()
    {
        Play.Start();
        // A daily time one minute past is scheduled for the same hour, minute and second tomorrow;
        // milliseconds drop out of the expected time.
        var now = DateTime.Now.AddMinutes(-1);
        LocalNotificationManager._inst.SetNotificationMessage("back", now.Hour, now.Minute, now.Second, true);
        var reminder = NotificationServices.scheduledLocalNotifications.Last();
        Assert.Equal(new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second).AddDays(1), reminder.fireDate);
        Assert.Equal(CalendarUnit.Day, reminder.repeatInterval);
    }

    [Fact]
    public void DebugPanelSetsLevelsTogglesNoAdsAndReloadsWithOneGameLoop()
    {
        Play.Start();
        Play.Run("press DebugGMUI.OpenDebug");
        // A new save shows player level 1 on the panel.
        Assert.Equal("1", Play.Live<DebugGMUI>().playerLevelObj.GetComponent<InputField>().text);
        Play.Run("type DebugGMUI.levelObj 2", "press DebugGMUI.LevelChangeAction", "wait 0.1");
        Assert.Equal(2, SaveManager.Instance.scenesIndex);
        Assert.Equal(GameManager.Instance.levelScenes[2].transform.Find("AiCars").childCount + 1, Play.Cars.cars.Count);
        Play.Run("press DebugGMUI.OpenDebug", "type DebugGMUI.proxyObj 127.0.0.1:8888", "press DebugGMUI.SetProxyAddress");
        Assert.Equal("127.0.0.1:8888", SaveManager.Instance.debugProxyAddress);
        // RemoveAdsAction toggles. The first press turns no-ads on and its label appears in show;
        // the second saves noads as "false".
        Play.Run("press DebugGMUI.RemoveAdsAction", "wait 0.1");
        Assert.True(PurchaseManager.isNoAds);
        Assert.Contains("已付费", Play.Run("show"));
        Play.Run("press DebugGMUI.RemoveAdsAction");
        Assert.Equal("false", PlayerPrefs.GetString("noads"));
        // Victory pressed on the waiting screen leaves the game waiting.
        Play.Run("press DebugGMUI.VictoryAction", "wait 2");
        Assert.Equal(GameState.GameStateWaiting, Play.State);

        WinARound();
        int level = SaveManager.Instance.playerLevel;
        Play.Run("press ResultUI.ContinueAction", "wait 0.1");
        Play.Run("press DebugGMUI.OpenDebug", "type DebugGMUI.levelObj 1", "press DebugGMUI.LevelChangeAction", "wait 0.1");
        // 重载后只剩一个游戏循环，胜利只升一级
        WinARound();
        Assert.Equal(level + 1, SaveManager.Instance.playerLevel);
        Play.Run("press ResultUI.ContinueAction", "wait 0.1");
        Assert.Equal(GameState.GameStateWaiting, Play.State);

        Play.Run("press DebugGMUI.DeleteAllData", "wait 0.1");
        Assert.Equal(0, PlayerPrefs.GetInt("gameModeNormalCount"));
    }

    [Fact]
    public void SkinsAndFacesChangeWrapAroundAndAreSaved()
    {
        Play.Start();
        var materials = Play.Cars.playerCar.GetComponentInChildren<SkinnedMeshRenderer>().sharedMaterials;
        // One NextSkin gives skin 2 and one PrevEmoji gives face 3; a later NextEmoji gives 1, so
        // faces wrap from 3 to 1. Material 1 of the player's car takes the body texture and
        // material 0 the face.
        Play.Run("press WaitingUI.NextSkinAction", "press WaitingUI.PrevEmojiAction");
        Assert.Equal(2, PlayerPrefs.GetInt("palyerCarSkin"));
        Assert.Equal(3, PlayerPrefs.GetInt("palyeremojiSkin"));
        Assert.Equal("Body2", materials[1].mainTexture.name);
        Assert.Equal("Face3", materials[0].mainTexture.name);
        Play.Run("press WaitingUI.NextEmojiAction", "press WaitingUI.NextSkinAction", "press WaitingUI.NextSkinAction", "press WaitingUI.PrevSkinAction");
        Assert.Equal(1, SaveManager.Instance.emojiSkin);
        Assert.Equal(3, SaveManager.Instance.playerSkin);
    }

    [Fact]
    public void SettingsSwitchVibrationAndCloseOnATap()
    {
        Play.Start();
        Play.Run("press WaitingUI.SettingAction");
        // The vibration switch starts on. One press shows ShakeOff and saves disableShake as 1,
        // and a tap on the panel closes it back to the waiting screen.
        var shake = Play.Live<SettingUI>().shakeGameObject.GetComponent<Image>();
        Assert.Equal("ShakeOn", shake.sprite.name);
        Play.Run("press SettingUI.ChangeShakeAction");
        Assert.Equal("ShakeOff", shake.sprite.name);
        Assert.Equal(1, PlayerPrefs.GetInt("disableShake"));
        Play.Run("press SettingUI.RestoreAction", "press SettingUI.LeaderboardAction", "tap SettingUI", "wait 0.1");
        Assert.Null(Play.Live<SettingUI>());
        Assert.NotNull(Play.Live<WaitingUI>());
    }
}
