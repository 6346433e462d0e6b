/*
 * Plays the challenge mode through the player's text commands and checks its rules: the walled
 * field with three free bays and parked cars, the timer starting after the camera popup, parking
 * that sends the car back and counts, the result and save at time-out, and the no-time video. The
 * constructor brings each test to the start of a round, and the tests steer with pointer commands
 * on GameView's accelerator, brake, wheel and gear buttons. ParkInNearestFreeBay leaves the car in
 * P with the brake held, which BackToDrive undoes before another parking.
 */
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class ChallengeTests : PlayerFixture
{
    const string View = "UIRoot/GameView/";

    // The challenge map: a lane along z at x 15 from the start at z -10, bays on both sides of it.
    static readonly Vector3 Start = new Vector3(15, 0, -10);

    /// <summary>
    /// Wait 4 reaches the consent screen, and agreeing then tapping the challenge button opens a
    /// round with the camera popup up.
    /// </summary>
    public ChallengeTests()
    {
        Launch();
        Run("wait 4", "tap UIRoot/GdprScene/btnAgree", "wait 0.5", "tap UIRoot/MainView/imgBg/imgSide_r/btnChallenge_r", "wait 0.5");
    }

    static Transform Root(string name) => GameObject.Find("GameRoot/" + name).transform;

    static Transform Car => Root("Player").GetChild(0);

    static int Timer() => int.Parse(Regex.Match(Player.Screen(), "lblTimer \"(\\d+)\"").Groups[1].Value);

    /// <summary>
    /// Drives down the lane, stops a turning circle short of the nearest free bay, turns into it at full lock, brakes
    /// and shifts to P, and turns the wheel back. Returns where the bay is.
    /// </summary>
    Vector3 ParkInNearestFreeBay()
    {
        // Nearest means lowest z, since the car starts at z -10 heading up the lane.
        Vector3 bay = Root("MissionObject").Cast<Transform>().OrderBy(s => s.position.z).First().position;
        // 6 u/s² up to 8 u/s (3.9 t² u with braking at 20 u/s² before then), then 8 u/s; full lock turns 12° a unit,
        // a quarter turn on a circle of 4.77 u.
        float d = bay.z - 4.77f - Car.position.z;
        // For a bay at z 5: d = 5 - 4.77 + 10 = 10.23, beyond 6.93, so 4/3 s to reach 8 u/s plus
        // 3.3 / 8 s, a hold of 1.75 s.
        float accel = d < 6.93f ? (float)System.Math.Sqrt(d / 3.9f) : 4f / 3 + (d - 6.93f) / 8;
        Run("down " + View + "btnBreakAccel/imgAccel", "wait " + accel.ToString("0.00", CultureInfo.InvariantCulture),
            "up " + View + "btnBreakAccel/imgAccel", "down " + View + "btnBreakAccel/imgBreak", "wait 0.6", "up " + View + "btnBreakAccel/imgBreak");
        // Bays left of the lane (x under 15) turn the wheel one way, bays on the right the other.
        int side = bay.x < Start.x ? 100 : -100;
        // Points on a circle of radius 100 round btnHand in quarter steps from 100 0, one and a
        // half turns, the direction set by side.
        string[] lockPoints = { "0 " + side, "-100 0", "0 " + -side, "100 0", "0 " + side, "-100 0" };
        Run("down " + View + "btnHand 100 0");
        foreach (string point in lockPoints) Run("drag " + View + "btnHand " + point);
        // 1.39 s covers 3.9 × 1.39² ≈ 7.5 u, the quarter circle of radius 4.77; the brake stays
        // held while the gear is dragged down to P.
        Run("down " + View + "btnBreakAccel/imgAccel", "wait 1.39", "up " + View + "btnBreakAccel/imgAccel",
            "down " + View + "btnBreakAccel/imgBreak", "wait 0.6", "down " + View + "btnGear 0 96", "up " + View + "btnGear 0 96", "wait 0.1");
        // Walks the same points back, skipping the one already reached and ending at 100 0, to
        // centre the wheel.
        foreach (string point in lockPoints.Reverse().Skip(1).Append("100 0")) Run("drag " + View + "btnHand " + point);
        Run("up " + View + "btnHand");
        return bay;
    }

    /// <summary>
    /// Releases the brake that ParkInNearestFreeBay leaves held and drags the gear up out of P.
    /// </summary>
    void BackToDrive() => Run("up " + View + "btnBreakAccel/imgBreak", "down " + View + "btnGear 0 -96", "up " + View + "btnGear 0 -96");

    [Fact]
    public void TheFieldIsWalledThreeBaysHoldParkedCarsAndTheTimerRunsAfterThePopup()
    {
        Assert.True(Shown("UIRoot/CameraMovePopup"));
        Assert.Contains("lblTimer \"0\"", Player.Screen());
        Assert.Equal(4, Root("Plane").childCount);
        // A 2x2 block of tiles: 8 edge walls and 4 outer corner posts, all solid.
        Transform deco = Root("Deco");
        Assert.Equal(12, deco.childCount);
        Assert.All(deco.Cast<Transform>(), d => Assert.False(d.GetComponent<BoxCollider>().isTrigger));
        Assert.Equal(8, deco.Cast<Transform>().Count(d => d.name.StartsWith("deco_1")));

        Assert.Equal(3, Root("MissionObject").childCount);
        var parked = Root("Object").Cast<Transform>().Where(o => o.name.StartsWith("ObjCar_")).ToList();
        Assert.Equal(3, parked.Count);
        foreach (Transform car in parked)
        {
            // Parked cars stand 3.5 to either side of the lane at x 15, never on a free bay.
            Assert.Contains(car.position.x, new[] { 11.5f, 18.5f });
            Assert.DoesNotContain(Root("MissionObject").Cast<Transform>(), s => s.position == car.position);
        }

        Run("wait 2.5");
        Assert.False(Shown("UIRoot/CameraMovePopup"));
        int t = Timer();
        // A range, as the round's start time is not exact; ten seconds later the timer must be
        // down by exactly 10.
        Assert.InRange(t, 26, 29);
        Run("wait 10");
        Assert.Equal(t - 10, Timer());
    }

    [Fact]
    public void ParkingInAFreeBayLeavesTheCarThereSendsThePlayerBackAndCountsOne()
    {
        Run("wait 2.5");
        Vector3 bay = ParkInNearestFreeBay();
        Assert.Equal(2, Root("MissionObject").childCount);
        Assert.Contains("lblMission \"1\"", Player.Screen());
        Assert.Equal(Start, Car.position);
        Transform copy = Root("Object").Cast<Transform>().Single(o => o.name.StartsWith("Car_01"));
        Assert.InRange((bay - copy.position).magnitude, 0f, 2f);
    }

    [Fact]
    public void WhenTimeRunsOutTheResultPaysTheCountSavesTheScoreAndRetryOrExitFollow()
    {
        Run("wait 2.5");
        ParkInNearestFreeBay();
        BackToDrive();
        ParkInNearestFreeBay();
        Assert.Contains("lblMission \"2\"", Player.Screen());

        // 30 s outlasts the rest of the timer, so the result popup is up.
        string log = Run("wait 30");
        string screen = Player.Screen();
        Assert.Contains("GameResultPopup/pnlChallenge/lblChallenge \"2\"", screen);
        // Two parkings pay (1 + 2) * challengeReward: the popup counts the gold up from 500.
        Assert.Contains("GameResultPopup/imgPopup/imgGold/lblGold \"530\"", screen);
        string save = File.ReadAllText(Path.Combine(DataPath, "UserInfo.json"));
        Assert.Contains("\"gold\":530", save);
        Assert.Contains("\"score\":[0,2]", save);
        Assert.Contains("platform: AdaptSend(ACHIEVEMENTS_RECODE, 14, 100, 0)", log);
        Assert.Contains("platform: AdaptSend(ACHIEVEMENTS_RECODE, 19, 2, 0)", log);
        Assert.Contains("platform: AdaptSend(LEADERBOARD_RECODE, 2, 2, 0)", log);

        // Retry starts a fresh round: popup, three bays and a zeroed count.
        Run("tap UIRoot/GameResultPopup/pnlBtns/btnRetry", "wait 0.5");
        Assert.True(Shown("UIRoot/CameraMovePopup"));
        Assert.Equal(3, Root("MissionObject").childCount);
        Assert.Contains("lblMission \"0\"", Player.Screen());

        // This round parks nothing, so the menu still shows 530 gold.
        Run("wait 35", "tap UIRoot/GameResultPopup/pnlBtns/btnExit", "wait 1");
        Assert.True(Shown("UIRoot/MainView"));
        Assert.Contains("lblGold \"530\"", Player.Screen());
    }

    [Fact]
    public void TheNoTimeVideoStopsTheTimerForTheRound()
    {
        Run("wait 4.5");
        Assert.True(Shown(View + "btnNoTime"));
        // 40 s is longer than a whole round, yet no result popup comes because the watched video
        // stopped the timer.
        string log = Run("tap " + View + "btnNoTime", "wait 40");
        Assert.Contains("CytarenSdk: reward video watched", log);
        Assert.False(Shown(View + "btnNoTime"));
        Assert.False(Shown("UIRoot/GameResultPopup"));
        Assert.True(Shown("UIRoot/GameView"));
        Assert.Equal(3, Root("MissionObject").childCount);
    }
}
