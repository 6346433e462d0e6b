/*
 * Shows a modal message with either a single OK button or a Yes/No pair, configured by an options
 * dictionary passed to Initialize. Initialize binds the buttons and copies the type, text, ad flag
 * and callbacks into fields. Refresh then shows the matching buttons and the text. Each button
 * hides the popup first and then runs the caller's callback, leaving the next step to the caller.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

using Consts;

public class MessagePopup : ViewBase {
	
	protected Image _imgBg;
	protected Image _imgPopup;
	protected Text _lblText;
	protected Button _btnNo;
	protected Button _btnYes;
	protected Button _btnYes2;
	
	protected bool _midAds;
	protected MessagePopupType _type;
	protected string _message;
	protected LambdaFunc _yesCallback;
	protected LambdaFunc _noCallback;
	protected LambdaFunc _okCallback;

	public MessagePopup() {}

	public static string GetViewName() { return "MessagePopup"; }

	// Use this for initialization
	void Start () {

	}

	protected override void SetChild() {
		_imgBg = transform.Find("imgBg").GetComponent<Image>();
		_imgPopup = transform.Find("imgPopup").GetComponent<Image>();
		_lblText = _imgPopup.transform.Find("lblText").GetComponent<Text>();
		_btnNo = _imgPopup.transform.Find("btnNo").GetComponent<Button>();
		_btnYes = _imgPopup.transform.Find("btnYes").GetComponent<Button>();
		_btnYes2 = _imgPopup.transform.Find("btnYes2").GetComponent<Button>();

		_btnNo.onClick.RemoveAllListeners();
		_btnNo.onClick.AddListener(() => { OnClickNo(_btnNo.gameObject); });

		_btnYes.onClick.RemoveAllListeners();
		_btnYes.onClick.AddListener(() => { OnClickYes(_btnYes.gameObject); });
		
		_btnYes2.onClick.RemoveAllListeners();
		_btnYes2.onClick.AddListener(() => { OnClickYes2(_btnYes2.gameObject); });
		
		SetChildManually();
	}
	
	private void SetChildManually() {

	}

	public override void Initialize(Dictionary<string, object> options) { 
		SetChild();
		
		// Each key is optional, and a missing key leaves its field unchanged. type, msg and ads
		// use direct casts that throw on a value of another type, while the callbacks use as and
		// become null on a mismatch.
		if(options.ContainsKey("type")) {
			_type = (MessagePopupType) options["type"];
		} if(options.ContainsKey("msg")) {
			_message = (string) options["msg"];
		} if(options.ContainsKey("ads")) {
			_midAds = (bool) options["ads"];
		} if(options.ContainsKey("yes")) {
			_yesCallback = options["yes"] as LambdaFunc;
		} if(options.ContainsKey("no")) {
			_noCallback = options["no"] as LambdaFunc;
		} if(options.ContainsKey("ok")) {
			_okCallback = options["ok"] as LambdaFunc;
		}
		Refresh();
	}

	/// <summary>
	/// Back acts as OK for single-button popups and as No for Yes/No popups; unlike the click
	/// handlers it does not check IsTopView or lockButton. For any other type it does nothing.
	/// </summary>
	public override void BackKeyAction() {
		if(_type == MessagePopupType.MP_TYPE_OK) {
			MonoSingleton<UIManager>.Instance.Hide(GetViewName(), false);
			ParkUtils.PlayClickSound("Sounds/SFX/Sn5");
			_okCallback();
		} else if(_type == MessagePopupType.MP_TYPE_YESNO) {
			MonoSingleton<UIManager>.Instance.Hide(GetViewName(), false);
			ParkUtils.PlayClickSound("Sounds/SFX/Sn6");
			_noCallback();
		}
	}

	protected void Refresh() {
		if(_midAds) {
			_imgPopup.transform.localPosition = new Vector3(0.0f, 0f, 0.0f);
		} else {
			_imgPopup.transform.localPosition = new Vector3(0.0f, 0f, 0.0f);
		}

		// OK shows only btnYes2, which routes to the ok callback, while Yes/No hides btnYes2 and
		// shows the pair. Any other type leaves visibility as the prefab or a previous Refresh set
		// it.
		if(_type == MessagePopupType.MP_TYPE_OK) {
			_btnYes2.gameObject.SetActive(true);
			_btnYes.gameObject.SetActive(false);
			_btnNo.gameObject.SetActive(false);
		} else if(_type == MessagePopupType.MP_TYPE_YESNO) {
			_btnYes2.gameObject.SetActive(false);
			_btnYes.gameObject.SetActive(true);
			_btnNo.gameObject.SetActive(true);
		}

		_lblText.text = _message;
	}

	protected void OnClickNo(GameObject go) {
		if(!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()) || lockButton) return;
		ParkUtils.PlayClickAction(_btnNo.transform);
		ParkUtils.PlayClickSound("Sounds/SFX/Sn6");
		// The callback runs only after Hide has returned, so it sees this popup already hidden.
		MonoSingleton<UIManager>.Instance.Hide(GetViewName(), false);
		_noCallback();
		Debug.Log("OnClickNo");
	}

	protected void OnClickYes(GameObject go) {
		if(!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()) || lockButton) return;
		ParkUtils.PlayClickAction(_btnYes.transform);
		ParkUtils.PlayClickSound("Sounds/SFX/Sn5");
		MonoSingleton<UIManager>.Instance.Hide(GetViewName(), false);
		_yesCallback();
		Debug.Log("OnClickYes");
	}

	protected void OnClickYes2(GameObject go) {
		if(!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()) || lockButton) return;
		ParkUtils.PlayClickAction(_btnYes2.transform);
		ParkUtils.PlayClickSound("Sounds/SFX/Sn5");
		MonoSingleton<UIManager>.Instance.Hide(GetViewName(), false);
		_okCallback();
		Debug.Log("OnClickYes2");
	}
}
