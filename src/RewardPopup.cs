/*
 * Shows a popup that UIManager.Show creates and then fills through Initialize, which looks up the
 * child widgets, reads the options and writes the title and gold labels. The OK button and the
 * back key take the same path: a check that this popup is the top view and not locked, a click
 * sound, Hide, and then the stored callback.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tells the player the gold a reward gave; OK closes it and calls the "ok" callback.
/// </summary>
public class RewardPopup : ViewBase
{
    protected Image _imgBg;
    protected Image _imgPopup;
    protected Text _lblTitle;
    protected Text _lblGold;
    protected Button _btnOk;

    protected string _title;
    protected int _gold;
    protected Consts.LambdaFunc _okCallback;

    public static string GetViewName()
    {
        return "RewardPopup";
    }

    protected override void SetChild()
    {
        _imgBg = transform.Find("imgBg").GetComponent<Image>();
        _imgPopup = transform.Find("imgPopup").GetComponent<Image>();
        _lblTitle = _imgPopup.transform.Find("lblTitle").GetComponent<Text>();
        _lblGold = _imgPopup.transform.Find("lblGold").GetComponent<Text>();
        _btnOk = _imgPopup.transform.Find("btnOk").GetComponent<Button>();

        // Clearing the listeners first matters because UIManager.Show calls Initialize again on a
        // view that is already shown, and without it OK would fire once per showing.
        _btnOk.onClick.RemoveAllListeners();
        _btnOk.onClick.AddListener(() => { OnClickOk(_btnOk.gameObject); });
    }

    public override void Initialize(Dictionary<string, object> options)
    {
        SetChild();

        // An absent key leaves the field as it was, which is null for the title and 0 for the gold
        // on a first showing.
        if (options.ContainsKey("title"))
        {
            _title = (string)options["title"];
        }
        if (options.ContainsKey("gold"))
        {
            // Unboxing needs a boxed int exactly, so a long or float stored under "gold" throws
            // InvalidCastException.
            _gold = (int)options["gold"];
        }
        if (options.ContainsKey("ok"))
        {
            _okCallback = options["ok"] as Consts.LambdaFunc;
        }

        _lblTitle.text = _title;
        _lblGold.text = _gold.ToString();
    }

    public override void BackKeyAction()
    {
        if (!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()) || lockButton) return;
        ParkUtils.PlayClickSound("Sounds/SFX/Sn5");
        MonoSingleton<UIManager>.Instance.Hide(GetViewName());
        // The callback runs after Hide, so the popup is already off UIManager's list and no longer
        // the top view, though Destroy leaves its object until the frame ends.
        _okCallback();
    }

    protected void OnClickOk(GameObject go)
    {
        if (!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()) || lockButton) return;
        ParkUtils.PlayClickAction(_btnOk.transform);
        ParkUtils.PlayClickSound("Sounds/SFX/Sn5");
        MonoSingleton<UIManager>.Instance.Hide(GetViewName());
        _okCallback();
        Debug.Log("OnClickOk");
    }
}
