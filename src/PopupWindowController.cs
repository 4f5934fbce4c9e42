/*
 * Drives a single reusable confirmation dialog with OK and optional Cancel. Awake stores this
 * component as the shared instance, so GetSharedInstance returns null until the popup's object has
 * woken; Start hides the panel. Both public open methods do the same work except how the labels
 * are localized (raw text or script id). Each enables the panel, scales and fades it in, stores
 * the handler and parameter pairs and registers a back handler. OK, Cancel and back all start the
 * close (scale-out plus fade-out) before calling the stored handler. When the close tween ends,
 * the panel is parked off-screen and disabled.
 */
using UnityEngine;
using System.Collections;

public class PopupWindowController : MonoBehaviour {

	private static PopupWindowController _sharedInstance;

	private UILabel 	_titleLabel;
	private UIButton 	_cancelButton;
	private UIButton 	_okButton;
	private UILabel		_textLabel;
	/// <summary>
	/// The argument handed to the OK handler; the cancel field below does the same for Cancel.
	/// </summary>
	private object		_okButtonEventObj;
	private object 		_cancelButtonEventObj;
	private UIPanel 	_panel;
	private GameObject	_uiAnchor;
	/// <summary>
	/// When true, back acts as OK and the Cancel button is hidden.
	/// </summary>
	private bool 		_isOnlyOkButton;

	#region delegate method

	//ok button를 눌러 event를 실행하는 대리자
	private event EventHandler 	_okButtonEventHandler;

	//cancel button event delegate
	private event EventHandler 	_cancelButtonEventHandler;

	#endregion

	public static PopupWindowController GetSharedInstance() {
		return _sharedInstance;
	}
	
	// Use this for initialization
	void Awake () {
		_sharedInstance = gameObject.GetComponent<PopupWindowController>();
		_panel = GetComponent<UIPanel>();

		_uiAnchor = transform.Find("UIAnchor").gameObject;

		_titleLabel = _uiAnchor.transform.Find("TitleLabel").GetComponent<UILabel>();
		_textLabel = _uiAnchor.transform.Find("TextLabel").GetComponent<UILabel>();
		_okButton = _uiAnchor.transform.Find("OKButton").GetComponent<UIButton>();
		_cancelButton = _uiAnchor.transform.Find("CancelButton").GetComponent<UIButton>();

		UIEventListener.Get(_okButton.gameObject).onClick += ProcessOkButton;
		UIEventListener.Get(_cancelButton.gameObject).onClick += ProcessCancelButton;

	}

	void Start() {
		// Stays hidden until one of the open methods re-enables the panel.
		_panel.enabled = false;
	}

	#region public method

	public void	SetOnSystemPopup(
		string 		title,
		string 		text,
		EventHandler 	okButtonEventHdr,
		object 		okParam,
		EventHandler 	cancelButtonEventHdr,
		object 		cancelParam,
		bool   		isOnlyOkButton = false
		)
	{
		_panel.enabled = true;
		_isOnlyOkButton = isOnlyOkButton;
		LocalizationManager.GetSharedInstance().SetLabelLocalizationFromScript(title, ref _titleLabel);
		LocalizationManager.GetSharedInstance().SetLabelLocalizationFromScript(text, ref _textLabel);

		// Undoes the off-screen park at y 3000 from the previous close.
		transform.localPosition = new Vector3(0f, 0f, 0f);
		// Starts from zero scale and eases to full size over 0.1 seconds.
		_uiAnchor.transform.localScale = Vector3.zero;
		
		TweenManager.GetSharedInstance().ScaleEaseStop( _uiAnchor );
		TweenManager.GetSharedInstance().ScaleEase( _uiAnchor, TweenManager.EaseType.EaseOutQuad, Vector3.one, 0.1f, true, null);
		
		_panel.alpha = 0f;
		// Stops both fades by name so that a reopen during a fade-out does not leave two
		// coroutines fighting over alpha.
		StopCoroutine("PanelFadeIn");
		StopCoroutine("PanelFadeOut");
		StartCoroutine("PanelFadeIn");
		
		// Overwrites any handlers from a previous open; with null handlers the buttons only close
		// the popup.
		_okButtonEventHandler 	= okButtonEventHdr;
		_okButtonEventObj 		= okParam;
		_cancelButtonEventHandler = cancelButtonEventHdr;
		_cancelButtonEventObj 	= cancelParam;

		// The one-button layout centers OK at x 0; with two buttons OK sits at x 174 beside
		// Cancel.
		_okButton.transform.localPosition = new Vector3(isOnlyOkButton ? 0 : 174, -138f, 0f);
		_cancelButton.gameObject.SetActive(!isOnlyOkButton);

		AudioManager.GetSharedInstance().PlayAudioSource("Noti Popup");
		
		BackButtonEventManager.GetSharedInstance().AddEventHandler(BackButtonEventHandler);
	}

