/*
 * Holds the player's saved progress and device settings and is the one place that changes them.
 * Initialize loads the UUID, user info and hardware info through FileManager, applies the sound
 * settings, fixes screen and frame rate, then reports identity to AdaptManager. Methods for
 * stages, items, cars, gold, rewards and ads read or change the shared _userInfo and _hardInfo
 * objects, and most changes are followed by WriteUserInfo or WriteHardInfo to persist them. Most
 * methods dereference those two objects, so Initialize must have run before they are called.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MainManager : MonoSingleton<MainManager>
{

    // User Info
    private Consts.UserInfo _userInfo = null;
    /// <summary>
    /// Sound, control type and consent flags, saved separately from user progress through
    /// WriteHardInfo.
    /// </summary>
    private Consts.HardWareInfo _hardInfo = null;
    public string packageName    = string.Empty;
    public string iosPackageName = string.Empty;
    public string appName        = "";
    public Consts.LANGUAGE language;
    public string nation = string.Empty; // KR, US
    public string appVersion = "1.0.0";
    public string uuid = string.Empty;
    public bool isFirstTime = false;

    // In App List Price
    public List<string> InAppPriceList = new List<string>() { "buy", "buy", "buy", "buy", "buy", "buy" };

    // ADS
    private int adsFullPoint = 0;
    /// <summary>
    /// Switched between 0 and 1 by ChangeSocialMedia and never saved.
    /// </summary>
    private int socialMedia = 0;
    /// <summary>
    /// GetReadyVideoAds needs both flags true; slot 0 starts ready and slot 1 does not, so no video
    /// shows until SetVideoAds(true, 1) has been called.
    /// </summary>
    private bool adsVideoReady1 = true;
    private bool adsVideoReady2 = false;

    // Google Play
    public bool signIn = false;

    // MultiPlay
    public bool multiPlaying = false;
    public bool multiEnemyDisconnect = false;
    public bool multiMyRematch = false;
    public bool multiEnemyRematch = false;

    /// <summary>
    /// Per-car values passed to VideoReward.SetTime when a car is bought, indexed by car; with
    /// eight entries BuyCar can use car indices 0 to 7.
    /// </summary>
    public int[] Times = { 0, 2, 3, 4, 5, 5, 6, 6};

    public void Init()
    {
    }

    protected override void Initialize()
    {
        // UUID
        InitUUIDFromFile();

        // UserInfo
        InitUserInfo();
        InitHardInfo();

        // Hard info must already be loaded here, since each saved on/off flag becomes full or zero
        // volume.
        MonoSingleton<AudioManager>.Instance.SetVolumeBGM( _hardInfo.sound_bgm ? 1.0f : 0.0f);
        MonoSingleton<AudioManager>.Instance.SetVolumeSFX( _hardInfo.sound_eff ? 1.0f : 0.0f);

        Debug.Log("ScreenInit : " + Screen.safeArea);
        // Forces a 1280x720 fullscreen resolution and keeps the screen from sleeping during play.
        Screen.SetResolution(1280, 720, true);
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        if (Consts.MetaInfo.debugFrame)
        {
            MonoSingleton<FPSDisplayScript>.Instance.Start();
        }

        Application.targetFrameRate = 60;

        // Send UUID
        MonoSingleton<AdaptManager>.Instance.SendUUID();
        MonoSingleton<AdaptManager>.Instance.SendAppName();
        MonoSingleton<AdaptManager>.Instance.SendAppVersion();

        GdprManager gdprManager = GdprManager.Instance;
        MoreManager moreManager = MoreManager.Instance;
        GdprManager.Instance.checkGdprOn();
    }

    // UUID
    private bool InitUUIDFromFile()
    {
        // A missing or empty stored value means this install has no UUID yet.
        uuid = MonoSingleton<FileManager>.Instance.ReadUUID();

        if (string.IsNullOrEmpty(uuid))
        {
            // uuid 가 아직 생성 안됨
            string uuidStr = UUID.M_Create_UUID();
            Debug.Log("Create UUID : " + uuidStr);
            // Only 12 characters starting at offset 24 of the generated string are kept; that
            // shorter value is what gets stored and sent.
            uuid = uuidStr.Substring(24, 12);
            Debug.Log("Create uuid : " + uuid);

            MonoSingleton<FileManager>.Instance.WriteUUID(uuid);
            // false means a new UUID was just created and written; true means one was already on
            // file.
            return false;
        }
        return true;
    }

    // UserInfo
    public void InitUserInfo()
    {
        // FileManager sets isFirstTime through the ref argument while loading.
        _userInfo =  MonoSingleton<FileManager>.Instance.ReadUserInfo( ref isFirstTime);
    }

    public void InitHardInfo()
    {
        _hardInfo = MonoSingleton<FileManager>.Instance.ReadHardInfo();
    }

    // For multi user
    public Consts.UserInfo GetUserInfo()
    {
        return _userInfo;
    }
    public Consts.HardWareInfo GetHardWareInfo()
    {
        return _hardInfo;
    }

    // 필요 할 때 (게임 종료시) 가장 최근 정보로 저장
    public void WriteUserInfo( bool isGooSave = false)
    {
        // Persists the whole in-memory _userInfo; with isGooSave it then asks AdaptManager for a
        // Google Play save too.
        MonoSingleton<FileManager>.Instance.WriteUserInfo(_userInfo);

        if (isGooSave)
            MonoSingleton<AdaptManager>.Instance.SendGooglePlaySave();
    }

    public void WriteHardInfo()
    {
        MonoSingleton<FileManager>.Instance.WriteHardInfo(_hardInfo);
    }

    public void CheckAchievement(int type = -1)
    {
        // type -1 runs all three groups; 0 is stages, 1 multiplayer and 2 challenge.
        if (type == 0 || type == -1) // 성취도
        {
            // Counts starList entries, that is stages with a stored result, not the star sum; each
            // threshold reached is sent as 100, and the raw count is sent as progress toward
            // STAGE600.
            int _totalstar = _userInfo.starList.Count;
            if (_totalstar >= 1) MonoSingleton<AdaptManager>.Instance.SendAchievementRecode(Consts.ACHIEVEMENT.STAGE1, 100);
            if (_totalstar >= 10) MonoSingleton<AdaptManager>.Instance.SendAchievementRecode(Consts.ACHIEVEMENT.STAGE10, 100);
            if (_totalstar >= 50) MonoSingleton<AdaptManager>.Instance.SendAchievementRecode(Consts.ACHIEVEMENT.STAGE50, 100);
            if (_totalstar >= 100) MonoSingleton<AdaptManager>.Instance.SendAchievementRecode(Consts.ACHIEVEMENT.STAGE100, 100);
            if (_totalstar >= 200) MonoSingleton<AdaptManager>.Instance.SendAchievementRecode(Consts.ACHIEVEMENT.STAGE200, 100);
            if (_totalstar >= 300) MonoSingleton<AdaptManager>.Instance.SendAchievementRecode(Consts.ACHIEVEMENT.STAGE300, 100);
            if (_totalstar >= 400) MonoSingleton<AdaptManager>.Instance.SendAchievementRecode(Consts.ACHIEVEMENT.STAGE400, 100);
            if (_totalstar >= 500) MonoSingleton<AdaptManager>.Instance.SendAchievementRecode(Consts.ACHIEVEMENT.STAGE500, 100);
            MonoSingleton<AdaptManager>.Instance.SendAchievementRecode(Consts.ACHIEVEMENT.STAGE600, _totalstar);
        }

        if (type == 1 || type == -1) // 멀티
        {
            int _multiScore = 0;
            // score[0] is the multiplayer score and score[1] the challenge score; an entry not yet
            // in the list counts as 0.
            if (_userInfo.score.Count >= 1) _multiScore = _userInfo.score[0];
            if (_multiScore >= 1) MonoSingleton<AdaptManager>.Instance.SendAchievementRecode(Consts.ACHIEVEMENT.MULTI1, 100);
            if (_multiScore >= 5) MonoSingleton<AdaptManager>.Instance.SendAchievementRecode(Consts.ACHIEVEMENT.MULTI5, 100);
            if (_multiScore >= 10) MonoSingleton<AdaptManager>.Instance.SendAchievementRecode(Consts.ACHIEVEMENT.MULTI10, 100);
            if (_multiScore >= 50) MonoSingleton<AdaptManager>.Instance.SendAchievementRecode(Consts.ACHIEVEMENT.MULTI50, 100);
            MonoSingleton<AdaptManager>.Instance.SendAchievementRecode(Consts.ACHIEVEMENT.MULTI100, _multiScore);
        }

        if (type == 2 || type == -1) // 챌린지
        {
            int _challengeScore = 0;
            if (_userInfo.score.Count >= 2) _challengeScore = _userInfo.score[1];
            if (_challengeScore >= 1) MonoSingleton<AdaptManager>.Instance.SendAchievementRecode(Consts.ACHIEVEMENT.CHAL1, 100);
            if (_challengeScore >= 25) MonoSingleton<AdaptManager>.Instance.SendAchievementRecode(Consts.ACHIEVEMENT.CHAL25, 100);
            if (_challengeScore >= 50) MonoSingleton<AdaptManager>.Instance.SendAchievementRecode(Consts.ACHIEVEMENT.CHAL50, 100);
            if (_challengeScore >= 500) MonoSingleton<AdaptManager>.Instance.SendAchievementRecode(Consts.ACHIEVEMENT.CHAL500, 100);
            if (_challengeScore >= 1000) MonoSingleton<AdaptManager>.Instance.SendAchievementRecode(Consts.ACHIEVEMENT.CHAL1000, 100);
            MonoSingleton<AdaptManager>.Instance.SendAchievementRecode(Consts.ACHIEVEMENT.CHAL5000, _challengeScore);
        }
    }

    public void CheckLeaderboard(int type = -1)
    {
        if (type == 0 || type == -1) // 스테이지
        {
            // Unlike CheckAchievement, the star leaderboard receives the sum of stars over all
            // stages.
            int _star = GetTotalStar();
            MonoSingleton<AdaptManager>.Instance.SendLeaderboardRecode(Consts.LEADERBOARD.STAR, _star);
        }

        if (type == 1 || type == -1) // 멀티
        {
            int _multiScore = 0;
            if (_userInfo.score.Count >= 1) _multiScore = _userInfo.score[0];
            MonoSingleton<AdaptManager>.Instance.SendLeaderboardRecode(Consts.LEADERBOARD.MULTI, _multiScore);
        }

        if (type == 2 || type == -1) // 챌린지
        {
            int _challengeScore = 0;
            if (_userInfo.score.Count >= 2) _challengeScore = _userInfo.score[1];
            MonoSingleton<AdaptManager>.Instance.SendLeaderboardRecode(Consts.LEADERBOARD.CHALLENGE, _challengeScore);
        }
    }

    public int GetStageCount()
    {
        return Consts.MetaInfo.stageCount;
    }

    /// <summary>
    /// Stage numbers are 1-based; a stage without an entry reads as 0.
    /// </summary>
    public int GetStageGold(int stageNumber)
    {
        int index = stageNumber - 1;
        if(_userInfo.stageGoldList.Count <= index)
            return 0;

        return _userInfo.stageGoldList[index];
    }

    public void SetStageGold(int stageNumber, int gold)
    {
        int index = stageNumber - 1;

        // Pads with zeros up to this stage, then keeps the larger of old and new, so the value
        // never goes down; the same entry also holds the coin bits set by GetStageCoinItem.
        while(_userInfo.stageGoldList.Count <= index)
        {
            _userInfo.stageGoldList.Add(0);
        }

        _userInfo.stageGoldList[index] = Mathf.Max(gold, _userInfo.stageGoldList[index]);
    }

    public int GetTotalStar()
    {
        int score = 0;
        for (int i = 0; i < _userInfo.starList.Count; i++)
        {
            score += _userInfo.starList[i];
        }
        return score;
    }

    /// <summary>
    /// 1-based like GetStageGold; a stage past the end of starList reads as 0.
    /// </summary>
    public int GetStageStar(int stageNumber)
    {
        int index = stageNumber - 1;
        if (_userInfo.starList.Count <= index)
            return 0;

        return _userInfo.starList[index];
    }

    /// <summary>
    /// Records the best star count for a stage, turns newly gained stars into reward points, feeds
    /// them to the reward track and saves with a Google Play save; the points are returned.
    /// </summary>
    public int ClearStage(int stageNumber, int starCount)
    {
        int index = stageNumber - 1;
        int _beforeScore = GetStageStar(stageNumber);
        // Any missing stages up to this one are filled with 1, so they count as one-star clears.
        while (_userInfo.starList.Count <= index)
        {
            _userInfo.starList.Add(1);
        }
        _userInfo.starList[index] = Mathf.Max(starCount, _userInfo.starList[index]);

        int _afterScore = GetStageStar(stageNumber);
        // Every clear earns the entry at index 3 as a base, even when no new stars are gained.
        int _rewardPoint = Consts.MetaInfo.StageRewardPointList[3];

        // One list entry is added per newly gained star: going from 1 to 3 stars adds entries 1
        // and 2; a first clear of a stage not yet in starList starts from 0.
        for (int i = _beforeScore; i < _afterScore; i++)
        {
            // An index past the end of StageRewardPointList adds nothing instead of stopping the
            // loop.
            try
            {
                _rewardPoint += Consts.MetaInfo.StageRewardPointList[i];
            }
            catch(Exception)
            {
            }
        }

        AddRewardPresentScore(_rewardPoint);

        WriteUserInfo(true);

        return _rewardPoint;
    }

    /// <summary>
    /// Bounds are checked against ItemPriceList while the count comes from itemList, so both lists
    /// share the same item indices.
    /// </summary>
    public int GetItem(int index)
    {
        if (Consts.MetaInfo.ItemPriceList.Count <= index)
            return 0;

        return _userInfo.itemList[index];
    }

    /// <summary>
    /// Fails without change when the index is out of range or gold is short; otherwise one item is
    /// added, its price taken off and the result saved.
    /// </summary>
    public bool BuyItem(int index)
    {
        if (Consts.MetaInfo.ItemPriceList.Count <= index)
            return false;

        if (_userInfo.gold < Consts.MetaInfo.ItemPriceList[index])
            return false;

        AddItem(index, 1);
        AddGold(-Consts.MetaInfo.ItemPriceList[index]);
        WriteUserInfo();
        return true;
    }

    public void AddItem(int index, int value)
    {
        _userInfo.itemList[index] += value;
    }

    public bool UseItem(int index)
    {
        if (Consts.MetaInfo.ItemPriceList.Count <= index)
            return false;


        // An item with a count of 0 or less cannot be used.
        if (_userInfo.itemList[index] <= 0)
            return false;

        AddItem(index, -1);

        MonoSingleton<AudioManager>.Instance.PlaySFX("Sounds/SFX/Sn22");

        WriteUserInfo();
        return true;
    }

    /// <summary>
    /// stageGoldList entries double as bitmasks: coin itemIndex 2 is bit value 4, and a set bit
    /// means the coin was already taken. Missing stages are padded with 0 first.
    /// </summary>
    public bool GetStageCoinIsRemain(int stageNum, int itemIndex)
    {
        bool retValue = true;

        while (_userInfo.stageGoldList.Count < stageNum)
            _userInfo.stageGoldList.Add(0);

        if ((_userInfo.stageGoldList[stageNum - 1] & (int)(Mathf.Pow(2, itemIndex)))
            == (int)(Mathf.Pow(2, itemIndex)))
            retValue = false;

        return retValue;
    }

    /// <summary>
    /// Grants stageCoin gold and sets the coin's bit for the stage, so GetStageCoinIsRemain
    /// reports it taken from then on.
    /// </summary>
    public void GetStageCoinItem(int stageNum, int itemIndex)
    {
        AddGold(Consts.MetaInfo.stageCoin);

        while (_userInfo.stageGoldList.Count < stageNum)
            _userInfo.stageGoldList.Add(0);
        // Sets the bit for this coin, e.g. itemIndex 0 sets 1, leaving other coins' bits as they
        // were.
        _userInfo.stageGoldList[stageNum - 1] |= (int)(Mathf.Pow(2, itemIndex));

        WriteUserInfo();
    }

    public void BuyInapp(int index)
    {
        // InAppGoldList maps the purchased product index to its gold amount.
        AddGold(Consts.MetaInfo.InAppGoldList[index]);

        MonoSingleton<AudioManager>.Instance.PlaySFX("Sounds/SFX/Sn11");

        WriteUserInfo();
    }

    public int ContinueGold(int continueCount)
    {
        // Past the end the last price repeats: with three prices, continueCount 5 uses index 2.
        if (Consts.MetaInfo.ContinueGoldList.Count <= continueCount)
        {
            continueCount = Consts.MetaInfo.ContinueGoldList.Count - 1;// 부족한 경우마지막 것으로
        }

        return Consts.MetaInfo.ContinueGoldList[continueCount];
    }

    /// <summary>
    /// Checks and subtracts the same price but does not save; the gold change stays in memory until
    /// some later write.
    /// </summary>
    public bool ContinueGame(int continueCount)
    {
        // Get money and false, title or true;
        if (_userInfo.gold < ContinueGold(continueCount))
        {
            return false;
        }

        AddGold(-ContinueGold(continueCount));
        return true;
    }

    public int GetUserGold()
    {
        return _userInfo.gold;
    }

    public void AddGold(int gold)
    {
        _userInfo.gold += gold;
    }

    /// <summary>
    /// AddGold alone changes memory only; this variant also persists.
    /// </summary>
    public void AddGoldAndSave(int _gold)
    {
        AddGold(_gold);
        WriteUserInfo();
    }

    /// <summary>
    /// reviewCount indexes ReviewStageList, and that entry is used as a starList index; the popup
    /// is allowed once that stage has a star count above 0.
    /// </summary>
    public bool GetCanReviewPopup()
    {
        // reviewCount를 체크해서 리뷰리스트에 해당 스테이지가 있으면 true, 없으면 false
        return Consts.MetaInfo.ReviewStageList.Count > _userInfo.reviewCount
            && _userInfo.starList.Count> Consts.MetaInfo.ReviewStageList[_userInfo.reviewCount]
            && _userInfo.starList[Consts.MetaInfo.ReviewStageList[_userInfo.reviewCount]] > 0;
    }

    /// <summary>
    /// Agreeing advances reviewCount by 2, skipping the next review entry; declining advances it by
    /// 1.
    /// </summary>
    public void SetReview(bool isOk)
    {
        if(isOk)
            _userInfo.reviewCount += 2;
        else
            _userInfo.reviewCount += 1;

        WriteUserInfo();
    }

    public int GetRewardPresentScore()
    {
        return _userInfo.rewardScore;
    }

    /// <summary>
    /// Walks RewardItemList cyclically, adding each entry's y to a running sum and granting x for
    /// every sum in (before, after]. With y values 10 and 20, before 25 and after 35: sums 10, 30
    /// and 40 give one grant at 30, and the stored score becomes 35 % 30 = 5.
    /// </summary>
    public void AddRewardPresentScore(int score)
    {
        var beforeScore = _userInfo.rewardScore;
        
        _userInfo.rewardScore += score;

        var afterScore = _userInfo.rewardScore;

        List<int> _receiveList = new List<int>();

        int i = 0;
        int sum = 0;
        do
        {
            sum += (int)(Consts.MetaInfo.RewardItemList[i].y);

            if (beforeScore < sum && sum <= afterScore)
            {
                _receiveList.Add((int)(Consts.MetaInfo.RewardItemList[i].x));
            }
            // Wraps to the first entry, so one large gain can pass the list more than once and
            // collect entries repeatedly.
            i = (i + 1) % (Consts.MetaInfo.RewardItemList.Count);
        }
        while (sum <= afterScore);

        for (int j = 0; j < _receiveList.Count; j++)
        {
            // Values below 10 are counts of item 0; larger values are gold amounts.
            if (_receiveList[j] < 10)
            {   // item
                AddItem(0, _receiveList[j]);
            }
            else
            {    // gold
                AddGold(_receiveList[j]);
            }
        }

        int localSum = 0;
        for (int j = 0; j < Consts.MetaInfo.RewardItemList.Count; j++)
            localSum += (int)(Consts.MetaInfo.RewardItemList[j].y);
        // Keeps only the progress into the current lap, so the next call's running sum starts from
        // the beginning of the list.
        _userInfo.rewardScore %= localSum;
    }

    /// <summary>
    /// Gold grows with the triangular number of missions: 3 missions give 6 times challengeReward.
    /// </summary>
    public void ClearChallenge(int missionCount)
    {
        AddGold(missionCount*(missionCount+1)/2 * Consts.MetaInfo.challengeReward);
        WriteUserInfo();
    }

    public int GetCarIndex()
    {
        return _userInfo.carIndex;
    }

    /// <summary>
    /// Only owned cars can be selected; a successful change plays a sound and saves.
    /// </summary>
    public bool SetCarIndex(int carIndex)
    {
        if (!GetHaveACar(carIndex))
        {
            return false;
        }
        _userInfo.carIndex = carIndex;
        MonoSingleton<AudioManager>.Instance.PlaySFX("Sounds/SFX/Sn12");
        WriteUserInfo();
        return true;
    }

    public bool GetHaveACar(int carIndex)
    {
        return _userInfo.carList[carIndex];
    }

    public int GetCarPrice(int carIndex)
    {
        return Consts.MetaInfo.playerCarPriceList[carIndex];
    }

    /// <summary>
    /// Unlocks the car and saves without checking gold or prior ownership.
    /// </summary>
    public bool WatchAdsTogetCar(int carIndex)
    {
        _userInfo.carList[carIndex] = true;
        WriteUserInfo();
        return true;
    }

    /// <summary>
    /// Refuses cars already owned or not affordable; otherwise charges the price, unlocks, saves,
    /// then starts the car's VideoReward timer from Times.
    /// </summary>
    public bool BuyCar(int carIndex)
    {
        if (GetHaveACar(carIndex))
        {
            return false;
        }
        if (_userInfo.gold < GetCarPrice(carIndex))
        {
            return false;
        }
        MonoSingleton<AudioManager>.Instance.PlaySFX("Sounds/SFX/Sn10");

        AddGold(-GetCarPrice(carIndex));
        _userInfo.carList[carIndex] = true;

        WriteUserInfo();
        VideoReward.Instance.SetTime(carIndex, Times[carIndex]);

        return true;
    }


    // Multi
    public int GetMultiStage()
    {
        // The integer Random.Range excludes its upper bound, so this yields 1 to multiStageCount
        // inclusive.
        return UnityEngine.Random.Range(1, Consts.MetaInfo.multiStageCount+1);
    }

    public void ClearMulti(bool isWin)
    {
        if (isWin)
        {
            AddGold(Consts.MetaInfo.multiReward);
            WriteUserInfo();
        }
    }

    public string GetMultiFakeName()
    {
        int index = UnityEngine.Random.Range(0, Consts.MetaInfo.multiFakeName.Count);

        string fakeName = Consts.MetaInfo.multiFakeName[index];

        // Appends a number from 0 to multiFakeNumber inclusive to a random name from the list.
        return fakeName + UnityEngine.Random.Range(0, Consts.MetaInfo.multiFakeNumber+1).ToString();
    }

    public string GetMultiFakeNation()
    {
        int index = UnityEngine.Random.Range(0, Consts.MetaInfo.multiFakeNation.Count);

        return Consts.MetaInfo.multiFakeNation[index];
    }

    /// <summary>
    /// Pads score to two entries so index 0 and 1 always exist, then adds count and saves.
    /// </summary>
    public void SetAddScore(int index, int count = 1)
    {
        while (_userInfo.score.Count < 2)
        {
            _userInfo.score.Add(0);
        }

        _userInfo.score[index] += count;

        WriteUserInfo();
    }

    /// <summary>
    /// lastAccessTimeReward holds DateTime ticks; the initial 0 means year 1, so the first check
    /// always passes.
    /// </summary>
    public bool GetCanGetTimeReward()
    {
        var before = System.DateTime.Now;
        var last = new System.DateTime(_userInfo.lastAccessTimeReward);
        var elapsed = before - last;

        return elapsed.TotalSeconds > Consts.MetaInfo.timeRewardDelayTime;
    }

    /// <summary>
    /// Stores the current time before granting gold, so the delay restarts from this claim.
    /// </summary>
    public bool GetTimeReward()
    {
        if (GetCanGetTimeReward())
        {
            _userInfo.lastAccessTimeReward = System.DateTime.Now.Ticks;
            AddGold(Consts.MetaInfo.TimeRewardGold);
            WriteUserInfo();
            return true;
        }
        return false;
    }

    public bool GetAudioBgm()                { return _hardInfo.sound_bgm; }

    public void SetAudioBgm(bool isOn)
    {
        _hardInfo.sound_bgm = isOn;
        MonoSingleton<AudioManager>.Instance.SetVolumeBGM( isOn ? 1.0f : 0.0f);
        WriteHardInfo();
    }

    public bool GetAudioEff()                { return _hardInfo.sound_eff; }

    public void SetAudioEff(bool isOn)
    {
        _hardInfo.sound_eff = isOn;
        MonoSingleton<AudioManager>.Instance.SetVolumeSFX( isOn? 1.0f : 0.0f);
        WriteHardInfo();
    }

    public int  GetControlType()             { return _hardInfo.controlType; }

    public void SetControlType(int type)
    {
        _hardInfo.controlType = type;
        WriteHardInfo();
    }

    /// <summary>
    /// Writes through FileManager directly, as WriteHardInfo also does.
    /// </summary>
    public void SetAgreeKr(bool isAgree)
    {
        _hardInfo.isAgreeKr = isAgree;
        MonoSingleton<FileManager>.Instance.WriteHardInfo(_hardInfo);
    }

    public bool GetAgreeKr()
    {
        return _hardInfo.isAgreeKr;
    }

    public void ChangeSocialMedia()
    {
        if (socialMedia == 0) socialMedia = 1;
        else socialMedia = 0;
    }

    public int GetSocialMedia()
    {
        return socialMedia;
    }

    /// <summary>
    /// index 0 sets the first flag and index 1 the second; other indices change nothing.
    /// </summary>
    public void SetVideoAds(bool isReady, int index = 0)
    {
        if (index == 0)
        {
            adsVideoReady1 = isReady;
        }
        else if (index == 1)
        {
            adsVideoReady2 = isReady;
        }
    }

    public bool GetReadyVideoAds()
    {
        return adsVideoReady1 && adsVideoReady2;
    }

    /// <summary>
    /// Only the first flag is cleared, so another video needs SetVideoAds(true, 0) before it can
    /// show.
    /// </summary>
    public bool ShowVideoAds()
    {
        if (GetReadyVideoAds())
        {
            SetVideoAds(false);
            MonoSingleton<AdaptManager>.Instance.SendRewardAd();
            return true;
        }

        return false;
    }

    /// <summary>
    /// Until the player has stars on the current review stage, no points accrue. Otherwise points
    /// add up per pointType: with 3 per call and a show point of 10, the fourth call sends an ad
    /// and resets to 0.
    /// </summary>
    public bool SetFullAds(int pointType)
    {
        if (Consts.MetaInfo.ReviewStageList.Count > _userInfo.reviewCount)
        {
            if (_userInfo.starList.Count <= Consts.MetaInfo.ReviewStageList[_userInfo.reviewCount])
                return false;
            if (_userInfo.starList[Consts.MetaInfo.ReviewStageList[_userInfo.reviewCount]] <= 0)
                return false;
        }

        if (pointType < 0 || pointType >= Consts.MetaInfo.adsFullAddPointList.Count)
            return false;

        adsFullPoint += Consts.MetaInfo.adsFullAddPointList[pointType];

        if (adsFullPoint >= Consts.MetaInfo.adsFullShowPoint)
        {
            adsFullPoint = 0;
            MonoSingleton<AdaptManager>.Instance.SendFullAd();
            return true;
        }
        else
        {
            return false;
        }
    }
}
