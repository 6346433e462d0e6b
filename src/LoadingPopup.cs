/*
 * Loading popup: Initialize finds the background and two tire images and sets both tires spinning
 * without end.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LoadingPopup : ViewBase
{
    public static string GetViewName()
    {
        return "LoadingPopup";
    }

    protected Image _imgBg;
    protected Image _imgTire1;
    protected Image _imgTire2;

    void Start()
    {
    }


    protected override void SetChild()
    {
        _imgBg = transform.Find("imgBg").GetComponent<Image>();
        _imgTire1 = transform.Find("imgTire1").GetComponent<Image>();
        _imgTire2 = transform.Find("imgTire2").GetComponent<Image>();

        SetChildManually();
    }

    private void SetChildManually()
    {
        // Incremental loops add another -180 degrees every second, and SetUpdate(true) runs on
        // unscaled time, so the tires keep turning while timeScale is 0.
        _imgTire1.transform.DORotate(new Vector3(0, 0, -180), 1).SetLoops(-1, LoopType.Incremental).SetEase(Ease.Linear).SetUpdate(true);
        _imgTire2.transform.DORotate(new Vector3(0, 0, -180), 1).SetLoops(-1, LoopType.Incremental).SetEase(Ease.Linear).SetUpdate(true);

    }

    public override void Initialize(Dictionary<string, object> options)
    {
        SetChild();
    }
}