	//로컬라이징 코드를 직접 넣어주는 [SetOnSystemPopup] 메소드
	public void SetOnSystemPopupWithLocalizationId (
		string 		titleScriptId,	//메인 타이틀 메시지
		string 		textScriptId,	//디테일 메시지
		EventHandler 	okButtonEventHdr = null,
		object 		okParam = null,
		EventHandler 	cancelButtonEventHdr = null,
		object 		cancelParam = null,
		bool   		isOnlyOkButton = false)
	{
		_panel.enabled = true;
		_isOnlyOkButton = isOnlyOkButton;
		// Takes script ids rather than display text; it is otherwise identical to
		// SetOnSystemPopup, so keep the two in step.
		LocalizationManager.GetSharedInstance().SetLabelLocalization(titleScriptId, ref _titleLabel);
		LocalizationManager.GetSharedInstance().SetLabelLocalization(textScriptId, ref _textLabel);

		transform.localPosition = new Vector3(0f, 0f, 0f);
		_uiAnchor.transform.localScale = Vector3.zero;
		
		TweenManager.GetSharedInstance().ScaleEaseStop( _uiAnchor );
		TweenManager.GetSharedInstance().ScaleEase( _uiAnchor, TweenManager.EaseType.EaseOutQuad , Vector3.one, 0.1f, true, null);
		
		_panel.alpha = 0f;
		StopCoroutine("PanelFadeIn");
		StopCoroutine("PanelFadeOut");
		StartCoroutine("PanelFadeIn");
		
		_okButtonEventHandler 	= okButtonEventHdr;
		_okButtonEventObj 		= okParam;
		_cancelButtonEventHandler = cancelButtonEventHdr;
		_cancelButtonEventObj 	= cancelParam;
		
		_okButton.transform.localPosition = new Vector3(isOnlyOkButton ? 0 : 174, -138f, 0f);
		_cancelButton.gameObject.SetActive(!isOnlyOkButton);

		AudioManager.GetSharedInstance().PlayAudioSource("Noti Popup");
		
		BackButtonEventManager.GetSharedInstance().AddEventHandler(BackButtonEventHandler);
	}
	#endregion

	#region private method
	private IEnumerator PanelFadeIn () {
		while(_panel.alpha < 1f) {
			// At 10 per second, the fade takes about 0.1 seconds, matching the scale tween;
			// RealTime lets it progress while Time.timeScale is 0.
			_panel.alpha += 10f*RealTime.deltaTime;
			yield return null;
		}
		_panel.alpha = 1f;
	}
		
	private IEnumerator PanelFadeOut () {
		while(_panel.alpha > 0f) {
			// Twice as fast as the fade-in, so it reaches 0 in about 0.05 seconds, before the
			// 0.1-second scale-out ends.
			_panel.alpha -= 20f*RealTime.deltaTime;
			yield return null;
		}
		_panel.alpha = 0f;
	}
	
	private void SetOffSystemPopup (object obj) {
		TweenManager.GetSharedInstance().ScaleEaseStop( _uiAnchor );
		// The tween end callback finishes the close once the scale reaches zero.
		TweenManager.GetSharedInstance().ScaleEase( _uiAnchor, TweenManager.EaseType.Linear ,Vector3.zero, 0.1f, true, SystemPopupTweenEndEvent);
		
		StopCoroutine("PanelFadeIn");
		StopCoroutine("PanelFadeOut");
		StartCoroutine("PanelFadeOut");
	}

	/// <summary>
	/// Back acts as OK when OK is the only button, and as Cancel otherwise. The close animation
	/// starts before the handler runs, so the handler may open another popup.
	/// </summary>
	private void BackButtonEventHandler(object obj ) {
		if(_isOnlyOkButton){
			AudioManager.GetSharedInstance().PlayAudioSource("ButtonSound");
			SetOffSystemPopup(null);
			if(_okButtonEventHandler != null ) { 
				_okButtonEventHandler(_okButtonEventObj);
			}
		}
		else{
			AudioManager.GetSharedInstance().PlayAudioSource("ButtonSound");
			SetOffSystemPopup(null);
			if(_cancelButtonEventHandler != null) {
				_cancelButtonEventHandler(_cancelButtonEventObj); 
			}
		}
	}

	private void SystemPopupTweenEndEvent(object obj) {
		// Moves the popup to y 3000, off-screen, and disables the panel, so it stays hidden until
		// the next open.
		transform.localPosition = new Vector3(0f, 3000f, 0f);
		StopCoroutine("PanelFadeIn");
		StopCoroutine("PanelFadeOut");
		_panel.enabled = false;
	}
	
	/// <summary>
	/// The caller's handler runs after deregistration and the close, so it may open another popup,
	/// which registers a fresh back handler.
	/// </summary>
	private void ProcessOkButton( GameObject uiObject) {
		AudioManager.GetSharedInstance().PlayAudioSource("ButtonSound");
		BackButtonEventManager.GetSharedInstance().RemoveEventHandler( BackButtonEventHandler );
		SetOffSystemPopup(null);
		if(_okButtonEventHandler != null ) { 
			_okButtonEventHandler(_okButtonEventObj);
		}
	}
	
	private void ProcessCancelButton( GameObject uiObject) {
		AudioManager.GetSharedInstance().PlayAudioSource("ButtonSound");
		// Deregistering before the handler runs means a popup opened from inside the handler keeps
		// its own back registration.
		BackButtonEventManager.GetSharedInstance().RemoveEventHandler( BackButtonEventHandler );
		SetOffSystemPopup(null);
		if(_cancelButtonEventHandler != null) {
			_cancelButtonEventHandler(_cancelButtonEventObj); 
		}
	}
	#endregion
}
