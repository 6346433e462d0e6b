/*
 * Splash view. Initialize finds the background and icon images, holds for 3 seconds, then fades
 * the background to black while the icon fades out over 0.5 seconds. When that finishes, IntroEnd
 * loads the next scene. Without the agreement, English users go to the agreement scene. If a GDPR
 * check or popup is pending, the GDPR scene loads. Otherwise the main scene loads on first run or
 * when the more view is unavailable, and the more scene loads in every other case.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class IntroView : ViewBase
{
    public static string GetViewName()
    {
        return "IntroView";
    }

    protected Image _imgBg;
    protected Image _imgIcon;
    

    void Start()
    {
    }


    protected override void SetChild()
    {
        // Expects a child "imgBg" with "imgIcon" nested under it; the icon is looked up relative
        // to the background.
        _imgBg = transform.Find("imgBg").GetComponent<Image>();
        _imgIcon = _imgBg.transform.Find("imgIcon").GetComponent<Image>();

        SetChildManually();
    }

    private void SetChildManually()
    {
    }

    public override void Initialize(Dictionary<string, object> options)
    {
        SetChild();

        var _seqAni = DOTween.Sequence();
        _seqAni.AppendInterval(3);

        _seqAni.Append(_imgBg.DOColor(Color.black, 0.5f));
        // Join runs the icon fade at the same time as the background color change.
        _seqAni.Join(_imgIcon.DOFade(0f, 0.5f));
        _seqAni.OnComplete(() => { IntroEnd(); });
        
    }

    public override void BackKeyAction()
    {
    }


    public void IntroEnd()
    {
        if(!MonoSingleton<MainManager>.Instance.GetAgreeKr()  && MonoSingleton<MainManager>.Instance.language == Consts.LANGUAGE.EN)
        {
            MonoSingleton<SceneLoader>.Instance.SceneLoad("GameScene/AgreeScene/AgreeScene");
        }else if(GdprManager.Instance.isGdprIpChecking || GdprManager.Instance.isGdprPopOn)
        {
            MonoSingleton<SceneLoader>.Instance.SceneLoad("GameScene/GdprManager/GdprScene");
        }
        else {
            
            bool isFirstRun = MonoSingleton<MainManager>.Instance.isFirstTime;
            bool isShowMoreView = MoreManager.Instance.isMoreViewOk();
            // Example: a returning user for whom isMoreViewOk is true gets the more scene, and a
            // first run always skips it.
            if (isFirstRun || !isShowMoreView)
            {
                MonoSingleton<SceneLoader>.Instance.SceneLoad(MainScene.GetScenePath());
            }
            else
            {
                MonoSingleton<SceneLoader>.Instance.SceneLoad("GameScene/MoreManager/MoreScene");
            }
        }
        
    }
}
