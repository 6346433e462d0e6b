using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Count-down before a versus round: 3, 2, 1, one second each, then it closes and calls exit.
/// </summary>
public class MultiStartPopup : ViewBase
{
    protected Text _lblCount;

    protected Consts.LambdaFunc _exitCallback;

    public static string GetViewName()
    {
        return "MultiStartPopup";
    }

    protected override void SetChild()
    {
        _lblCount = transform.Find("lblCount").GetComponent<Text>();
    }

    public override void Initialize(Dictionary<string, object> options)
    {
        SetChild();

        if (options.ContainsKey("exit"))
        {
            _exitCallback = options["exit"] as Consts.LambdaFunc;
        }

        StopCoroutine("CountDown");
        StartCoroutine("CountDown");
    }

    IEnumerator CountDown()
    {
        // The round is frozen (timeScale 0) until exit, so each second is counted in unscaled time.
        for (int count = 3; count > 0; count--)
        {
            _lblCount.text = count.ToString();
            float endTime = Time.unscaledTime + 1f;
            while (Time.unscaledTime < endTime)
            {
                yield return null;
            }
        }

        MonoSingleton<UIManager>.Instance.Hide(GetViewName());
        _exitCallback();
    }
}
