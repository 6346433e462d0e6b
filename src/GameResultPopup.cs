/*
 * Builds and animates the end-of-game result popup for stage, challenge and multiplayer modes.
 * Initialize first binds the child widgets by hierarchy name, then copies the options dictionary
 * into fields. It then picks which panels to show for the mode and win state, and starts the star,
 * road and gold tweens. RewardAnimation slides a strip of reward items past a car image while a
 * tiled road scrolls; uncollected items that touch the car are copied into it, and gold items
 * raise the gold label through Refresh_Gold. The reward buttons stay hidden until the tracked star
 * and road tweens stop, and Refresh_RewardBtns checks this again whenever one of them finishes.
 * Click handlers act only while this popup is the top view and not locked; exit, next and
 * non-multi retry then hide it and run the callbacks given in the options.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// SetChild reassigns every serialized reference on each Initialize, so Inspector values are
/// replaced by whatever is found under the fixed child names.
/// </summary>
public class GameResultPopup : ViewBase
{
    // Set Inspecter
    [SerializeField] protected Image _imgBg = null;
    /// <summary>
    /// Shown only while no tracked star or road tween is playing, and never in multiplayer mode;
    /// see Refresh_RewardBtns.
    /// </summary>
    [SerializeField] protected Transform _pnlRewardBtn = null;
    [SerializeField] protected Button _btnVideoReward = null;
    [SerializeField] protected Image _imgPopup = null;
    [SerializeField] protected Image _imgTitle = null;
    [SerializeField] protected Image _imgGold = null; 
    /// <summary>
    /// Holds the gold count as plain digits, because Refresh_Gold reads it back with int.Parse when
    /// it animates an increment.
    /// </summary>
    [SerializeField] public Text _lblGold = null; 

    [SerializeField] protected RectTransform _pnlStage_win = null;
    /// <summary>
    /// _imgStar and _imgBgStar are rebuilt in SetChild with three entries each, so star indices run
    /// from 0 to 2.
    /// </summary>
    [SerializeField] protected List<Image> _imgStar = null; 
    [SerializeField] protected List<Image> _imgBgStar = null; 
    [SerializeField] protected Button _btnShare1 = null;

    [SerializeField] protected RectTransform _pnlStage_lose = null;
    [SerializeField] protected Text _lblMission = null; 

    [SerializeField] protected RectTransform _pnlChallenge = null;
    [SerializeField] protected Text _lblChallenge = null;
    [SerializeField] protected Button _btnShare2 = null;

    [SerializeField] protected RectTransform _pnlMulti = null;
    [SerializeField] protected Image _imgPanel1 = null;
    [SerializeField] protected Image _imgResult1 = null;
    [SerializeField] protected Image _imgFlag1 = null;
    [SerializeField] protected Text _lblName1 = null;
    [SerializeField] protected Image _imgReward1 = null; 
    [SerializeField] protected Text _lblReward1 = null;
    [SerializeField] protected Image _imgPanel2 = null;
    [SerializeField] protected Image _imgResult2 = null;
    [SerializeField] protected Image _imgFlag2 = null;
    [SerializeField] protected Text _lblName2 = null;

    [SerializeField] protected Transform _pnlBtns = null;
    [SerializeField] protected Button _btnExit = null;
    [SerializeField] protected Button _btnRetry = null;
    [SerializeField] protected Button _btnContinue = null;
    [SerializeField] protected Text _lblContinue = null;
    [SerializeField] protected Button _btnNext = null;

    [SerializeField] protected RectTransform _pnlReward = null;
    /// <summary>
    /// Tiled road whose left padding is shifted by the scroll offset, modulo one cell width, so the
    /// tiles appear to move.
    /// </summary>
    [SerializeField] protected GridLayoutGroup _grdRoad = null;
    /// <summary>
    /// Its first child holds the two item templates, gold then tag, followed by the reward clones
    /// that RewardAnimation creates; the panel's screen rect decides which items are visible.
    /// </summary>
    [SerializeField] protected RectTransform _pnlItem= null;
    /// <summary>
    /// Items whose screen rect overlaps this image's rect are collected.
    /// </summary>
    [SerializeField] protected Image _imgCar= null;
    [SerializeField] protected Image _imgTire1 = null;
    [SerializeField] protected Image _imgTire2 = null;

    // public
    public static string GetViewName() { return "GameResultPopup"; }

    // private
    protected GameMode _gameMode;
    /// <summary>
    /// Defaults to true, so a stage or multi result with no "win" key is shown as a win.
    /// </summary>
    protected bool _isWin = true;
    protected int _gold = 0;
    protected int _gold2 = 0;
    /// <summary>
    /// Star indices below _star appear at once, indices from _star up to _star2 are animated in,
    /// and the rest up to index 2 are hidden.
    /// </summary>
    protected int _star = 0;
    protected int _star2 = 0;
    /// <summary>
    /// Start and end points of the stage road animation; RewardAnimation multiplies both by its
    /// magnitude argument.
    /// </summary>
    protected int _reward = 0;
    protected int _reward2 = 0;
    /// <summary>
    /// Shown as the mission text on a stage loss; in challenge mode it is both the label text and
    /// parsed as the stage number.
    /// </summary>
    protected string _mission = string.Empty;
    /// <summary>
    /// Zero hides the continue button on a stage loss; any other value is written on the button.
    /// </summary>
    protected int _continueGold = 0;
    protected bool _isRealMulti = false;
    protected string _name1 = string.Empty;
    protected string _nation1= string.Empty;
    protected string _name2 = string.Empty;
    protected string _nation2= string.Empty;
    protected bool _isTimeReward;

    /// <summary>
    /// These handles let Refresh_RewardBtns test whether animations are still playing, and let
    /// Refresh_Gold finish a running count before starting the next.
    /// </summary>
    protected Tweener tweener_gold;
    protected Sequence sequence_star;
    protected Tweener tweener_road1;
    protected Tweener tweener_road2;

    /// <summary>
    /// Filled from the options keys exit, retry and next through an as cast, so a value of another
    /// type leaves the field null.
    /// </summary>
    protected Consts.LambdaFunc _exitCallback;
    protected Consts.LambdaFunc _retryCallback;
    protected Consts.LambdaFunc _nextCallback;



    ////////////////////////////////////////////////////////////////////////////////////////////////////
    // Override Method

    void Start()
    {
    }

    void OnEnable()
    {

    }

    /// <summary>
    /// A renamed child in the prefab makes Find return null, and the GetComponent call that follows
    /// then throws. Calling RemoveAllListeners before each AddListener keeps repeated Initialize
    /// calls from stacking duplicate click handlers.
    /// </summary>
    protected override void SetChild()
    {
        _imgBg = transform.Find("imgBg").GetComponent<Image>();
        _pnlRewardBtn = transform.Find("pnlRewardBtn");
        _btnVideoReward = _pnlRewardBtn.transform.Find("btnVideoReward").GetComponent<Button>();
        _imgPopup = transform.Find("imgPopup").GetComponent<Image>();
        _imgTitle = _imgPopup.transform.Find("imgTitle").GetComponent<Image>();
        _imgGold = _imgPopup.transform.Find("imgGold").GetComponent<Image>();
        _lblGold = _imgGold.transform.Find("lblGold").GetComponent<Text>();

        _pnlStage_win = transform.Find("pnlStage_Win").GetComponent<RectTransform>();
        _imgStar = new List<Image>();
        // The one-based names imgStar1 to imgStar3 map to list indices 0 to 2.
        for (int iLoop1 = 0; 3 > iLoop1; iLoop1++){ _imgStar.Add(_pnlStage_win.transform.Find("imgStar" + (iLoop1 + 1)).GetComponent<Image>()); }
        _imgBgStar = new List<Image>();
        for (int iLoop1 = 0; 3 > iLoop1; iLoop1++){ _imgBgStar.Add(_pnlStage_win.transform.Find("imgBgStar" + (iLoop1 + 1)).GetComponent<Image>()); }
        _btnShare1 = _pnlStage_win.transform.Find("btnShare1").GetComponent<Button>();

        _pnlStage_lose = transform.Find("pnlStage_Lose").GetComponent<RectTransform>();
        _lblMission = _pnlStage_lose.Find("lblMission").GetComponent<Text>();

        _pnlChallenge = transform.Find("pnlChallenge").GetComponent<RectTransform>();
        _lblChallenge = _pnlChallenge.Find("lblChallenge").GetComponent<Text>();
        _btnShare2 = _pnlChallenge.transform.Find("btnShare2").GetComponent<Button>();

        _pnlMulti = transform.Find("pnlMulti").GetComponent<RectTransform>();
        _imgPanel1= _pnlMulti.Find("imgPanel1").GetComponent<Image>();
        _imgResult1 = _imgPanel1.transform.Find("imgResult1").GetComponent<Image>();
        _imgFlag1 = _imgPanel1.transform.Find("imgFlag1").GetComponent<Image>();
        _lblName1 = _imgPanel1.transform.Find("lblName1").GetComponent<Text>();
        _imgReward1 = _imgPanel1.transform.Find("imgReward1").GetComponent<Image>();
        _lblReward1 = _imgReward1.transform.Find("lblReward1").GetComponent<Text>();
        _imgPanel2 = _pnlMulti.Find("imgPanel2").GetComponent<Image>();
        _imgResult2 = _imgPanel2.transform.Find("imgResult2").GetComponent<Image>();
        _imgFlag2 = _imgPanel2.transform.Find("imgFlag2").GetComponent<Image>();
        _lblName2 = _imgPanel2.transform.Find("lblName2").GetComponent<Text>();

        _pnlBtns = transform.Find("pnlBtns");
        _btnExit = _pnlBtns.Find("btnExit").GetComponent<Button>();
        _btnRetry = _pnlBtns.Find("btnRetry").GetComponent<Button>();
        _btnContinue = _pnlBtns.Find("btnContinue").GetComponent<Button>();
        _lblContinue = _btnContinue.transform.Find("lblContinue").GetComponent<Text>();
        _btnNext = _pnlBtns.Find("btnNext").GetComponent<Button>();

        _pnlReward = transform.Find("pnlReward").GetComponent<RectTransform>();
        _grdRoad = _pnlReward.transform.Find("grdRoad").GetComponent<GridLayoutGroup>();
        _pnlItem= _pnlReward.transform.Find("pnlItem").GetComponent<RectTransform>();
        _imgCar= _pnlReward.transform.Find("imgCar").GetComponent<Image>();
        _imgTire1= _pnlReward.transform.Find("imgTire1").GetComponent<Image>();
        _imgTire2= _pnlReward.transform.Find("imgTire2").GetComponent<Image>();

        _btnExit.onClick.RemoveAllListeners();
        _btnExit.onClick.AddListener(() => { this.OnClickExit(_btnExit.gameObject); });
        _btnVideoReward.onClick.RemoveAllListeners();
        _btnVideoReward.onClick.AddListener(() => { this.OnClickVideoReward(_btnVideoReward.gameObject); });
        _btnShare1.onClick.RemoveAllListeners();
        _btnShare1.onClick.AddListener(() => { this.OnClickShare(_btnShare1.gameObject); });
        _btnShare2.onClick.RemoveAllListeners();
        _btnShare2.onClick.AddListener(() => { this.OnClickShare(_btnShare2.gameObject); });
        _btnRetry.onClick.RemoveAllListeners();
        _btnRetry.onClick.AddListener(() => { this.OnClickRetry(_btnRetry.gameObject); });
        _btnContinue.onClick.RemoveAllListeners();
        // Continue shares the Next handler, so pressing it hides the popup and runs the next
        // callback.
        _btnContinue.onClick.AddListener(() => { this.OnClickNext(_btnContinue.gameObject); });
        _btnNext.onClick.RemoveAllListeners();
        _btnNext.onClick.AddListener(() => { this.OnClickNext(_btnNext.gameObject); });

        SetChildManually();
    }

    private void SetChildManually() {
        _btnVideoReward.image.sprite = Resources.Load<Sprite>("Sprites/02_common/ad_reward/ad");
    }

    /// <summary>
    /// Every key is optional. A missing key leaves the field at its declared default or at the
    /// value from an earlier call on the same instance. Value keys are unboxed with a direct cast,
    /// so a boxed value of another type, such as a long under "gold", throws InvalidCastException.
    /// </summary>
    public override void Initialize(Dictionary<string, object> options)
    {
        SetChild();

        if (options.ContainsKey("mode")){
            _gameMode = (GameMode) options["mode"];
        }
        if (options.ContainsKey("win")){
            _isWin = (bool) options["win"];
        }
        if (options.ContainsKey("gold")){
            _gold = (int) options["gold"];
        }
        if (options.ContainsKey("gold2")){
            _gold2 = (int) options["gold2"];
        }
        if (options.ContainsKey("star")){
            _star = (int) options["star"];
        }
        if (options.ContainsKey("star2")){
            _star2 = (int) options["star2"];
        }
        if (options.ContainsKey("reward")){
            _reward = (int) options["reward"];
        }
        if (options.ContainsKey("reward2")){
            _reward2 = (int) options["reward2"];
        }
        if (options.ContainsKey("mission")){
            _mission = (string) options["mission"];
        }
        if (options.ContainsKey("continue")){
            _continueGold = (int) options["continue"];
        }
        if (options.ContainsKey("isRealMulti")){
            _isRealMulti = (bool) options["isRealMulti"];
        }
        if (options.ContainsKey("name1")){
            _name1 = (string) options["name1"];
        }
        if (options.ContainsKey("nation1")){
            _nation1 = (string) options["nation1"];
        }
        if (options.ContainsKey("name2")){
            _name2 = (string) options["name2"];
        }
        if (options.ContainsKey("nation2")){
            _nation2 = (string) options["nation2"];
        }
        if (options.ContainsKey("exit")){
             _exitCallback = options["exit"] as Consts.LambdaFunc;
        }
        if (options.ContainsKey("retry")){
            _retryCallback = options["retry"] as Consts.LambdaFunc;
        }
        if (options.ContainsKey("next")){
            _nextCallback = options["next"] as Consts.LambdaFunc;
        }

        _isTimeReward = MonoSingleton<MainManager>.Instance.GetCanGetTimeReward();
        MonoSingleton<MainManager>.Instance.SetVideoAds(true);

        MonoSingleton<AudioManager>.Instance.StopSFX("Sounds/SFX/Sn1");

        if (_gameMode == GameMode.GM_STAGE)
        {
            if (_isWin)
            {
                _imgTitle.gameObject.SetActive(true);
                _imgTitle.sprite = Resources.Load<Sprite>("Sprites/01_ingame/result/result_text_clear");
                _imgTitle.SetNativeSize();
                _imgGold.gameObject.SetActive(true);
                _pnlStage_win.gameObject.SetActive(true);
                _pnlStage_lose.gameObject.SetActive(false);
                _pnlReward.gameObject.SetActive(true);
                _pnlChallenge.gameObject.SetActive(false);
                _pnlMulti.gameObject.SetActive(false);
                _btnNext.gameObject.SetActive(true);
                _btnContinue.gameObject.SetActive(false);
                MonoSingleton<AudioManager>.Instance.PlaySFX("Sounds/SFX/Sn18");
                
                Debug.Log("GameResultPopup_209");
                CytarenSdk.PlayFullVideoTime();
                CytarenSdk.Instance.ShowInterstitial();

                // Indices below _star are switched on without any animation.
                for (int iLoop1 = 0; iLoop1 < _star; iLoop1++) { try { _imgStar[iLoop1].gameObject.SetActive(true); } catch (Exception) {} }
                // Each new star gets its own sequence, staggered by iLoop1*0.2+0.1 seconds: with
                // _star 1 and _star2 3, index 1 waits 0.3s and index 2 waits 0.5s. Each pass
                // overwrites sequence_star, so it ends up holding the last star's sequence, which
                // has the longest wait and therefore finishes last.
                for (int iLoop1 = _star; iLoop1 < _star2; iLoop1++)
                {
                    try
                    {
                        _imgStar[iLoop1].gameObject.SetActive(true);
                        sequence_star = DOTween.Sequence();
                        sequence_star.Append(_imgStar[iLoop1].transform.DOScale(Vector3.one * 4f, 0f))
                            .Append(_imgStar[iLoop1].DOFade(0f, 0f))
                            .AppendInterval(iLoop1 * 0.2f + 0.1f)
                            .Append(_imgStar[iLoop1].DOFade(1f, 0.5f))
                            .Join(_imgStar[iLoop1].transform.DOScale(Vector3.one, 0.25f).SetEase(Ease.Linear).OnComplete(() => {
                                MonoSingleton<AudioManager>.Instance.PlaySFX("Sounds/SFX/Sn14");

                                // The reward buttons stay hidden while any star or road tween
                                // plays. Each finishing animation re-checks them, the star
                                // sequence too, as its fade outlasts this scale.
                                Refresh_RewardBtns();
                            }));
                        // Scale jumps to 4 and shrinks back to its original 1, and alpha jumps to
                        // 0 and fades back to 1. The update is unscaled, so the tweens run even
                        // when timeScale is 0.
                        sequence_star.SetUpdate(true).OnComplete(() => { Refresh_RewardBtns(); });
                    }
                    catch (Exception) { }
                }
                // Hides the remaining slots up to the third star; when _star2 is 3 this loop does
                // nothing.
                for (int iLoop1 = _star2; iLoop1 < 3; iLoop1++)
                {
                    _imgStar[iLoop1].gameObject.SetActive(false);
                }

                // The meta reward list is copied and then appended to itself, so the strip shows
                // it twice. The count is captured in i before the loop, so the appends don't
                // extend the loop; 4 entries become 8.
                List<Vector2> list_reward = new List<Vector2>(Consts.MetaInfo.RewardItemList);
                for (int i = list_reward.Count, iLoop = 0; iLoop < i; ++iLoop) { list_reward.Add(list_reward[iLoop]); }
                // With _reward 2 and _reward2 10, magnitude 5 gives a distance of (10-2)*5 = 40,
                // and speed 100 makes that a 0.4 second run.
                RewardAnimation(5f, _reward, _reward2, 100f, list_reward);

                // The label starts at the gold passed in, and gold items collected on the road
                // then count up from it.
                Refresh_Gold(_gold, true);
            }
            else
            {
                _imgTitle.gameObject.SetActive(true);
                _imgTitle.sprite = Resources.Load<Sprite>("Sprites/01_ingame/result/result_text_fail");
                _imgTitle.SetNativeSize();
                _imgGold.gameObject.SetActive(true);
                _pnlStage_win.gameObject.SetActive(false);
                _pnlStage_lose.gameObject.SetActive(true);
                _pnlReward.gameObject.SetActive(false);
                _pnlChallenge.gameObject.SetActive(false);
                _pnlMulti.gameObject.SetActive(false);
                _btnNext.gameObject.SetActive(false);
                MonoSingleton<AudioManager>.Instance.PlaySFX("Sounds/SFX/Sn19");

                // Continue is offered only for a nonzero value, and the label shows that value.
                _btnContinue.gameObject.SetActive(_continueGold != 0);
                _lblContinue.text = _continueGold.ToString();
                _lblMission.text = _mission;
                // A loss shows the player's current gold instead of the gold option.
                Refresh_Gold(MonoSingleton<MainManager>.Instance.GetUserGold(), true);

                Debug.Log("GameResultPopup262");
                CytarenSdk.PlayFullVideoTime();
                CytarenSdk.Instance.ShowInterstitial();
            }
        }
        else if (_gameMode == GameMode.GM_CHALLENGE)
        {
            _imgTitle.gameObject.SetActive(true);
            _imgTitle.sprite = Resources.Load<Sprite>("Sprites/01_ingame/result/result_text_result");
            _imgTitle.SetNativeSize();
            _imgGold.gameObject.SetActive(true);
            _pnlStage_win.gameObject.SetActive(false);
            _pnlStage_lose.gameObject.SetActive(false);
            _pnlReward.gameObject.SetActive(true);
            _pnlChallenge.gameObject.SetActive(true);
            _pnlMulti.gameObject.SetActive(false);
            _btnNext.gameObject.SetActive(false);
            _btnContinue.gameObject.SetActive(false);
            _lblChallenge.text = _mission;
            MonoSingleton<AudioManager>.Instance.PlaySFX("Sounds/SFX/Sn18");

            // A mission string that does not parse leaves stage at 0, which still builds 5 reward
            // entries but gives the road a zero end point.
            int stage = 0;
            int.TryParse(_mission, out stage);
            List<Vector2> list_reward = new List<Vector2>();
            // Challenge rewards grow linearly with a fixed gap of 20. With challengeReward 10 and
            // stage 3 there are 8 items worth 10, 20, ..., 80, placed 100 units apart at magnitude
            // 5. The end point 60 gives a distance of 300 over 3 seconds.
            for (int i = 0; i < stage + 5; i++)
            {
                list_reward.Add(new Vector2(Consts.MetaInfo.challengeReward * (i + 1), 20));
            }
            RewardAnimation(5f, 0, 20 * stage, 100f, list_reward);

            Refresh_Gold(_gold, true);

            CytarenSdk.PlayFullVideoTime();
        }
        else if (_gameMode == GameMode.GM_MULTI)
        {
            _imgTitle.gameObject.SetActive(false);
            _imgGold.gameObject.SetActive(false);
            _pnlStage_win.gameObject.SetActive(false);
            _pnlStage_lose.gameObject.SetActive(false);
            _pnlReward.gameObject.SetActive(false);
            _pnlChallenge.gameObject.SetActive(false);
            _pnlMulti.gameObject.SetActive(true);
            _btnNext.gameObject.SetActive(false);
            _btnContinue.gameObject.SetActive(false);

            // Flags load from Sprites/flag/ plus the nation string; Resources.Load returns null
            // when no sprite has that name.
            _imgFlag1.sprite = Resources.Load<Sprite>("Sprites/flag/" + _nation1);
            _lblName1.text = _name1;
            _imgFlag2.sprite = Resources.Load<Sprite>("Sprites/flag/" + _nation2);
            _lblName2.text = _name2;

            Refresh_Multi();

            // A win puts the win sprite on panel 1 and the lose sprite on panel 2 and shows the
            // multiReward amount; a loss swaps the sprites and hides the reward.
            if (_isWin)
            {
                MonoSingleton<AudioManager>.Instance.PlaySFX("Sounds/SFX/Sn18");
                _imgResult1.sprite = Resources.Load<Sprite>("Sprites/01_ingame/result/result_text_multi_win");
                _imgResult2.sprite = Resources.Load<Sprite>("Sprites/01_ingame/result/result_text_multi_lose");
                _imgReward1.gameObject.SetActive(true);
                _lblReward1.text = Consts.MetaInfo.multiReward.ToString();
            }
            else
            {
                MonoSingleton<AudioManager>.Instance.PlaySFX("Sounds/SFX/Sn19");
                _imgResult1.sprite = Resources.Load<Sprite>("Sprites/01_ingame/result/result_text_multi_lose");
                _imgResult2.sprite = Resources.Load<Sprite>("Sprites/01_ingame/result/result_text_multi_win");
                _imgReward1.gameObject.SetActive(false);
            }
        }

        // The tweens are told to play before the reward buttons are first evaluated, and each
        // tween's completion callback evaluates them again once it stops.
        PlayAnimation();
        Refresh_RewardBtns();
    }

    /// <summary>
    /// Hides the popup and runs the exit callback like the exit button, but skips the top-view and
    /// lock guard, the click animation and the multiplayer exit message.
    /// </summary>
    public override void BackKeyAction()
    {
        MonoSingleton<UIManager>.Instance.Hide(GetViewName());

        ParkUtils.PlayClickSound("Sounds/SFX/Sn6");

        _exitCallback();
    }

    /// <summary>
    /// In real multiplayer, retry stays usable until this player requests a rematch or the opponent
    /// disconnects; outside multi mode the button's state is left unchanged.
    /// </summary>
    public void Refresh_Multi()
    {
        if (_gameMode == GameMode.GM_MULTI)
            _btnRetry.interactable = _isRealMulti && 
                !MonoSingleton<MainManager>.Instance.multiMyRematch && 
                !MonoSingleton<MainManager>.Instance.multiEnemyDisconnect;
    }

    /// <summary>
    /// Multi mode never shows the reward buttons. Other modes show them only when none of the three
    /// tracked tweens is playing, and a null handle counts as not playing, so challenge mode
    /// depends on the road tweens alone. The video button is interactable only while an ad is
    /// reported ready.
    /// </summary>
    public void Refresh_RewardBtns()
    {
        if (_gameMode == GameMode.GM_MULTI)
        {
            _pnlRewardBtn.gameObject.SetActive(false);
        }
        else
        {
            bool isPlay = (sequence_star != null && sequence_star.IsPlaying())
                || (tweener_road1 != null && tweener_road1.IsPlaying())
                || (tweener_road2 != null && tweener_road2.IsPlaying());

            _pnlRewardBtn.gameObject.SetActive(!isPlay);

            _btnVideoReward.interactable = MonoSingleton<MainManager>.Instance.GetReadyVideoAds();
        }
    }

    /// <summary>
    /// Immediate mode writes the given total straight into the label. Otherwise gold is an
    /// increment: the label is parsed and counted up to label plus gold over 0.2 unscaled seconds,
    /// so 120 with gold 30 runs from 120 to 150.
    /// </summary>
    public void Refresh_Gold(int gold, bool isImmediate = true)
    {
        if (isImmediate) { _lblGold.text = gold.ToString(); }
        else
        {
            // Kill(true) completes a count that is still running, so its final value is already in
            // the text before parsing; a halfway value would drop the rest of the earlier
            // increment.
            if (tweener_gold != null && tweener_gold.IsPlaying()) { tweener_gold.Kill(true); }
            int originGold = int.Parse(_lblGold.text);
            // The getter and setter share the captured originGold, so the tween drives that local
            // and the callbacks copy it into the label.
            tweener_gold = DOTween.To(delegate () { return originGold; }, delegate (int x) { originGold = x; }, originGold + gold, 0.2f)
                .SetEase(Ease.Linear).SetUpdate(true)
                .OnUpdate(delegate () { _lblGold.text = originGold.ToString(); })
                .OnComplete(delegate () { _lblGold.text = originGold.ToString(); });
        }
    }

    /// <summary>
    /// Two tweens share the duration distance/velocity_p, one scrolling the road tiles and one
    /// moving the item strip, so they stay in step. In each rewardList entry, x is the value shown
    /// on the item and y is the gap before it, also scaled by magDistance_p.
    /// </summary>
    private void RewardAnimation(float magDistance_p, float startPoint_p, float endPoint_p, float velocity_p, IEnumerable<Vector2> rewardList_p) {
        List<Vector2> rewardList = new List<Vector2>(rewardList_p);

        // Start 2, end 10 and magnitude 5 give a distance of 40; at velocity 100 both tweens last
        // 0.4 seconds, and the tires turn -120 degrees.
        float distance = (endPoint_p - startPoint_p) * magDistance_p;
        float roadDistance2 = 0f;
        _grdRoad.padding.left = 0;

        tweener_road1 = DOTween.To(() => roadDistance2, (x) => roadDistance2 = x, distance, distance / velocity_p)
          .SetEase(Ease.Linear).SetUpdate(true)
          .OnUpdate(() => {
              // The loop sound restarts whenever it is not playing and is stopped when the road
              // tween completes.
              if (!MonoSingleton<AudioManager>.Instance.IsPlayingSFX("Sounds/SFX/Sn15")) {
                  MonoSingleton<AudioManager>.Instance.PlaySFX("Sounds/SFX/Sn15");
              }

              // The padding wraps the travelled distance within one cell: with cells 64 wide and
              // 150 units travelled, 150 % 64 = 22, so the padding is -22. Switching the object
              // off and on makes the grid lay out again with the new padding.
              _grdRoad.padding.left = (int)roadDistance2 % (int)_grdRoad.cellSize.x * -1;
              _grdRoad.gameObject.SetActive(false);
              _grdRoad.gameObject.SetActive(true);
          }).OnComplete(() => {
              Refresh_RewardBtns();
              MonoSingleton<AudioManager>.Instance.StopSFX("Sounds/SFX/Sn15");
          });

        // Template 0 is the gold item and template 1 the tag item. Both are activated so the
        // clones start active, then deactivated once cloning ends so only clones show. Clones are
        // appended after them, so indices 0 and 1 stay the templates.
        Transform bg = _pnlItem.GetChild(0).transform;
        GameObject ItemGold = bg.GetChild(0).gameObject;
        GameObject ItemTag = bg.GetChild(1).gameObject;

        ItemGold.SetActive(true);
        ItemTag.SetActive(true);

        float rewardTrip = 0;
        for (int iLoop = 0; iLoop < rewardList.Count; iLoop++)
        {
            rewardTrip += rewardList[iLoop].y * magDistance_p;
            GameObject rewardObject;

            // In stage mode a value below 10 uses the tag template; all other modes, and values of
            // 10 or more, use the gold template.
            if (rewardList[iLoop].x < 10f && _gameMode == GameMode.GM_STAGE)
            {
                rewardObject = Instantiate(ItemTag, bg);
            }
            else
            {
                rewardObject = Instantiate(ItemGold, bg);
            }
            Text reward = rewardObject.transform.GetChild(0).GetComponent<Text>();
            reward.text = rewardList[iLoop].x.ToString();
            // Positions accumulate along the strip: gaps of 20 at magnitude 5 put items at x =
            // 100, 200, 300 and so on.
            rewardObject.transform.localPosition = new Vector2(rewardTrip, 0);
        }
        ItemGold.SetActive(false);
        ItemTag.SetActive(false);

        Transform movePanel = _pnlItem.GetChild(0).transform;
        // The strip is shifted left by the scaled start point, so start 2 at magnitude 5 gives
        // -202 - 10 = -212. The y of -10 set here is replaced by 0 on the first update.
        float setPoint = -202 - (startPoint_p * magDistance_p);
        float roadDistance = setPoint;
        movePanel.transform.localPosition = new Vector2(setPoint, -10);   //시작 위치

        // Items inside the item panel and clear of the car start visible; the rest start at alpha
        // 0, so nothing already under the car is collected on the first update. Every child,
        // templates included, needs a CanvasGroup.
        for (int iLoop = 0; iLoop < movePanel.childCount; iLoop++)
        {
            RectTransform itemTarget = movePanel.GetChild(iLoop).GetComponent<RectTransform>();

            if (ParkUtils.RectTransformToScreenSpace(_pnlItem).Overlaps(ParkUtils.RectTransformToScreenSpace(itemTarget)))
            {

                if (ParkUtils.RectTransformToScreenSpace(_imgCar.GetComponent<RectTransform>()).Overlaps(ParkUtils.RectTransformToScreenSpace(itemTarget)))
                {
                    itemTarget.GetComponent<CanvasGroup>().alpha = 0;
                }
                else
                {
                    itemTarget.GetComponent<CanvasGroup>().alpha = 1;
                }
            }
            else
            {
                itemTarget.GetComponent<CanvasGroup>().alpha = 0;
            }
        }

        // The tires turn three degrees clockwise per unit travelled, over the same duration as the
        // road; FastBeyond360 lets the angle go past a full turn.
        _imgTire1.transform.DORotate(new Vector3(0f, 0f, -distance * 3), distance / velocity_p, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetUpdate(true);
        _imgTire2.transform.DORotate(new Vector3(0f, 0f, -distance * 3), distance / velocity_p, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetUpdate(true);

        // The strip slides left by distance, ending at setPoint - distance.
        tweener_road2 = DOTween.To(() => roadDistance, (x) => roadDistance = x, -distance + setPoint, distance / velocity_p)
           .SetEase(Ease.Linear).SetUpdate(true)
           .OnUpdate(() => {
               movePanel.transform.localPosition = new Vector2(roadDistance, 0);

               for (int iLoop = 0; iLoop < movePanel.childCount; iLoop++)
               {
                   RectTransform itemTarget = movePanel.GetChild(iLoop).GetComponent<RectTransform>();
                   
                   //아이템이 카우치에 닿았을때(자동차안에 있을때)
                   if (ParkUtils.RectTransformToScreenSpace(_imgCar.GetComponent<RectTransform>()).Overlaps(ParkUtils.RectTransformToScreenSpace(itemTarget)))
                   {
                       //알파값이 1일때
                       if (itemTarget.GetComponent<CanvasGroup>().alpha == 1)
                       {
                           // Alpha 1 marks an item not yet collected. Setting it to 0 below makes
                           // each item count once, however long it stays over the car.
                           MonoSingleton<AudioManager>.Instance.PlaySFX("Sounds/SFX/Sn13");

                           //각각 상자에서 자동차 안으로 아이템 복사된다.
                           GameObject cloneItem = Instantiate(itemTarget.gameObject, _imgCar.transform);

                           // Clones keep their child names, since only the root gets the Clone
                           // suffix. An item made from the gold template is therefore recognised
                           // by a first child named lblGold, and its number is added to the gold
                           // label as a counting increment.
                           if (cloneItem.transform.GetChild(0).name.CompareTo("lblGold") == 0)
                           {
                               int addGold = int.Parse(cloneItem.transform.GetChild(0).GetComponent<Text>().text);
                               Refresh_Gold(addGold, false);
                           }
                           // The clone is parented to the car and then placed at the item's world
                           // position, so it starts exactly over the item before rising to local y
                           // 110 and fading out over one second.
                           cloneItem.transform.position = itemTarget.transform.position;

                           cloneItem.GetComponent<CanvasGroup>().DOFade(0, 1).SetUpdate(true);
                           cloneItem.transform.DOLocalMoveY(110, 1).SetUpdate(true);
						
                           itemTarget.DOKill();
                           itemTarget.GetComponent<CanvasGroup>().alpha = 0;
                       }
                   }
                   //카우치에 아이템이 부딫히지 않았을때
                   else if (ParkUtils.RectTransformToScreenSpace(_pnlItem).Contains(itemTarget.transform.position)
                       && itemTarget.DOPlay() <= 0 && itemTarget.GetComponent<CanvasGroup>().alpha == 0)
                   {
                       // Because && short-circuits, DOPlay on the item runs only for items inside
                       // the panel. The fade starts only when DOPlay reports no tweens played and
                       // the item is hidden.
                       itemTarget.GetComponent<CanvasGroup>().DOFade(1, 1).SetUpdate(true); 
                   }
               }

           }).OnComplete(() => { Refresh_RewardBtns(); });
    }

    /// <summary>
    /// Starts the star sequence and both road tweens that Initialize stored.
    /// </summary>
    protected void PlayAnimation()
    {
        sequence_star.Play();
        tweener_road1.Play();
        tweener_road2.Play();
    }

    /// <summary>
    /// Requests a video ad, then evaluates the reward buttons again straight away.
    /// </summary>
    protected void OnClickVideoReward(GameObject go)
    {
        // Clicks are ignored unless this popup is the top view and lockButton is unset.
        if (!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()) || lockButton) return;

        ParkUtils.PlayClickAction(_btnVideoReward.transform);
        ParkUtils.PlayClickSound("Sounds/SFX/Sn5");

        MonoSingleton<MainManager>.Instance.ShowVideoAds();
        
        Refresh_RewardBtns();
    }

    protected void OnClickExit(GameObject go)
    {
        if (!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()) || lockButton) return;

        ParkUtils.PlayClickAction(_btnExit.transform);
        ParkUtils.PlayClickSound("Sounds/SFX/Sn6");

        // Hide runs before the callback, so the callback sees the popup already hidden.
        MonoSingleton<UIManager>.Instance.Hide(GetViewName());

        _exitCallback();

        // In multiplayer, the exit message is sent after the exit callback returns.
        if (_gameMode == GameMode.GM_MULTI)
            MonoSingleton<AdaptManager>.Instance.SendGameExit();

        Debug.Log("OnClickExit");
    }

    protected void OnClickShare(GameObject go)
    {
        if (!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()) || lockButton) return;

        ParkUtils.PlayClickAction(go.transform);
        ParkUtils.PlayClickSound("Sounds/SFX/Sn5");
     
        MonoSingleton<AdaptManager>.Instance.SendShare();

        Debug.Log("OnClickShare");
    }

    protected void OnClickRetry(GameObject go)
    {
        if (!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()) || lockButton) return;

        ParkUtils.PlayClickAction(_btnRetry.transform);
        ParkUtils.PlayClickSound("Sounds/SFX/Sn5");

        // Outside multi mode, retry hides the popup and runs the retry callback. In multi mode, it
        // marks this player's rematch, which through Refresh_Multi disables the retry button
        // against a second press. It then sends the rematch request, and if the opponent has
        // already asked, also sends the rematch start.
        if (_gameMode != GameMode.GM_MULTI)
        {
            MonoSingleton<UIManager>.Instance.Hide(GetViewName());
            _retryCallback();
        }
        else
        {
            MonoSingleton<MainManager>.Instance.multiMyRematch = true;
            Refresh_Multi();
            MonoSingleton<AdaptManager>.Instance.SendGameRematch();

            if (MonoSingleton<MainManager>.Instance.multiMyRematch && MonoSingleton<MainManager>.Instance.multiEnemyRematch)
                MonoSingleton<AdaptManager>.Instance.SendGameStartRematch();
        }

        Debug.Log("OnClickRetry");
    }

    protected void OnClickNext(GameObject go)
    {
        if (!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()) || lockButton) return;

        ParkUtils.PlayClickAction(_btnNext.transform);
        ParkUtils.PlayClickSound("Sounds/SFX/Sn5");

        MonoSingleton<UIManager>.Instance.Hide(GetViewName());

        // Both the Next and the Continue buttons end here, with the popup already hidden.
        _nextCallback();

        Debug.Log("OnClickNext");
    }

}
