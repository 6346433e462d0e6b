using System.Collections.Generic;
using UnityEngine;

namespace Consts
{
    /// <summary>
    /// The game's balance and switches. Stage numbers start at 1; levels Levels/level1.. ship.
    /// </summary>
    public static class MetaInfo
    {
        // Stages
        public static int stageCount = 5;
        public static int tutorialStage = 2;
        public static int stageCrashCountMax = 2;
        public static int stageCoin = 10;
        // Index 3 is paid on every clear; index i is added for each newly earned star i.
        public static List<int> StageRewardPointList = new List<int>() { 3, 3, 4, 2 };
        // Stages (as starList indexes) that must have stars before the review prompt and full ads.
        public static List<int> ReviewStageList = new List<int>() { 1, 3 };
        public static List<int> ContinueGoldList = new List<int>() { 100, 200, 300 };
        public static int startGear = 0;

        // Challenge
        public static int challengeCrashCountMax = 3;
        public static int challengeCarCount = 3;
        public static int challengeTime = 30;
        public static int challengeReward = 10;

        // Versus
        public static int multiStageCount = 2;
        public static int multiCrashCountMax = 2;
        public static int multiGameTime = 60;
        public static int multiReward = 200;
        // The recorded run a practice round replays; -1 picks one at random.
        public static int multiGhostIndex = -1;
        public static List<string> multiFakeName = new List<string>() { "Driver", "Racer", "Parker", "Cruiser" };
        public static List<string> multiFakeNation = new List<string>() { "KR", "US", "JP", "DE" };
        public static int multiFakeNumber = 999;

        // Cars (prefabs Prefabs/Ingame/Object/<name>)
        public static List<string> playerCarList = new List<string>() { "Car_01", "Car_02", "Car_03", "Car_04", "Car_05", "Car_06", "Car_07", "Car_08" };
        public static List<int> playerCarPriceList = new List<int>() { 0, 500, 1000, 1500, 2000, 3000, 4000, 5000 };
        public static List<string> objCarList = new List<string>() { "ObjCar_01", "ObjCar_02", "ObjCar_03" };

        // Items and gold: one item, the shield for itemTimer seconds.
        public static List<int> ItemPriceList = new List<int>() { 200 };
        public static int itemTimer = 10;
        public static List<int> InAppGoldList = new List<int>() { 1000, 3000, 5000, 12000, 30000, 70000 };
        // x is the payout (under 10 items, else gold), y the points for the step.
        public static List<Vector2> RewardItemList = new List<Vector2>() { new Vector2(1, 10), new Vector2(100, 10), new Vector2(2, 10), new Vector2(300, 20) };
        public static int TimeRewardGold = 100;
        // Seconds between time rewards.
        public static int timeRewardDelayTime = 600;

        // Ads
        public static List<int> adsFullAddPointList = new List<int>() { 1, 1, 2 };
        public static int adsFullShowPoint = 3;
        public static int adsVideoGold = 100;

        // Debug
        public static bool debugFrame = false;
        public static bool debugRecord = false;
        public static bool debugStageOpen = false;
    }
}
