/*
 * Runs a settings popup that slides in from the left over a fading backdrop. It offers audio
 * toggles, outbound actions through AdaptManager, and a GDPR popup. Initialize binds the child
 * widgets through SetChild, starts the slide-in, loads the saved audio flags from MainManager and
 * calls Refresh to choose which buttons show and to fill the labels. Every handler first checks
 * that this view is topmost in UIManager and that the inherited lockButton is clear, so input is
 * ignored while another view covers this one or while the slide-in runs. The backdrop, the game
 * option button and the back key all close the popup with the same slide-out, and the view is
 * hidden when that slide ends.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Events;

public class GameOptionPopup : ViewBase
{
	/// <summary>
	/// Full-screen backdrop: its Image alpha fades in on open and to zero on close, and a click on
	/// it closes the popup.
	/// </summary>
	protected Button _btnBg;
	/// <summary>
	/// The panel that slides; its local x is -912 when off screen and 0 when fully shown.
	/// </summary>
	protected RawImage _imgPopup;
	protected Text _lblVersion;
	protected Text _lblSoundLic;
	protected Button _btnGameOption;
	protected Toggle _btnBgm;
	protected Toggle _btnEff;
	protected Button _btnFacebook;
	protected Button _btnYoutube;
	protected Button _btnReward;
	/// <summary>
	/// Shows MainManager.uuid, which Refresh writes into it.
	/// </summary>
	protected Text _lblReward;
	protected Button _btnReview;
	protected Button _btnHelp;
	protected Button _btnShare;
	protected Button _btnGdpr;

	/// <summary>
	/// Duration in seconds of both the panel slide and the backdrop fade, for opening and for
	/// closing.
	/// </summary>
	protected float _aniTime = 0.5f;

	/// <summary>
	/// Passed to UIManager.IsTopView and Hide to identify this view.
	/// </summary>
	public static string GetViewName()
	{
		return "GameOptionPopup";
	}

	void Start()
	{
		
	}

	/// <summary>
	/// Widgets are found by child name, so a renamed prefab object makes Find return null and the
	/// following GetComponent throw. Listeners are cleared before adding because Initialize calls
	/// this on every show; without the clear, each button would gain one more handler per show.
	/// </summary>
	protected override void SetChild()
	{
		_btnBg = transform.Find("btnBg").GetComponent<Button>();
		_imgPopup = transform.Find("imgPopup").GetComponent<RawImage>();
		_lblVersion = _imgPopup.transform.Find("lblVersion").GetComponent<Text>();
		_lblSoundLic = _imgPopup.transform.Find("lblSoundLic").GetComponent<Text>();
		_btnGameOption = _imgPopup.transform.Find("btnGameOption").GetComponent<Button>();
		_btnBgm = _imgPopup.transform.Find("btnBgm").GetComponent<Toggle>();
		_btnEff = _imgPopup.transform.Find("btnEff").GetComponent<Toggle>();
		_btnFacebook = _imgPopup.transform.Find("btnFacebook").GetComponent<Button>();
		_btnYoutube = _imgPopup.transform.Find("btnYoutube").GetComponent<Button>();
		_btnReward = _imgPopup.transform.Find("btnReward").GetComponent<Button>();
		// lblReward sits under btnReward, not directly under the panel.
		_lblReward = _btnReward.transform.Find("lblReward").GetComponent<Text>();
		_btnReview = _imgPopup.transform.Find("btnReview").GetComponent<Button>();
		_btnHelp = _imgPopup.transform.Find("btnHelp").GetComponent<Button>();
		_btnShare = _imgPopup.transform.Find("btnShare").GetComponent<Button>();
		_btnGdpr = _imgPopup.transform.Find("btnGdpr").GetComponent<Button>();

		_btnBg.onClick.RemoveAllListeners();
		_btnBg.onClick.AddListener(() => { OnClickBg(_btnBg.gameObject); });

		_btnGameOption.onClick.RemoveAllListeners();
		_btnGameOption.onClick.AddListener(() => { OnClickGameOption(_btnGameOption.gameObject); });

		_btnFacebook.onClick.RemoveAllListeners();
		_btnFacebook.onClick.AddListener(() => { OnClickFacebook(_btnFacebook.gameObject); });

		_btnYoutube.onClick.RemoveAllListeners();
		_btnYoutube.onClick.AddListener(() => { OnClickYoutube(_btnYoutube.gameObject); });

		_btnReward.onClick.RemoveAllListeners();
		_btnReward.onClick.AddListener(() => { OnClickReward(_btnReward.gameObject); });

		_btnReview.onClick.RemoveAllListeners();
		_btnReview.onClick.AddListener(() => { OnClickReview(_btnReview.gameObject); });

		_btnHelp.onClick.RemoveAllListeners();
		_btnHelp.onClick.AddListener(() => { OnClickHelp(_btnHelp.gameObject); });

		_btnShare.onClick.RemoveAllListeners();
		_btnShare.onClick.AddListener(() => { OnClickShare(_btnShare.gameObject); });

		_btnGdpr.onClick.RemoveAllListeners();
		_btnGdpr.onClick.AddListener(() => { OnClickGdpr(_btnGdpr.gameObject); });

		SetChildManually();
	}

	/// <summary>
	/// Toggles report through onValueChanged rather than onClick, and the handlers read isOn
	/// themselves, so the bool argument goes unused.
	/// </summary>
	void SetChildManually()
	{
		_btnBgm.onValueChanged.RemoveAllListeners();
		_btnBgm.onValueChanged.AddListener((bool value) => { OnClickBgm(_btnBgm.gameObject); });

		_btnEff.onValueChanged.RemoveAllListeners();
		_btnEff.onValueChanged.AddListener((bool value) => { OnClickEff(_btnBgm.gameObject); });
	}

	/// <summary>
	/// Rebinds widgets and listeners on every show.
	/// </summary>
	public override void Initialize(Dictionary<string, object> options)
	{
		SetChild();

		// If the panel is already moving, no new slide starts, so a repeated Initialize does not
		// restart the slide partway through.
		if (!DOTween.IsTweening(_imgPopup.transform))
		{
			lockButton = true;
			// The panel is placed off screen, then moved relatively by 0 - (-912) = 912, so it
			// ends at x = 0. lockButton stays true until that move completes.
			_imgPopup.transform.localPosition = new Vector3(-912, 0, 0);
			_imgPopup.transform.DOLocalMoveX(0 - _imgPopup.transform.localPosition.x, _aniTime).SetRelative().OnComplete(() => {
				lockButton = false;
			});
			// The backdrop starts white and clear, then fades in to alpha 240/256, about 0.94.
			_btnBg.GetComponent<Image>().color = new Color(1, 1, 1, 0);
			_btnBg.GetComponent<Image>().DOFade(240f / 256f, _aniTime);
		}

		// These assignments fire onValueChanged when the value changes. Right after a slide-in
		// starts, lockButton is true, so OnClickBgm and OnClickEff return without writing the
		// setting back or playing a click.
		_btnBgm.isOn = MonoSingleton<MainManager>.Instance.GetAudioBgm();
		_btnEff.isOn = MonoSingleton<MainManager>.Instance.GetAudioEff();
		// Called before Refresh, so the button visibility reads the social media value as it
		// stands after this call.
		MonoSingleton<MainManager>.Instance.ChangeSocialMedia();
		Refresh();
	}

	/// <summary>
	/// The back key closes the popup only when this view is topmost and not locked, using the same
	/// slide-out as OnClickBg.
	/// </summary>
	public override void BackKeyAction()
	{
		if (!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()))
		{
			return;
		}

		if (lockButton)
		{
			return;
		}

		ParkUtils.PlayClickSound("Sounds/SFX/Sn6");

		if (!DOTween.IsTweening(_imgPopup.transform))
		{
			_lockButton = true;
			// A relative move of -912 - x always ends at x = -912. For example, from x = 0 it
			// moves by -912. Hide runs only in OnComplete, after the panel is off screen.
			_imgPopup.transform.DOLocalMoveX(-912 - _imgPopup.transform.localPosition.x, _aniTime).SetRelative().OnComplete(() => {
				MonoSingleton<UIManager>.Instance.Hide(GetViewName());
			});
			_btnBg.GetComponent<Image>().DOFade(0, _aniTime);
		}
	}

	/// <summary>
	/// Holds no state of its own and reads everything from the managers, so calling it again brings
	/// the widgets back in line with them.
	/// </summary>
	public void Refresh()
	{
		_btnGdpr.gameObject.SetActive(GdprManager.Instance.isGDPROptionBtnOn);
		// A social media value of 0 shows only YouTube and 1 shows only Facebook; any other value
		// hides both.
		_btnYoutube.gameObject.SetActive(MonoSingleton<MainManager>.Instance.GetSocialMedia() == 0);
		_btnFacebook.gameObject.SetActive(MonoSingleton<MainManager>.Instance.GetSocialMedia() == 1);

		_lblReward.text = MonoSingleton<MainManager>.Instance.uuid;
		_lblVersion.text = MonoSingleton<MainManager>.Instance.appVersion;
		_lblSoundLic.text = MonoSingleton<TextManager>.Instance.GetText(TextList.SOUND_LIC);
		_btnShare.gameObject.SetActive(true);
	}


	/// <summary>
	/// Saves the toggle's new state: isOn has already changed by the time onValueChanged fires.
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
	/// Because of the IsTweening check, a second tap during the slide-out does not start another
	/// move.
	/// </summary>
	protected void OnClickBg(GameObject go)
	{
		if (!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()))
		{
			return;
		}

		if (lockButton)
		{
			return;
		}

		ParkUtils.PlayClickAction(_btnBg.transform);
		ParkUtils.PlayClickSound("Sounds/SFX/Sn6");

		if (!DOTween.IsTweening(_imgPopup.transform))
		{
			_lockButton = true;
			_imgPopup.transform.DOLocalMoveX(-912 - _imgPopup.transform.localPosition.x, _aniTime).SetRelative().OnComplete(() => {
				MonoSingleton<UIManager>.Instance.Hide(GetViewName());
			});
			_btnBg.GetComponent<Image>().DOFade(0, _aniTime);
		}

		Debug.Log("OnClickBg");
	}

	/// <summary>
	/// Closes the popup exactly as a backdrop tap does.
	/// </summary>
	protected void OnClickGameOption(GameObject go)
	{
		if (!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()))
		{
			return;
		}

		if (lockButton)
		{
			return;
		}

		ParkUtils.PlayClickAction(_btnGameOption.transform);
		ParkUtils.PlayClickSound("Sounds/SFX/Sn6");

		if (!DOTween.IsTweening(_imgPopup.transform))
		{
			_lockButton = true;
			_imgPopup.transform.DOLocalMoveX(-912 - _imgPopup.transform.localPosition.x, _aniTime).SetRelative().OnComplete(() => {
				MonoSingleton<UIManager>.Instance.Hide(GetViewName());
			});
			_btnBg.GetComponent<Image>().DOFade(0, _aniTime);
		}

		Debug.Log("OnClickGameOption");
	}

	/// <summary>
	/// The Facebook, YouTube, reward, review, help and share handlers each play the click feedback
	/// and hand off to one AdaptManager call. None of them closes the popup.
	/// </summary>
	protected void OnClickFacebook(GameObject go)
	{
		if (!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()))
		{
			return;
		}

		if (lockButton)
		{
			return;
		}

		ParkUtils.PlayClickAction(_btnFacebook.transform);
		ParkUtils.PlayClickSound("Sounds/SFX/Sn5");

		MonoSingleton<AdaptManager>.Instance.SendFacebook();

		Debug.Log("OnClickFacebook");
	}

	protected void OnClickYoutube(GameObject go)
	{
		if (!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()))
		{
			return;
		}

		if (lockButton)
		{
			return;
		}

		ParkUtils.PlayClickAction(_btnYoutube.transform);
		ParkUtils.PlayClickSound("Sounds/SFX/Sn5");

		MonoSingleton<AdaptManager>.Instance.SendYoutube();

		Debug.Log("OnClickYoutube");
	}

	protected void OnClickReward(GameObject go)
	{
		if (!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()))
		{
			return;
		}

		if (lockButton)
		{
			return;
		}

		ParkUtils.PlayClickAction(_btnReward.transform);
		ParkUtils.PlayClickSound("Sounds/SFX/Sn5");

		MonoSingleton<AdaptManager>.Instance.SendReward();

		Debug.Log("OnClickReward");
	}

	protected void OnClickReview(GameObject go)
	{
		if (!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()))
		{
			return;
		}

		if (lockButton)
		{
			return;
		}

		ParkUtils.PlayClickAction(_btnReview.transform);
		ParkUtils.PlayClickSound("Sounds/SFX/Sn5");

		// Passes the app package name from MainManager along with the review request.
		MonoSingleton<AdaptManager>.Instance.SendReview(MonoSingleton<MainManager>.Instance.packageName);

		Debug.Log("OnClickReview");
	}

	protected void OnClickHelp(GameObject go)
	{
		if (!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()))
		{
			return;
		}

		if (lockButton)
		{
			return;
		}

		ParkUtils.PlayClickAction(_btnHelp.transform);
		ParkUtils.PlayClickSound("Sounds/SFX/Sn5");

		MonoSingleton<AdaptManager>.Instance.SendHelp();

		Debug.Log("OnClickHelp");
	}

	protected void OnClickShare(GameObject go)
	{
		if (!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()))
		{
			return;
		}

		if (lockButton)
		{
			return;
		}

		ParkUtils.PlayClickAction(_btnShare.transform);
		ParkUtils.PlayClickSound("Sounds/SFX/Sn5");

		MonoSingleton<AdaptManager>.Instance.SendShare();
		
		Debug.Log("OnClickShare");
	}

	/// <summary>
	/// Uses the sender's transform rather than the field; SetChild passes _btnGdpr.gameObject, so
	/// both refer to the same button.
	/// </summary>
	protected void OnClickGdpr(GameObject go)
	{
		if (!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()))
		{
			return;
		}

		if (lockButton)
		{
			return;
		}

		ParkUtils.PlayClickAction(go.transform);
		ParkUtils.PlayClickSound("Sounds/SFX/Sn5");

		// Opens GdprPopup while this popup stays shown.
		MonoSingleton<UIManager>.Instance.Show<GdprPopup>();

		Debug.Log("OnClickGdpr");
	}

}
