/*
 * An on-screen keyboard, made once from a prefab and reused, that types digits and letters into
 * the label of a linked NGUI button. Awake finds each key button by name and hooks its press
 * event, and LinkInputField sets the target field, the length limit and the change callback. Key
 * presses edit the label text, and a held backspace repeats through a chained coroutine. SetOnOff
 * slides the key panel in or out with a tween, and LateUpdate hides the keyboard on a click that
 * touched neither the keyboard nor the linked field.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ArabicSupport;

//타워러쉬에서 화면 터치로 제어되는 키보드 입력 창. 
public class CustomKeyboardController : MonoBehaviour {
	
	private static CustomKeyboardController _sharedInstance = null;
	
	//NGUI에 키보드 입력처리 이벤트핸들
	private event EventHandler _keyPressEventHandler;
	
	/// <summary>
	/// Each name must match a child "KeyboardButtonAnchor/&lt;name&gt;_B", and the part before "_"
	/// is the text typed; "BS" deletes and "RT" closes the keyboard on release.
	/// </summary>
	private string[] _strKeyString = new string[]{"1", "2", "3", "4", "5", "6", "7", "8", "9", "0", "BS", 
										"Q", "W", "E", "R", "T", "Y", "U", "I", "O", "P", "A", "S", "D", "F",
										"G", "H", "J", "K", "L", "RT", "Z", "X", "C", "V", "B", "N", "M"};
	
	private GameObject _keyboardUIAnchor = null;
	private UIButton _inputField = null;
	
	private bool _isBackspacePress = false;
	/// <summary>
	/// Set by any press on a key, the background or the linked field. LateUpdate runs after the
	/// frame's Update calls, so it clears the flag on that mouse-down instead of closing the
	/// keyboard.
	/// </summary>
	private bool _isKeyboardUIInput = false;
	private bool _isOn = false;
	
	private Vector3 _disablePosition = Vector3.zero;
	private Vector3 _enablePosition = Vector3.zero;
	
	/// <summary>
	/// Typing needs a positive limit, so with the default -1 or with 0 no character is ever
	/// appended.
	/// </summary>
	private int _inputLimitCount = -1;
	
	//public method--------------------------------------------------	
	
	public static CustomKeyboardController GetSharedInstance()
	{
		if(_sharedInstance == null)
		{
			//새롭게 생성
			GameObject pInstance = GameObject.Instantiate(Resources.Load("Prefab/UI/CustomKeyboard")) as GameObject;
			
			// The prefab must carry this component. Hiding the instance at once stops the show
			// that Awake starts, so it stays hidden until a linked field is pressed.
			_sharedInstance = pInstance.GetComponent<CustomKeyboardController>();
			pInstance.SetActive(false);
		}
		
		return _sharedInstance;
	}

	
	void Awake()
	{
		_keyboardUIAnchor = transform.Find("KeyboardUIAnchor").gameObject;
		_disablePosition = LandScapeUIUtility.GetConvertedIMaxPosition(_keyboardUIAnchor.transform.localPosition, 
											LandScapeUIUtility.AlignmentType.Alignment_Bottom);
			
		_enablePosition = LandScapeUIUtility.GetConvertedIMaxPosition(Vector3.zero, 
											LandScapeUIUtility.AlignmentType.Alignment_Bottom);
		
		LandScapeUIUtility.Set_IMAX_UIAlignment(gameObject, LandScapeUIUtility.AlignmentType.Alignment_Bottom);
		
		// 키보드 배경에서 Release입력은 처리안함.
		UIButton pBackgroundButton = _keyboardUIAnchor.transform.Find("KeyboardBackgroundButton").GetComponent<UIButton>();
		UIEventListener.Get(pBackgroundButton.gameObject).onPress += this.ProcessBackgroundButton;

		for(int i=0; i<_strKeyString.Length; ++i)
		{
			UIButton pTempButton = _keyboardUIAnchor.transform.Find("KeyboardButtonAnchor/" + _strKeyString[i] + "_B").GetComponent<UIButton>();
			UIEventListener.Get(pTempButton.gameObject).onPress += this.ProcessKeyButton;
		}

		// Would slide in after a second; GetSharedInstance hides the new instance first, which
		// stops this.
		StartCoroutine(SetOnKeboard());
	}
	
	public void LinkInputField(Transform parentTransform, UIButton button, EventHandler hdr = null, int limitCount = -1)
	{
		_inputLimitCount = limitCount;
		// The keyboard becomes a sibling of the given transform, reset to zero position and unit
		// scale in that space.
		transform.parent = parentTransform.parent;
		transform.localPosition = Vector3.zero;
		transform.localScale = Vector3.one;
		
		_inputField = button;
		_keyPressEventHandler = hdr;
		// Pressing the field marks the click as keyboard input, so that click does not hide the
		// keyboard.
		UIEventListener.Get(_inputField.gameObject).onPress += this.ProcessBackgroundButton;
	}
	
	
	// 키보드 초기화시에 화면에 안 보이도록 딜레이 준다.
	private IEnumerator SetOnKeboard()
	{
		yield return new WaitForSeconds(1.0f);
		SetOnOff(true);
	}
	
	private void ProcessBackgroundButton(GameObject uiObject, bool isPress){
		if (isPress) {
			_isKeyboardUIInput = true;
		}
	}
	
	// 키입력 처리
	private void ProcessKeyButton(GameObject uiObject, bool isPress)
	{
		// For example, a key named "Q_B" gives "Q" as its first part.
		string[] pSeperatedString = uiObject.name.Split("_"[0]);
		UILabel pLabel = _inputField.transform.Find("Label").GetComponent<UILabel>();
		
		if(isPress == false)
		{
			switch(pSeperatedString[0])
			{
			case "RT":
				SetOnOff(false);
				break;
			case "BS":
				break;
			default:
				// With a limit of 8, a label of length 7 takes one more character and reaches 8;
				// after that, releases add nothing.
				if(	_inputLimitCount > 0 &&
					_inputLimitCount > pLabel.text.Length )
				{
					pLabel.text += pSeperatedString[0];
					
					if(_keyPressEventHandler != null)
					{
						_keyPressEventHandler(null);
					}
				}
				
				break;
			}
		}
		else
		{
			_isKeyboardUIInput = true;
			
			switch(pSeperatedString[0])
			{
			case "BS":
				break;
			case "RT":
				break;
			default:
				// The callback also fires on press down, before the character is appended on
				// release.
				if(	_inputLimitCount > 0 &&
					_inputLimitCount > pLabel.text.Length &&	
					_keyPressEventHandler != null)
				{
					_keyPressEventHandler(null);
				}
				break;
			}
			
			// One character goes at once, and repeats start after 0.7 seconds if the press is
			// still held.
			if(pSeperatedString[0].Equals("BS") == true &&
			   pLabel.text.Length > 0)
			{
				_isBackspacePress = true;
				
				pLabel.text = pLabel.text.Substring(0, pLabel.text.Length -1);
				if(_keyPressEventHandler != null)
				{
					_keyPressEventHandler(null);
				}
				
				StartCoroutine(BackSpaceCoroutine(pLabel, 0.7f));
			}
		}
	}
	
	private IEnumerator BackSpaceCoroutine(UILabel label, float delay)
	{
		yield return new WaitForSeconds(delay);
		
		// Repeats every 0.1 seconds while the press lasts; LateUpdate clears the flag on mouse-up,
		// which ends the chain.
		if(_isBackspacePress == true && label.text.Length > 0)
		{
			label.text = label.text.Substring(0, label.text.Length -1);
			
			if(_keyPressEventHandler != null)
			{
				_keyPressEventHandler(null);
			}
			
			StartCoroutine(BackSpaceCoroutine(label, 0.1f));
		}
	}
	
	
	public void SetOnOff(bool isOn)
	{
		// Asking for the current state starts no tween.
		if(isOn != _isOn)
		{
			if(isOn == true)
			{
				gameObject.SetActive(true);
				
				TweenManager.GetSharedInstance().PositionEaseStop(_keyboardUIAnchor);
				TweenManager.GetSharedInstance().PositionEase(	_keyboardUIAnchor,
																TweenManager.EaseType.EaseOutQuint,
																_enablePosition,
																0.4f, true, false);
			}
			else
			{
				TweenManager.GetSharedInstance().PositionEaseStop(_keyboardUIAnchor);
				// MoveOutEnd deactivates the object once the slide-out tween finishes.
				TweenManager.GetSharedInstance().PositionEase(	_keyboardUIAnchor,
																TweenManager.EaseType.EaseOutQuint,
																_disablePosition,
																0.4f, true, false,
																this.MoveOutEnd);
			}
		}
		
		_isOn = isOn;
	}
	
	private void MoveOutEnd(object obj)
	{
		gameObject.SetActive(false);
	}
	
	private void LateUpdate()
	{
		if(Input.GetKeyDown(KeyCode.Mouse0))
		{
			if(_isKeyboardUIInput == false)
			{
				SetOnOff(false);
			}
			else
			{
				_isKeyboardUIInput = false;
			}
		}
		else if(Input.GetKeyUp(KeyCode.Mouse0))
		{
			_isBackspacePress = false;
		}
	}
}
