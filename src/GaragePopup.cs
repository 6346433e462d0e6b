/*
 * Runs the garage popup, where the player browses cars, buys or equips them, and watches a turning
 * preview of the selected one. SetChild finds the child widgets by fixed names and wires the
 * buttons and toggles. Initialize then selects the equipped car, starts the spin of the preview
 * holder and calls Refresh. Refresh is the one place that reads MainManager and redraws the
 * toggles, the preview model, the action buttons, the gold and the price. Each click handler first
 * checks that this view is on top and lockButton is not set, then changes MainManager state and
 * calls Refresh again.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class GaragePopup : ViewBase
{
    /// <summary>
    /// Unscaled time of the last not-enough-gold toast, used to show that toast at most once every
    /// 3 seconds.
    /// </summary>
    private float lastTime;
    /// <summary>
    /// Stepped index before it wraps, set only by OnClickLeft and OnClickRight.
    /// </summary>
    private int index;
    //Top Popup
    protected Image _imgBg;
    protected Image _imgPopup;
    protected Image _imgTitle;
    protected Button _btnClose;
    protected Image _imgGold;
    protected Text _lblGold;

    /// <summary>
    /// Wrapped result of the last left or right step, which is passed to the page-dot indicator.
    /// </summary>
    protected int togglesIndex;

    //CarPopup
    protected ToggleGroup _togglePanel;
    protected List<Toggle> _toggles;
    protected Transform _objCar;
    protected Button _btnBuy;
    protected Button _btnWatch;
    protected Text _lblBuy;  

    protected Button _btnUse;
    protected Image _imgInUse;
    protected Image _imgLock;

    /// <summary>
    /// Index of the car shown now. Refresh rewrites it from whichever toggle is on, and it indexes
    /// playerCarList, Times, the price and the ownership checks.
    /// </summary>
    protected int _toggleIndex;

    /// <summary>
    /// The default is a no-op, so BackKeyAction and OnClickClose can call it with no null check
    /// when Initialize gets no "exit" option.
    /// </summary>
    protected Consts.LambdaFunc _exitCallback = () => { return; };

    public static string GetViewName()
    {
        return "GaragePopup";
    }
    private void Start()
    {

    }

    /// <summary>
    /// Each Find uses a fixed child name, so a renamed child returns null and fails at
    /// GetComponent. Calling RemoveAllListeners before AddListener keeps handlers from stacking
    /// when Initialize runs again.
    /// </summary>
    protected override void SetChild()
    {
        _imgBg = transform.Find("imgBg")
            .GetComponent<Image>();

        _imgPopup = transform.Find("imgPopup")
            .GetComponent<Image>();

        _imgTitle = _imgPopup.transform.Find("imgTitle")
            .GetComponent<Image>();

        _btnClose = _imgPopup.transform.Find("btnClose")
            .GetComponent<Button>();

        _imgGold = _imgPopup.transform.Find("imgGold")
            .GetComponent<Image>();

        _lblGold = _imgGold.transform.Find("lblGold")
          .GetComponent<Text>();

        _togglePanel = _imgPopup.transform.Find("TogglePanel")
            .GetComponent<ToggleGroup>();

        // Toggles are collected in sibling order, and that order is the car index used everywhere
        // else in this class.
        _toggles = new List<Toggle>();
        for (int i = 0; i < _togglePanel.transform.childCount; i++)
        {
            _toggles.Add(_togglePanel.transform
                .GetChild(i)
                .GetComponent<Toggle>());
        }

        _objCar = _imgPopup.transform.Find("objCar");

        _btnBuy = _imgPopup.transform.Find("btnBuy")
            .GetComponent<Button>();

        _btnWatch = _imgPopup.transform.Find("btnWatchAds")
            .GetComponent<Button>();

        _lblBuy = _btnBuy.transform.Find("lblBuy")
            .GetComponent<Text>();
        
        _imgInUse = _imgPopup.transform.Find("imgInUse")
            .GetComponent<Image>();

        _btnUse = _imgPopup.transform.Find("btnUse")
            .GetComponent<Button>();

        _imgLock = _imgPopup.transform.Find("imgLock")
            .GetComponent<Image>();

        _btnClose.onClick.RemoveAllListeners();
        _btnClose.onClick.AddListener(() =>
        {
            OnClickClose(_btnClose.gameObject);
        });

        _btnBuy.onClick.RemoveAllListeners();
        _btnBuy.onClick.AddListener(() =>
        {
            OnClickBuy(_btnBuy.gameObject);
        });

        _btnUse.onClick.RemoveAllListeners();
        _btnUse.onClick.AddListener(() =>
        {
            OnClickUse(_btnUse.gameObject);
        });
        SetChildManually();
    }

    private void SetChildManually()
    {
        for (int i = 0; i < _toggles.Count; i++)
        {
            // Copying i into j gives each lambda its own index, because a for-loop variable is one
            // shared variable that all closures would capture.
            int j = i;

            _toggles[j].onValueChanged.RemoveAllListeners();
            // onValueChanged also fires for the toggle being switched off, and OnClickToggle
            // ignores that call.
            _toggles[j].onValueChanged.AddListener((bool value) =>
            {
                OnClickToggle(_toggles[j].gameObject);
            });
            // The icon name is built from j + 1 padded to two digits, so index 0 loads
            // "shop_car_01" and index 9 loads "shop_car_10".
            _toggles[j].transform.Find("imgCar")
                .GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/00_main/shop/cars_icon/shop_car_" + (j + 1).ToString("00"));
        }
    }

    public override void Initialize(Dictionary<string, object> options)
    {
        SetChild();

        if (options.ContainsKey("exit"))
        {
            _exitCallback = options["exit"] as Consts.LambdaFunc;
        }

        // Turning on the equipped car's toggle can already run OnClickToggle through
        // onValueChanged, and Refresh is then called directly as well.
        _toggleIndex = MainManager.Instance.GetCarIndex();

        _toggles[_toggleIndex].isOn = true;

        // Turns the preview holder 180° around Y every 4 seconds. Incremental loops keep adding to
        // the angle, so it spins without end, and SetUpdate(true) runs it on unscaled time so it
        // still turns while timeScale is 0.
        _objCar.transform.GetChild(0).DOLocalRotate(_objCar.transform.GetChild(0).localEulerAngles + new Vector3(0f, 180f, 0f), 4f, RotateMode.Fast)
            .SetLoops(-1, LoopType.Incremental)
            .SetEase(Ease.Linear)
            .SetUpdate(true);

        Refresh();
    }

    protected void Refresh()
    {
        // If more than one toggle is on, the last one wins. Child 1 marks the equipped car, child
        // 3 is shown for cars not owned, and child 2's image turns grayscale for them.
        for (int i = 0; i < _toggles.Count; i++)
        {
            if (_toggles[i].isOn)
            {
                _toggleIndex = i;
            }

            if (i == MainManager.Instance.GetCarIndex())
            {
                _toggles[i].transform.GetChild(1).gameObject.SetActive(true);
            }
            else
            {
                _toggles[i].transform.GetChild(1).gameObject.SetActive(false);
            }

            if (MainManager.Instance.GetHaveACar(i) == false)
            {
                _toggles[i].transform.GetChild(3).gameObject.SetActive(true);
                _toggles[i].transform.GetChild(2).GetComponent<Image>().material = Resources.Load<Material>("Materials/GrayScale");
            }
            else
            {
                _toggles[i].transform.GetChild(3).gameObject.SetActive(false);
                _toggles[i].transform.GetChild(2).GetComponent<Image>().material = null;
            }
        }
        VideoReward.Instance.SetInfo(_toggleIndex, MainManager.Instance.Times[_toggleIndex]);

        GameObject go = null;
        string type = "Object";
        string objName = Consts.MetaInfo.playerCarList[_toggleIndex];

        // The preview holder's first child is taken as the current model, if it has one.
        if (_objCar.transform.GetChild(0).childCount > 0)
        {
            go = _objCar.transform.GetChild(0).GetChild(0).gameObject;
        }

        // The model is rebuilt only when there is none or its name differs from the selected car's
        // entry in playerCarList.
        if (go == null || go.name != objName)
        {
            // DestroyImmediate removes the old models at once, not at the end of the frame, before
            // the new prefab is placed under the same holder.
            for (int i = 0; i < _objCar.transform.GetChild(0).childCount; i++)
            {
                DestroyImmediate(_objCar.GetChild(0).GetChild(0).gameObject);
            }
            go = Instantiate(Resources.Load<GameObject>("Prefabs/Ingame/" + type + "/" + objName), _objCar.GetChild(0));
            // Only the root and its direct children go to the UI layer. Deeper descendants keep
            // their own layer.
            go.layer = LayerMask.NameToLayer("UI");
            foreach(Transform child in go.transform)
            {
                child.gameObject.layer = LayerMask.NameToLayer("UI");
            }
        }

        // Buy and lock show for cars not owned. Use shows for a car owned but not equipped, and
        // the in-use mark for the equipped car. At most one of buy, use and in-use is visible.
        _btnBuy.gameObject.SetActive(!MainManager.Instance.GetHaveACar(_toggleIndex));
        // Watch copies buy's state as read through isActiveAndEnabled, so it is also hidden when
        // buy's parent is inactive or its Button is disabled.
        _btnWatch.gameObject.SetActive(_btnBuy.isActiveAndEnabled);
        _btnUse.gameObject.SetActive(MainManager.Instance.GetHaveACar(_toggleIndex) && MainManager.Instance.GetCarIndex() != _toggleIndex);
        _imgInUse.gameObject.SetActive(MainManager.Instance.GetHaveACar(_toggleIndex) && MainManager.Instance.GetCarIndex() == _toggleIndex);
        _imgLock.gameObject.SetActive(!MainManager.Instance.GetHaveACar(_toggleIndex));

        _lblGold.text = MainManager.Instance.GetUserGold().ToString();
        

        _lblBuy.text = MainManager.Instance.GetCarPrice(_toggleIndex).ToString();

    }

    /// <summary>
    /// Unlike OnClickClose, this skips the top-view and lockButton check and hides the view before
    /// it calls the exit callback.
    /// </summary>
    public override void BackKeyAction()
    {
        UIManager.Instance.Hide(GetViewName());
        ParkUtils.PlayClickSound("Sounds/SFX/Sn6");
        _exitCallback();
    }

    protected void OnClickClose(GameObject go)
    {
        // Ignores the click when another view is above this one or lockButton is set.
        if (UIManager.Instance.IsTopView(GetViewName()) == false || lockButton == true)
        {
            return;
        }

        ParkUtils.PlayClickAction(_btnClose.transform);
        ParkUtils.PlayClickSound("Sounds/SFX/Sn6");
        _exitCallback();
        UIManager.Instance.Hide(GetViewName());
        Debug.Log("OnClickClose");
    }

    /// <summary>
    /// If WatchAdsTogetCar returns false, the popup hides and opens GaragePopup again with an exit
    /// callback that refreshes MainView and an "isGold" flag. Otherwise it just redraws.
    /// </summary>
    public void OnlickWatchADsToGetCar(GameObject Watch)
    {
        if (UIManager.Instance.IsTopView(GetViewName()) == false || lockButton == true)
        {
            return;
        }

        ParkUtils.PlayClickSound("Sounds/SFX/Sn5");


        if (MainManager.Instance.WatchAdsTogetCar(_toggleIndex) == false)
        {
            UIManager.Instance.Hide(GetViewName());

            var param = new Dictionary<string, object>();
            param.Add("exit", new Consts.LambdaFunc(() => { UIManager.Instance.GetView<MainView>().Refresh(); }));
            param.Add("isGold", true);

            UIManager.Instance.Show<GaragePopup>(param);
        }
        else
        {
            Refresh();
        }

        Debug.Log("OnClickBuy");
    }

    protected void OnClickBuy(GameObject go)
    {
        if (UIManager.Instance.IsTopView(GetViewName()) == false || lockButton == true)
        {
            return;
        }

        ParkUtils.PlayClickAction(_btnBuy.transform);
        ParkUtils.PlayClickSound("Sounds/SFX/Sn5");

        // A successful purchase redraws the popup. A failed one may show a toast, and the popup is
        // redrawn in both cases.
        if (MainManager.Instance.BuyCar(_toggleIndex))
        {
            Refresh();
        }
        else
        {
            // Example: failed taps at 10.0 s and 11.5 s show one toast, and a failed tap at 13.0 s
            // shows the next one.
            if (Time.unscaledTime - lastTime >= 3f)
            {
                lastTime = Time.unscaledTime;
                Debug.Log("金币不足");
                CytarenSdk.showToast("金币不足");
            }
            Refresh();
        }

        Debug.Log("OnClickBuy");
    }

    protected void OnClickUse(GameObject go)
    {
        if (UIManager.Instance.IsTopView(GetViewName()) == false || lockButton == true)
        {
            return;
        }

        ParkUtils.PlayClickAction(go.transform);
        ParkUtils.PlayClickSound("Sounds/SFX/Sn5");

        // Equips the shown car, so the Refresh that follows hides Use and shows the in-use mark
        // for it.
        MainManager.Instance.SetCarIndex(_toggleIndex);

        Refresh();

        Debug.Log("OnClickUse");
    }

    protected void OnClickToggle(GameObject go)
    {
        if (UIManager.Instance.IsTopView(GetViewName()) == false || lockButton == true)
        {
            return;
        }

        // In a toggle group the toggle being switched off also reports here, so only the toggle
        // now on goes on to redraw.
        if (go.GetComponent<Toggle>().isOn == false)
        {
            return;
        }

        ParkUtils.PlayClickAction(go.transform);
        ParkUtils.PlayClickSound("Sounds/SFX/Sn5");

        Refresh();
    }

    /// <summary>
    /// Eight cars are written into the code here. Example: with _toggleIndex 0, index becomes -1
    /// and wraps to 7. _toggleIndex itself changes only when OnClickToggle gets past its guard and
    /// calls Refresh.
    /// </summary>
    public void OnClickLeft()
    {
        index = _toggleIndex - 1;
        // Steps left from the shown car and wraps from the first car to the last, index 7.
        if (index < 0)
            index = 7;

        togglesIndex = index % 8;
        _toggles[togglesIndex].isOn = true;
        OnClickToggle(_toggles[togglesIndex].gameObject);
        // Moves the page dot under imgPopup/point to match the new selection.
        transform.Find("imgPopup/point").GetComponent<TransPointTest>().SetPoint(togglesIndex);
    }

    public void OnClickRight()
    {
        // Steps right from the shown car, and % 8 wraps the last car back to toggle 0.
        index = _toggleIndex + 1;
        // Example: with _toggleIndex 7, index becomes 8 and 8 % 8 gives toggle 0.
        togglesIndex = index % 8;
        _toggles[togglesIndex].isOn = true;
        OnClickToggle(_toggles[togglesIndex].gameObject);
        transform.Find("imgPopup/point").GetComponent<TransPointTest>().SetPoint(togglesIndex);
    }
}
