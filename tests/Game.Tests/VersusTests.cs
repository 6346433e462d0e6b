/*
 * Simulates head-to-head rounds by feeding platform messages through the msg command and reading
 * the platform calls the game logs. StartRound optionally launches and accepts consent, then sends
 * message 12, which opens the room with the player, and message 15 with both players and the map,
 * and waits out the count-down. Later rounds pass launch false after exiting the previous result.
 * The rival's run arrives as message 16 with JSON samples that move the Ghost, while
 * GAME_CROSSDATA carries the player's own run. The tests cover room flow, wins and losses,
 * rematch, disconnects and a practice round.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class VersusTests : PlayerFixture
{
    const string Accel = "UIRoot/GameView/btnBreakAccel/imgAccel";
    const string Brake = "UIRoot/GameView/btnBreakAccel/imgBreak";
    const string Result = "UIRoot/GameResultPopup/pnlMulti/";

    /// <summary>Menu, room, start message on the map; returns once the count-down is over.</summary>
    string StartRound(string map, bool launch = true)
    {
        if (launch)
        {
            Launch();
            Run("wait 4", "tap UIRoot/GdprScene/btnAgree", "wait 0.5");
        }
        // Arguments are '|'-separated: country and name for 12, then both players followed by the
        // map for 15. The 5-second wait covers the count-down.
        return Run("msg AdaptManager AdaptReceiveString 12|KR|Me", "msg AdaptManager AdaptReceiveString 15|KR|Me|US|Rival|" + map, "wait 5");
    }

    string Park()
    {
        // The same pedal and lever sequence as the stage tests' Park. It returns the log so
        // callers can check what was sent on parking.
        return Run("down " + Accel, "wait 2.6", "up " + Accel, "down " + Brake, "wait 0.5",
            "down UIRoot/GameView/btnGear 0 96", "up UIRoot/GameView/btnGear 0 96", "wait 0.3");
    }

    static Vector3 Ghost() => GameObject.Find("Ghost(Clone)").transform.position;

    /// <summary>
    /// Returns the sprite name of an Image, used to check flags and result text.
    /// </summary>
    static string Sprite(string path) => GameObject.Find(path).GetComponent<Image>().sprite.name;

    [Fact]
    public void TheRoomShowsThePlayerThenWaitsSendsAMapAndStartsTheRoundOnTheGivenMapAfterTheCountDown()
    {
        Launch();
        Run("wait 4", "tap UIRoot/GdprScene/btnAgree", "wait 0.5", "msg AdaptManager AdaptReceiveString 12|KR|Me");
        Assert.Contains("MultiMatchPopup/imgPopup/lblName1 \"Me\"", Player.Screen());
        // lblWaiting stays hidden until message 13. Message 14 then makes the game send a map
        // index of 1 or 2, followed by zeros.
        Assert.False(Shown("UIRoot/MultiMatchPopup/imgPopup/lblWaiting"));
        Run("msg AdaptManager AdaptReceive 13");
        Assert.True(Shown("UIRoot/MultiMatchPopup/imgPopup/lblWaiting"));
        string log = Run("msg AdaptManager AdaptReceive 14");
        Assert.Matches(@"AdaptSend\(GAME_MAPINDEX, [12], 0, 0\)", log);

        // Map 2 in message 15 loads level2, shows the rival's name and US flag, and places the
        // player's car at z 5. Two seconds on, the count shows 3.
        Run("msg AdaptManager AdaptReceiveString 15|KR|Me|US|Rival|2");
        Assert.Contains("MultiMatchPopup/imgPopup/lblName2 \"Rival\"", Player.Screen());
        Assert.Equal("Sprites/flag/US", Sprite("UIRoot/MultiMatchPopup/imgPopup/imgFlag2"));
        log = Run("wait 2");
        Assert.Contains("level2", log);
        Assert.Contains("MultiStartPopup/lblCount \"3\"", Player.Screen());
        Assert.Equal(5f, GameObject.Find("PlayerCar").transform.position.z);
        // After 3.5 s more the count popup is gone, the round timer reads 59 and the first
        // GAME_CROSSDATA goes out with carIndex 0 and length 0.
        log = Run("wait 3.5");
        Assert.False(Shown("UIRoot/MultiStartPopup"));
        Assert.Contains("GameView/lblTimer \"59\"", Player.Screen());
        Assert.Contains("AdaptSendString(GAME_CROSSDATA, {\"carIndex\":0,\"length\":0,", log);
    }

    [Fact]
    public void TheRivalsSamplesMoveTheGhostParkingFirstWinsTheRivalsClearFirstOrLosingAllLivesLoses()
    {
        StartRound("1");
        // The rival's samples carry -1 for both the clear and game-over frames. After 0.8 s the
        // ghost must stand at z -12, to two decimal places.
        Run("msg AdaptManager AdaptReceiveString 16|{\"carIndex\":1,\"length\":0,\"gameClearFrame\":-1,\"gameOverFrame\":-1,"
            + "\"listPosition\":[{\"x\":0.0,\"y\":0.0,\"z\":-150.0},{\"x\":0.0,\"y\":0.0,\"z\":-140.0},{\"x\":0.0,\"y\":0.0,\"z\":-120.0}],"
            + "\"listEulerAngles\":[{\"x\":0.0,\"y\":0.0,\"z\":0.0},{\"x\":0.0,\"y\":0.0,\"z\":0.0},{\"x\":0.0,\"y\":0.0,\"z\":0.0}]}", "wait 0.8");
        Assert.Equal(-12f, Ghost().z, 2);
        // Parking first wins. CROSSDATA gets a clear frame, ACHIEVEMENTS_RECODE and
        // LEADERBOARD_RECODE 1, 1, 0 are sent, score[0] becomes 1, and gold is 710.
        string log = Park();
        Assert.Matches("GAME_CROSSDATA, \\{\"carIndex\":0,\"length\":\\d+,\"gameClearFrame\":\\d+,", log);
        Assert.Contains("ACHIEVEMENTS_RECODE", log);
        Assert.Contains("LEADERBOARD_RECODE, 1, 1, 0", log);
        Assert.Equal(1, MainManager.Instance.GetUserInfo().score[0]);
        Assert.Equal(500 + 10 + 200, MainManager.Instance.GetUserGold());   // the coin on the way and the reward
        string screen = Player.Screen();
        Assert.Contains("imgPanel1/lblName1 \"Me\"", screen);
        Assert.Contains("imgPanel1/imgReward1/lblReward1 \"200\"", screen);
        Assert.Contains("imgPanel2/lblName2 \"Rival\"", screen);
        Assert.Equal("Sprites/flag/KR", Sprite(Result + "imgPanel1/imgFlag1"));
        Assert.Equal("Sprites/flag/US", Sprite(Result + "imgPanel2/imgFlag2"));
        Assert.Equal("Sprites/01_ingame/result/result_text_multi_win", Sprite(Result + "imgPanel1/imgResult1"));

        // The rival's clear frame comes first.
        Run("tap UIRoot/GameResultPopup/pnlBtns/btnExit", "wait 3");
        StartRound("1", false);
        // A rival clear frame of 2 is expected to mean a loss with no reward panel, and score[0]
        // stays at 1.
        Run("msg AdaptManager AdaptReceiveString 16|{\"carIndex\":1,\"length\":0,\"gameClearFrame\":2,\"gameOverFrame\":-1,"
            + "\"listPosition\":[{\"x\":0.0,\"y\":0.0,\"z\":-150.0}],\"listEulerAngles\":[{\"x\":0.0,\"y\":0.0,\"z\":0.0}]}", "wait 1");
        Assert.Equal("Sprites/01_ingame/result/result_text_multi_lose", Sprite(Result + "imgPanel1/imgResult1"));
        Assert.False(Shown(Result + "imgPanel1/imgReward1"));
        Assert.Equal(1, MainManager.Instance.GetUserInfo().score[0]);

        // Two crashes into the back wall in reverse.
        Run("tap UIRoot/GameResultPopup/pnlBtns/btnExit", "wait 3");
        StartRound("1", false);
        // Backs up with 32 for 1.5 s, pulls away with -96, then backs up again. Two wall crashes
        // end the round with a game-over frame and clear frame -1.
        log = Run("down UIRoot/GameView/btnGear 0 32", "up UIRoot/GameView/btnGear 0 32", "down " + Accel, "wait 1.5", "up " + Accel,
            "down UIRoot/GameView/btnGear 0 -96", "up UIRoot/GameView/btnGear 0 -96", "down " + Accel, "wait 0.5", "up " + Accel,
            "down UIRoot/GameView/btnGear 0 32", "up UIRoot/GameView/btnGear 0 32", "down " + Accel, "wait 1.5", "up " + Accel);
        Assert.Matches("GAME_CROSSDATA, \\{\"carIndex\":0,\"length\":\\d+,\"gameClearFrame\":-1,\"gameOverFrame\":\\d+,", log);
        Assert.Equal("Sprites/01_ingame/result/result_text_multi_lose", Sprite(Result + "imgPanel1/imgResult1"));
        Assert.Equal(1, MainManager.Instance.GetUserInfo().score[0]);
    }

    [Fact]
    public void RetryAsksForARematchAndBothWishesStartItWhileDisconnectsEndTheRoundAndDisableRematch()
    {
        StartRound("1");
        Park();
        // Retry sends only GAME_REMATCH and disables itself. Message 17 then shows the
        // MULTI_REMATCH toast and sends GAME_START_REMATCH.
        string log = Run("tap UIRoot/GameResultPopup/pnlBtns/btnRetry");
        Assert.Contains("AdaptSend(GAME_REMATCH, 0, 0, 0)", log);
        Assert.DoesNotContain("GAME_START_REMATCH", log);
        Assert.Contains("btnRetry [button, not interactable]", Player.Screen());
        log = Run("msg AdaptManager AdaptReceive 17");
        Assert.Contains("TOAST, " + TextManager.Instance.GetText(TextList.MULTI_REMATCH), log);
        Assert.Contains("AdaptSend(GAME_START_REMATCH, 0, 0, 0)", log);

        // The platform starts the rematch; then the own connection is lost: a loss.
        Run("msg AdaptManager AdaptReceiveString 15|KR|Me|US|Rival|1", "wait 4");
        // The rematch on map 1 starts after the count-down, so the timer reads in the fifties.
        Assert.False(Shown("UIRoot/GameResultPopup"));
        Assert.Matches("GameView/lblTimer \"5\\d\"", Player.Screen());
        // Message 18 shows the MULTI_CONNECTLOST toast, sends GAME_EXIT and counts as a loss with
        // Retry disabled.
        log = Run("msg AdaptManager AdaptReceive 18");
        Assert.Contains("TOAST, " + TextManager.Instance.GetText(TextList.MULTI_CONNECTLOST), log);
        Assert.Contains("AdaptSend(GAME_EXIT, 0, 0, 0)", log);
        Assert.Equal("Sprites/01_ingame/result/result_text_multi_lose", Sprite(Result + "imgPanel1/imgResult1"));
        Assert.Contains("btnRetry [button, not interactable]", Player.Screen());

        // The rival left: a win.
        Run("tap UIRoot/GameResultPopup/pnlBtns/btnExit", "wait 3");
        StartRound("2", false);
        // Message 19 shows the MULTI_LEFTROOM toast and counts as a win, again with Retry
        // disabled.
        log = Run("msg AdaptManager AdaptReceive 19");
        Assert.Contains("TOAST, " + TextManager.Instance.GetText(TextList.MULTI_LEFTROOM), log);
        Assert.Contains("AdaptSend(GAME_EXIT, 0, 0, 0)", log);
        Assert.Equal("Sprites/01_ingame/result/result_text_multi_win", Sprite(Result + "imgPanel1/imgResult1"));
        Assert.Contains("btnRetry [button, not interactable]", Player.Screen());
    }

    [Fact]
    public void APracticeRoundGivesANamedRivalWhoseRecordedRunReplaysAndWinsWithoutRematchAndExitGoesToTheMenu()
    {
        Launch();
        Run("wait 4", "tap UIRoot/GdprScene/btnAgree", "wait 0.5", "msg AdaptManager AdaptReceiveString 12|KR|Me",
            "msg AdaptManager AdaptReceiveString 15|KR|Me|US|Rival|-1");
        string rival = GameObject.Find("UIRoot/MultiMatchPopup/imgPopup/lblName2").GetComponent<Text>().text;
        Assert.Matches("^(Driver|Racer|Parker|Cruiser)\\d+$", rival);
        string log = Run("wait 5");
        Assert.Matches("level[12]", log);
        Vector3 start = Ghost();
        Run("wait 2");
        Assert.NotEqual(start, Ghost());

        // Twelve seconds after message 15 the replayed rival has parked, so the idle player loses.
        // Retry is disabled and Exit leads to the main view.
        Run("wait 5");
        string screen = Player.Screen();
        Assert.Contains("imgPanel2/lblName2 \"" + rival + "\"", screen);
        Assert.Equal("Sprites/01_ingame/result/result_text_multi_lose", Sprite(Result + "imgPanel1/imgResult1"));
        Assert.Contains("btnRetry [button, not interactable]", screen);
        Run("tap UIRoot/GameResultPopup/pnlBtns/btnExit", "wait 3");
        Assert.True(Shown("UIRoot/MainView"));
    }
}
