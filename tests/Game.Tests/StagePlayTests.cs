/*
 * Plays single-player stages through the same taps a player would make. Play unlocks the earlier
 * stages with ClearStage, refreshes the list and taps into the stage, dismissing the tutorial that
 * stages 1 and 3 show. Gear, Drive, Park and BackIntoTheWall are the lever drags and pedal holds
 * the tests chain. Their timings are tied to each level's layout, so a change in car speed or
 * level shape shifts them. The tests cover winning, retry and next, the last stage, crashes and
 * continues, items and pickups, pause settings, camera views and level props.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class StagePlayTests : PlayerFixture
{
    const string View = "UIRoot/GameView/";
    const string Result = "UIRoot/GameResultPopup/";

    public StagePlayTests()
    {
        Launch();
        Run("wait 4", "tap UIRoot/GdprScene/btnAgree", "wait 0.5");
    }

    string Save => File.ReadAllText(Path.Combine(DataPath, "UserInfo.json"));
    /// <summary>
    /// The car is looked up on every access, so it follows whichever car the current stage built.
    /// </summary>
    static Transform Car => GameObject.Find("Player").transform.GetChild(0);
    static GameView GameView => UIManager.Instance.GetView<GameView>();

    /// <summary>Opens the stages before it, taps the stage in the list and gets through its popups.</summary>
    void Play(int stage)
    {
        // Clearing each earlier stage with 1 star unlocks the target. Refresh_ItemList is called
        // so the scroll list shows the new button before it is tapped.
        for (int i = 1; i < stage; i++) MainManager.Instance.ClearStage(i, 1);
        UIManager.Instance.GetView<MainView>().Refresh_ItemList();
        Run("tap UIRoot/MainView/imgBg/ScrollList/StageItem" + stage, "wait 2");
        // In these tests only stages 1 and 3 open a tutorial popup, and tapping its background
        // dismisses it.
        if (stage == 1 || stage == 3) Run("tap UIRoot/TutorialPopup/btnBg");
        Run("wait 0.1");
    }

    /// <summary>
    /// The slot is the vertical drag offset on btnGear. The tests use 32, -96 and 96;
    /// BackIntoTheWall pairs -96 with pulling away and 32 with backing in.
    /// </summary>
    void Gear(int slot) => Run("down " + View + "btnGear 0 " + slot, "up " + View + "btnGear 0 " + slot);
    void Drive(float seconds) => Run("down " + View + "btnBreakAccel/imgAccel", "wait " + seconds, "up " + View + "btnBreakAccel/imgAccel");
    /// <summary>
    /// Brakes, moves the lever to 96 and waits. The brake is left held, so callers that drive on
    /// afterwards first send an up on imgBreak.
    /// </summary>
    void Park() { Run("down " + View + "btnBreakAccel/imgBreak", "wait 0.5"); Gear(96); Run("wait 0.2"); }
    /// <summary>Pulls forward off the back wall of stage 1 and reverses into it again.</summary>
    void BackIntoTheWall()
    {
        Gear(-96);
        Drive(0.5f);
        Run("down " + View + "btnBreakAccel/imgBreak", "wait 0.5");
        Gear(32);
        Drive(1.5f);
    }

    /// <summary>
    /// Counts the active Image components under pnlLife. The tests read this as lives: 1 after one
    /// crash, 2 after a continue.
    /// </summary>
    int LivesShown() => GameObject.Find(View + "pnlParkingInfo/pnlLife").GetComponentsInChildren<UnityEngine.UI.Image>().Length;

    [Fact]
    public void ParkingOnTheSpotWinsTheStageWithItsStarsAndOpensTheNext()
    {
        Play(1);
        Vector3 start = Car.position;
        Run("down " + View + "btnBreakAccel/imgAccel", "wait 1");
        // Holding the accelerator alone for a second must move the car more than 2 units forward
        // in z and show the direction marker.
        Assert.True(Car.position.z > start.z + 2);
        Assert.True(Shown(View + "objDirection"));
        // Dragging btnHand from (100, 0) to (0, 100) and back steers, so the car's yaw leaves 0.
        Run("down " + View + "btnHand 100 0", "drag " + View + "btnHand 0 100", "wait 0.2", "drag " + View + "btnHand 100 0", "up " + View + "btnHand 100 0");
        Assert.NotEqual(0f, Car.eulerAngles.y);
        Run("wait 1.6", "up " + View + "btnBreakAccel/imgAccel");
        Park();

        // A clean park shows the third star and an item reward and writes [3] to starList. After 3
        // s the star animation has settled at scale one.
        Assert.True(Shown(Result + "pnlStage_Win/imgStar3"));
        Assert.True(Shown(Result + "pnlReward/pnlItem"));
        Assert.Contains("\"starList\":[3]", Save);
        Run("wait 3");
        Assert.Equal(Vector3.one, GameObject.Find(Result + "pnlStage_Win/imgStar3").transform.localScale);
        Assert.True(Shown(Result + "pnlRewardBtn/btnVideoReward"));
        Run("tap " + Result + "pnlBtns/btnExit", "wait 0.2");
        // Exit returns to the list, where stage 2 is now a button.
        Assert.Contains("ScrollList/StageItem2 [button]", Player.Screen());
    }

    [Fact]
    public void TheResultLeadsOnAndTheReviewQuestionComesAtItsStage()
    {
        Play(1);
        // Only the car's nose is in the bay: braking in P there does not park.
        Drive(2.1f);
        Park();
        // With only the nose in, no result popup appears and the counter stays at 0 / 1.
        Assert.False(Shown(Result));
        Assert.Contains("lblMission \"0 / 1\"", Player.Screen());
        // Releases the brake Park left held, then moves in with -96 for 1.2 s and parks, which
        // brings up the result with Retry.
        Run("up " + View + "btnBreakAccel/imgBreak");
        Gear(-96);
        Drive(1.2f);
        Park();
        // Retry reloads stage 1 with its tutorial, and the counter starts again at 0 / 1.
        Run("tap " + Result + "pnlBtns/btnRetry", "wait 2", "tap UIRoot/TutorialPopup/btnBg");
        Assert.False(Shown(Result));
        Assert.Contains("lblMission \"0 / 1\"", Player.Screen());

        // 2.6 s from the start reaches the bay. Next then loads level2 as a clone, which is parked
        // by driving with 32 for 4.6 s.
        Drive(2.6f);
        Park();
        Run("tap " + Result + "pnlBtns/btnNext", "wait 2");
        Assert.True(Shown("GameRoot/level2(Clone)"));
        Gear(32);
        Drive(4.6f);
        Park();
        Run("tap " + Result + "pnlBtns/btnExit");
        // Leaving after stage 2 asks the review question, the point at which RulesTests finds the
        // review popup allowed. Answering yes sends REVIEW, and no FULLAD has appeared anywhere in
        // the log yet.
        Assert.Contains("lblText \"" + TextManager.Instance.GetText(TextList.REVIEW) + "\"", Player.Screen());
        string log = Run("tap UIRoot/MessagePopup/imgPopup/btnYes", "wait 0.5");
        Assert.Contains("platform: AdaptSendString(REVIEW", log);
        Assert.True(Shown("UIRoot/MainView"));
        Assert.DoesNotContain("FULLAD", string.Join("\n", Engine.Log));

        // With the review answered, leaving stage 1 through pause and confirming does send FULLAD.
        Run("tap UIRoot/MainView/imgBg/ScrollList/StageItem1", "wait 2", "tap UIRoot/TutorialPopup/btnBg");
        log = Run("tap " + View + "pnlBtns/btnPause", "tap UIRoot/GamePausePopup/imgPopup/btnExit", "tap UIRoot/MessagePopup/imgPopup/btnYes", "wait 0.5");
        Assert.Contains("platform: AdaptSend(FULLAD", log);
        Assert.True(Shown("UIRoot/MainView"));
    }

    [Fact]
    public void NextOnTheLastStageLeadsBackToTheStageList()
    {
        // Stage 5 is the last. Next after the win brings a message popup, and answering No returns
        // to the list with stage 5 still a button.
        Play(5);
        Drive(2.5f);
        Park();
        Run("up " + View + "btnBreakAccel/imgBreak");
        Gear(-96);
        Drive(1.6f);
        Park();
        Run("wait 3", "tap " + Result + "pnlBtns/btnNext", "wait 1", "tap UIRoot/MessagePopup/imgPopup/btnNo", "wait 1");
        Assert.Contains("ScrollList/StageItem5 [button]", Player.Screen());
    }

    [Fact]
    public void CrashesCostLivesAndTheFailPopupOffersAContinueForGold()
    {
        Play(1);
        // Backing up from the start for 1.2 s hits the back wall once. The test expects one crash,
        // one life image, a crash particle, and the car almost stopped (speed under 0.5).
        Gear(32);
        Drive(1.2f);
        Assert.Equal(1, GameView.GetCrashCount());
        Assert.Equal(1, LivesShown());
        Assert.NotNull(GameObject.Find("Particle_Crash(Clone)"));
        Assert.True(Car.GetComponent<Rigidbody>().velocity.magnitude < 0.5f);

        // A second crash ends the stage. The lose panel shows 0 / 1 and a continue at 100, which
        // leaves 400 of 500 gold, restores 2 lives and sets time running again.
        BackIntoTheWall();
        Assert.Equal("0 / 1", GameObject.Find(Result + "pnlStage_Lose/lblMission").GetComponent<UnityEngine.UI.Text>().text);
        Assert.Contains("lblContinue \"100\"", Player.Screen());
        Run("tap " + Result + "pnlBtns/btnContinue");
        Assert.Equal(400, MainManager.Instance.GetUserGold());
        Assert.Equal(2, LivesShown());
        Assert.Equal(1f, Time.timeScale);

        // With gold down to 0, two more crashes use up the lives. The next continue, at 200 by
        // ContinueGold(1), cannot be paid, so the shop opens, and closing it returns to the lose
        // panel.
        MainManager.Instance.AddGold(-400);
        BackIntoTheWall();
        BackIntoTheWall();
        Run("tap " + Result + "pnlBtns/btnContinue");
        Assert.True(Shown("UIRoot/ShopPopup"));
        Run("tap UIRoot/ShopPopup/imgPopup/btnClose");
        Assert.True(Shown(Result + "pnlStage_Lose"));
    }

    [Fact]
    public void ItemsShieldTheCarAndPickUpsPayHealAndLightTheStar()
    {
        MainManager.Instance.AddItem(0, 3);
        Play(1);
        // Three taps use all three items, after which the button is not interactable. Half a
        // second later the third timer reads 9.
        Run("tap " + View + "pnlBtns/btnItem", "tap " + View + "pnlBtns/btnItem", "tap " + View + "pnlBtns/btnItem");
        Assert.Contains("btnItem [button, not interactable]", Player.Screen());
        Run("wait 0.5");
        Assert.Contains("imgItemTimer3/lblTime \"9\"", Player.Screen());
        Gear(32);
        // While the items run, backing into the wall adds no crash. After 30 s the effect is over
        // and the next wall hit counts.
        Drive(1.2f);
        Assert.Equal(0, GameView.GetCrashCount());
        Run("wait 30");
        BackIntoTheWall();
        Assert.Equal(1, GameView.GetCrashCount());

        // Driving forward 2.6 s from the wall picks up the stage coin: gold rises by stageCoin,
        // stageGoldList becomes [1], the crash count resets to 0 and the star lights.
        int gold = MainManager.Instance.GetUserGold();
        Gear(-96);
        Drive(2.6f);
        Assert.Equal(gold + Consts.MetaInfo.stageCoin, MainManager.Instance.GetUserGold());
        Assert.Contains("\"stageGoldList\":[1]", Save);
        Assert.Equal(0, GameView.GetCrashCount());
        Assert.True(Shown(View + "pnlParkingInfo/pnlLife/star/imgOn"));

        // btnWudi sets isWudi, moves the Object root to layer 14, attaches a shield to the car and
        // hides itself.
        Run("tap " + View + "btnWudi");
        Assert.True(ADS_Center.Instance.isWudi);
        Assert.Equal(14, GameObject.Find("Object").layer);
        Assert.NotNull(Car.Find("Shield(Clone)"));
        Assert.False(Shown(View + "btnWudi"));
    }

    [Fact]
    public void WithNoItemTheItemButtonOpensTheShopWithTheGameFrozen()
    {
        Play(1);
        // With no items, the item button opens the shop, and timeScale stays at 0 until the shop
        // is closed.
        Run("tap " + View + "pnlBtns/btnItem");
        Assert.True(Shown("UIRoot/ShopPopup"));
        Assert.Equal(0f, Time.timeScale);
        Run("tap UIRoot/ShopPopup/imgPopup/btnClose");
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void PauseFreezesAsksBeforeLeavingAndSavesTheSettings()
    {
        Play(1);
        // Pause sets timeScale to 0. Retry and Exit each ask through MessagePopup first, and No
        // leaves the pause popup open.
        Run("tap " + View + "pnlBtns/btnPause");
        Assert.Equal(0f, Time.timeScale);
        Run("tap UIRoot/GamePausePopup/imgPopup/btnRetry");
        Assert.Contains("lblText \"" + TextManager.Instance.GetText(TextList.GAME_RESTART) + "\"", Player.Screen());
        Run("tap UIRoot/MessagePopup/imgPopup/btnNo", "tap UIRoot/GamePausePopup/imgPopup/btnExit");
        Assert.Contains("lblText \"" + TextManager.Instance.GetText(TextList.GAME_END) + "\"", Player.Screen());
        // The sound switch and control toggle are written to HardWareInfo.json at once, before Yes
        // closes the popup. After Yes, controlType 1 places pnlBtns at x 585.
        Run("tap UIRoot/MessagePopup/imgPopup/btnNo", "tap UIRoot/GamePausePopup/imgPopup/btnBgm", "tap UIRoot/GamePausePopup/imgPopup/TogglePanel/Toggle2");
        string hard = File.ReadAllText(Path.Combine(DataPath, "HardWareInfo.json"));
        Assert.Contains("\"sound_bgm\":false", hard);
        Assert.Contains("\"controlType\":1", hard);
        Run("tap UIRoot/GamePausePopup/imgPopup/btnYes");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(585f, GameObject.Find(View + "pnlBtns").transform.localPosition.x);

        // Escape reopens pause with Toggle2 on, matching the saved setting. Toggle1 writes
        // controlType 0, and a second Escape closes the popup.
        Run("key Escape");
        Assert.Contains("TogglePanel/Toggle1 [toggle off]", Player.Screen());
        Assert.Contains("TogglePanel/Toggle2 [toggle on]", Player.Screen());
        Assert.Contains("\"controlType\":1", File.ReadAllText(Path.Combine(DataPath, "HardWareInfo.json")));
        Run("tap UIRoot/GamePausePopup/imgPopup/TogglePanel/Toggle1");
        Assert.Contains("\"controlType\":0", File.ReadAllText(Path.Combine(DataPath, "HardWareInfo.json")));
        Run("key Escape");
        Assert.False(Shown("UIRoot/GamePausePopup"));
    }

    [Fact]
    public void TheCameraButtonCyclesTheViewsAndTheMirrorsAndTutorialFollow()
    {
        Play(1);
        Assert.True(Shown(View + "pnlTutorial/imgTutoPointer"));
        // Three camera taps reach the view with the front image, all three mirrors and a
        // LeftCamera. The back camera's projection is compared at element [1,1] with a plain
        // perspective matrix built from its own settings.
        Run("tap " + View + "pnlBtns/btnCamera", "tap " + View + "pnlBtns/btnCamera", "tap " + View + "pnlBtns/btnCamera");
        Assert.True(Shown(View + "imgFront") && Shown(View + "leftMirror") && Shown(View + "rightMirror") && Shown(View + "backMirror"));
        Assert.NotNull(GameObject.Find("LeftCamera"));
        Camera back = GameObject.Find("BackCamera").GetComponent<Camera>();
        Assert.Equal(Matrix4x4.Perspective(back.fieldOfView, back.aspect, back.nearClipPlane, back.farClipPlane)[1, 1], back.projectionMatrix[1, 1]);
        // A fourth tap hides the front image and the back mirror. Moving the lever to 32 brings
        // the back mirror back, and the tutorial pointer is gone once the stage is parked.
        Run("tap " + View + "pnlBtns/btnCamera");
        Assert.False(Shown(View + "imgFront") || Shown(View + "backMirror"));
        Gear(32);
        Assert.True(Shown(View + "backMirror"));
        Gear(-96);
        Drive(2.6f);
        Park();
        Assert.False(Shown(View + "pnlTutorial/imgTutoPointer"));
    }

    [Fact]
    public void LevelPartsReactToTheCar()
    {
        // In stage 2 the Arrow object is removed after 2 s of driving with 32.
        Play(2);
        Assert.NotNull(GameObject.Find("Arrow"));
        Gear(32);
        Drive(2f);
        Assert.Null(GameObject.Find("Arrow"));

        // Leaves through pause and confirm so the next Play starts from the stage list.
        Run("key Escape", "tap UIRoot/GamePausePopup/imgPopup/btnExit", "tap UIRoot/MessagePopup/imgPopup/btnYes", "wait 0.5");
        Play(3);
        Run("down " + View + "btnBreakAccel/imgAccel", "wait 1.6");
        // In stage 3 the Gate's isOpen is true at 1.6 s and false 1.9 s later. The Cone is on
        // layer HitEndObject then and gone after another 2.1 s.
        Assert.True(GameObject.Find("Gate").GetComponent<Animator>().GetBool("isOpen"));
        Run("wait 1.9");
        Assert.False(GameObject.Find("Gate").GetComponent<Animator>().GetBool("isOpen"));
        Assert.Equal(LayerMask.NameToLayer("HitEndObject"), GameObject.Find("Cone").layer);
        Run("wait 2.1");
        Assert.Null(GameObject.Find("Cone"));

        Run("key Escape", "tap UIRoot/GamePausePopup/imgPopup/btnExit", "tap UIRoot/MessagePopup/imgPopup/btnYes", "wait 0.5");
        Play(4);
        // In stage 4 the Cart and PatrolCar must both have moved on their own within a second.
        Vector3 cart = GameObject.Find("Cart").transform.position, patrol = GameObject.Find("PatrolCar").transform.position;
        Run("wait 1");
        Assert.NotEqual(cart, GameObject.Find("Cart").transform.position);
        Assert.NotEqual(patrol, GameObject.Find("PatrolCar").transform.position);
    }
}
