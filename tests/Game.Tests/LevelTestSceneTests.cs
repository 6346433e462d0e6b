/*
 * Launches the LevelTest scene and checks that, a tenth of a second in, the hand-placed objects
 * have been replaced by prefab copies. Each copy must sit at its set local position, rotation and
 * scale, the cart must carry its tuned movement values, and both the UI and tracking cameras must
 * exist. It then drives the car over the same taps a player would use and expects the single spot
 * to be consumed, the mission count to read one of one and the result popup to open.
 */
using UnityEngine;
using Xunit;

public class LevelTestSceneTests : PlayerFixture
{
    /// <summary>
    /// Finds the object by hierarchy path and compares x, y and z of position, Euler rotation and
    /// scale, each rounded to one decimal place. So 90.04 passes for 90 but 90.06 does not. A path
    /// that finds nothing throws on .transform rather than failing an assertion.
    /// </summary>
    static void AssertPlaced(string path, Vector3 position, Vector3 rotation, Vector3 scale)
    {
        Transform t = GameObject.Find(path).transform;
        for (int i = 0; i < 3; i++)
        {
            Assert.Equal(position[i], t.localPosition[i], 1);
            Assert.Equal(rotation[i], t.localEulerAngles[i], 1);
            Assert.Equal(scale[i], t.localScale[i], 1);
        }
    }

    [Fact]
    public void TheControllerRebuildsThePlacedLevelMakesTheCamerasAndTheCarParksOnTheSpot()
    {
        Launch("Scene/LevelTest");
        // Captured before any frame runs, so that after the wait the null comparison shows this
        // exact object was destroyed. Unity's overloaded == reports a destroyed object as null.
        GameObject placedCart = GameObject.Find("GameRoot/Object/Cart");
        Run("wait 0.1");
        // The placed objects are gone; what stands there now came from the prefabs.
        Assert.True(placedCart == null);
        AssertPlaced("GameRoot/Plane/Ground", Vector3.zero, Vector3.zero, new Vector3(5f, 1f, 5f));
        AssertPlaced("GameRoot/Object/Cart", new Vector3(6.5f, 0f, -2.5f), new Vector3(0f, 90f, 0f), Vector3.one);
        AssertPlaced("GameRoot/Player/PlayerCar", new Vector3(0f, 0f, -9f), Vector3.zero, Vector3.one);
        AssertPlaced("GameRoot/MissionObject/Spot", new Vector3(0f, 0f, 9f), Vector3.zero, Vector3.one);
        CartObject cart = GameObject.Find("GameRoot/Object/Cart").GetComponent<CartObject>();
        // The three tuned cart values are compared as one array (velocity, wait, distance), so a
        // failure prints all three together.
        Assert.Equal(new[] { 2.5f, 1.5f, 6f }, new[] { cart._moveVelo, cart._waitTime, cart._distance });
        Assert.NotNull(GameObject.Find("UICamera").GetComponent<Camera>());
        Assert.NotNull(GameObject.Find("MainCamera").GetComponent<CameraTraking>());
        // Stage mode: the lives panel shows and the mission count is out of the one spot.
        Assert.True(Shown("UIRoot/GameView/pnlParkingInfo/pnlLife"));
        Assert.Contains("lblMission \"0 / 1\"", Player.Screen());

        // Dismisses the tutorial, holds the accelerator 2.6 s to cover the 18 units from z -9 to
        // the spot at z 9, brakes, then drags the gear lever to offset 96, the same move the Park
        // helpers elsewhere use.
        Run("wait 2", "tap UIRoot/TutorialPopup/btnBg", "wait 0.5",
            "down UIRoot/GameView/btnBreakAccel/imgAccel", "wait 2.6", "up UIRoot/GameView/btnBreakAccel/imgAccel",
            "down UIRoot/GameView/btnBreakAccel/imgBreak", "wait 1",
            "down UIRoot/GameView/btnGear 0 96", "up UIRoot/GameView/btnGear 0 96", "wait 0.5");
        // No children left under MissionObject shows the spot was removed once reached.
        Assert.Equal(0, GameObject.Find("GameRoot/MissionObject").transform.childCount);
        Assert.Contains("lblMission \"1 / 1\"", Player.Screen());
        Assert.True(Shown("UIRoot/GameResultPopup"));
    }
}
