/*
 * Initialize calls SetChild, which looks up the popup's children and wires both buttons, then
 * fills the label with the APP_EXIT text. The back key and the "no" button play the same closing
 * sound and hide the view; "yes" plays the press effect and quits the application. Every handler
 * first checks the same guard, so only the popup on top with unlocked buttons reacts.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Asks whether to leave the game (MainView's back key): yes quits, no closes the popup.
/// </summary>
public class ExitGamePopup : ViewBase
{
    protected Image _imgBg;
    protected Image _imgPopup;
    protected Text _lblText;
    protected Button _btnYes;
    protected Button _btnNo;

    public static string GetViewName()
    {
        return "ExitGamePopup";
    }

    protected override void SetChild()
    {
        _imgBg = transform.Find("imgBg").GetComponent<Image>();
        _imgPopup = transform.Find("imgPopup").GetComponent<Image>();
        _lblText = _imgPopup.transform.Find("lblText").GetComponent<Text>();
        _btnYes = _imgPopup.transform.Find("btnYes").GetComponent<Button>();
        _btnNo = _imgPopup.transform.Find("btnNo").GetComponent<Button>();

        // Initialize runs SetChild on every show, so the old listener is removed first; otherwise
        // each opening would add another handler and one click would run several times.
        _btnYes.onClick.RemoveAllListeners();
        _btnYes.onClick.AddListener(() => { OnClickYes(_btnYes.gameObject); });

        _btnNo.onClick.RemoveAllListeners();
        _btnNo.onClick.AddListener(() => { OnClickNo(_btnNo.gameObject); });
    }

    public override void Initialize(Dictionary<string, object> options)
    {
        SetChild();

        _lblText.text = MonoSingleton<TextManager>.Instance.GetText(TextList.APP_EXIT);
    }

    public override void BackKeyAction()
    {
        // Another view above this one, or lockButton, makes the back key do nothing here.
        if (!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()) || lockButton) return;
        ParkUtils.PlayClickSound("Sounds/SFX/Sn6");
        MonoSingleton<UIManager>.Instance.Hide(GetViewName());
    }

    protected void OnClickYes(GameObject go)
    {
        if (!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()) || lockButton) return;
        ParkUtils.PlayClickAction(_btnYes.transform);
        ParkUtils.PlayClickSound("Sounds/SFX/Sn5");
        Debug.Log("OnClickYes");
        Application.Quit();
    }

    protected void OnClickNo(GameObject go)
    {
        if (!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()) || lockButton) return;
        ParkUtils.PlayClickAction(_btnNo.transform);
        ParkUtils.PlayClickSound("Sounds/SFX/Sn6");
        MonoSingleton<UIManager>.Instance.Hide(GetViewName());
        Debug.Log("OnClickNo");
    }
}
