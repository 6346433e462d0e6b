/*
 * Drives the main menu screen. On Initialize it looks up its child widgets by name, wires every
 * button to a click handler, picks the title art for the current language, starts menu music and
 * fills the gold and star labels through Refresh. Each click handler first checks that this view
 * is the top view and that lockButton is clear. It then plays the press animation and sound before
 * opening a popup, loading a scene or calling an ad or platform service. Popups opened from here
 * get a callback that reruns Refresh, and Update also watches some keys for debug work.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

using Consts;

public class MainView : ViewBase {

    /// <summary>
    /// Widget references filled by SetChild from the prefab hierarchy; they stay null until
    /// Initialize has run, so Refresh, Refresh_ItemList and the click handlers depend on Initialize
    /// having been called first.
    /// </summary>
    protected Image _imgBg;
    protected Image _imgTitle;
    protected Button _btnExit;
    protected Button _btnVideoReward;
    protected Image _imgStar;
    protected Text _lblStar;
    protected Button _btnGold;
    protected Text _lblGold;
    protected GridLayoutGroup _imgSide_l;
    protected Button _btnGameCenter_l;
    protected Button _btnAchieve_l;
    protected Button _btnLeader_l;
    protected Button _btnMore_l;
    protected Button _btnShare_l;
    protected Button _btnOption_l;
    protected Image _imgSide_r;
    protected Button _btnShop_r;
    protected Button _btnGarage_r;
    protected Button _btnChallenge_r;
    protected Button _btnMulti_r;

    /// <summary>
    /// Set once per Initialize from MainManager.GetCanGetTimeReward; nothing in this view changes
    /// it afterwards.
    /// </summary>
    protected bool _isTimeReward = false;

	public MainView() {}

	/// <summary>
	/// Must match the name UIManager uses for this view, because every input guard below passes it
	/// to IsTopView.
	/// </summary>
	public static string GetViewName() { return "MainView"; }

	// Use this for initialization
	void Start () {
        // Asks AdaptManager to hide the bar ad and the mid ad once, when the component starts;
        // Initialize does not repeat these calls.
        MonoSingleton<AdaptManager>.Instance.SendHideBarAd();
        MonoSingleton<AdaptManager>.Instance.SendHideMidAd();
    }

	protected override void SetChild() {
        // Each lookup is by exact child name, and parents are resolved before their children
        // (imgStar before lblStar, imgSide_l before its buttons). A renamed or missing object
        // makes Find return null and the following GetComponent call throws.
        _imgBg = transform.Find("imgBg").GetComponent<Image>();
		_imgTitle = _imgBg.transform.Find("imgTitle").GetComponent<Image>();
		_btnExit = _imgBg.transform.Find("btnExit").GetComponent<Button>();
		_btnVideoReward = _imgBg.transform.Find("btnVideoReward").GetComponent<Button>();
		_imgStar = _imgBg.transform.Find("imgStar").GetComponent<Image>();
		_lblStar = _imgStar.transform.Find("lblStar").GetComponent<Text>();
		_btnGold = _imgBg.transform.Find("btnGold").GetComponent<Button>();
		_lblGold = _btnGold.transform.Find("lblGold").GetComponent<Text>();
		_imgSide_l = _imgBg.transform.Find("imgSide_l").GetComponent<GridLayoutGroup>();
		_btnGameCenter_l = _imgSide_l.transform.Find("btnGameCenter_l").GetComponent<Button>();
		_btnAchieve_l = _imgSide_l.transform.Find("btnAchieve_l").GetComponent<Button>();
		_btnLeader_l = _imgSide_l.transform.Find("btnLeader_l").GetComponent<Button>();
		_btnMore_l = _imgSide_l.transform.Find("btnMore_l").GetComponent<Button>();
		_btnShare_l = _imgSide_l.transform.Find("btnShare_l").GetComponent<Button>();
		_btnOption_l = _imgSide_l.transform.Find("btnOption_l").GetComponent<Button>();
		_imgSide_r = _imgBg.transform.Find("imgSide_r").GetComponent<Image>();
		_btnShop_r = _imgSide_r.transform.Find("btnShop_r").GetComponent<Button>();
		_btnGarage_r = _imgSide_r.transform.Find("btnGarage_r").GetComponent<Button>();
		_btnChallenge_r = _imgSide_r.transform.Find("btnChallenge_r").GetComponent<Button>();
		_btnMulti_r = _imgSide_r.transform.Find("btnMulti_r").GetComponent<Button>();
        
		// Clearing listeners before adding keeps one handler per button even though Initialize
		// calls SetChild every time it runs; without the clear, each re-initialization would add
		// another handler and one click would fire several times.
		_btnExit.onClick.RemoveAllListeners();
		_btnExit.onClick.AddListener(() => { OnClickExit(_btnExit.gameObject); });

		_btnVideoReward.onClick.RemoveAllListeners();
		_btnVideoReward.onClick.AddListener(() => { OnClickVideoReward(_btnVideoReward.gameObject); });
		
		_btnGold.onClick.RemoveAllListeners();
		_btnGold.onClick.AddListener(() => { OnClickGold(_btnGold.gameObject); });
		_btnGameCenter_l.onClick.RemoveAllListeners();
		_btnGameCenter_l.onClick.AddListener(() => { OnClickGameCenterl(_btnGameCenter_l.gameObject); });
		
		_btnAchieve_l.onClick.RemoveAllListeners();
		_btnAchieve_l.onClick.AddListener(() => { OnClickAchievel(_btnAchieve_l.gameObject); });
		
		_btnLeader_l.onClick.RemoveAllListeners();
		_btnLeader_l.onClick.AddListener(() => { OnClickLeaderl(_btnLeader_l.gameObject); });
		
		_btnMore_l.onClick.RemoveAllListeners();
		_btnMore_l.onClick.AddListener(() => { OnClickMorel(_btnMore_l.gameObject); });
		
		_btnShare_l.onClick.RemoveAllListeners();
		_btnShare_l.onClick.AddListener(() => { OnClickSharel(_btnShare_l.gameObject); });
		
		_btnOption_l.onClick.RemoveAllListeners();
		_btnOption_l.onClick.AddListener(() => { OnClickOptionl(_btnOption_l.gameObject); });
		
		_btnShop_r.onClick.RemoveAllListeners();
		_btnShop_r.onClick.AddListener(() => { OnClickShopr(_btnShop_r.gameObject); });
		
		_btnGarage_r.onClick.RemoveAllListeners();
		// Only the garage button also logs on click, and it does so before the guard inside
		// OnClickGarager is checked.
		_btnGarage_r.onClick.AddListener(() => {Debug.Log("clickGarge"); OnClickGarager(_btnGarage_r.gameObject); });
		
		_btnChallenge_r.onClick.RemoveAllListeners();
		_btnChallenge_r.onClick.AddListener(() => { OnClickChallenger(_btnChallenge_r.gameObject); });
		
		_btnMulti_r.onClick.RemoveAllListeners();
		_btnMulti_r.onClick.AddListener(() => { OnClickMultir(_btnMulti_r.gameObject); });
        
		// Runs after all references are set, since SetChildManually writes to _imgTitle and
		// _btnVideoReward.
		SetChildManually();
	}
	
	private void SetChildManually() {
		// EN and JA get their own title sprite; any other language value falls through to the
		// title_ko sprite.
		if(MonoSingleton<MainManager>.Instance.language == Consts.LANGUAGE.EN) 
			_imgTitle.sprite = Resources.Load<Sprite>("Sprites/01_main/title_imgBg/title_eng");
		else if(MonoSingleton<MainManager>.Instance.language == Consts.LANGUAGE.JA) 
			_imgTitle.sprite = Resources.Load<Sprite>("Sprites/01_main/title_imgBg/title_jp");
		else                                                                         
			_imgTitle.sprite = Resources.Load<Sprite>("Sprites/01_main/title_imgBg/title_ko");

		_btnVideoReward.image.sprite = Resources.Load<Sprite>("Sprites/02_common/ad_reward/ad");
	}
	
	public override void Initialize(Dictionary<string, object> options) { 
		SetChild();
        // Resets the global time scale to normal speed, so animations and timers on the menu run
        // even if an earlier screen left it at another value.
        Time.timeScale = 1.0f;
        MonoSingleton<AudioManager>.Instance.PlayBGM("Sounds/BGM/Sn20", false);    

        _isTimeReward = MonoSingleton<MainManager>.Instance.GetCanGetTimeReward();
        // Calls SetVideoAds with true and the DAILY reward type before Refresh reads
        // GetReadyVideoAds, so the reward button state is computed after that call.
        MonoSingleton<MainManager>.Instance.SetVideoAds(true, VIDEO_REWARD_TYPE.DAILY);

		Refresh();
	}

	public override void BackKeyAction() {
		// The back key is ignored while another view sits on top or buttons are locked; otherwise
		// it opens ExitGamePopup rather than quitting at once.
		if(!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()) || lockButton) return;
		MonoSingleton<UIManager>.Instance.Show<ExitGamePopup>();
	}

	public void Refresh() {
		// The reward button is clickable only while MainManager reports an ad ready; this is
		// re-evaluated on each Refresh, including right after a video is requested.
		_btnVideoReward.interactable = MonoSingleton<MainManager>.Instance.GetReadyVideoAds();
		
		// Any of the three debug flags forces the English title, overriding the language choice
		// made in SetChildManually.
		if(MetaInfo.debugFrame || MetaInfo.debugRecord || MetaInfo.debugStageOpen) {
			_imgTitle.sprite = Resources.Load<Sprite>("Sprites/01_main/title_imgBg/title_eng");
		}
		
		_lblGold.text = MonoSingleton<MainManager>.Instance.GetUserGold().ToString();
		// The denominator treats every stage as worth three stars: with 17 stars earned over 20
		// stages the label reads "17 / 60".
		_lblStar.text = MonoSingleton<MainManager>.Instance.GetTotalStar().ToString() + " / " + (MonoSingleton<MainManager>.Instance.GetStageCount() * 3).ToString();

		// These three buttons are switched on at every Refresh, so anything that hides them
		// elsewhere is undone the next time Refresh runs.
		_btnGameCenter_l.gameObject.SetActive(true); // 게임센터 기능
		_btnShare_l.gameObject.SetActive(true); 	 // 공유 기능
		_btnExit.gameObject.SetActive(true); 		 // 전면 광고 없지만 앱 종료 체크 보여줌
	}

	/// <summary>
	/// Rebuilds the list under imgBg/ScrollList by destroying every existing child and then asking
	/// the ScrollList component to refill; needs SetChild to have run so _imgBg is set.
	/// </summary>
	public void Refresh_ItemList() {
		GameObject objMask = _imgBg.transform.Find("ScrollList").gameObject;
        while(objMask.transform.childCount > 0) {
            // DestroyImmediate removes the child at once, so childCount drops on each pass; a
            // deferred Destroy would leave the count unchanged within this frame and the loop
            // would never end.
            Object.DestroyImmediate(objMask.transform.GetChild(0).gameObject);
        }
        objMask.GetComponent<ScrollList>().Refresh();
	}

    public void Update() {
		// Only while debugRecord is on, the back quote key sets MetaInfo.multiGhostIndex to -1 and
		// the digit keys set it to that digit. If several keys go down in one frame, the digit
		// checked last, the highest, wins.
		if(MetaInfo.debugRecord) {
			// 게임 데이터 인덱스
			if(Input.GetKeyDown(KeyCode.BackQuote)) {
				MetaInfo.multiGhostIndex = -1;
				Debug.Log("Ghost Data : " + MetaInfo.multiGhostIndex);
			}
			
			if(Input.GetKeyDown(KeyCode.Alpha0)) {
				MetaInfo.multiGhostIndex = 0;
				Debug.Log("Ghost Data : " + MetaInfo.multiGhostIndex);
			}
			if(Input.GetKeyDown(KeyCode.Alpha1)) {
				MetaInfo.multiGhostIndex = 1;
				Debug.Log("Ghost Data : " + MetaInfo.multiGhostIndex);
			}
			if(Input.GetKeyDown(KeyCode.Alpha2)) {
				MetaInfo.multiGhostIndex = 2;
				Debug.Log("Ghost Data : " + MetaInfo.multiGhostIndex);
			}
			if(Input.GetKeyDown(KeyCode.Alpha3)) {
				MetaInfo.multiGhostIndex = 3;
				Debug.Log("Ghost Data : " + MetaInfo.multiGhostIndex);
			}
			if(Input.GetKeyDown(KeyCode.Alpha4)) {
				MetaInfo.multiGhostIndex = 4;
				Debug.Log("Ghost Data : " + MetaInfo.multiGhostIndex);
			}
			if(Input.GetKeyDown(KeyCode.Alpha5)) {
				MetaInfo.multiGhostIndex = 5;
				Debug.Log("Ghost Data : " + MetaInfo.multiGhostIndex);
			}
			if(Input.GetKeyDown(KeyCode.Alpha6)) {
				MetaInfo.multiGhostIndex = 6;
				Debug.Log("Ghost Data : " + MetaInfo.multiGhostIndex);
			}
			if(Input.GetKeyDown(KeyCode.Alpha7)) {
				MetaInfo.multiGhostIndex = 7;
				Debug.Log("Ghost Data : " + MetaInfo.multiGhostIndex);
			}
			if(Input.GetKeyDown(KeyCode.Alpha8)) {
				MetaInfo.multiGhostIndex = 8;
				Debug.Log("Ghost Data : " + MetaInfo.multiGhostIndex);
			}
			if(Input.GetKeyDown(KeyCode.Alpha9)) {
				MetaInfo.multiGhostIndex = 9;
				Debug.Log("Ghost Data : " + MetaInfo.multiGhostIndex);
			}
		}

		// This check sits outside the debugRecord block, so pressing Q logs a new UUID whatever
		// the debug flags are.
		if(Input.GetKeyDown(KeyCode.Q)) {
			string uuid = UUID.M_Create_UUID();
			Debug.Log("Create UUID : " + uuid);
			
			// Substring(24, 12) keeps the 12 characters from index 24; for a standard hyphenated
			// 36-character UUID that is the final group. A string shorter than 36 characters
			// throws ArgumentOutOfRangeException.
			string tempUUID = uuid.Substring(24, 12);
			Debug.Log("Create uuid : " + tempUUID);
		}
	}

	protected void OnClickExit(GameObject go) {
		// Same guard as every handler here: a click is ignored unless this view is on top in
		// UIManager and lockButton is false, so taps reaching the menu behind a popup do nothing.
		if(!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()) || lockButton) return;
		ParkUtils.PlayClickAction(_btnExit.transform);
		ParkUtils.PlayClickSound("Sounds/SFX/Sn5");
		Debug.Log("OnClickExit");
		// Hands quitting to CytarenSdk.OnQuitGame rather than ending the app from this view.
		CytarenSdk.Instance.OnQuitGame();
	}

	protected void OnClickVideoReward(GameObject go) {
		if(!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()) || lockButton) return;
		ParkUtils.PlayClickAction(_btnVideoReward.transform);
		ParkUtils.PlayClickSound("Sounds/SFX/Sn5");
		// The Refresh right after the request turns the reward button off if MainManager no longer
		// reports an ad ready.
		MonoSingleton<MainManager>.Instance.ShowVideoAds();
		Refresh();
	}

	protected void OnClickGold(GameObject go) {
		if(!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()) || lockButton) return;
		ParkUtils.PlayClickAction(_btnGold.transform);
		ParkUtils.PlayClickSound("Sounds/SFX/Sn5");

		Dictionary<string, object> popupOptions = new Dictionary<string, object>();
		// The "exit" entry is a callback that reruns Refresh, so the popup can bring the gold and
		// star labels up to date. "isGold" is true, the same options the shop button sends.
		popupOptions.Add("exit", new LambdaFunc(() => { Refresh(); }));
        popupOptions.Add("isGold", true);
		MonoSingleton<UIManager>.Instance.Show<ShopPopup>(popupOptions);
		Debug.Log("OnClickGold");
	}

	protected void OnClickGameCenterl(GameObject go) {
		if(!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()) || lockButton) return;
		ParkUtils.PlayClickAction(_btnGameCenter_l.transform);
		ParkUtils.PlayClickSound("Sounds/SFX/Sn5");
		MonoSingleton<UIManager>.Instance.Show<GameCenterPopup>();
		Debug.Log("OnClickGameCenterl");
	}

	protected void OnClickAchievel(GameObject go) {
		if(!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()) || lockButton) return;
		ParkUtils.PlayClickAction(_btnAchieve_l.transform);
		ParkUtils.PlayClickSound("Sounds/SFX/Sn5");
		MonoSingleton<AdaptManager>.Instance.SendAchivements();
		Debug.Log("OnClickAchievel");
	}

	protected void OnClickLeaderl(GameObject go) {
		if(!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()) || lockButton) return;
		ParkUtils.PlayClickAction(_btnLeader_l.transform);
		ParkUtils.PlayClickSound("Sounds/SFX/Sn5");
		MonoSingleton<AdaptManager>.Instance.SendLeaderboards();
		Debug.Log("OnClickLeaderl");
	}

	protected void OnClickMorel(GameObject go) {
		if(!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()) || lockButton) return;
		ParkUtils.PlayClickAction(_btnMore_l.transform);
		ParkUtils.PlayClickSound("Sounds/SFX/Sn5");
        // Loads the in-game more scene when MoreManager reports its view is available, and falls
        // back to AdaptManager's more-games call otherwise.
        if (MoreManager.Instance.isMoreViewOk())
        {
            MonoSingleton<SceneLoader>.Instance.SceneLoad("GameScene/MoreManager/MoreScene", 0, GameMode.GM_STAGE, false);
        }
        else
        {
            MonoSingleton<AdaptManager>.Instance.SendMoreGame();
        }
		Debug.Log("OnClickMorel");
	}

	protected void OnClickSharel(GameObject go) {
		if(!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()) || lockButton) return;
		ParkUtils.PlayClickAction(_btnShare_l.transform);
		ParkUtils.PlayClickSound("Sounds/SFX/Sn5");
		MonoSingleton<AdaptManager>.Instance.SendShare();
		Debug.Log("OnClickSharel");
	}

	protected void OnClickOptionl(GameObject go) {
		if(!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()) || lockButton) return;
		ParkUtils.PlayClickAction(_btnOption_l.transform);
		ParkUtils.PlayClickSound("Sounds/SFX/Sn5");
		MonoSingleton<UIManager>.Instance.Show<GameOptionPopup>();
		Debug.Log("OnClickOptionl_PlayVideo");
		
		// Calls PlayFullVideoTime right after the options popup is shown, then schedules
		// SetDelayADS two seconds later.
		CytarenSdk.PlayFullVideoTime();
        // Invoke finds the method by its string name, so renaming SetDelayADS without updating
        // this string breaks the delayed call.
        Invoke("SetDelayADS", 2f);
	}

    /// <summary>
    /// Target of the delayed Invoke in OnClickOptionl; it only writes a log line.
    /// </summary>
    public void SetDelayADS()
    {
        Debug.Log("delayTime---------------------");
    }
	protected void OnClickShopr(GameObject go) {
		if(!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()) || lockButton) return;
		ParkUtils.PlayClickAction(_btnShop_r.transform);
		ParkUtils.PlayClickSound("Sounds/SFX/Sn5");
		
		Dictionary<string, object> popupOptions = new Dictionary<string, object>();
		popupOptions.Add("exit", new LambdaFunc(() => { Refresh(); }));
        popupOptions.Add("isGold", true);
		MonoSingleton<UIManager>.Instance.Show<ShopPopup>(popupOptions);
		
		Debug.Log("OnClickShopr");
	}

	protected void OnClickGarager(GameObject go) {
		if(!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()) || lockButton) return;
		// go is the button's own GameObject, so this animates the same transform that the other
		// handlers reach through their field.
		ParkUtils.PlayClickAction(go.transform);
		ParkUtils.PlayClickSound("Sounds/SFX/Sn5");

		Dictionary<string, object> popupOptions = new Dictionary<string, object>();
		popupOptions.Add("exit", new LambdaFunc(() => { Refresh(); }));
		// Unlike the shop, the garage popup gets only the Refresh callback, with no isGold flag.
		MonoSingleton<UIManager>.Instance.Show<GaragePopup>(popupOptions);
		
		Debug.Log("OnClickGarager");
	}

	protected void OnClickChallenger(GameObject go) {
		if(!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()) || lockButton) return;
		ParkUtils.PlayClickAction(go.transform);
		ParkUtils.PlayClickSound("Sounds/SFX/Sn5");
		
		// Leaves the menu by loading GameScene.GetScenePath() in GM_CHALLENGE mode, whereas the
		// more button loads its own scene in GM_STAGE mode.
		MonoSingleton<SceneLoader>.Instance.SceneLoad(GameScene.GetScenePath(), 0, GameMode.GM_CHALLENGE, false);
		
		Debug.Log("OnClickChallenger");
	}

	protected void OnClickMultir(GameObject go) {
		if(!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()) || lockButton) return;
		ParkUtils.PlayClickAction(go.transform);
		ParkUtils.PlayClickSound("Sounds/SFX/Sn5");

	    // Multiplayer is handed entirely to AdaptManager; no popup or scene change happens here.
	    MonoSingleton<AdaptManager>.Instance.SendMultiplay();
		Debug.Log("OnClickMultir");
	}
}
