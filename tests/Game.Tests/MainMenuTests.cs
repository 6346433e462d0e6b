/*
 * Exercises the main menu's popups end to end: options and consent, game-center sign-in, the video
 * reward, the garage, the shop, and cloud-save loading. Each test gets a fresh launch, and the
 * constructor waits out the opening and accepts the consent scene, so every test starts on the
 * menu with a new save of 500 gold. Outcomes are read three ways: from the UI tree through Shown
 * and Player.Screen, from the platform calls the game logs, and from the JSON files written under
 * the per-test DataPath.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class MainMenuTests : PlayerFixture
{
    /// <summary>
    /// Common prefix for menu buttons, joined with child names such as imgSide_l/btnOption_l.
    /// </summary>
    const string Menu = "UIRoot/MainView/imgBg/";

    public MainMenuTests()
    {
        Launch();
        // The 4-second wait lets the launch reach the consent scene. Accepting it leads to the
        // main view that every test begins from.
        Run("wait 4", "tap UIRoot/GdprScene/btnAgree", "wait 0.5");
    }

    /// <summary>
    /// Re-read on every access, so each assertion sees the file as the last command left it.
    /// </summary>
    string Save => File.ReadAllText(Path.Combine(DataPath, "UserInfo.json"));

    [Fact]
    public void OptionsSaveTheSoundSwitchesReachThePlatformAndOpenTheConsentPopup()
    {
        Run("tap " + Menu + "imgSide_l/btnOption_l", "wait 0.6");
        Assert.True(Shown("UIRoot/GameOptionPopup/imgPopup/btnFacebook"));
        // The YouTube button is expected hidden at first and shown after consent has been agreed
        // again from the options (see the reopened popup below).
        Assert.False(Shown("UIRoot/GameOptionPopup/imgPopup/btnYoutube"));
        // One Run gathers the log of all four taps, so the three platform messages are checked
        // from one string. The btnBgm tap is checked through HardWareInfo.json instead.
        string log = Run("tap UIRoot/GameOptionPopup/imgPopup/btnBgm", "tap UIRoot/GameOptionPopup/imgPopup/btnFacebook",
            "tap UIRoot/GameOptionPopup/imgPopup/btnReview", "tap UIRoot/GameOptionPopup/imgPopup/btnHelp");
        Assert.Contains("\"sound_bgm\":false", File.ReadAllText(Path.Combine(DataPath, "HardWareInfo.json")));
        Assert.Contains("platform: AdaptSend(FACEBOOK_LINK", log);
        Assert.Contains("platform: AdaptSendString(REVIEW", log);
        Assert.Contains("platform: AdaptSend(HELP", log);

        Run("tap UIRoot/GameOptionPopup/imgPopup/btnGdpr", "tap UIRoot/GdprPopup/imgPopup/firstPage/btnAgree");
        Assert.False(Shown("UIRoot/GdprPopup"));
        Run("key Escape", "wait 0.6");
        Assert.False(Shown("UIRoot/GameOptionPopup"));

        Run("tap " + Menu + "imgSide_l/btnOption_l", "wait 0.6");
        Assert.True(Shown("UIRoot/GameOptionPopup/imgPopup/btnYoutube"));
        // Disagreeing on the first page leads to a second page, and disagreeing there too ends
        // with the engine recording a quit request.
        Run("tap UIRoot/GameOptionPopup/imgPopup/btnGdpr", "tap UIRoot/GdprPopup/imgPopup/firstPage/btnDisagree");
        Assert.True(Shown("UIRoot/GdprPopup/imgPopup/secondPage"));
        Run("tap UIRoot/GdprPopup/imgPopup/secondPage/btnDisagree");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void SignInIsAnsweredByThePlatformAndSwapsToSignOut()
    {
        Run("tap " + Menu + "imgSide_l/btnGameCenter_l", "wait 0.6");
        // A single sign-in tap is expected to send LOGIN and both RECODE calls, then swap the
        // visible button to sign-out. Signing out swaps it back.
        string log = Run("tap UIRoot/GameCenterPopup/imgPopup/btnSignIn", "wait 0.1");
        Assert.Contains("platform: AdaptSend(LOGIN", log);
        Assert.Contains("platform: AdaptSend(ACHIEVEMENTS_RECODE", log);
        Assert.Contains("platform: AdaptSend(LEADERBOARD_RECODE", log);
        Assert.True(Shown("UIRoot/GameCenterPopup/imgPopup/btnSignOut"));
        Assert.False(Shown("UIRoot/GameCenterPopup/imgPopup/btnSignIn"));
        log = Run("tap UIRoot/GameCenterPopup/imgPopup/btnSignOut", "wait 0.1", "tap UIRoot/GameCenterPopup/imgPopup/btnMulti");
        Assert.True(Shown("UIRoot/GameCenterPopup/imgPopup/btnSignIn"));
        Assert.Contains("platform: AdaptSend(GAME_MULTIGAME", log);
    }

    [Fact]
    public void TheVideoRewardWaitsForAnAdThenPaysTheVideoGold()
    {
        // The reward button starts not interactable and is expected to become interactable after
        // platform message 7. Tapping it sends REWARDAD and raises gold from 500 by adsVideoGold.
        Assert.Contains("btnVideoReward [button, not interactable]", Player.Screen());
        Run("msg AdaptManager AdaptReceive 7");
        Assert.Contains("btnVideoReward [button]", Player.Screen());
        string log = Run("tap " + Menu + "btnVideoReward", "wait 0.1");
        Assert.Contains("platform: AdaptSend(REWARDAD", log);
        Assert.Contains("lblGold \"" + (500 + Consts.MetaInfo.adsVideoGold) + "\"", Player.Screen());
    }

    [Fact]
    public void TheGarageBuysWithGoldUsesOwnedCarsAndUnlocksByVideo()
    {
        const string Garage = "UIRoot/GaragePopup/imgPopup/";
        // Pressing right in the garage selects the second car (tglCar2). After the one-second wait
        // the model's yaw should be between 30 and 60 degrees.
        Run("tap " + Menu + "imgSide_r/btnGarage_r", "tap " + Garage + "btnRight", "wait 1");
        Assert.True(GameObject.Find(Garage + "TogglePanel/tglCar2").GetComponent<UnityEngine.UI.Toggle>().isOn);
        Assert.InRange(GameObject.Find(Garage + "objCar/objRotate").transform.localEulerAngles.y, 30f, 60f);
        // Buying spends all 500 starting gold, leaving 0, and sets the second carList entry.
        // btnUse then stores index 1, so carIndex is zero-based while the toggles are numbered
        // from 1.
        Run("tap " + Garage + "btnBuy");
        Assert.Contains("\"gold\":0", Save);
        Assert.Contains("\"carList\":[true,true,", Save);
        Run("tap " + Garage + "btnUse");
        Assert.Contains("\"carIndex\":1", Save);

        // With no gold left, two quick buy taps on the third car print only one toast line. After
        // 3 seconds another tap prints a toast again, and btnWatchAds unlocks the car without
        // gold.
        string log = Run("tap " + Garage + "btnRight", "tap " + Garage + "btnBuy", "tap " + Garage + "btnBuy");
        Assert.Single(log.Split('\n'), l => l.StartsWith("toast:"));
        log = Run("wait 3", "tap " + Garage + "btnBuy");
        Assert.Contains("toast:", log);
        Run("tap " + Garage + "btnWatchAds");
        Assert.Contains("\"carList\":[true,true,true,", Save);

        // Opened again on the car in use, the right arrow goes on to the car after it.
        Run("tap " + Garage + "btnClose", "tap " + Menu + "imgSide_r/btnGarage_r", "tap " + Garage + "btnRight");
        Assert.True(GameObject.Find(Garage + "TogglePanel/tglCar3").GetComponent<UnityEngine.UI.Toggle>().isOn);
    }

    [Fact]
    public void TheShopSellsItemsForGoldAndGoldPacksOnlyOncePaid()
    {
        // Each item purchase costs 200 and adds one to item 0: 500 gives 300 with [1], then 100
        // with [2]. The third tap, with only 100 gold, is expected to buy nothing.
        Run("tap " + Menu + "btnGold", "tap UIRoot/ShopPopup/imgPopup/imgItem/btnItem1");
        Assert.Contains("\"gold\":300,\"itemList\":[1]", Save);
        Run("tap UIRoot/ShopPopup/imgPopup/imgItem/btnItem1", "tap UIRoot/ShopPopup/imgPopup/imgItem/btnItem1");
        Assert.Contains("\"gold\":100,\"itemList\":[2]", Save);

        // The gold-pack tap only sends INAPP_PURCHASE with index 1. The test expects gold still at
        // 100 after the msg command and a second, and credited by InAppGoldList[1] once
        // AdaptReceiveInt is called directly.
        string log = Run("tap UIRoot/ShopPopup/imgPopup/imgInapp/btnInapp2", "msg AdaptManager AdaptReceiveInt 9|1", "wait 1");
        Assert.Contains("platform: AdaptSend(INAPP_PURCHASE, 1", log);
        Assert.Contains("\"gold\":100,", Save);
        AdaptManager.Instance.AdaptReceiveInt("9|1");
        Assert.Contains("\"gold\":" + (100 + Consts.MetaInfo.InAppGoldList[1]) + ",", Save);

        // The side shop button opens the same popup. After closing, the menu's gold label shows
        // the new total.
        Run("tap UIRoot/ShopPopup/imgPopup/btnClose", "tap " + Menu + "imgSide_r/btnShop_r");
        Assert.True(Shown("UIRoot/ShopPopup"));
        Run("tap UIRoot/ShopPopup/imgPopup/btnClose");
        Assert.Contains("lblGold \"" + (100 + Consts.MetaInfo.InAppGoldList[1]) + "\"", Player.Screen());
    }

    [Fact]
    public void ANewerCloudSaveReplacesTheLocalOneAndAnOlderOneIsIgnored()
    {
        // A cloud save with saveCount 1 is expected to be ignored, so gold stays 500. One with
        // saveCount 99 replaces the local save: gold 4321, stars 3 + 2 = 5 of 15, and stage 3
        // listed as a button.
        Run("msg AdaptManager AdaptReceiveString 10|{\"gold\":77,\"starList\":[3],\"saveCount\":1}");
        Assert.Contains("lblGold \"500\"", Player.Screen());
        Run("msg AdaptManager AdaptReceiveString 10|{\"gold\":4321,\"itemList\":[0],\"starList\":[3,2],\"saveCount\":99}");
        Assert.Contains("lblGold \"4321\"", Player.Screen());
        Assert.Contains("lblStar \"5 / 15\"", Player.Screen());
        Assert.Contains("ScrollList/StageItem3 [button]", Player.Screen());
    }
}
