/*
 * Plays the arena mode through Play's typed commands. ToRewardOffer names the player Rosa and
 * picks the timed arena, which leaves the game on the rewarded-video offer where three of the four
 * tests begin. From there they play a timed round to its leaderboard, take the video for a second
 * life, and try removing ads on the result board, first unpaid and then paid.
 */
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class ArenaTests
{
    /// <summary>
    /// Along the way it checks that ArenaAction closes the waiting screen, and that the timed arena
    /// sets GameModeArena1 and closes the list.
    /// </summary>
    static void ToRewardOffer()
    {
        Play.Start();
        Play.Run("type WaitingUI.nameObj Rosa", "press WaitingUI.ArenaAction");
        Assert.False(Play.Live<WaitingUI>() != null);
        Play.Run("press ArenaListUI.ArenaTimeLimitAction", "wait 0.1");
        Assert.Equal(GameMode.GameModeArena1, GameManager.Instance.gameMode);
        Assert.Equal(GameState.GameStateRewardAd, Play.State);
        Assert.Null(Play.Live<ArenaListUI>());
    }

    [Fact]
    public void ClosingTheArenaListReturnsToTheWaitingScreen()
    {
        Play.Start();
        Play.Run("press WaitingUI.ArenaAction", "press ArenaListUI.ArenaCloseAction", "wait 0.1");
        Assert.NotNull(Play.Live<WaitingUI>());
        Assert.Null(Play.Live<ArenaListUI>());
        Assert.Equal(GameState.GameStateWaiting, Play.State);
    }

    [Fact]
    public void AnArenaRoundCountsDownToTimeUpAndEndsOnTheLeaderboardSortedByKills()
    {
        ToRewardOffer();
        Play.Run("press RewardADUI.NoAction");
        Play.Until(() => Play.State == GameState.GameStatePlaying);
        Assert.Equal(1, GameManager.Instance.PlayerLeftLife());
        Assert.Contains("Time: 60", Play.Run("show"));
        // 玩家一直朝地图中心开，撑到时间结束
        var car = Play.Cars.playerCar.transform;
        // Each step drags toward minus the car's x and z, which points it back at the origin, then
        // runs 0.2 s. The state check fails the test if the car drops out of play, so the loop
        // cannot run forever.
        System.Action<System.Func<bool>> steerUntil = done =>
        {
            while (!done())
            {
                Assert.Equal(GameState.GameStatePlaying, Play.State);
                Play.Run("drag " + (-car.position.x) + " " + (-car.position.z), "wait 0.2");
            }
        };
        steerUntil(() => GameManager.Instance.leftTime <= 5);
        Play.Run("wait 0.05");
        // With 5 s or less left, the HUD clock must be scaled past 1.1 within 0.05 s.
        Assert.True(Play.Live<ScoreUI>().timeObject.transform.localScale.x > 1.1f);
        steerUntil(() => GameManager.Instance.timeUp);
        Play.Until(() => Play.State == GameState.GameStateResult, 10);
        Assert.True(GameManager.Instance.timeUp);
        Assert.Contains("Time: Time up", Play.Run("show"));
        Play.Run("wait 1.1");
        var rows = Play.Live<ArenaResult>().scrollContent.transform;
        // Row i is read from Item i/Killed for each report entry. The rows must already run from
        // most kills down, with the top row equal to the highest killed count.
        var kills = Enumerable.Range(0, GameManager.Instance.GetReportInfo().Count)
            .Select(i => int.Parse(rows.Find("Item" + i + "/Killed").GetComponent<Text>().text)).ToList();
        Assert.Equal(kills.OrderByDescending(k => k), kills);
        Assert.Equal(GameManager.Instance.GetReportInfo().Max(c => c.killed), kills[0]);
        Assert.Contains("Rosa", Enumerable.Range(0, kills.Count).Select(i => rows.Find("Item" + i + "/Name").GetComponent<Text>().text));
        // 结果页重新打开时，新的一组行在同一帧就填好
        var board = Play.Live<ArenaResult>().gameObject;
        board.SetActive(false);
        board.SetActive(true);
        Engine.Frame();
        Assert.True(rows.Find("Item0").gameObject.activeSelf);
        Play.Run("press ArenaResult.ContinueAction", "wait 0.1");
        Assert.Equal(GameState.GameStateWaiting, Play.State);
    }

    [Fact]
    public void YesToTheOfferPlaysTheVideoAndGivesTwoLives()
    {
        ToRewardOffer();
        // A changed loadRequests after Yes shows that a video was requested. Taking it gives two
        // lives and a full GameConfig.arenaTime clock.
        int shown = RewardBasedVideoAd.Instance.loadRequests;
        Play.Run("press RewardADUI.YesAction", "wait 0.1");
        Assert.False(RewardBasedVideoAd.Instance.loadRequests == shown);
        Play.Until(() => Play.State == GameState.GameStatePlaying);
        Assert.Equal(2, GameManager.Instance.PlayerLeftLife());
        Assert.Equal(GameConfig.arenaTime, GameManager.Instance.leftTime);
    }

    [Fact]
    public void RemovingAdsFailsUnpaidAndOnlyATestsOwnCallMakesTheStorePay()
    {
        ToRewardOffer();
        Play.Run("press RewardADUI.NoAction");
        Play.Until(() => Play.State == GameState.GameStatePlaying);
        Play.Run("press DebugGMUI.VictoryAction");
        Play.Until(() => Play.State == GameState.GameStateResult);
        var arena = Play.Live<ArenaResult>();
        Play.Run("wait 0.1");
        Assert.True(arena.removeAdBtn.activeSelf);

        // With the store not paying, the HUD shows Failed and Continue is refused while it is up;
        // 1.3 s later nothing has been saved.
        Play.Run("press ArenaResult.RemoveAdsAction");
        Assert.Contains("HUD/Fail: Failed", Play.Run("show"));
        Assert.Contains("input refused", Play.Run("press ArenaResult.ContinueAction"));
        Play.Run("wait 1.3");
        Assert.False(PurchaseManager.isNoAds);
        Assert.True(arena.removeAdBtn.activeSelf);
        int banners = BannerView.Shown;

        // Once pays is set, the purchase succeeds: noads is saved as "true" and BannerView.Shown
        // drops by one.
        StandardPurchasingModule.Instance().pays = true;
        Play.Run("press ArenaResult.RemoveAdsAction");
        Assert.Contains("HUD/Success: Success", Play.Run("show"));
        Assert.True(PurchaseManager.isNoAds);
        Assert.Equal("true", PlayerPrefs.GetString("noads"));
        Assert.Equal(banners - 1, BannerView.Shown);
        Play.Run("wait 1.3");
        Assert.False(arena.removeAdBtn.activeSelf);
        Assert.Equal("", Play.Run("press ArenaResult.ContinueAction"));
    }
}
