/*
 * Runs the volume settings popup. It has two sliders, one for background music and one for sound
 * effects, and each is mirrored to a percent label, saved through GameDataManager and applied to
 * AudioManager whenever it changes. Awake wires the close button, slider changes, and press and
 * double-tap events on each slider thumb, then loads the saved volumes into the sliders. Releasing
 * a thumb plays a preview sound at that slider's volume, and double-tapping resets it to half.
 * SetOnOffSoundSettingUI shows the popup and registers its back-button handler, or unregisters the
 * handler and hides the popup.
 */
using UnityEngine;

public class SoundSettingUIController : MonoBehaviour
{
	private static SoundSettingUIController	_sharedInstance;
	
	private UIButton						_closeButton;
	
	private UISlider						_bgmSlider;
	
	private UISlider						_sfxSlider;
	
	private UILabel							_bgmLabel;
	
	private UILabel							_sfxLabel;
	
	private GameObject						_bgmThumbButton;
	
	private GameObject						_sfxThumbButton;
	
	
	void Awake()
	{
		// Set in Awake, so GetSharedInstance returns null before this object has woken.
		_sharedInstance = this.gameObject.GetComponent<SoundSettingUIController>();
		
		_closeButton = this.transform.FindChild("CloseButton").GetComponent<UIButton>();
		
		_bgmSlider = this.transform.FindChild("BGMSliderBar").GetComponent<UISlider>();
		
		_bgmLabel = this.transform.FindChild("BGMValueLabel").GetComponent<UILabel>();
		
		_sfxSlider = this.transform.FindChild("SFXSliderBar").GetComponent<UISlider>();
		
		_sfxLabel = this.transform.FindChild("SFXValueLabel").GetComponent<UILabel>();

		_bgmThumbButton = _bgmSlider.transform.FindChild("Thumb").gameObject;
		_sfxThumbButton = _sfxSlider.transform.FindChild("Thumb").gameObject;

		UIEventListener.Get(_closeButton.gameObject).onClick += ProcessCloseButton;
		
		UIEventListener.Get(_bgmThumbButton).onDoubleClick += ProcessBGMDoubleTap;
		UIEventListener.Get(_sfxThumbButton).onDoubleClick += ProcessSFXDoubleTap;
		
		UIEventListener.Get(_bgmThumbButton).onPress += ProcessBGMButton;
		UIEventListener.Get(_sfxThumbButton).onPress += ProcessSFXButton;

		EventDelegate.Add(_bgmSlider.onChange, ProcessBGMSlider);
		EventDelegate.Add(_sfxSlider.onChange, ProcessSFXSlider);
		
		_bgmSlider.value = GameDataManager.GetBGM_Volume();
		_sfxSlider.value = GameDataManager.GetSFX_Volume();
	}
	
	/////////////////////////////////////
	#region Private Methods
	
	/**
	 * @brief ProcessCloseButton
	 * @param uiObject
	 */
	void ProcessCloseButton(GameObject uiObject)
	{
		AudioManager.GetSharedInstance().PlayAudioSource("ButtonSound");
		this.SetOnOffSoundSettingUI(false);
	}
	
	/**
	 * @brief ProcessBGMSlider
	 */
	public void ProcessBGMSlider()
	{
		// The label shows the value as a truncated percent, so 0.756 becomes 75.
		_bgmLabel.text = "" + (int)(_bgmSlider.value*100);
		
		GameDataManager.SetBGM_Volume(_bgmSlider.value);
		
		AudioManager.GetSharedInstance().SetBgmVolume(_bgmSlider.value);
	}
	
	/**
	 * @brief ProcessSFXSlider
	 */
	public void ProcessSFXSlider()
	{
		_sfxLabel.text = "" + (int)(_sfxSlider.value*100);
		
		GameDataManager.SetSFX_Volume(_sfxSlider.value);
		
		AudioManager.GetSharedInstance().SetSfxVolume(_sfxSlider.value);
	}
	
	/**
	 * @brief ProcessBGMButton
	 * @param uiObject, state
	 */
	void ProcessBGMButton(GameObject uiObject, bool state)
	{	
		// Fires only on release (state false), so the preview plays once per press. The music
		// thumb previews with the same effect clip, played at the music slider's volume.
		if(state == false)
		{
			AudioManager.GetSharedInstance().PlaySimpleSound("Sounds/Event/SFX_Event_ItemBoxGet_02", _bgmSlider.value, true);
		}
		
	}
	
	/**
	 * @brief ProcessSFXButton
	 * @param uiObject, state
	 */
	void ProcessSFXButton(GameObject uiObject, bool state)
	{
		if(state == false)
		{
			AudioManager.GetSharedInstance().PlaySimpleSound("Sounds/Event/SFX_Event_ItemBoxGet_02", _sfxSlider.value, true);
		}
	}
	
	/**
	 * @brief ProcessBGMDoubleTap
	 * @param uiObject
	 */
	void ProcessBGMDoubleTap(GameObject uiObject)
	{
		// A double-tap resets the slider to half volume, so the label reads 50, and saves and
		// applies it the same way a drag does.
		_bgmSlider.value = 0.5f;
		_bgmLabel.text = "" + (int)(_bgmSlider.value*100);
		
		GameDataManager.SetBGM_Volume(_bgmSlider.value);
		
		AudioManager.GetSharedInstance().SetBgmVolume(_bgmSlider.value);
	}
	
	/**
	 * @brief ProcessSFXDoubleTap
	 * @param uiObject
	 */
	void ProcessSFXDoubleTap(GameObject uiObject)
	{	
		_sfxSlider.value = 0.5f;
		_sfxLabel.text = "" + (int)(_sfxSlider.value*100);
		
		GameDataManager.SetSFX_Volume(_sfxSlider.value);
		
		AudioManager.GetSharedInstance().SetSfxVolume(_sfxSlider.value);
	}
	
	#endregion
	/////////////////////////////////////
	
	/////////////////////////////////////
	#region Public Methods
	
	/**
	 * @brief GetSharedInstance
	 * @return SoundSettingUIController
	 */
	public static SoundSettingUIController GetSharedInstance()
	{
		return _sharedInstance;
	}
	
	/**
	 * @brief SetOnOffSoundSettingUI
	 * @param isOn, bool
	 */
	public void SetOnOffSoundSettingUI(bool isOn)
	{
		// Shows the popup by activating it and moving it to the origin; CloseUI undoes both by
		// deactivating it and parking it at x=5000.
		if(isOn == true)
		{	
			this.gameObject.SetActive(true);
			
			//show ui
			this.transform.localPosition = new Vector3(0f,0f,0f);
			
			//Back Button Event
			BackButtonEventManager.GetSharedInstance().AddEventHandler(CloseUI);
		}
		else
		{
			//Back Button Event
			BackButtonEventManager.GetSharedInstance().RemoveEventHandler(CloseUI);
			
			//hide ui
			this.CloseUI(null);
		}
	}
	#endregion
	/////////////////////////////////////
	
	/////////////////////////////////////
	private void CloseUI(object obj)
	{
		this.gameObject.SetActive(false);
		
		this.transform.localPosition = new Vector3(5000f,0f,0f);
	}
}
