/*
 * Calls MainManager directly, after the usual launch and consent, to check the save's arithmetic.
 * It covers stars and rewards paid per stage clear, the wrapping reward-present track, continue
 * prices, when full-screen ads and the review popup are allowed, and the save counter across a
 * relaunch.
 */
using System.IO;
using Xunit;

/// <summary>The save's rules that the rounds rest on, through the game's MainManager.</summary>
public class RulesTests : PlayerFixture
{
    public RulesTests()
    {
        Launch();
        Run("wait 4", "tap UIRoot/GdprScene/btnAgree");
    }

    static MainManager Game => MainManager.Instance;

    [Fact]
    public void ClearingAStagePaysNewStarsOnceAndTheRewardTrackWrapsAround()
    {
        // The first clear of stage 1 with 3 stars returns 12, puts 12 on the reward track and
        // gives one item. A second clear with 2 stars returns 2, and the stage keeps its best of
        // 3.
        Assert.Equal(3 + 3 + 4 + 2, Game.ClearStage(1, 3));
        Assert.Equal(12, Game.GetRewardPresentScore());
        Assert.Equal(1, Game.GetItem(0));
        Assert.Equal(2, Game.ClearStage(1, 2));
        Assert.Equal(3, Game.GetStageStar(1));

        // 14 + 50 = 64 crosses the steps at 20, 30, 50 and, around again, 60 (100 gold, 2 items, 300 gold,
        // 1 item) and is kept as 14.
        int gold = Game.GetUserGold();
        Game.AddRewardPresentScore(50);
        Assert.Equal(gold + 400, Game.GetUserGold());
        Assert.Equal(4, Game.GetItem(0));
        Assert.Equal(14, Game.GetRewardPresentScore());
    }

    [Fact]
    public void ContinuesCostMoreEachTimeUpToTheLastPriceAndNeedTheGold()
    {
        // The price is indexed by how many continues have been used: 100, 200, 300, and any count
        // past the list, such as 9, stays at 300.
        Assert.Equal(new[] { 100, 200, 300, 300 }, new[] { Game.ContinueGold(0), Game.ContinueGold(1), Game.ContinueGold(2), Game.ContinueGold(9) });
        // 500 - 250 leaves 250, which pays the continue at 200 and leaves 50. That is too little
        // for a second one, so the call returns false without charging.
        Game.AddGold(-250);
        Assert.True(Game.ContinueGame(1));
        Assert.False(Game.ContinueGame(1));
        Assert.Equal(50, Game.GetUserGold());
    }

    [Fact]
    public void FullScreenAdsWaitForTheReviewStageThenCountPointsPerSceneChange()
    {
        // SetFullAds refuses before stages 1 and 2 are cleared. After that its answer depends on
        // the points passed: 0 and -1 give false, 2 gives true.
        Assert.False(Game.SetFullAds(2));
        Game.ClearStage(1, 1);
        Game.ClearStage(2, 1);
        Assert.True(Game.GetCanReviewPopup());
        Assert.False(Game.SetFullAds(0));
        Assert.True(Game.SetFullAds(2));
        Assert.False(Game.SetFullAds(-1));
        // Once SetReview(true) is recorded, the review popup is no longer offered.
        Game.SetReview(true);
        Assert.False(Game.GetCanReviewPopup());
    }

    [Fact]
    public void TheSaveIsWrittenWithARisingCountAndReadBackOnTheNextLaunch()
    {
        Game.AddGoldAndSave(25);
        int count = Game.GetUserInfo().saveCount;
        // Each write bumps saveCount by one. The relaunch must then read 525 (500 + 25) back from
        // disk and must not count as a first run.
        Game.WriteUserInfo();
        Assert.Equal(count + 1, Game.GetUserInfo().saveCount);
        Launch();
        Run("wait 1");
        Assert.Equal(525, MainManager.Instance.GetUserGold());
        Assert.False(MainManager.Instance.isFirstTime);
        Assert.Contains("\"saveCount\":" + (count + 1), File.ReadAllText(Path.Combine(DataPath, "UserInfo.json")));
    }
}
