using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Consts
{
    /// <summary>
    /// The player's saved progress. A new object is a new player's save.
    /// </summary>
    [System.Serializable]
    public class UserInfo
    {
        public int gold = 500;
        // One count per entry of MetaInfo.ItemPriceList.
        public List<int> itemList = MetaInfo.ItemPriceList.Select(price => 0).ToList();
        // Stars per stage, index stage - 1.
        public List<int> starList = new List<int>();
        // Picked-up coin bits per stage, index stage - 1.
        public List<int> stageGoldList = new List<int>();
        // 0 versus wins, 1 challenge score.
        public List<int> score = new List<int>() { 0, 0 };
        public int reviewCount = 0;
        public int rewardScore = 0;
        public int carIndex = 0;
        // Owned flags per MetaInfo.playerCarList entry; the first car is owned from the start.
        public List<bool> carList = MetaInfo.playerCarList.Select((name, index) => index == 0).ToList();
        public long lastAccessTimeReward = 0;
        // Raised on every write; a cloud save with a higher count is newer.
        public int saveCount = 0;
    }
}
