/*
 * Runs a slide-in panel of game-service buttons. Initialize wires the child buttons and slides the
 * panel in from x = -912 to x = -350 while a dark backdrop fades in. It then shows either the
 * sign-in or the sign-out button, based on MainManager's signIn flag. Tapping the backdrop or the
 * game-center button, or pressing back, slides the panel out and asks UIManager to hide it. The
 * other four buttons pass a request to AdaptManager and leave the panel open. Each input handler
 * first checks that this view is on top and that lockButton is not set.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


public class GameCenterPopup : ViewBase
{
	protected Button 	_btnBg;
	protected Image 	_imgPopup;

	protected Button 	_btnGameCenter;
	protected Button 	_btnMulti;
	protected Button 	_btnAchieve;
	protected Button 	_btnLeader;
	protected Button 	_btnSignIn;
	protected Button 	_btnSignOut;

	/// <summary>
	/// Duration in seconds shared by the slide and the backdrop fade, so both finish together.
	/// </summary>
	protected float 	_aniTime = 0.5f;

    /// <summary>
    /// Used as this view's key in every UIManager call here (IsTopView and Hide).
    /// </summary>
    public static string GetViewName()
	{
		return "GameCenterPopup";
	}

	void Start()
	{
		
	}
	
	/// <summary>
	/// Finds children by fixed names, with the six buttons under imgPopup; a missing child makes
	/// Find return null and GetComponent throw. Each button's listeners are cleared before one is
	/// added, so running this again on every Initialize leaves one handler per button instead of
	/// stacking duplicates.
	/// </summary>
	protected override void SetChild()
	{
		_btnBg 			= transform.Find("btnBg").GetComponent<Button>();
		_imgPopup 		= transform.Find("imgPopup").GetComponent<Image>();

		_btnGameCenter	= _imgPopup.transform.Find("btnGameCenter").GetComponent<Button>();
		_btnMulti		= _imgPopup.transform.Find("btnMulti").GetComponent<Button>();
		_btnAchieve		= _imgPopup.transform.Find("btnAchieve").GetComponent<Button>();
		_btnLeader		= _imgPopup.transform.Find("btnLeader").GetComponent<Button>();
		_btnSignIn		= _imgPopup.transform.Find("btnSignIn").GetComponent<Button>();
		_btnSignOut		= _imgPopup.transform.Find("btnSignOut").GetComponent<Button>();

		_btnBg.onClick.RemoveAllListeners();
		_btnBg.onClick.AddListener(() => OnClickBg(_btnBg.gameObject));

		_btnGameCenter.onClick.RemoveAllListeners();
		_btnGameCenter.onClick.AddListener(() => OnClickGameCenter(_btnGameCenter.gameObject));
		
		_btnMulti.onClick.RemoveAllListeners();
		_btnMulti.onClick.AddListener(() => OnClickMulti(_btnMulti.gameObject));

		_btnAchieve.onClick.RemoveAllListeners();
		_btnAchieve.onClick.AddListener(() => OnClickAchieve(_btnAchieve.gameObject));

		_btnLeader.onClick.RemoveAllListeners();
		_btnLeader.onClick.AddListener(() => OnClickLeader(_btnLeader.gameObject));

		_btnSignIn.onClick.RemoveAllListeners();
		_btnSignIn.onClick.AddListener(() => OnClickSignIn(_btnSignIn.gameObject));

		_btnSignOut.onClick.RemoveAllListeners();
		_btnSignOut.onClick.AddListener(() => OnClickSignOut(_btnSignOut.gameObject));

		SetChildManually();
	}

	void SetChildManually()
	{

	}

	public override void Initialize(Dictionary<string, object> options)
	{	
		SetChild();

		// Skips the intro if a slide is already running on the panel, so a second Initialize
		// mid-animation does not restart it; Refresh still runs either way.
		if(!DOTween.IsTweening(_imgPopup.transform))
		{
			// Input stays locked until the slide-in completes and its OnComplete clears the flag.
			lockButton = true;

			_imgPopup.transform.localPosition = new Vector3(-912f, 0, 0);

			// SetRelative turns the target into an offset: -350 - (-912) = 562, so the panel ends
			// at x = -350.
			_imgPopup.transform.DOLocalMoveX(-350f-_imgPopup.transform.localPosition.x, _aniTime).SetRelative().OnComplete(()=>lockButton = false);

			// Backdrop alpha goes from 0 to 0.9375 over the same duration as the slide.
			_btnBg.GetComponent<Image>().color = new Color(0,0,0,0);
			_btnBg.GetComponent<Image>().DOFade(0.9375f, _aniTime);
		}

		Refresh();
	}

	/// <summary>
	/// The back key closes the panel the same way a backdrop tap does, but without the button punch
	/// animation.
	/// </summary>
	public override void BackKeyAction()
	{
		if(!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()))
			return;

		if(lockButton == true)
		{
			return;
		}

		ParkUtils.PlayClickSound("Sounds/SFX/Sn6");

		if(!DOTween.IsTweening(_imgPopup.transform))
		{
			_lockButton = true;

			// The offset -912 - x returns the panel to -912 from wherever it is; from -350 the
			// offset is -562. Hide is called only once the slide completes.
			_imgPopup.transform.DOLocalMoveX(-912f-_imgPopup.transform.localPosition.x, _aniTime).SetRelative().OnComplete(()=>MonoSingleton<UIManager>.Instance.Hide(GetViewName(), false));

			_btnBg.GetComponent<Image>().DOFade(0, _aniTime);
		}
	}

	public void Refresh()
	{
		// Exactly one of the two buttons is visible, chosen by the signIn flag as it is at this
		// call.
		_btnSignIn.gameObject.SetActive(!MonoSingleton<MainManager>.Instance.signIn);
		_btnSignOut.gameObject.SetActive(MonoSingleton<MainManager>.Instance.signIn);
	}

	protected void OnClickBg (GameObject go)
	{
		// Ignored while another view sits above this one or while the slide-in lock holds.
		if(!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()) == true)
			return;

		if(lockButton == true)
		{
			return;
		}
		
		ParkUtils.PlayClickAction(_btnBg.transform);
		ParkUtils.PlayClickSound("Sounds/SFX/Sn6");

		// A close that is already sliding is not started twice.
		if(!DOTween.IsTweening(_imgPopup.transform))
		{
			_lockButton = true;

			_imgPopup.transform.DOLocalMoveX(-912f-_imgPopup.transform.localPosition.x, _aniTime).SetRelative().OnComplete(()=>MonoSingleton<UIManager>.Instance.Hide(GetViewName(), false));

			_btnBg.GetComponent<Image>().DOFade(0, _aniTime);
		}

		Debug.Log("OnClickBg");
	}

	protected void OnClickGameCenter (GameObject go)
	{
		if(!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()) == true)
			return;

		if(lockButton == true)
		{
			return;
		}
		
		ParkUtils.PlayClickAction(_btnGameCenter.transform);
		ParkUtils.PlayClickSound("Sounds/SFX/Sn6");

		if(!DOTween.IsTweening(_imgPopup.transform))
		{
			_lockButton = true;

			_imgPopup.transform.DOLocalMoveX(-912f-_imgPopup.transform.localPosition.x, _aniTime).SetRelative().OnComplete(()=>MonoSingleton<UIManager>.Instance.Hide(GetViewName(), false));

			_btnBg.GetComponent<Image>().DOFade(0, _aniTime);
		}

		Debug.Log("OnClickGameCenter");
	}

	protected void OnClickMulti (GameObject go)
	{
		if(!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()) == true)
			return;

		if(lockButton == true)
		{
			return;
		}
		
		ParkUtils.PlayClickAction(_btnMulti.transform);
		ParkUtils.PlayClickSound("Sounds/SFX/Sn5");

		// Leaves the panel open and passes the request to AdaptManager.
		MonoSingleton<AdaptManager>.Instance.SendMultiplay();

		Debug.Log("OnClickMulti");
	}

	protected void OnClickAchieve (GameObject go)
	{
		if(!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()) == true)
			return;

		if(lockButton == true)
		{
			return;
		}
		
		ParkUtils.PlayClickAction(_btnAchieve.transform);
		ParkUtils.PlayClickSound("Sounds/SFX/Sn5");

		MonoSingleton<AdaptManager>.Instance.SendAchivements();

		Debug.Log("OnClickAchieve");
	}

	protected void OnClickLeader (GameObject go)
	{
		if(!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()) == true)
			return;

		if(lockButton == true)
		{
			return;
		}
		
		ParkUtils.PlayClickAction(_btnLeader.transform);
		ParkUtils.PlayClickSound("Sounds/SFX/Sn5");

		MonoSingleton<AdaptManager>.Instance.SendLeaderboards();

		Debug.Log("OnClickLeader");
	}

	protected void OnClickSignIn (GameObject go)
	{
		if(!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()) == true)
			return;

		if(lockButton == true)
		{
			return;
		}
		
		ParkUtils.PlayClickAction(_btnSignIn.transform);
		ParkUtils.PlayClickSound("Sounds/SFX/Sn5");

		// Sign-in and sign-out visibility changes only through Refresh, which this handler does
		// not call.
		MonoSingleton<AdaptManager>.Instance.SendSignIn();

		Debug.Log("OnClickSignIn");
	}

	protected void OnClickSignOut (GameObject go)
	{
		if(!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()) == true)
			return;

		if(lockButton == true)
		{
			return;
		}
		
		ParkUtils.PlayClickAction(_btnSignOut.transform);
		ParkUtils.PlayClickSound("Sounds/SFX/Sn5");

		MonoSingleton<AdaptManager>.Instance.SendSignOut();

		Debug.Log("OnClickSignOut");
	}
}
