/*
 * Checks start-up through the player: the first launch writes uuid.txt and UserInfo.json, reports
 * the id and app details to the platform and shows the consent screen, while a later launch reuses
 * the saves and goes to the menu. Other tests cover the terms screen for English players, consent
 * details and refusal, the back key and exit paths, and texts in the reported language. Launch
 * restarts the game over the same DataPath, so a second Launch inside a test sees the files the
 * first one wrote.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class LaunchTests : PlayerFixture
{
    [Fact]
    public void FirstLaunchMakesTheSaveAsksConsentThenShowsTheMenuAndASecondLaunchGoesStraightThere()
    {
        Launch();
        string log = Run("wait 4");
        string uuid = File.ReadAllText(Path.Combine(DataPath, "uuid.txt"));
        // The id is 12 characters long and survives the second launch unchanged.
        Assert.Equal(12, uuid.Length);
        Assert.True(File.Exists(Path.Combine(DataPath, "UserInfo.json")));
        Assert.Contains("platform: AdaptSendString(UUID, " + uuid + ")", log);
        Assert.Contains("platform: AdaptSend(APPNAME", log);
        Assert.Contains("platform: AdaptSend(APPVERSION", log);
        Assert.True(Shown("UIRoot/GdprScene"));

        Run("tap UIRoot/GdprScene/btnAgree", "wait 0.5");
        string screen = Player.Screen();
        Assert.Contains("lblGold \"500\"", screen);
        Assert.Contains("lblStar \"0 / 15\"", screen);
        Assert.Contains("ScrollList/StageItem1 [button]", screen);
        Assert.Contains("ScrollList/StageItem2 [button, not interactable]", screen);

        Launch();
        Run("wait 4");
        Assert.Equal(uuid, File.ReadAllText(Path.Combine(DataPath, "uuid.txt")));
        Assert.True(Shown("UIRoot/MainView"));
    }

    [Fact]
    public void EnglishPlayersAgreeToTheTermsFirstAndTheBackKeyQuitsBeforeBothAreTicked()
    {
        Launch();
        // The part after the bar is a Consts.LANGUAGE value, as the last test shows; this one
        // leads to the terms screen, which needs both boxes ticked.
        Run("wait 1", "msg AdaptManager AdaptReceiveInt 2|1", "wait 3", "tap UIRoot/AgreeScene/btnAgreeUse", "tap UIRoot/AgreeScene/btnAgreeInfo", "wait 1.1");
        Assert.Contains("\"isAgreeKr\":true", File.ReadAllText(Path.Combine(DataPath, "HardWareInfo.json")));
        Assert.True(Shown("UIRoot/GdprScene"));

        // Without HardWareInfo.json the terms screen comes back; with one box ticked, Escape quits
        // and Execute returns false.
        File.Delete(Path.Combine(DataPath, "HardWareInfo.json"));
        Launch();
        Run("wait 1", "msg AdaptManager AdaptReceiveInt 2|1", "wait 3", "tap UIRoot/AgreeScene/btnAgreeUse");
        Assert.False(Player.Execute("key Escape"));
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void OnTheConsentScreenDetailAsksForThePolicyAndDisagreeingQuits()
    {
        Launch();
        string log = Run("wait 4", "tap UIRoot/GdprScene/btnDetail");
        Assert.Contains("privacy policy", log);
        Run("tap UIRoot/GdprScene/btnDisagree");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void TheBackKeyAsksBeforeQuittingAndTheExitButtonQuitsThroughTheAdSdk()
    {
        Launch();
        Run("wait 4", "tap UIRoot/GdprScene/btnAgree", "key Escape");
        Assert.Contains("lblText \"" + TextManager.Instance.GetText(TextList.APP_EXIT) + "\"", Player.Screen());
        Run("tap UIRoot/ExitGamePopup/imgPopup/btnNo");
        Assert.False(Shown("UIRoot/ExitGamePopup"));
        Run("key Escape", "tap UIRoot/ExitGamePopup/imgPopup/btnYes");
        Assert.True(Engine.QuitRequested);

        Launch();
        // The menu's exit button quits with no popup.
        Run("wait 4", "tap UIRoot/MainView/imgBg/btnExit");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void TextsFollowTheLanguageThePlatformReportsAndOthersReadTheEnglish()
    {
        Launch();
        Run("wait 4", "tap UIRoot/GdprScene/btnAgree", "key Escape");
        // Before any language message the texts are Korean.
        Assert.Contains("lblText \"게임을 종료하시겠습니까?\"", Player.Screen());
        Run("msg AdaptManager AdaptReceiveInt 2|1");
        Assert.Equal("Do you want to quit the game?", TextManager.Instance.GetText(TextList.APP_EXIT));
        // German has no texts of its own and falls back to English.
        Run("msg AdaptManager AdaptReceiveInt 2|" + (int)Consts.LANGUAGE.DE);
        Assert.Equal("Do you want to quit the game?", TextManager.Instance.GetText(TextList.APP_EXIT));
    }
}
