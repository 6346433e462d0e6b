using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The "look around the lot" intro shown before a round. It closes itself after a short wait, or
/// at once on a tap, and then calls the exit callback.
/// </summary>
public class CameraMovePopup : ViewBase
{
    protected Button _btnBg;

    protected Consts.LambdaFunc _exitCallback;

    public static string GetViewName()
    {
        return "CameraMovePopup";
    }

    protected override void SetChild()
    {
        _btnBg = transform.Find("btnBg").GetComponent<Button>();

        _btnBg.onClick.RemoveAllListeners();
        _btnBg.onClick.AddListener(() => { OnClickBg(_btnBg.gameObject); });
    }

    public override void Initialize(Dictionary<string, object> options)
    {
        SetChild();

        if (options.ContainsKey("exit"))
        {
            _exitCallback = options["exit"] as Consts.LambdaFunc;
        }

        StopCoroutine("WaitExit");
        StartCoroutine("WaitExit");
    }

    public override void BackKeyAction()
    {
        Exit();
    }

    IEnumerator WaitExit()
    {
        // The game is frozen (timeScale 0) behind this popup, so the wait uses unscaled time.
        float endTime = Time.unscaledTime + 1.5f;
        while (Time.unscaledTime < endTime)
        {
            yield return null;
        }
        Exit();
    }

    protected void Exit()
    {
        StopCoroutine("WaitExit");
        MonoSingleton<UIManager>.Instance.Hide(GetViewName());

        // Runs after Hide, so a popup the callback opens goes on top.
        _exitCallback();
    }

    protected void OnClickBg(GameObject go)
    {
        if (!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()) || lockButton) return;

        ParkUtils.PlayClickSound("Sounds/SFX/Sn5");

        Exit();
    }
}
