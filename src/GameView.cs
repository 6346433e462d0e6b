/*
 * Runs the driving screen of a car-parking game: it binds the on-screen controls, tracks crashes,
 * items, missions and time for stage, challenge and multiplayer modes, and decides how each round
 * ends. Initialize reads the options and calls SetChild, which binds the UI children. SetChild2
 * must run after that, once the scene objects exist, because Refresh and Update use the player,
 * the mission parent and the mirror cameras it finds. Refresh redraws the whole HUD and, during
 * play, sends the round to GA_GAMECLEAR. RunGameAction then opens result, pause and shop popups
 * whose callbacks call RunGameAction again. In multiplayer, SendGhostData streams a short window
 * of the player's poses and RecvGhostData feeds the opponent's window to the ghost car.
 */
using DG.Tweening;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class GameView : ViewBase
{
    /// <summary>
    /// Parent of the mission targets. Its child count is the number of remaining missions, and
    /// child 0 is the target the direction arrow follows. It stays null until SetChild2 runs, and
    /// Update does nothing until then.
    /// </summary>
    private GameObject _missionObject;

    protected Consts.HardWareInfo _info;
    protected Image _imgFront;
    protected Transform _pnlBtns;
    protected Button _btnPause;
    protected Button _btnItem;
    protected Text _lblItem;
    protected Button _btnCamera;
    protected GridLayoutGroup _pnlItemTimer;
    /// <summary>
    /// Holds one fill image for each stacked item duration, collected from the children of
    /// pnlItemTimer in SetChild and filled in Refresh.
    /// </summary>
    protected List<Image> _imgItemTimer;
    protected Transform _pnlParkingInfo;
    protected Image _imgInfoBg1;
    protected Image _imgInfoBg2;
    protected Transform _pnlLife;
    /// <summary>
    /// Built from the first grandchild under each child of pnlLife. In stage mode Refresh shows one
    /// per remaining life, and index 2 is also tied to _isGetStar.
    /// </summary>
    protected List<Image> _imgLife;
    protected Image _imgMission;
    protected Text _lblMission;
    protected BreakAccelButton _btnBreakAccel;
    protected Image _imgBreak;
    protected Image _imgAccel;
    protected GearButton _btnGear;
    protected HandleButton _btnHand;
    protected CameraControlButton _btnCameraCon;
    protected Transform _objDirection;
    protected Transform _objItemEff;
    protected Text _lblTimer;

    protected Transform _pnlTutorial;
    protected TutorialPointerImage _imgTutoPointer;
    protected Transform _leftMirror;
    protected Transform _rightMirror;
    protected Transform _backMirror;

    /// <summary>
    /// Moves from GP_START (frozen intro) to GP_PLAYING when the start popup closes, then to
    /// GP_GAMEEND in GA_GAMECLEAR. The GP_GAMEEND check keeps a round from ending twice.
    /// </summary>
    private GamePhase _gamePhase;
    private GameMode _gameMode;
    /// <summary>
    /// Counted against the current mode's crash maximum. Remaining lives are max minus this value,
    /// clamped at zero, and zero lives ends the round as a loss.
    /// </summary>
    private int _crashCount;
    /// <summary>
    /// Always reset to the current mission child count in RefreshMission. When it reaches zero the
    /// round is won. The Max field is captured only on the first RefreshMission call, while it is
    /// still zero.
    /// </summary>
    private int _remainMissionCount;
    private int _remainMissionCountMax;
    /// <summary>
    /// Number of continues already bought in this round. It is passed to ContinueGold and
    /// ContinueGame.
    /// </summary>
    private int _continueCount;
    private int _stageNumber;
    /// <summary>
    /// Holds the last value from _ghost.SetAnimation. It starts at -1. Status 2 or 3 stops the
    /// timer loop early, and in multiplayer GA_GAMECLEAR treats 2 as a loss and 3 as a win.
    /// </summary>
    private int _ghostStatus = -1;
    /// <summary>
    /// Seconds of item effect left. Zero means no item is active, and AddCrashCount counts crashes
    /// only while this is exactly zero.
    /// </summary>
    private float _itemTime;
    /// <summary>
    /// Countdown in seconds that TimerUpdate lowers in 0.25 s steps. Refresh shows its integer
    /// part, and a negative value ends a challenge round.
    /// </summary>
    private float _playTime;
    /// <summary>
    /// Counts TimerUpdate ticks. It is the frame passed to the ghost animation and the frame
    /// written into debug recordings at clear or game over.
    /// </summary>
    private int _ghostFrame;

    private bool _isGetStar;
    private bool _isOnParkingArea;
    private bool _isTutorial;
    
    private PlayerController _player;
    private Camera _leftCamera;
    private Camera _rightCamera;
    private Camera _backCamera;
    private GhostObject _ghost;

    /// <summary>
    /// Score in challenge mode: the number of parkings completed. RefreshMission raises it and
    /// GA_GAMECLEAR reports it.
    /// </summary>
    private int _missionClearCount;
    /// <summary>
    /// Set only in challenge mode, from the player's spawn pose. After each completed parking the
    /// player is moved back here.
    /// </summary>
    private Vector3 startPos;
    private Vector3 startRotate;

    private string _name1 = string.Empty;
    private string _nation1 = string.Empty;
    private string _name2 = string.Empty;
    private string _nation2 = string.Empty;
    /// <summary>
    /// When false in multiplayer, the ghost replays the stored recording for this stage instead of
    /// the opponent's live data.
    /// </summary>
    private bool _isRealMulti;

    public Button NoTime;
    public Button Wudi;
    public GameObject Shield;

    /// <summary>
    /// Full local recording, one sample per TimerUpdate tick. It is written to a file when
    /// debugRecord is set. _mySendRecord is only a five-sample sliding window that is sent to the
    /// opponent.
    /// </summary>
    private Consts.RecordCar _myRecord = new Consts.RecordCar();
    private Consts.RecordCar _mySendRecord = new Consts.RecordCar();

    /// <summary>
    /// The name used to look this view up in UIManager (IsTopView and GetView), so it must match
    /// how the view is registered.
    /// </summary>
    public static string GetViewName()
    {
        return "GameView";
    }

    private void OnCollisionEnter(Collision collision)
    {
    }

    /// <summary>
    /// Clears the invincibility flag, then wires the Wudi button. After its video callback, the
    /// "Object" hierarchy moves to layer 14 and a Shield copy is attached to the player. The
    /// listeners are then removed so the reward is granted only once. The callback uses _player,
    /// which SetChild2 assigns.
    /// </summary>
    private void Start()
    {
        ADS_Center.Instance.isWudi = false;
        Wudi.onClick.AddListener(() =>
        {
            CytarenSdk.PlayVideo(() =>
            {
                ChangeLayer(GameObject.Find("Object").transform, 14);
                Wudi.gameObject.SetActive(false);
                GameObject shield = Instantiate(Shield);
                shield.transform.SetParent(_player.gameObject.transform);
                shield.transform.localPosition = new Vector3(0, 0, 0);
                shield.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
                ADS_Center.Instance.isWudi = true;
                Wudi.onClick.RemoveAllListeners();
            });
        });
    }

    /// <summary>
    /// Each frame, turns the on-screen direction arrow toward the current mission target, measured
    /// relative to where the main camera faces.
    /// </summary>
    void Update()
    {
        if (_missionObject == null)
        {
            return;
        }
        // Because && binds tighter than ||, this reads as (stage mode and not on the parking area)
        // or multiplayer. The arrow is hidden in challenge mode and while parked.
        if (_gameMode == GameMode.GM_STAGE && !_isOnParkingArea || _gameMode == GameMode.GM_MULTI)
        {

            if (_missionObject.transform.childCount != 0)
            {
                if (_player != null)
                {
                    _objDirection.gameObject.SetActive(true);

                    Camera camera = GameObject.Find("MainCameraTarget").GetComponent<Camera>();
                    Vector3 dir = (_missionObject.transform.GetChild(0).position - _player.transform.position).normalized;
                    // Atan2(x, z) gives the compass heading of the target around +Z toward +X. For
                    // example, a target straight along +X gives 90, and negative headings are
                    // moved into 0..360.
                    float angle = Mathf.Atan2(dir.x, dir.z) / Mathf.PI * 180;
                    if (angle < 0)
                        angle = angle + 360;

                    float cameraAngle = Mathf.Atan2(camera.transform.forward.x, camera.transform.forward.z) / Mathf.PI * 180;
                    // The arrow rotates by the camera heading minus the target heading. With the
                    // camera at 0 and the target at 90 it gets z = -90, which turns it a quarter
                    // turn clockwise on screen.
                    _objDirection.transform.eulerAngles = new Vector3(0, 0, -angle + cameraAngle);
                }
            }
            else
            {
                _objDirection.gameObject.SetActive(false);
            }
        }
        else
        {
            _objDirection.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Countdown coroutine, started from the start lambda in SetChild2. Every 0.25 s it refreshes
    /// the HUD, records the player's pose, steps the ghost and, in multiplayer, sends the pose
    /// window. It stops when the time goes negative or the ghost reports status 2 or 3.
    /// </summary>
    IEnumerator TimerUpdate(float timer)
    {
        _playTime = timer;
        // The NoTime video reward pushes the remaining time far out and disables the timer label.
        // Refresh writes the label only while it is enabled, so the number stays hidden.
        NoTime.onClick.AddListener(() =>
        {
            CytarenSdk.PlayVideo(() =>
            {
                _playTime = 10000000f;
                _lblTimer.enabled = false;
                NoTime.gameObject.SetActive(false);
                NoTime.onClick.RemoveAllListeners();
            });
        });

        // Refresh runs before the first wait so the starting time is drawn at once. Because the
        // loop continues while 0 <= _playTime, a 60 s start exits on the 241st decrement, at
        // -0.25.
        do
        {
            Refresh();
            yield return new WaitForSeconds(0.25f);
            _playTime -= 0.25f;


            // This uses the same condition SetChild2 uses to create _ghost, so the ghost exists
            // whenever this block runs.
            if (Consts.MetaInfo.debugRecord || _gameMode == GameMode.GM_MULTI)
            {
                _myRecord.listPosition.Add(_player.transform.position);
                _myRecord.listEulerAngles.Add(_player.transform.eulerAngles);
                _ghostStatus = _ghost.SetAnimation(_ghostFrame, 0.25f);
                if (_ghostStatus == 2 || _ghostStatus == 3)
                {
                    break;
                }
            }
            if (_gameMode == GameMode.GM_MULTI)
            {
                SendGhostData();
            }

            // The frame advances after the ghost is posed, so the first tick animates frame 0.
            _ghostFrame++;
        } while (0 <= _playTime);

        // Only challenge and multiplayer end on time. Stage rounds end through the checks at the
        // end of Refresh, and the phase check skips rounds that have already ended.
        if (_gameMode == GameMode.GM_CHALLENGE || _gameMode == GameMode.GM_MULTI)
        {
            if (_gamePhase == GamePhase.GP_PLAYING)
            {
                RunGameAction(GameAction.GA_GAMECLEAR);
            }
        }

        yield break;
    }

    /// <summary>
    /// If an item is already running, it only adds the new duration to _itemTime and returns, and
    /// the loop already counting down carries the larger total. For example, using a 10 s item with
    /// 6 s left makes 16, and no second loop starts. Otherwise it counts down in 0.1 s steps.
    /// </summary>
    IEnumerator ItemTimerUpdate(int addTimer)
    {
        if (_itemTime != 0)
        {
            _itemTime += addTimer;
            yield return null;
            Refresh();
            yield break;
        }

        _itemTime += addTimer;
        do
        {
            Refresh();
            yield return new WaitForSeconds(0.1f);
            _itemTime -= 0.1f;
        }
        while (0 < _itemTime);

        // The 0.1 steps leave a small negative float. Setting it to exactly zero matters because
        // AddCrashCount and Refresh test _itemTime == 0 and <= 0.
        _itemTime = 0;
        Refresh();
        yield break;
    }

    /// <summary>
    /// Binds the HUD children by fixed names. A missing name yields a null Transform, and the
    /// following GetComponent call then throws. Each button's listeners are cleared before one is
    /// added, so calling this again does not stack click handlers.
    /// </summary>
    protected override void SetChild()
    {
        _imgFront = transform.Find("imgFront").GetComponent<Image>();
        _pnlBtns = transform.Find("pnlBtns");
        _btnPause = _pnlBtns.transform.Find("btnPause").GetComponent<Button>();
        _btnItem = _pnlBtns.transform.Find("btnItem").GetComponent<Button>();
        _lblItem = _btnItem.transform.Find("lblItem").GetComponent<Text>();
        _btnCamera = _pnlBtns.transform.Find("btnCamera").GetComponent<Button>();
        _pnlItemTimer = _pnlBtns.transform.Find("pnlItemTimer").GetComponent<GridLayoutGroup>();
        _imgItemTimer = new List<Image>();
        for (int i = 0; i < _pnlItemTimer.transform.childCount; i++)
        {
            _imgItemTimer.Add(_pnlItemTimer.transform.GetChild(i).GetComponent<Image>());
        }
        _pnlParkingInfo = transform.Find("pnlParkingInfo");
        _imgInfoBg1 = _pnlParkingInfo.transform.Find("imgInfoBg1").GetComponent<Image>();
        _imgInfoBg2 = _pnlParkingInfo.transform.Find("imgInfoBg2").GetComponent<Image>();
        _pnlLife = _pnlParkingInfo.transform.Find("pnlLife");
        _imgLife = new List<Image>();
        for (int i = 0; i < _pnlLife.childCount; i++)
        {
            // Each life slot's image is the first child of that slot, not the slot itself.
            _imgLife.Add(_pnlLife.GetChild(i).GetChild(0).GetComponent<Image>());
        }
        _imgMission = _pnlParkingInfo.transform.Find("imgMission").GetComponent<Image>();
        _lblMission = _pnlParkingInfo.transform.Find("lblMission").GetComponent<Text>();
        _btnBreakAccel = transform.Find("btnBreakAccel").GetComponent<BreakAccelButton>();
        _imgBreak = _btnBreakAccel.transform.Find("imgBreak").GetComponent<Image>();
        _imgAccel = _btnBreakAccel.transform.Find("imgAccel").GetComponent<Image>();
        _btnGear = transform.Find("btnGear").GetComponent<GearButton>();
        _btnHand = transform.Find("btnHand").GetComponent<HandleButton>();
        _btnCameraCon = transform.Find("btnCameraControl").GetComponent<CameraControlButton>();
        _objDirection = transform.Find("objDirection");
        _objItemEff = transform.Find("objItemEff");
        _lblTimer = transform.Find("lblTimer").GetComponent<Text>();
        _pnlTutorial = transform.Find("pnlTutorial");
        _imgTutoPointer = _pnlTutorial.transform.Find("imgTutoPointer").GetComponent<TutorialPointerImage>();
        _backMirror = transform.Find("backMirror");
        _leftMirror = transform.Find("leftMirror");
        _rightMirror = transform.Find("rightMirror");
        _btnPause.onClick.RemoveAllListeners();
        _btnPause.onClick.AddListener(() =>
        {
            OnClickPause(_btnPause.gameObject);
        });
        _btnItem.onClick.RemoveAllListeners();
        _btnItem.onClick.AddListener(() =>
        {
            OnClickItem(_btnItem.gameObject);
        });
        _btnCamera.onClick.RemoveAllListeners();
        _btnCamera.onClick.AddListener(() =>
        {
            OnClickCamera(_btnCamera.gameObject);
        });

        SetChildManually();
    }

    private void SetChildManually()
    {
    }

    /// <summary>
    /// Binds the scene objects by name, sets up the ghost car and the challenge obstacles, and
    /// freezes time. It then shows the intro popups, and their exit callback starts play. It must
    /// run after Initialize, because _gameMode and _stageNumber choose every branch here.
    /// </summary>
    public void SetChild2()
    {
        _missionObject = GameObject.Find("MissionObject").gameObject;
        _btnCameraCon.SetCamera();
        _player = GameObject.Find("Player").transform.GetChild(0).GetComponent<PlayerController>();
        _leftCamera = GameObject.Find("LeftCamera").GetComponent<Camera>();
        _rightCamera = GameObject.Find("RightCamera").GetComponent<Camera>();
        _backCamera = GameObject.Find("BackCamera").GetComponent<Camera>();
        _player.SetButton();
        if (_gameMode == GameMode.GM_MULTI || Consts.MetaInfo.debugRecord)
        {
            // The ghost is created under the Player object, so it shares the player's parent
            // space.
            _ghost = Instantiate(Resources.Load<GameObject>("Prefabs/InGame/Player/Ghost"), GameObject.Find("Player").transform).GetComponent<GhostObject>();
          
            if (_isRealMulti == false)
            {
                // Replays the stored recording for this stage, using the car it recorded. A real
                // multiplayer ghost starts empty with car 0 and is filled by RecvGhostData.
                _ghost.SetRecordCar(MonoSingleton<FileManager>.Instance.ReadRecordCar(_stageNumber));
                _ghost.SetCar(_ghost.GetRecordCar().carIndex);
            }
            else
            {
                _ghost.SetRecordCar(new Consts.RecordCar());
                _ghost.SetCar(0);
            }
            // The ghost's Shadow child is destroyed.
            Destroy(_ghost.transform.GetChild(0).Find("Shadow").gameObject);
            // The ghost's recording is seeded with the player's start pose, and the ghost is
            // placed on the player so both cars begin together.
            _ghost.GetRecordCar().SetData(_player.transform.position, _player.transform.eulerAngles);
            _ghost.transform.position = _player.transform.position;
            _ghost.transform.eulerAngles = _player.transform.eulerAngles;
            _ghost.transform.localScale = _player.transform.localScale;
        }

        if (_gameMode == GameMode.GM_CHALLENGE)
        {
            startPos = _player.transform.position;
            startRotate = _player.transform.eulerAngles;
            // Each pass picks a random mission slot, places a parked car there and removes the
            // slot at once. DestroyImmediate shrinks childCount before the next Random.Range,
            // which deferred Destroy would not do, so a slot cannot be picked twice.
            // challengeCarCount must not exceed the slot count, because GetChild on an empty
            // parent throws.
            for (int i=0; i<Consts.MetaInfo.challengeCarCount; i++)
            {
                Transform trans = _missionObject.transform.GetChild(UnityEngine.Random.Range(0, _missionObject.transform.childCount));
                Vector3 pos = trans.position;
                Vector3 rot = trans.eulerAngles;
                SetCar(pos, rot);
                DestroyImmediate(trans.gameObject);
            }
        }
        if (_gameMode == GameMode.GM_MULTI)
        {
            _myRecord.carIndex = MonoSingleton<MainManager>.Instance.GetCarIndex();
        }
        // Called after the challenge slots are removed, so _remainMissionCountMax records the
        // slots that are left.
        RefreshMission(false);
        _gamePhase = GamePhase.GP_START;
        // Time scale 0 freezes physics and the WaitForSeconds timers until the start lambda sets
        // it back to 1.
        Time.timeScale = 0;

        // Every target is shown during the intro popups. The lambda's RefreshMission call later
        // narrows stage and multiplayer back to child 0.
        for (int i = 0; i < _missionObject.transform.childCount; i++)
        {
            _missionObject.transform.GetChild(i).gameObject.SetActive(true);    
        }

        // Moves the HUD 3000 units off-screen while the intro popups play. Both start lambdas move
        // it back to zero.
        transform.localPosition = Vector3.one * 3000;
        // Starts play: sets the phase, resumes time, plays the start sound and starts the
        // countdown for the modes that use one.
        Consts.LambdaFunc lambda = () =>
        {
            _gamePhase = GamePhase.GP_PLAYING;
            Time.timeScale = 1f;
            MonoSingleton<AudioManager>.Instance.PlaySFX("Sounds/SFX/Sn24");
            // Stage rounds run the countdown only when debugRecord is set, so there is a recording
            // to write.
            if (_gameMode == GameMode.GM_STAGE && Consts.MetaInfo.debugRecord)
            {
                StartCoroutine(TimerUpdate(Consts.MetaInfo.challengeTime));
            }
            if (_gameMode == GameMode.GM_CHALLENGE)
            {
                StartCoroutine(TimerUpdate(Consts.MetaInfo.challengeTime));
            }
            if (_gameMode == GameMode.GM_MULTI)
            {
                StartCoroutine(TimerUpdate(Consts.MetaInfo.multiGameTime));
            }

            RefreshMission(false);
            transform.localPosition = Vector3.zero;
        };

        // Multiplayer shows MultiStartPopup. Stages 1 and 3 chain CameraMovePopup into
        // TutorialPopup, pointing at the camera-control button or the handle button. Every other
        // case shows CameraMovePopup only. Each chain ends by calling lambda.
        if (_gameMode == GameMode.GM_MULTI)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("exit", lambda);
            MonoSingleton<UIManager>.Instance.Show<MultiStartPopup>(dic);
        }
        else if (_gameMode == GameMode.GM_STAGE && _stageNumber == 1)
        {
            Consts.LambdaFunc lambda2 = () =>
            {
                RefreshMission(false);
                transform.localPosition = Vector3.zero;
                Dictionary<string, object> dic2 = new Dictionary<string, object>();
                dic2.Add("stageNum", _stageNumber);
                dic2.Add("targetPos", _btnCameraCon.transform.localPosition);
                dic2.Add("exit", lambda);
                MonoSingleton<UIManager>.Instance.Show<TutorialPopup>(dic2);
            };

            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("exit", lambda2);
            MonoSingleton<UIManager>.Instance.Show<CameraMovePopup>(dic);
        }
        else if (_gameMode == GameMode.GM_STAGE && _stageNumber == 3)
        {
            Consts.LambdaFunc lambda2 = () =>
            {
                RefreshMission(false);
                transform.localPosition = Vector3.zero;
                Dictionary<string, object> dic2 = new Dictionary<string, object>();
                dic2.Add("stageNum", _stageNumber);
                dic2.Add("targetPos", _btnHand.transform.localPosition);
                dic2.Add("exit", lambda);
                MonoSingleton<UIManager>.Instance.Show<TutorialPopup>(dic2);
            };

            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("exit", lambda2);
            MonoSingleton<UIManager>.Instance.Show<CameraMovePopup>(dic);
        }
        else
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("exit", lambda);
            MonoSingleton<UIManager>.Instance.Show<CameraMovePopup>(dic);
        }
    }

    /// <summary>
    /// Copies only the keys that are present, so missing names and nations stay empty. The casts
    /// throw if a value has another type. Stages up to tutorialStage turn on the tutorial pointer,
    /// and RefreshMission turns it off again when a mission is completed.
    /// </summary>
    public override void Initialize(Dictionary<string, object> options)
    {
        if (options != null)
        {
            if (options.ContainsKey("gameMode"))
            {
                _gameMode = (GameMode)options["gameMode"];
            }
            if (options.ContainsKey("stageNumber"))
            {
                _stageNumber = (int)options["stageNumber"];
            }
            if (options.ContainsKey("isRealMulti"))
            {
                _isRealMulti = (bool)options["isRealMulti"];
            }
            if (options.ContainsKey("name1"))
            {
                _name1 = (string)options["name1"];
            }
            if (options.ContainsKey("nation1"))
            {
                _nation1 = (string)options["nation1"];
            }
            if (options.ContainsKey("name2"))
            {
                _name2 = (string)options["name2"];
            }
            if (options.ContainsKey("nation2"))
            {
                _nation2 = (string)options["nation2"];
            }
        }

        if (_gameMode == GameMode.GM_STAGE && _stageNumber <= Consts.MetaInfo.tutorialStage)
        {
            _isTutorial = true;
        }

        SetChild();
    }

    /// <summary>
    /// The hardware back key pauses stage and challenge rounds only. It does nothing in
    /// multiplayer.
    /// </summary>
    public override void BackKeyAction()
    {
        if (_gameMode == GameMode.GM_STAGE || _gameMode == GameMode.GM_CHALLENGE)
        {
            RunGameAction(GameAction.GA_PAUSE);
        }
    }

    /// <summary>
    /// Sets the mode and stage without refreshing anything. It must be called before SetChild2
    /// reads them.
    /// </summary>
    public void SetStage(GameMode gm, int stageNumber)
    {
        _gameMode = gm;
        _stageNumber = stageNumber;
    }

    /// <summary>
    /// Sets the layer of the whole subtree. Any node whose name contains "Star" is skipped together
    /// with all of its children.
    /// </summary>
    private void ChangeLayer(Transform trans, int layer)
    {
        if (trans.name.Contains("Star"))
        {
            return;
        }
        trans.gameObject.layer = layer;
        foreach (Transform child in trans)
        {
            ChangeLayer(child, layer);
            Debug.Log(child.name + "밑에도Layer가고쳐졌다.");
        }
    }

    /// <summary>
    /// Like the other click handlers, it ignores taps while another view is on top or lockButton is
    /// set. After pausing it also calls PlayFullVideoTime and ShowInterstitial.
    /// </summary>
    protected void OnClickPause(GameObject go)
    {
        if (!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()) || lockButton)
        {
            return;
        }

        ParkUtils.PlayClickAction(_btnPause.transform);
        ParkUtils.PlayClickSound("Sounds/SFX/Sn5");
        RunGameAction(GameAction.GA_PAUSE);
        Debug.Log("OnClickPause");
        CytarenSdk.PlayFullVideoTime();
        CytarenSdk.Instance.ShowInterstitial();
    }

    protected void OnClickItem(GameObject go)
    {
        if (!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()) || lockButton)
        {
            return;
        }

        ParkUtils.PlayClickAction(_btnItem.transform);
        ParkUtils.PlayClickSound("Sounds/SFX/Sn5");
        RunGameAction(GameAction.GA_ITEMUSE);
        Debug.Log("OnClickItem");
    }

    protected void OnClickCamera(GameObject go)
    {
        if (!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()) || lockButton)
        {
            return;
        }

        _btnCameraCon.ChangeCameraStatus();
        ParkUtils.PlayClickAction(_btnCamera.transform);
        ParkUtils.PlayClickSound("Sounds/SFX/Sn5");
        Debug.Log("OnClickCamera");
    }

    /// <summary>
    /// Redraws the full HUD from the current fields. It runs on every timer tick and after every
    /// state change. During play it also checks the end conditions, so any caller can end the
    /// round.
    /// </summary>
    public void Refresh()
    {
        if (_gamePhase != GamePhase.GP_GAMEEND)
        {
            MonoSingleton<AudioManager>.Instance.PlayBGM("Sounds/BGM/Sn21");
        }
        else
        {
            MonoSingleton<AudioManager>.Instance.StopBGM();
        }

        // Control types 0 and 1 mirror the layout by flipping the sign of each x position and the
        // item-timer corner. Any other value leaves the previous positions unchanged.
        if (MonoSingleton<MainManager>.Instance.GetControlType() == 0)
        {
            _pnlBtns.transform.localPosition = new Vector2(-585, 212);
            _pnlParkingInfo.transform.localPosition = new Vector2(-444, 295);
            _btnBreakAccel.transform.localPosition = new Vector2(-467, -287);
            _btnGear.transform.localPosition = new Vector2(557, 210);
            _btnHand.transform.localPosition = new Vector2(452, -170);
            _pnlItemTimer.transform.localPosition = new Vector2(152, 0);
            _pnlItemTimer.startCorner = GridLayoutGroup.Corner.UpperLeft;
            _pnlItemTimer.childAlignment = TextAnchor.MiddleLeft;
        }
        else if (MonoSingleton<MainManager>.Instance.GetControlType() == 1)
        {
            _pnlBtns.transform.localPosition = new Vector2(585, 212);
            _pnlParkingInfo.transform.localPosition = new Vector2(444, 295);
            _btnBreakAccel.transform.localPosition = new Vector2(467, -287);
            _btnGear.transform.localPosition = new Vector2(-557, 210);
            _btnHand.transform.localPosition = new Vector2(-452, -170);
            _pnlItemTimer.transform.localPosition = new Vector2(-152, 0);
            _pnlItemTimer.startCorner = GridLayoutGroup.Corner.UpperRight;
            _pnlItemTimer.childAlignment = TextAnchor.MiddleRight;
        }

        _btnPause.gameObject.SetActive(_gameMode == GameMode.GM_STAGE || _gameMode == GameMode.GM_CHALLENGE);
        if (_gameMode == GameMode.GM_STAGE)
        {
            _imgInfoBg1.gameObject.SetActive(true);
            _imgInfoBg2.gameObject.SetActive(false);
            _pnlLife.gameObject.SetActive(true);
            // For example, with a maximum of 3 and one crash, cnt is 2, so life images 0 and 1
            // show and image 2 hides.
            int cnt = Mathf.Max(Consts.MetaInfo.stageCrashCountMax - _crashCount, 0);
            for (int i = 0; i < _imgLife.Count; i++)
            {
                _imgLife[i].gameObject.SetActive(i < cnt);
            }
            // Slot 2 is then forced to follow the star flag whatever the crash count is, so the
            // panel needs at least three life images.
            _imgLife[2].gameObject.SetActive(_isGetStar);
        }
        if (_gameMode == GameMode.GM_CHALLENGE)
        {
            _imgInfoBg1.gameObject.SetActive(false);
            _imgInfoBg2.gameObject.SetActive(true);
            _pnlLife.gameObject.SetActive(false);
        }
        if (_gameMode == GameMode.GM_MULTI)
        {
            _imgInfoBg1.gameObject.SetActive(false);
            _imgInfoBg2.gameObject.SetActive(true);
            _pnlLife.gameObject.SetActive(false);
        }
        _btnItem.gameObject.SetActive(_gameMode == GameMode.GM_STAGE || _gameMode == GameMode.GM_CHALLENGE);
        // The button stays usable until three item durations are stacked. With itemTimer at 10, 25
        // s left allows another use and 30 s blocks it.
        _btnItem.interactable = _itemTime < Consts.MetaInfo.itemTimer * 3;
        _lblItem.text = MonoSingleton<MainManager>.Instance.GetItem(0).ToString();

        if (_itemTime <= 0)
        {
            _pnlItemTimer.gameObject.SetActive(false);
            Debug.Log("This car name =- =========" + _player.name);
        }
        else
        {
            _pnlItemTimer.gameObject.SetActive(true);
            for (int i = 0; i < _imgItemTimer.Count; i++)
            {
                // Slot i shows the i-th item duration. With itemTimer 10 and 16 s left, slot 0
                // gets 1.6 (drawn full, no number), slot 1 gets 0.6 (labeled 6), and slot 2 gets
                // -0.4 (hidden). Only the partly drained slot shows seconds.
                float fillAmount = (_itemTime - Consts.MetaInfo.itemTimer * i) / Consts.MetaInfo.itemTimer;
                if (fillAmount <= 0)
                {
                    _imgItemTimer[i].gameObject.SetActive(false);
                }
                else
                {
                    _imgItemTimer[i].fillAmount = Mathf.Clamp01(fillAmount);
                    _imgItemTimer[i].gameObject.SetActive(true);
                    if (0 < fillAmount && fillAmount <= 1)
                    {
                        _imgItemTimer[i].transform.GetChild(1).GetComponent<Text>().text = ((int)(_itemTime - Consts.MetaInfo.itemTimer * i)).ToString();
                    }
                    else
                    {
                        _imgItemTimer[i].transform.GetChild(1).GetComponent<Text>().text = string.Empty;
                    }
                }
            }
        }
        string tempMissionStr = string.Empty;
        if (_gameMode == GameMode.GM_STAGE)
        {
            tempMissionStr = (_remainMissionCountMax - _remainMissionCount) + " / " + _remainMissionCountMax;
        }
        if (_gameMode == GameMode.GM_CHALLENGE)
        {
            tempMissionStr = _missionClearCount.ToString();
        }
        if (_gameMode == GameMode.GM_MULTI)
        {
            tempMissionStr = (_remainMissionCountMax - _remainMissionCount) + " / " + _remainMissionCountMax;
        }
        // When the mission text changes, the icon pulses to 1.3 and back through DOTween. The
        // first write, while the label is still empty, is skipped.
        if (_lblMission.text.CompareTo(tempMissionStr) != 0 && _lblMission.text.CompareTo(string.Empty) != 0)
        {
            _imgMission.transform.DOScale(1.3f, 0.5f).OnComplete(() =>
            {
                _imgMission.transform.DOScale(1f, 0.5f);
            });
        }
        _lblMission.text = tempMissionStr;

        int cameraType = _btnCameraCon.GetCameraType();
        int gearCursor = _btnGear.GetCursor();
        // Camera type 3 shows the front overlay, all three mirrors and their cameras. The back
        // mirror and camera also show whenever the gear cursor is 2.
        _imgFront.gameObject.SetActive(cameraType == 3);
        _leftMirror.gameObject.SetActive(cameraType == 3);
        _rightMirror.gameObject.SetActive(cameraType == 3);
        _backMirror.gameObject.SetActive(cameraType == 3 || gearCursor == 2);
        _leftCamera.gameObject.SetActive(cameraType == 3);
        _rightCamera.gameObject.SetActive(cameraType == 3);
        _backCamera.gameObject.SetActive(cameraType == 3 || gearCursor == 2);
        _lblTimer.gameObject.SetActive(_gameMode == GameMode.GM_CHALLENGE || _gameMode == GameMode.GM_MULTI || Consts.MetaInfo.debugRecord);
        // The text is updated only while the label is enabled, so after the NoTime reward the
        // label keeps its last value.
        if (_lblTimer.enabled)
        {
            _lblTimer.text = ((int)_playTime).ToString();
        }

        if (_gamePhase == GamePhase.GP_PLAYING)
        {
            // Sound Sn1 loops only while playing. Checking IsPlayingSFX first stops it from
            // restarting on every tick.
            if (!MonoSingleton<AudioManager>.Instance.IsPlayingSFX("Sounds/SFX/Sn1"))
            {
                MonoSingleton<AudioManager>.Instance.PlaySFX("Sounds/SFX/Sn1", 0f, 0f, true);
            }
        }
        else
        {
            MonoSingleton<AudioManager>.Instance.StopSFX("Sounds/SFX/Sn1");
        }

        // On the parking area, the pointer shows the brake until the brake/accel cursor is 2, then
        // gear image 3 on the correct side for the control type. Away from it, stage 1 points at
        // the accelerator until cursor 1, stage 2 points at gear image 2 until gear cursor 2, and
        // any other case hides the pointer.
        if (_isTutorial && _gamePhase == GamePhase.GP_PLAYING)
        {
            if (_isOnParkingArea)
            {
                if (_btnBreakAccel.GetCursor() != 2)
                {
                    _imgTutoPointer.SetTarget(_imgBreak.transform.position + Vector3.up * 20 + Vector3.right * 20, (new Vector3(1, -2, 0)).normalized * 20);
                }
                else
                {
                    if (MonoSingleton<MainManager>.Instance.GetControlType() == 0)
                    {
                        _imgTutoPointer.SetTarget(_btnGear._imgGear[3].transform.position, Vector3.left * 20);
                    }
                    else if (MonoSingleton<MainManager>.Instance.GetControlType() == 1)
                    {
                        _imgTutoPointer.SetTarget(_btnGear._imgGear[3].transform.position, Vector3.right * 20, true);
                    }
                    else
                    {
                        _imgTutoPointer.Hide();
                    }
                }
            }
            else
            {
                if (_stageNumber == 1)
                {
                    if (_btnBreakAccel.GetCursor() != 1)
                    {
                        _imgTutoPointer.SetTarget(_imgAccel.transform.position, (new Vector3(1, -2, 0)).normalized * 20);
                    }
                    else
                    {
                        _imgTutoPointer.Hide();
                    }
                }
                else if (_stageNumber == 2)
                {
                    if (_btnGear.GetCursor() != 2)
                    {
                        if (MonoSingleton<MainManager>.Instance.GetControlType() == 0)
                        {
                            _imgTutoPointer.SetTarget(_btnGear._imgGear[2].transform.position, Vector3.left * 20);
                        }
                        else if (MonoSingleton<MainManager>.Instance.GetControlType() == 1)
                        {
                            _imgTutoPointer.SetTarget(_btnGear._imgGear[2].transform.position, Vector3.right * 20, true);
                        }
                        else
                        {
                            _imgTutoPointer.Hide();
                        }
                    }
                    else
                    {
                        _imgTutoPointer.Hide();
                    }
                }
                else
                {
                    _imgTutoPointer.Hide();
                }
            }
        }
        else
        {
            _imgTutoPointer.Hide();
        }

        // Both finished missions and zero lives call GA_GAMECLEAR, which decides win or loss
        // itself. GA_GAMECLEAR sets GP_GAMEEND before calling Refresh, so this block does not run
        // again from inside it.
        if (_gamePhase == GamePhase.GP_PLAYING)
        {
            int cnt = 0;
            if (_gameMode == GameMode.GM_STAGE)
            {
                cnt = Mathf.Max(Consts.MetaInfo.stageCrashCountMax - _crashCount, 0);
            }
            if (_gameMode == GameMode.GM_CHALLENGE)
            {
                cnt = Mathf.Max(Consts.MetaInfo.challengeCrashCountMax - _crashCount, 0);
            }
            if (_gameMode == GameMode.GM_MULTI)
            {
                cnt = Mathf.Max(Consts.MetaInfo.multiCrashCountMax - _crashCount, 0);
            }
            if (_remainMissionCount <= 0)
            {
                RunGameAction(GameAction.GA_GAMECLEAR);
            }
            else if (cnt <= 0)
            {
                RunGameAction(GameAction.GA_GAMECLEAR);
            }

            if (_gameMode == GameMode.GM_CHALLENGE)
            {
                if (_playTime < 0)
                {
                    RunGameAction(GameAction.GA_GAMECLEAR);
                }
            }
        }
    }

    /// <summary>
    /// While an item is active the crash sound still plays, but the crash is not counted and the
    /// car keeps its velocity. Particles appear only in stage mode, outside camera type 3, without
    /// an item, and not on the crash that reaches the maximum.
    /// </summary>
    public void AddCrashCount(Vector3 crashPoint)
    {
        MonoSingleton<AudioManager>.Instance.PlaySFX("Sounds/SFX/Sn2");
        if (_itemTime == 0)
        {
            _crashCount++;
            _player.transform.GetComponent<Rigidbody>().velocity = Vector3.zero;
        }
        int cameraType = _btnCameraCon.GetCameraType();
        if (cameraType != 3 && _gameMode == GameMode.GM_STAGE
            && _crashCount != Consts.MetaInfo.stageCrashCountMax
            && _itemTime == 0)
        {
            Instantiate(Resources.Load<GameObject>("Prefabs/Particle/Particle_Crash"), crashPoint, Quaternion.identity);
        }
        Refresh();
    }

    /// <summary>
    /// A coin is reported to MainManager with the stage and item index. A life removes one crash,
    /// never going below zero. A star sets the flag that adds a bonus star and shows life slot 2.
    /// </summary>
    public void GetItem(ItemObject.ItemType type, int itemIndex)
    {
        if (type == ItemObject.ItemType.coin)
        {
            MonoSingleton<AudioManager>.Instance.PlaySFX("Sounds/SFX/Sn7");
            MonoSingleton<MainManager>.Instance.GetStageCoinItem(_stageNumber, itemIndex);
        }
        if (type == ItemObject.ItemType.life)
        {
            MonoSingleton<AudioManager>.Instance.PlaySFX("Sounds/SFX/Sn8");
            _crashCount = Mathf.Max(0, _crashCount - 1);
        }
        if (type == ItemObject.ItemType.star)
        {
            MonoSingleton<AudioManager>.Instance.PlaySFX("Sounds/SFX/Sn7");
            _isGetStar = true;
        }
        Refresh();
    }

    public int GetCrashCount()
    {
        return _crashCount;
    }

    /// <summary>
    /// Called with the player's parking state, and with clearMission when a parking is completed.
    /// In challenge mode, completing one scores it, moves the player back to the start, and leaves
    /// a copy of the player's car where it parked. The remaining count is read again from the
    /// mission children, so it drops only when children are removed.
    /// </summary>
    public void RefreshMission(bool pIsOnParkingArea, bool clearMission = false)
    {
        _isOnParkingArea = pIsOnParkingArea;
        if (clearMission)
        {
            _isTutorial = false;
        }
        if (_remainMissionCountMax == 0)
        {
            _remainMissionCountMax = _missionObject.transform.childCount;
        }
        if (clearMission && _gameMode == GameMode.GM_CHALLENGE)
        {
            _missionClearCount++;
            Vector3 pos = _player.transform.position;
            Vector3 rot = _player.transform.eulerAngles;
            _player.transform.position = startPos;
            _player.transform.eulerAngles = startRotate;
            SetCar(pos, rot, true);
        }
        // Stage and multiplayer show only target 0. Each target gets one "ParticleGenerator"
        // marker, and the name check prevents adding a second marker on later calls.
        if (_gameMode == GameMode.GM_STAGE || _gameMode == GameMode.GM_MULTI)
        {
            for (int i = 0; i < _missionObject.transform.childCount; i++)
            {
                _missionObject.transform.GetChild(i).gameObject.SetActive(i == 0);
                if (_missionObject.transform.GetChild(i).Find("ParticleGenerator") == null)
                {
                    ParticleGenerator pg = MonoSingleton<UIManager>.Instance.SetParticleGenerator(_missionObject.transform.GetChild(i), "Particle_Point", MonoSingleton<UIManager>.Instance.GetView(GetViewName()));
                    pg.transform.name = "ParticleGenerator";
                    pg.transform.localPosition = new Vector3(0, 2, 0);
                    pg.transform.eulerAngles = Vector3.zero;
                    // Setting the local scale to the inverse of the lossy scale cancels the
                    // parent's scale. For example, a marker with lossyScale 2 gets local scale 0.5
                    // and ends up at world size 1.
                    pg.transform.localScale = new Vector3(1 / pg.transform.lossyScale.x, 1 / pg.transform.lossyScale.y, 1 / pg.transform.lossyScale.z);
                }
            }
        }
        _remainMissionCount = _missionObject.transform.childCount;
        Refresh();
    }

    /// <summary>
    /// Central handler for every game event. Popup callbacks built here call this method again, and
    /// retry, next and exit all end in GA_SCENECHANGE.
    /// </summary>
    public void RunGameAction(GameAction action, Dictionary<string, object> pDic = null)
    {
        switch (action)
        {
            case GameAction.GA_PAUSE:
                {
                    // Time keeps running in multiplayer because the opponent keeps playing. Other
                    // modes freeze. Each held control gets a pointer-up so nothing stays pressed
                    // while the popup covers it.
                    if (_gameMode == GameMode.GM_MULTI)
                    {
                        Time.timeScale = 1f;
                    }
                    else
                    {
                        Time.timeScale = 0f;
                    }
                    _btnBreakAccel.OnPointerUp(null);
                    _btnHand.OnPointerUp(null);
                    _btnGear.OnPointerUp(null);
                    Dictionary<string, object> dic = new Dictionary<string, object>();
                    dic.Add("retry", (Consts.LambdaFunc)(() =>
                    {
                        RunGameAction(GameAction.GA_RETRY);
                    }));
                    dic.Add("continue", (Consts.LambdaFunc)(() =>
                    {
                        Time.timeScale = 1f;
                        Refresh();
                    }));
                    dic.Add("exit", (Consts.LambdaFunc)(() =>
                    {
                        RunGameAction(GameAction.GA_EXIT);
                    }));
                    dic.Add("multi", _gameMode == GameMode.GM_MULTI);
                    MonoSingleton<UIManager>.Instance.Show<GamePausePopup>(dic);
                    break;
                }
            case GameAction.GA_ITEMUSE:
                {
                    // With stock left, one item is used and the item timer is started or extended.
                    // With none, time freezes and the item shop opens, and play resumes with a
                    // refresh when the shop closes.
                    if (MonoSingleton<MainManager>.Instance.GetItem(0) > 0)
                    {
                        Time.timeScale = 1f; 
                        MonoSingleton<MainManager>.Instance.UseItem(0);
                        StartCoroutine(ItemTimerUpdate(Consts.MetaInfo.itemTimer));
                    }
                    else
                    {
                        Time.timeScale = 0f;
                        Dictionary<string, object> dic = new Dictionary<string, object>();
                        dic.Add("exit", (Consts.LambdaFunc)(() =>
                        {
                            Time.timeScale = 1f;
                            Refresh();
                        }));
                        dic.Add("isItem", true);
                        MonoSingleton<UIManager>.Instance.Show<ShopPopup>(dic);
                    }

                    break;
                }
            case GameAction.GA_GAMECLEAR:
                {
                    // Only the first call in a round does anything. GA_CONTINUE's shop exit sets
                    // the phase back to playing so that it can get through here again.
                    if (_gamePhase != GamePhase.GP_GAMEEND)
                    {
                        _gamePhase = GamePhase.GP_GAMEEND;
                        Refresh();
                        if (_gameMode == GameMode.GM_STAGE)
                        {
                            int cnt = Mathf.Max(Consts.MetaInfo.stageCrashCountMax - _crashCount, 0);
                            // A won stage earns stars equal to remaining lives plus one for the
                            // star. For example, a maximum of 3, one crash and a star gives 3. The
                            // "reward" key holds only the present score, and "reward2" holds that
                            // plus what ClearStage returns.
                            if (_remainMissionCount <= 0)
                            {
                                Time.timeScale = 0;
                                int oriGold = MonoSingleton<MainManager>.Instance.GetUserGold();
                                int oriStar = MonoSingleton<MainManager>.Instance.GetStageStar(_stageNumber);
                                int reward1 = MonoSingleton<MainManager>.Instance.GetRewardPresentScore();
                                int reward2 = MonoSingleton<MainManager>.Instance.ClearStage(_stageNumber, cnt + (_isGetStar ? 1 : 0));
                                int reward = reward1 + reward2;
                                int newGold = MonoSingleton<MainManager>.Instance.GetUserGold();

                                Dictionary<string, object> dic = new Dictionary<string, object>();
                                dic.Add("mode", _gameMode);
                                dic.Add("win", true);
                                dic.Add("gold", oriGold);
                                dic.Add("gold2", newGold);
                                dic.Add("star", oriStar);
                                dic.Add("star2", cnt + (_isGetStar ? 1 : 0));
                                dic.Add("reward", reward1);
                                dic.Add("reward2", reward);
                                dic.Add("retry", (Consts.LambdaFunc)(() =>
                                {
                                    RunGameAction(GameAction.GA_RETRY);
                                }));
                                dic.Add("next", (Consts.LambdaFunc)(() =>
                                {
                                    RunGameAction(_stageNumber < MonoSingleton<MainManager>.Instance.GetStageCount() ? GameAction.GA_NEXT : GameAction.GA_EXIT);
                                }));
                                dic.Add("exit", (Consts.LambdaFunc)(() =>
                                {
                                    RunGameAction(GameAction.GA_EXIT);
                                }));
                                MonoSingleton<UIManager>.Instance.Show<GameResultPopup>(dic);
                            }
                            else if (cnt <= 0)
                            {
                                Time.timeScale = 0;
                                Dictionary<string, object> dic = new Dictionary<string, object>();
                                string missionStr = (_remainMissionCountMax - _remainMissionCount) + " / " + _remainMissionCountMax;
                                dic.Add("mode", _gameMode);
                                dic.Add("win", false);
                                dic.Add("star", cnt);
                                dic.Add("star2", cnt);
                                dic.Add("mission", missionStr);
                                dic.Add("continue", MonoSingleton<MainManager>.Instance.ContinueGold(_continueCount));
                                dic.Add("retry", (Consts.LambdaFunc)(() =>
                                {
                                    RunGameAction(GameAction.GA_RETRY);
                                }));
                                dic.Add("next", (Consts.LambdaFunc)(() =>
                                {
                                    RunGameAction(GameAction.GA_CONTINUE);
                                }));
                                dic.Add("exit", (Consts.LambdaFunc)(() =>
                                {
                                    RunGameAction(GameAction.GA_EXIT);
                                }));
                                MonoSingleton<UIManager>.Instance.Show<GameResultPopup>(dic);
                            }

                            MonoSingleton<MainManager>.Instance.CheckAchievement(Consts.AchieveCategory.AC_PLAY_GAME);
                            MonoSingleton<MainManager>.Instance.CheckLeaderboard(Consts.LeaderboardCategory.LC_SUCCESS_GAME);
                        }
                        if (_gameMode == GameMode.GM_CHALLENGE)
                        {
                            // Challenge rounds always end with a result. The gold is read before
                            // and after ClearChallenge so the popup can show what the score
                            // earned.
                            int cnt = Mathf.Max(Consts.MetaInfo.challengeCrashCountMax - _crashCount, 0);
                            int oriGold = MonoSingleton<MainManager>.Instance.GetUserGold();
                            MonoSingleton<MainManager>.Instance.ClearChallenge(_missionClearCount);
                            int newGold = MonoSingleton<MainManager>.Instance.GetUserGold();

                            Time.timeScale = 0;
                            Dictionary<string, object> dic = new Dictionary<string, object>();

                            string missionStr = _missionClearCount.ToString();
                            dic.Add("gold", oriGold);
                            dic.Add("gold2", newGold);
                            dic.Add("mode", _gameMode);
                            dic.Add("mission", missionStr);
                            dic.Add("retry", (Consts.LambdaFunc)(() =>
                            {
                                RunGameAction(GameAction.GA_RETRY);
                            }));
                            dic.Add("exit", (Consts.LambdaFunc)(() =>
                            {
                                RunGameAction(GameAction.GA_EXIT);
                            }));
                            MonoSingleton<UIManager>.Instance.Show<GameResultPopup>(dic);

                            MonoSingleton<MainManager>.Instance.SetAddScore(Consts.LeaderboardCategory.LC_CHALLENGE_SCORE, _missionClearCount);
                            MonoSingleton<MainManager>.Instance.CheckAchievement(Consts.AchieveCategory.AC_RUNNING_30S);
                            MonoSingleton<MainManager>.Instance.CheckLeaderboard(Consts.LeaderboardCategory.LC_ALL);
                        }

                        // The ghost status is applied first: 2 sets lives to zero and 3 sets
                        // missions to zero. Then finished missions give a win, zero lives give a
                        // loss, and anything else (time ran out) is a draw, which counts as not
                        // winning. With debugRecord, the full recording is saved with its clear or
                        // over frame.
                        if (_gameMode == GameMode.GM_MULTI)
                        {

                            int cnt = Mathf.Max(Consts.MetaInfo.multiCrashCountMax - _crashCount, 0);
                            Dictionary<string, object> dic = new Dictionary<string, object>();
                            if (_ghostStatus == 2)
                            {
                                cnt = 0;
                            }
                            else if (_ghostStatus == 3)
                            {
                                _remainMissionCount = 0;
                            }
                            else if (Consts.MetaInfo.debugRecord)
                            {
                                if (_remainMissionCount <= 0)
                                {
                                    _myRecord.gameClearFrame = _ghostFrame;
                                }
                                else if (cnt <= 0)
                                {
                                    _myRecord.gameOverFrame = _ghostFrame;
                                }
                                MonoSingleton<FileManager>.Instance.WriteRecordCar(_myRecord, _stageNumber);
                            }
                            bool isWin;
                            if (_remainMissionCount <= 0)//WIN
                            {
                                isWin = true;
                                Time.timeScale = 0;

                                dic.Add("mode", _gameMode);
                                dic.Add("win", isWin);
                                dic.Add("name1", _name1);
                                dic.Add("nation1", _nation1);
                                dic.Add("name2", _name2);
                                dic.Add("nation2", _nation2);
                                dic.Add("isRealMulti", _isRealMulti);
                                dic.Add("retry", (Consts.LambdaFunc)(() =>
                                {
                                    RunGameAction(GameAction.GA_RETRY);
                                }));
                                dic.Add("exit", (Consts.LambdaFunc)(() =>
                                {
                                    RunGameAction(GameAction.GA_EXIT);
                                }));

                                // The frame is the total number of samples ever sent: the dropped
                                // samples plus those still in the window. After 12 sends that is 7
                                // + 5 = 12. The last send then carries the marker to the opponent.
                                _mySendRecord.gameClearFrame = _mySendRecord.length + _mySendRecord.listPosition.Count;
                                SendGhostData();
                            }
                            else if (cnt <= 0)//LOSE
                            {
                                isWin = false;
                                Time.timeScale = 0;

                                dic.Add("mode", _gameMode);
                                dic.Add("win", isWin);
                                dic.Add("name1", _name1);
                                dic.Add("nation1", _nation1);
                                dic.Add("name2", _name2);
                                dic.Add("nation2", _nation2);
                                dic.Add("isRealMulti", _isRealMulti);
                                dic.Add("retry", (Consts.LambdaFunc)(() =>
                                {
                                    RunGameAction(GameAction.GA_RETRY);
                                }));
                                dic.Add("exit", (Consts.LambdaFunc)(() =>
                                {
                                    RunGameAction(GameAction.GA_EXIT);
                                }));

                                _mySendRecord.gameOverFrame = _mySendRecord.length + _mySendRecord.listPosition.Count;
                                SendGhostData();
                            }
                            else//DRAW
                            {
                                isWin = false;
                                Time.timeScale = 0;

                                dic.Add("mode", _gameMode);
                                dic.Add("win", isWin);
                                dic.Add("name1", _name1);
                                dic.Add("nation1", _nation1);
                                dic.Add("name2", _name2);
                                dic.Add("nation2", _nation2);
                                dic.Add("isRealMulti", _isRealMulti);
                                dic.Add("retry", (Consts.LambdaFunc)(() =>
                                {
                                    RunGameAction(GameAction.GA_RETRY);
                                }));
                                dic.Add("exit", (Consts.LambdaFunc)(() =>
                                {
                                    RunGameAction(GameAction.GA_EXIT);
                                }));
                            }

                            MonoSingleton<MainManager>.Instance.ClearMulti(isWin);
                            MonoSingleton<UIManager>.Instance.Show<GameResultPopup>(dic);
                            if (isWin)
                            {
                                MonoSingleton<MainManager>.Instance.SetAddScore(Consts.LeaderboardCategory.LC_ADD_SCORE, 1);
                            }
                            MonoSingleton<MainManager>.Instance.CheckAchievement(Consts.AchieveCategory.AC_CROSS_COMPETITIVE);
                            MonoSingleton<MainManager>.Instance.CheckLeaderboard(Consts.LeaderboardCategory.LC_MULTI);
                        }
                    }

                    break;
                }
            // Multiplayer tells the server it has left and returns to the main scene with isMulti
            // set. Stage and challenge reload the game scene at the same stage. The ads type is 0
            // up to stage 20, 1 above it, 2 for challenge and stays -1 in multiplayer.
            case GameAction.GA_RETRY:
                {
                    int adsType = -1;
                    if (_gameMode == GameMode.GM_MULTI)
                    {
                        MonoSingleton<AdaptManager>.Instance.SendGameExit();
                    }

                    //0: stageLis, 1: stageMap, 2: CS
                    if (_gameMode == GameMode.GM_STAGE)
                    {
                        if (_stageNumber <= 20)
                        {
                            adsType = 0;
                        }
                        else
                        {
                            adsType = 1;
                        }
                    }
                    if (_gameMode == GameMode.GM_CHALLENGE)
                    {
                        adsType = 2;
                    }

                    if (_gameMode == GameMode.GM_STAGE || _gameMode == GameMode.GM_CHALLENGE)
                    {
                        Dictionary<string, object> dic = new Dictionary<string, object>();
                        Dictionary<string, object> dic2 = new Dictionary<string, object>();
                        dic2.Add("name1", _name1);
                        dic2.Add("nation1", _nation1);
                        dic2.Add("name2", _name2);
                        dic2.Add("nation2", _nation2);
                        dic.Add("callback", (Consts.LambdaFunc)(() =>
                        {
                            MonoSingleton<SceneLoader>.Instance.SceneLoad(GameScene.GetScenePath(), _stageNumber, _gameMode, MonoSingleton<MainManager>.Instance.SetFullAds(adsType), dic2);
                        }));
                        RunGameAction(GameAction.GA_SCENECHANGE, dic);

                    }
                    if (_gameMode == GameMode.GM_MULTI)
                    {
                        Dictionary<string, object> dic = new Dictionary<string, object>();
                        Dictionary<string, object> dic2 = new Dictionary<string, object>();
                        dic2.Add("isMulti", true);
                        dic.Add("callback", (Consts.LambdaFunc)(() =>
                        {
                            MonoSingleton<SceneLoader>.Instance.SceneLoad(MainScene.GetScenePath(), 0, GameMode.GM_STAGE, MonoSingleton<MainManager>.Instance.SetFullAds(adsType), dic2);
                        }));
                        RunGameAction(GameAction.GA_SCENECHANGE, dic);
                    }

                    break;
                }
            // Loads the next stage number with the same mode and player names. The win popup
            // offers this only while the stage number is below GetStageCount.
            case GameAction.GA_NEXT:
                {
                    //0: stageLis, 1: stageMap, 2: CS
                    int adsType = -1;
                    if (_gameMode == GameMode.GM_STAGE)
                    {
                        if (_stageNumber <= 20)
                        {
                            adsType = 0;
                        }
                        else
                        {
                            adsType = 1;
                        }
                    }
                    if (_gameMode == GameMode.GM_CHALLENGE)
                    {
                        adsType = 2;
                    }
                    Dictionary<string, object> dic = new Dictionary<string, object>();
                    Dictionary<string, object> dic2 = new Dictionary<string, object>();
                    dic2.Add("name1", _name1);
                    dic2.Add("nation1", _nation1);
                    dic2.Add("name2", _name2);
                    dic2.Add("nation2", _nation2);
                    dic.Add("callback", (Consts.LambdaFunc)(() =>
                    {
                        MonoSingleton<SceneLoader>.Instance.SceneLoad(GameScene.GetScenePath(), _stageNumber + 1, _gameMode, MonoSingleton<MainManager>.Instance.SetFullAds(adsType), dic2);
                    }));
                    RunGameAction(GameAction.GA_SCENECHANGE, dic);
                    break;
                }
            // If ContinueGame accepts the current continue count, the crashes reset and play
            // resumes. Otherwise the gold shop opens, and its exit calls GA_GAMECLEAR again, so
            // the loss popup comes back.
            case GameAction.GA_CONTINUE:
                {
                    if (MonoSingleton<MainManager>.Instance.ContinueGame(_continueCount))
                    {
                        Time.timeScale = 1;
                        _continueCount++;
                        _crashCount = 0;
                        _gamePhase = GamePhase.GP_PLAYING;
                        Refresh();
                    }
                    else
                    {
                        Dictionary<string, object> dic = new Dictionary<string, object>();
                        dic.Add("exit", (Consts.LambdaFunc)(() =>
                        {
                            _gamePhase = GamePhase.GP_PLAYING;
                            RunGameAction(GameAction.GA_GAMECLEAR);
                        }));
                        dic.Add("isGold", true);
                        MonoSingleton<UIManager>.Instance.Show<ShopPopup>(dic);
                    }
                    break;
                }
            case GameAction.GA_EXIT:
                {
                    int adsType = -1;
                    if (_gameMode == GameMode.GM_MULTI)
                    {
                        MonoSingleton<AdaptManager>.Instance.SendGameExit();
                    }

                    //0: stageLis, 1: stageMap, 2: CS
                    if (_gameMode == GameMode.GM_STAGE)
                    {
                        if (_stageNumber <= 20)
                        {
                            adsType = 0;
                        }
                        else
                        {
                            adsType = 1;
                        }
                    }
                    if (_gameMode == GameMode.GM_CHALLENGE)
                    {
                        adsType = 2;
                    }

                    Dictionary<string, object> dic = new Dictionary<string, object>();
                    dic.Add("callback", (Consts.LambdaFunc)(() =>
                    {
                        MonoSingleton<SceneLoader>.Instance.SceneLoad(MainScene.GetScenePath(), 0, GameMode.GM_STAGE, MonoSingleton<MainManager>.Instance.SetFullAds(adsType));
                    }));
                    RunGameAction(GameAction.GA_SCENECHANGE, dic);
                    break;
                }
            // pDic must hold a "callback" LambdaFunc. When a review prompt is allowed, both
            // answers record the choice and then run the callback. Otherwise the callback runs at
            // once.
            case GameAction.GA_SCENECHANGE:
                {
                    Consts.LambdaFunc pL = pDic["callback"] as Consts.LambdaFunc;
                    if (MonoSingleton<MainManager>.Instance.GetCanReviewPopup())
                    {
                        Dictionary<string, object> popupDic = new Dictionary<string, object>();
                        popupDic.Add("type", MessagePopupType.MP_TYPE_YESNO);
                        popupDic.Add("msg", MonoSingleton<TextManager>.Instance.GetText(TextList.REVIEW));
                        popupDic.Add("ads", false);

                        popupDic.Add("yes", (Consts.LambdaFunc)(() =>
                        {
                            MonoSingleton<MainManager>.Instance.SetReview(true);
                            MonoSingleton<AdaptManager>.Instance.SendReview(MonoSingleton<MainManager>.Instance.packageName);
                            pL();
                        }));
                        popupDic.Add("no", (Consts.LambdaFunc)(() =>
                        {
                            MonoSingleton<MainManager>.Instance.SetReview(false);
                            pL();
                        }));
                        MonoSingleton<UIManager>.Instance.Show<MessagePopup>(popupDic);
                    }
                    else
                    {
                        pL();
                    }

                    break;
                }
            // Outside multiplayer, a self-disconnect pauses the game if this view is on top. In
            // multiplayer, setting crashes to the maximum makes lives zero, so GA_GAMECLEAR scores
            // a loss unless the missions were already done.
            case GameAction.GA_SELFDISCONNECT:
                {

                    if (_gameMode != GameMode.GM_MULTI)
                    {
                        if (MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()))
                        {
                            RunGameAction(GameAction.GA_PAUSE);
                        }
                    }
                    else//멀티===================
                    {
                        _crashCount = Consts.MetaInfo.multiCrashCountMax;
                        RunGameAction(GameAction.GA_GAMECLEAR);
                    }
                    break;
                }
            // In multiplayer, zero remaining missions makes GA_GAMECLEAR score a win for this
            // player.
            case GameAction.GA_ENEMYDISCONNECT:
                {
                    if (_gameMode != GameMode.GM_MULTI)
                    {
                        if (MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()))
                        {
                            RunGameAction(GameAction.GA_PAUSE);
                        }
                    }
                    else//멀티===================
                    {
                        _remainMissionCount = 0;
                        RunGameAction(GameAction.GA_GAMECLEAR);
                    }
                    break;
                }
        }
    }

    public void SendGhostData()
    {
        // Poses are multiplied by 10 before being turned into JSON, and RecvGhostData divides by
        // 10 to undo it.
        _mySendRecord.listPosition.Add(_player.transform.position * 10);
        _mySendRecord.listEulerAngles.Add(_player.transform.eulerAngles * 10);
        // The window keeps the last five samples, and length counts the samples dropped from its
        // front. After 8 sends it holds samples 3 to 7 and length is 3, so the receiver knows
        // where the window starts.
        if (_mySendRecord.listPosition.Count > 5)
        {
            _mySendRecord.listPosition.RemoveAt(0);
            _mySendRecord.length++;
        }
        if (_mySendRecord.listEulerAngles.Count > 5)
        {
            _mySendRecord.listEulerAngles.RemoveAt(0);
        }
        SendGhostData(JsonUtility.ToJson(_mySendRecord));
    }

    /// <summary>
    /// Sends one serialized record to the opponent through AdaptManager.SendGameCrossData.
    /// </summary>
    public void SendGhostData(string str)
    {
        MonoSingleton<AdaptManager>.Instance.SendGameCrossData(str);
    }

    /// <summary>
    /// Parses the opponent's window, undoes the ×10 scaling, and hands the samples and their start
    /// offset to the ghost with the clear and over frames. It needs _ghost, which exists only in
    /// multiplayer or debug recording.
    /// </summary>
    public void RecvGhostData(string str)
    {
        Consts.RecordCar car = JsonUtility.FromJson<Consts.RecordCar>(str);
        for (int i = 0; i < car.listPosition.Count; i++)
        {
            car.listPosition[i] = car.listPosition[i] / 10f;
        }
        for (int i = 0; i < car.listEulerAngles.Count; i++)
        {
            car.listEulerAngles[i] = car.listEulerAngles[i] / 10f;
        }
        _ghost.GetRecordCar().SetData(car.listPosition, car.listEulerAngles, car.length);
        _ghost.GetRecordCar().gameClearFrame = car.gameClearFrame;
        _ghost.GetRecordCar().gameOverFrame = car.gameOverFrame;
    }

    /// <summary>
    /// A copy of the player uses the selected player car. An obstacle uses a random object car, and
    /// Random.Range(0, 2) returning 0 turns it 180 degrees, so about half face the other way. Every
    /// car is created under the "Object" scene object.
    /// </summary>
    void SetCar(Vector3 pos, Vector3 rot, bool isPlayer = false)
    {
        string carname;
        if (isPlayer)
        {
            carname = Consts.MetaInfo.playerCarList[MonoSingleton<MainManager>.Instance.GetCarIndex()];
        }
        else
        {
            carname = Consts.MetaInfo.objCarList[UnityEngine.Random.Range(0, Consts.MetaInfo.objCarList.Count)];
            rot += (UnityEngine.Random.Range(0, 2) != 1 ? Vector3.up * 180f : Vector3.zero);
        }
        string path = "Object";
        GameObject car = Instantiate(Resources.Load<GameObject>("Prefabs/Ingame/" + path + "/" + carname), GameObject.Find(path).transform);
        car.transform.position = pos;
        car.transform.eulerAngles = rot;
    }
}
