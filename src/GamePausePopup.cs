/*
 * Runs the in-game pause popup. It stores the exit, retry and continue callbacks given by the
 * caller, keeps the audio and control-type toggles in step with MainManager, and shows a mid ad
 * unless multi mode is set. Exit and retry do not act at once: each opens a yes/no MessagePopup,
 * and only its yes branch hides the mid ad and runs the stored callback. Continuing, through the
 * Yes button or the back key, hides the mid ad, hides this view and runs the continue callback.
 * Every handler except the back key first checks that this view is topmost and that lockButton is
 * clear.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Events;

public class GamePausePopup : ViewBase
{
	protected Image _imgBg;
	protected Image _imgPopup;
	protected Toggle _btnBgm;
	protected Image _background;
	protected Image _checkmark;
	protected Toggle _btnEff;
	protected Image _background2;
	protected Image _checkmark2;
	protected Button _btnExit;
	protected Button _btnRetry;
	protected Button _btnYes;
	/// <summary>
	/// Groups the two control-type toggles so that turning one on turns the other off.
	/// </summary>
	protected ToggleGroup _togglePanel;
	protected Toggle _toggle1;
	protected Toggle _toggle2;

	/// <summary>
	/// Set from the Initialize options. Each stays null unless its key holds a Consts.LambdaFunc,
	/// and keeps its earlier value if a later Initialize leaves out the key.
	/// </summary>
	protected Consts.LambdaFunc _exitCallback;
	protected Consts.LambdaFunc _retryCallback;
	protected Consts.LambdaFunc _continueCallback;

	/// <summary>
	/// When true, Initialize skips showing the mid ad.
	/// </summary>
	protected bool _isMultiMode;

	public static string GetViewName()
	{
		return "GamePausePopup";
	}

	void Start()
	{
		
	}

	/// <summary>
	/// Listeners are cleared before adding because Initialize rebinds them on every show. A missing
	/// child name makes Find return null and GetComponent throw.
	/// </summary>
	protected override void SetChild()
	{
		_imgBg = transform.Find("imgBg").GetComponent<Image>();
		_imgPopup = transform.Find("imgPopup").GetComponent<Image>();
		_btnBgm = _imgPopup.transform.Find("btnBgm").GetComponent<Toggle>();
		_background = _btnBgm.transform.Find("Background").GetComponent<Image>();
		_checkmark = _background.transform.Find("Checkmark").GetComponent<Image>();
		_btnEff = _imgPopup.transform.Find("btnEff").GetComponent<Toggle>();
		_background2 = _btnEff.transform.Find("Background").GetComponent<Image>();
		_checkmark2 = _background2.transform.Find("Checkmark").GetComponent<Image>();
		_btnExit = _imgPopup.transform.Find("btnExit").GetComponent<Button>();
		_btnRetry = _imgPopup.transform.Find("btnRetry").GetComponent<Button>();
		_btnYes = _imgPopup.transform.Find("btnYes").GetComponent<Button>();
		_togglePanel = _imgPopup.transform.Find("TogglePanel").GetComponent<ToggleGroup>();
		_toggle1 = _togglePanel.transform.Find("Toggle1").GetComponent<Toggle>();
		_toggle2 = _togglePanel.transform.Find("Toggle2").GetComponent<Toggle>();

		_btnBgm.onValueChanged.RemoveAllListeners();
		_btnBgm.onValueChanged.AddListener((bool value) => { OnClickBgm(_btnBgm.gameObject); });

		_btnEff.onValueChanged.RemoveAllListeners();
		_btnEff.onValueChanged.AddListener((bool value) => { OnClickEff(_btnEff.gameObject); });

		_btnExit.onClick.RemoveAllListeners();
		_btnExit.onClick.AddListener(() => { OnClickExit(_btnExit.gameObject); });

		_btnRetry.onClick.RemoveAllListeners();
		_btnRetry.onClick.AddListener(() => { OnClickRetry(_btnRetry.gameObject); });

		_btnYes.onClick.RemoveAllListeners();
		_btnYes.onClick.AddListener(() => { OnClickYes(_btnYes.gameObject); });

		SetChildManually();
	}

	/// <summary>
	/// A ToggleGroup change fires onValueChanged on both the toggle turning off and the one turning
	/// on, which is why the handlers check isOn.
	/// </summary>
	void SetChildManually()
	{
		_toggle1.onValueChanged.RemoveAllListeners();
		_toggle1.onValueChanged.AddListener((bool value) => { OnClickController1(_toggle1.gameObject); });

		_toggle2.onValueChanged.RemoveAllListeners();
		_toggle2.onValueChanged.AddListener((bool value) => { OnClickController2(_toggle1.gameObject); });
	}

	public override void Initialize(Dictionary<string, object> options)
	{
		SetChild();

		// options must not be null, because ContainsKey is called on it before anything else.
		if (options.ContainsKey("exit"))
		{
			_exitCallback = options["exit"] as Consts.LambdaFunc;
		}
		if (options.ContainsKey("retry"))
		{
			_retryCallback = options["retry"] as Consts.LambdaFunc;
		}
		if (options.ContainsKey("continue"))
		{
			_continueCallback = options["continue"] as Consts.LambdaFunc;
		}
		if (options.ContainsKey("multi"))
		{
			// This cast throws InvalidCastException if the value is not a boxed bool.
			_isMultiMode = (bool)options["multi"];
		}

		// Stops the Sn1 sound effect when the pause popup opens.
		MonoSingleton<AudioManager>.Instance.StopSFX("Sounds/SFX/Sn1");

		// Setting isOn fires onValueChanged only when the value changes. The handlers then write
		// that same value back unless their topmost or lockButton check returns first.
		_btnBgm.isOn = MonoSingleton<MainManager>.Instance.GetAudioBgm();
		_btnEff.isOn = MonoSingleton<MainManager>.Instance.GetAudioEff();
		// Control type 0 selects toggle1 and control type 1 selects toggle2.
		_toggle1.isOn = MonoSingleton<MainManager>.Instance.GetControlType() == 0;
		_toggle2.isOn = MonoSingleton<MainManager>.Instance.GetControlType() == 1;

		if (!_isMultiMode)
		{
			MonoSingleton<AdaptManager>.Instance.SendShowMidAd();
		}
	}

	/// <summary>
	/// Acts like OnClickYes, but skips the topmost and lockButton checks and the click animation.
	/// </summary>
	public override void BackKeyAction()
	{
		MonoSingleton<AdaptManager>.Instance.SendHideMidAd();
		MonoSingleton<UIManager>.Instance.Hide(GetViewName());
		ParkUtils.PlayClickSound("Sounds/SFX/Sn6");

		_continueCallback();
	}

	protected void OnClickController1(GameObject go)
	{
		if (!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()))
		{
			return;
		}

		if (lockButton)
		{
			return;
		}

		// Returns for the toggle being switched off, so only the newly selected toggle writes the
		// control type.
		if (!_toggle1.isOn)
		{
			return;
		}

		MonoSingleton<MainManager>.Instance.SetControlType(0);

		ParkUtils.PlayClickSound("Sounds/SFX/Sn5");
	}

	protected void OnClickController2(GameObject go)
	{
		if (!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()))
		{
			return;
		}

		if (lockButton)
		{
			return;
		}

		if (!_toggle2.isOn)
		{
			return;
		}

		MonoSingleton<MainManager>.Instance.SetControlType(1);

		ParkUtils.PlayClickSound("Sounds/SFX/Sn5");
	}

	/// <summary>
	/// isOn already holds the toggle's new state when this runs.
	/// </summary>
	protected void OnClickBgm(GameObject go)
	{
		if (!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()))
		{
			return;
		}

		if (lockButton)
		{
			return;
		}

		MonoSingleton<MainManager>.Instance.SetAudioBgm(_btnBgm.isOn);

		ParkUtils.PlayClickSound("Sounds/SFX/Sn5");
	}

	protected void OnClickEff(GameObject go)
	{
		if (!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()))
		{
			return;
		}

		if (lockButton)
		{
			return;
		}

		MonoSingleton<MainManager>.Instance.SetAudioEff(_btnEff.isOn);

		ParkUtils.PlayClickSound("Sounds/SFX/Sn5");
	}

	/// <summary>
	/// Asks for confirmation first. The pause popup stays open behind the MessagePopup, and
	/// _exitCallback runs only on yes.
	/// </summary>
	protected void OnClickExit(GameObject go)
	{
		if (!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()))
		{
			return;
		}

		if (lockButton)
		{
			return;
		}

		ParkUtils.PlayClickAction(_btnExit.transform);
		ParkUtils.PlayClickSound("Sounds/SFX/Sn5");

		Dictionary<string, object> options = new Dictionary<string, object>();
		options.Add("type", MessagePopupType.MP_TYPE_YESNO);
		options.Add("msg", MonoSingleton<TextManager>.Instance.GetText(TextList.GAME_END));
		options.Add("ads", true);
		options.Add("yes", new Consts.LambdaFunc( () => {
			MonoSingleton<AdaptManager>.Instance.SendHideMidAd();
			_exitCallback();
		}));
		// The no entry is an empty delegate, so declining runs nothing here.
		options.Add("no", new Consts.LambdaFunc(() => {}));
		MonoSingleton<UIManager>.Instance.Show<MessagePopup>(options);

		Debug.Log("OnClickExit");
	}

	/// <summary>
	/// Follows the same confirmation flow as exit, but with the restart message and _retryCallback.
	/// </summary>
	protected void OnClickRetry(GameObject go)
	{
		if (!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()))
		{
			return;
		}

		if (lockButton)
		{
			return;
		}

		ParkUtils.PlayClickAction(_btnRetry.transform);
		ParkUtils.PlayClickSound("Sounds/SFX/Sn5");

		Dictionary<string, object> options = new Dictionary<string, object>();
		options.Add("type", MessagePopupType.MP_TYPE_YESNO);
		options.Add("msg", MonoSingleton<TextManager>.Instance.GetText(TextList.GAME_RESTART));
		options.Add("ads", true);
		options.Add("yes", new Consts.LambdaFunc(() => {
			MonoSingleton<AdaptManager>.Instance.SendHideMidAd();
			_retryCallback();
		}));
		options.Add("no", new Consts.LambdaFunc(() => { }));
		MonoSingleton<UIManager>.Instance.Show<MessagePopup>(options);

		Debug.Log("OnClickRetry");
	}

	/// <summary>
	/// The mid ad and this view are hidden before _continueCallback runs, so the callback starts
	/// after Hide has been called.
	/// </summary>
	protected void OnClickYes(GameObject go)
	{
		if (!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()))
		{
			return;
		}

		if (lockButton)
		{
			return;
		}

		ParkUtils.PlayClickAction(_btnYes.transform);
		ParkUtils.PlayClickSound("Sounds/SFX/Sn6");

		MonoSingleton<AdaptManager>.Instance.SendHideMidAd();
		MonoSingleton<UIManager>.Instance.Hide(GetViewName());

		_continueCallback();

		Debug.Log("OnClickYes");
	}
}
