using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tutorial hint over the game view: the stage's hint text and a pointer at a control. A tap
/// anywhere closes it and calls the exit callback.
/// </summary>
public class TutorialPopup : ViewBase
{
    protected Button _btnBg;
    protected Image _imgPointer;
    protected Transform _pnlHint;

    protected int _stageNum;
    protected Vector3 _targetPos;
    protected Consts.LambdaFunc _exitCallback;

    public static string GetViewName()
    {
        return "TutorialPopup";
    }

    protected override void SetChild()
    {
        _btnBg = transform.Find("btnBg").GetComponent<Button>();
        _imgPointer = transform.Find("imgPointer").GetComponent<Image>();
        _pnlHint = transform.Find("pnlHint");

        _btnBg.onClick.RemoveAllListeners();
        _btnBg.onClick.AddListener(() => { OnClickBg(_btnBg.gameObject); });
    }

    public override void Initialize(Dictionary<string, object> options)
    {
        SetChild();

        if (options.ContainsKey("stageNum"))
        {
            _stageNum = (int)options["stageNum"];
        }
        if (options.ContainsKey("targetPos"))
        {
            _targetPos = (Vector3)options["targetPos"];
        }
        if (options.ContainsKey("exit"))
        {
            _exitCallback = options["exit"] as Consts.LambdaFunc;
        }

        // The target is a local position in GameView, which sits at the same place as this popup.
        _imgPointer.transform.localPosition = _targetPos;

        // One hint a tutorial stage, named lblHint<stage>; other stages show none.
        for (int i = 0; i < _pnlHint.childCount; i++)
        {
            Transform hint = _pnlHint.GetChild(i);
            hint.gameObject.SetActive(hint.name == "lblHint" + _stageNum);
        }
    }

    public override void BackKeyAction()
    {
        MonoSingleton<UIManager>.Instance.Hide(GetViewName());
        ParkUtils.PlayClickSound("Sounds/SFX/Sn6");

        _exitCallback();
    }

    protected void OnClickBg(GameObject go)
    {
        if (!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()) || lockButton) return;

        ParkUtils.PlayClickSound("Sounds/SFX/Sn6");

        MonoSingleton<UIManager>.Instance.Hide(GetViewName());

        _exitCallback();
    }
}
