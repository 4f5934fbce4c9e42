/*
 * Runs an in-game tutorial as a state machine over TutorialPhase. SetPhase sets up buttons, guide
 * sprites, the script label and Time.timeScale for the phase it enters, and the left/right press
 * handlers move each waiting phase to its active one. Phases this class never sets itself, such as
 * WaitAvoidObstacle, SetCenter or LastBoost, are reached only through the public SetPhase. Waiting
 * phases freeze the game with timeScale 0, so delays that must pass while frozen count
 * RealTime.deltaTime, and WaitForSeconds coroutines wait in scaled time. Update fades the guides,
 * steers the player during SetCenter and AutoEvade, and clamps forward z; skipping or a final
 * SetPhase call ends at TutorialEnd.
 */
using System;
using UnityEngine;
using System.Collections;

public class TutorialUIController :MonoBehaviour
{
	/// <summary>
	/// Created by the first GetSharedInstance call. Unity's overloaded null check treats a
	/// destroyed component as null, so the next call then builds a fresh instance.
	/// </summary>
	private static TutorialUIController	_sharedInstance;

	private UILabel	_tutorialScriptLabel;
	private UIButton _leftMoveButton;
	private UIButton _rightMoveButton;
	private UISprite _leftTouchGuideSprite;
	private UISprite _rightTouchGuideSprite;
	/// <summary>
	/// Read by Update, both button handlers, the skip analytics and CrashCoroutine. It starts as
	/// None, and in that phase Update only applies the z clamp.
	/// </summary>
	private TutorialPhase	_tutorialPhase;
	/// <summary>
	/// The two press flags let a release fall back to the other button if it is still held instead
	/// of stopping the player.
	/// </summary>
	private bool	_isLeftPress;
	private bool	_isRightPress;
	private	UISprite	_centerBackgroundSprite;
	private UISprite	_blackoutSprite;
	private UIButton	_skipButton;
	private UILabel	_congratulationLabel;
	private UILabel	_finishedTutorialLabel;
	private ParticleSystem	_fallingPaper;

	private UILabel	_titleLabel;
	private UILabel	_subtitleLabel;

	/// <summary>
	/// The crash flags are set by CrashCoroutine and read only by the skip and TutorialEnd
	/// analytics events.
	/// </summary>
	private bool	_isCrashObstacle;
	private bool	_isCrashTruck;

	private GameObject _touchIndicator;
	
	private float	_touchGuideAlphaTime;

	/// <summary>
	/// Easing state for the SetCenter glide to x = 0, which Update advances: elapsed time, total
	/// duration and starting x.
	/// </summary>
	private float _evadeTime;
	private float _evadeDuration;

	private float _startPosX;
	
	
	/// <summary>
	/// On first use, instantiates the tutorial prefab under the game UI's "Panel" child and resets
	/// its local scale and position after reparenting. AddComponent runs Awake right away on an
	/// active object, so every child reference is bound before the instance is returned.
	/// </summary>
	public static TutorialUIController GetSharedInstance()
	{
		if (_sharedInstance == null)
		{
			GameObject  tutorialUIObject = (GameObject)Instantiate(Resources.Load("Prefab/UI/TutorialUI"));
			tutorialUIObject.transform.parent = GameUIController.GetSharedInstance().transform.Find("Panel");
			tutorialUIObject.transform.localScale = Vector3.one;
			tutorialUIObject.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
			
			_sharedInstance = tutorialUIObject.AddComponent<TutorialUIController>();
		}
		return	_sharedInstance;
	}
	
	private void Awake()
	{
		// Children are found by hierarchy path, so renaming a child in the prefab breaks its
		// lookup here.
		_tutorialScriptLabel = transform.Find("0_Tutorial_Script_Label").GetComponent<UILabel>();
		_leftMoveButton = transform.Find("LeftMoveButton").GetComponent<UIButton>();
		_rightMoveButton = transform.Find("RightMoveButton").GetComponent<UIButton>();
		// The movement buttons start disabled and are enabled only by phase setup or its delayed
		// coroutines.
		_leftMoveButton.isEnabled = false;
		_rightMoveButton.isEnabled = false;
		// onPress fires with true on press and false on release. Both handlers use the release to
		// work out the remaining direction.
		UIEventListener.Get(_leftMoveButton.gameObject).onPress += ProcessLeftMoveButton;
		UIEventListener.Get(_rightMoveButton.gameObject).onPress += ProcessRightMoveButton;
				
		_leftTouchGuideSprite = transform.Find("LeftTouchGuideSprite").GetComponent<UISprite>();
		_rightTouchGuideSprite = transform.Find("RightTouchGuideSprite").GetComponent<UISprite>();

		_centerBackgroundSprite = transform.Find("BottomBackgroundSprite").GetComponent<UISprite> ();
		_blackoutSprite = transform.Find("BlackOutSprite").GetComponent<UISprite>();
		_skipButton = transform.Find("Button_Skip").GetComponent<UIButton>();
		LandScapeUIUtility.Set_IMAX_UIAlignment(_skipButton.gameObject, LandScapeUIUtility.AlignmentType.Alignment_Top);
		_congratulationLabel = transform.Find("Conglaturations_Script/Label_Con").GetComponent<UILabel>();
		_finishedTutorialLabel = transform.Find("Conglaturations_Script/Label_You").GetComponent<UILabel>();
		UIEventListener.Get(_skipButton.gameObject).onClick += ProcessSkipButton;
		
		LandScapeUIUtility.Set_IMAX_UIAlignment(_centerBackgroundSprite.gameObject, LandScapeUIUtility.AlignmentType.Alignment_Bottom);

		// Gives the player's booster gauge a starting value of 0.75 when the UI is built.
		PlayerController.GetSharedInstance ().SetBoosterGauge (0.75f);
		
		_fallingPaper = transform.Find("FX_Falling_Paper").particleSystem;
		
		_titleLabel = transform.Find("TutorialTitleScript/TitleLabel").GetComponent<UILabel>();
		_subtitleLabel = transform.Find("TutorialTitleScript/SubtitleLabel").GetComponent<UILabel>();

		_touchIndicator = transform.Find ("1_Press_Indicator_Finger").gameObject;
	}

	public void TitleLabelAction()
	{
		// Returns without effect unless the player's bike index is 6.
		if (PlayerController.GetSharedInstance().GetBikeIndex() != 6)
		{
			return;
		}
		
		StartCoroutine(TitleLabelActionCoroutine());
	}
	
	/// <summary>
	/// The title fades in over 2 s and the subtitle starts 1 s later. After a 4 s hold, the parent
	/// scales to 0.7 while both labels fade out over 0.5 s. These waits use scaled time, so they
	/// stall while a waiting phase holds timeScale at 0.
	/// </summary>
	private IEnumerator TitleLabelActionCoroutine()
	{
		_titleLabel.enabled = true;
		_titleLabel.alpha = 0.0f;
		_subtitleLabel.enabled = true;
		_subtitleLabel.alpha = 0.0f;
		TweenAlpha.Begin(_titleLabel.gameObject, 2.0f, 1.0f);
		yield return	new WaitForSeconds(1.0f);
		TweenAlpha.Begin(_subtitleLabel.gameObject, 2.0f, 1.0f);
		yield return	new WaitForSeconds(4.0f);
		TweenManager.GetSharedInstance().ScaleEase(_titleLabel.transform.parent.gameObject, TweenManager.EaseType.Linear, new Vector3(0.7f, 0.7f, 0.7f), 0.5f, false, null);
		TweenAlpha.Begin(_titleLabel.gameObject, 0.5f, 0.0f);
		TweenAlpha.Begin(_subtitleLabel.gameObject, 0.5f, 0.0f);
	}

	/// <summary>
	/// Logs the step the player skipped from, removes the tutorial tiles and jumps straight to
	/// TutorialEnd. Phases without a case, such as None or LastBoost, log nothing. timeScale is
	/// restored because a skip can come during a frozen waiting phase.
	/// </summary>
	private void ProcessSkipButton(GameObject uiObject)
	{
		switch (_tutorialPhase)
		{
		case TutorialPhase.WaitLeftMoveInput:
			PlugInManager.GetInstance().FlurryLogEventSend("Tutorial", "Tutorial_AllSkip", "PlayTutorial");
			break;
			
		case TutorialPhase.MoveLeft:
			PlugInManager.GetInstance().FlurryLogEventSend("Tutorial", "Tutorial1_Control", "PlayTutorial");
			break;
			
		case TutorialPhase.WaitAvoidObstacle:
		case TutorialPhase.AvoidObstacle:
			PlugInManager.GetInstance().FlurryLogEventSend("Tutorial", "Tutorial2_AvoidObject", "PlayTutorial");
			break;
			
		case TutorialPhase.WaitGetCoin:
		case TutorialPhase.GetCoin:
			PlugInManager.GetInstance().FlurryLogEventSend("Tutorial", "Tutorial3_GetGold", "PlayTutorial");
			break;
			
		case TutorialPhase.WaitEnjoyJumpTime:
		case TutorialPhase.EnjoyJumpTime:
			PlugInManager.GetInstance().FlurryLogEventSend("Tutorial", "Tutorial4_Jump", "PlayTutorial");
			break;
			
		// A skip in the truck section is logged only if a truck crash has already happened.
		case TutorialPhase.SetCenter:
		case TutorialPhase.AutoEvade:
		case TutorialPhase.WaitAvoidWheatFieldTruck:
		case TutorialPhase.AvoidWheatFieldTruck:
			if (_isCrashTruck == true)
			{
				PlugInManager.GetInstance().FlurryLogEventSend("Tutorial", "Tutorial5_BoostRetry", "PlayTutorial");
			}
			break;
		}
		ObjectManager.GetSharedInstance().TutorialTileDestroy();
		SetPhase (TutorialPhase.TutorialEnd);
		_skipButton.isEnabled = false;
		Time.timeScale = 1.0f;
	}
	
	
	/// <summary>
	/// A press always steers left, even in phases it does not advance. In a waiting phase with a
	/// case here, it enters the matching active phase and unfreezes time; for example, WaitGetCoin
	/// becomes GetCoin with timeScale 1. WaitAvoidObstacle is advanced only by the right button.
	/// </summary>
	private void ProcessLeftMoveButton(GameObject uiObject, bool state)
	{
		if (state == true)
		{
			_isLeftPress = true;
			PlayerController.GetSharedInstance().SetMoveDirection(-1);
			
			switch (_tutorialPhase)
			{
			
			case TutorialPhase.WaitLeftMoveInput:
				SetPhase(TutorialPhase.MoveLeft);
				Time.timeScale = 1.0f;
				break;
				
			case TutorialPhase.WaitGetCoin:
				SetPhase(TutorialPhase.GetCoin);
				Time.timeScale = 1.0f;
				break;
				
			case TutorialPhase.WaitEnjoyJumpTime:
				SetPhase(TutorialPhase.EnjoyJumpTime);
				Time.timeScale = 1.0f;
				break;
			
			case TutorialPhase.WaitAvoidWheatFieldTruck:
				Time.timeScale = 1.0f;
				SetPhase(TutorialPhase.AvoidWheatFieldTruck);
				break;
			}
		}
		else
		{
			// On release, the player keeps moving right if that button is still held, and stops
			// otherwise.
			_isLeftPress = false;
			
			if (_isRightPress == true)
			{
				PlayerController.GetSharedInstance().SetMoveDirection(1);
			}
			else
			{
				PlayerController.GetSharedInstance().SetMoveDirection(0);
			}
		}
	}
	
	/// <summary>
	/// Mirrors the left handler. This one advances WaitAvoidObstacle, WaitGetCoin and
	/// WaitEnjoyJumpTime, and the obstacle step also hides the script text 2 s later.
	/// </summary>
	private void ProcessRightMoveButton(GameObject uiObject, bool state)
	{
		if (state == true)
		{
			_isRightPress = true;
			PlayerController.GetSharedInstance().SetMoveDirection(1);
			
			switch (_tutorialPhase)
			{
			case TutorialPhase.WaitAvoidObstacle:
				SetPhase(TutorialPhase.AvoidObstacle);
				Time.timeScale = 1.0f;
				StartCoroutine(AvoidScriptTextOff());
				break;
				
			case TutorialPhase.WaitGetCoin:
				SetPhase(TutorialPhase.GetCoin);
				Time.timeScale = 1.0f;
				break;
				
			case TutorialPhase.WaitEnjoyJumpTime:
				SetPhase(TutorialPhase.EnjoyJumpTime);
				Time.timeScale = 1.0f;
				break;
			}
		}
		else
		{
			_isRightPress = false;
			
			if (_isLeftPress == true)
			{
				PlayerController.GetSharedInstance().SetMoveDirection(-1);
			}
			else
			{
				PlayerController.GetSharedInstance().SetMoveDirection(0);
			}
		}
	}

	/// <summary>
	/// Runs after timeScale is back to 1, so the 2 s pass in game time. Update's fade has by then
	/// usually taken the label's alpha from 1 to 0 in about 0.2 s of real time.
	/// </summary>
	IEnumerator AvoidScriptTextOff()
	{
		yield	return	new WaitForSeconds(2.0f);
		_tutorialScriptLabel.enabled = false;
	}
	
	public void SetCrash()
	{
		StartCoroutine(CrashCoroutine());
	}
	
	/// <summary>
	/// Only the AvoidObstacle and AvoidWheatFieldTruck phases react to a crash. In either one, the
	/// screen fades to black over 1 s, and the coroutine stops if a skip reached TutorialEnd
	/// meanwhile. It then reloads the tutorial tiles, moves the player to a fixed restart point,
	/// clears input and fades back in over about 1 s of real time.
	/// </summary>
	private IEnumerator CrashCoroutine()
	{
		switch (_tutorialPhase)
		{
		case TutorialPhase.AvoidObstacle:
			_blackoutSprite.enabled = true;
			TweenAlpha.Begin(_blackoutSprite.gameObject, 1.0f, 1.0f);
			_isCrashObstacle = true;
			yield return	new WaitForSeconds(1.0f);
			// A skip during the 1 s blackout has already run TutorialEnd, so only the blackout is
			// hidden and no restart happens.
			if (_tutorialPhase == TutorialPhase.TutorialEnd)
			{
				_blackoutSprite.enabled = false;
				yield break;
			}
			// Restart point for the obstacle section: phase MoveLeft, with the player at z 760, x
			// -3 and not moving.
			SetPhase(TutorialPhase.MoveLeft);
			ObjectManager.GetSharedInstance ().LoadTutorialTile ();
			PlayerController.GetSharedInstance().transform.position = new Vector3(0.0f, 0.0f, 760.0f);
			PlayerController.GetSharedInstance().SetPosX(-3.0f);
			PlayerController.GetSharedInstance().SetMoveDirection(0);
			_isLeftPress = false;
			_isRightPress = false;
			
			// Real-time fade where alpha = 1 - elapsed, so 0.25 s in it is 0.75. The last pass can
			// leave alpha below zero, and the assignment after the loop sets it to exactly 0.
			for (float duration = 0.0f; duration < 1.0f;)
			{
				duration += RealTime.deltaTime;
				_blackoutSprite.alpha = 1.0f - duration;
				yield	return	null;
			}
			_blackoutSprite.alpha = 0.0f;	
			_blackoutSprite.enabled = false;
			break;
			
		case TutorialPhase.AvoidWheatFieldTruck:
			_blackoutSprite.enabled = true;
			TweenAlpha.Begin(_blackoutSprite.gameObject, 1.0f, 1.0f);
			_isCrashTruck = true;
			yield return	new WaitForSeconds(1.0f);
			if (_tutorialPhase == TutorialPhase.TutorialEnd)
			{
				_blackoutSprite.enabled = false;
				yield break;
			}
			// Restart point for the truck section: phase AutoEvade at z 1515, x 3.3. The direction
			// reset on the next lines overrides the rightward move AutoEvade sets, and since x is
			// already above 1.5, Update keeps the direction at 0.
			SetPhase(TutorialPhase.AutoEvade);
			ObjectManager.GetSharedInstance ().LoadTutorialTile ();
			PlayerController.GetSharedInstance().transform.position = new Vector3(0.0f, 0.0f, 1515.0f);
			PlayerController.GetSharedInstance().SetPosX(3.3f);
			PlayerController.GetSharedInstance().SetMoveDirection(0);
			_isLeftPress = false;
			_isRightPress = false;
			
			for (float duration = 0.0f; duration < 1.0f;)
			{
				duration += RealTime.deltaTime;
				_blackoutSprite.alpha = 1.0f - duration;
				yield	return	null;
			}
			_blackoutSprite.alpha = 0.0f;	
			_blackoutSprite.enabled = false;
			break;
		}
	}
	
	/// <summary>
	/// Sets up UI and timeScale for the entering phase, then records it. A phase without a case,
	/// such as None, only updates _tutorialPhase. Prompt phases disable both buttons and enable
	/// them after a real-time delay, so input stays off for the start of each prompt.
	/// </summary>
	public void SetPhase(TutorialPhase phase)
	{
		switch (phase)
		{
		case TutorialPhase.WaitLeftMoveInput:
			_leftMoveButton.isEnabled = false;
			_rightMoveButton.isEnabled = false;
			_leftTouchGuideSprite.enabled = true;
			_leftTouchGuideSprite.alpha = 0.7f;
			_rightTouchGuideSprite.enabled = false;
			
			_tutorialScriptLabel.enabled = true;
			_tutorialScriptLabel.alpha = 1.0f;
			// Side prompts use a 538-wide label, while the centered coin and jump prompts use 988.
			_tutorialScriptLabel.SetDimensions(538, 104);
			LocalizationManager.GetSharedInstance().SetLabelLocalization("TUTORIAL_CONTROL", ref _tutorialScriptLabel);
			_skipButton.gameObject.SetActive(true);
			// Freezes gameplay. TouchIndicatorActive counts real time, so it still completes while
			// frozen.
			Time.timeScale = 0.0f;
			StartCoroutine(TouchIndicatorActive(phase));
			break;
			
		case TutorialPhase.MoveLeft:
			_touchIndicator.SetActive(false);
			break;
			
		case TutorialPhase.WaitAvoidObstacle:
			_leftMoveButton.isEnabled = false;
			_rightMoveButton.isEnabled = false;
			_rightTouchGuideSprite.enabled = true;
			_rightTouchGuideSprite.alpha = 0.7f;
			_leftTouchGuideSprite.enabled = false;
			
			_tutorialScriptLabel.enabled = true;
			_tutorialScriptLabel.alpha = 1.0f;
			_tutorialScriptLabel.SetDimensions(538, 104);
			LocalizationManager.GetSharedInstance().SetLabelLocalization("TUTORIAL_AVOID", ref _tutorialScriptLabel);
			_tutorialScriptLabel.transform.localPosition = new Vector3(285.0f, 163.0f, 0.0f);
			Time.timeScale = 0.0f;
			StartCoroutine(TouchIndicatorActive(phase));
			break;
			
		case TutorialPhase.AvoidObstacle:
			_touchIndicator.SetActive(false);
			break;
			
		case TutorialPhase.WaitGetCoin:
			_centerBackgroundSprite.enabled = true;
			_centerBackgroundSprite.transform.localPosition = Vector3.zero;

			_tutorialScriptLabel.enabled = true;
			_tutorialScriptLabel.SetDimensions(988, 104);
			_tutorialScriptLabel.alpha = 1.0f;
			LocalizationManager.GetSharedInstance ().SetLabelLocalization ("TUTORIAL_GOLD", ref _tutorialScriptLabel);
			// The label starts 1138 units to the left and eases to center in 0.2 s. The matching
			// active phase later eases it 1138 units to the right.
			_tutorialScriptLabel.transform.localPosition = new Vector3(-1138.0f, 0.0f, 0.0f);
			TweenManager.GetSharedInstance().PositionEase(_tutorialScriptLabel.gameObject, TweenManager.EaseType.EaseOutQuad, Vector3.zero, 0.2f, true, true, null, null);
			_leftMoveButton.isEnabled = false;
			_rightMoveButton.isEnabled = false;
			Time.timeScale = 0.0f;
			// Also used by WaitEnjoyJumpTime. In both, the buttons come back after 0.3 s of real
			// time.
			StartCoroutine(GetCoinPhaseCoroutine());
			break;
			
		case TutorialPhase.GetCoin:
			TweenManager.GetSharedInstance().PositionEase(_tutorialScriptLabel.gameObject, TweenManager.EaseType.EaseInQuad, new Vector3(1138.0f, 0.0f, 0.0f), 0.2f, true, false ,null , null);
			_tutorialScriptLabel.enabled = false;
			// This 0.3 s is scaled time. The button handler sets timeScale to 1 right after this
			// SetPhase call, so the wait does run.
			StartCoroutine(GetCoinPhaseEndCoroutine());
			break;
		
		case TutorialPhase.WaitEnjoyJumpTime:
			_centerBackgroundSprite.enabled = true;
			_centerBackgroundSprite.transform.localPosition = Vector3.zero;
			_tutorialScriptLabel.enabled = true;
			_tutorialScriptLabel.SetDimensions(988, 104);
			_tutorialScriptLabel.alpha = 1.0f;
			LocalizationManager.GetSharedInstance().SetLabelLocalization("TUTORIAL_JUMP", ref _tutorialScriptLabel);
			_tutorialScriptLabel.transform.localPosition = new Vector3(-1138.0f, 0.0f, 0.0f);
			TweenManager.GetSharedInstance().PositionEase(_tutorialScriptLabel.gameObject, TweenManager.EaseType.EaseOutQuad, Vector3.zero, 0.2f, true, true, null, null);
			_leftMoveButton.isEnabled = false;
			_rightMoveButton.isEnabled = false;
			Time.timeScale = 0.0f;
			StartCoroutine(GetCoinPhaseCoroutine());
			break;
			
		case TutorialPhase.EnjoyJumpTime:
			TweenManager.GetSharedInstance().PositionEase(_tutorialScriptLabel.gameObject, TweenManager.EaseType.EaseInQuad, new Vector3(1138.0f, 0.0f, 0.0f), 0.2f, true, false, null, null);
			_tutorialScriptLabel.enabled = false;
			StartCoroutine(GetCoinPhaseEndCoroutine());
			break;

		// Prepares Update's glide to x = 0 with the player's own input off. The duration is 0.15
		// per unit of starting |x|, divided by 0.9 and given as the progress value to easeOutQuad
		// between 0 and 3; for example, x = 3 gives 0.45 / 0.9 = 0.5.
		case TutorialPhase.SetCenter:		
			
			_leftMoveButton.isEnabled = false;
			_rightMoveButton.isEnabled = false;
			_isLeftPress = false;
			_isRightPress = false;
			_centerBackgroundSprite.enabled = false;
			PlayerController.GetSharedInstance ().SetMoveDirection (0);
			_evadeTime = 0.0f;
			_startPosX = PlayerController.GetSharedInstance ().transform.position.x;
			_evadeDuration = Mathf.Abs (0.0f - _startPosX) * 0.15f;
			_evadeDuration = TweenManager.easeOutQuad (0.0f, 3f, _evadeDuration / 0.9f);
			GameUIController.GetSharedInstance ().SetOnOffCinematicUI (true);
			break;

		// Restores the game UI and starts a rightward move. Update stops it once x exceeds 1.5.
		case TutorialPhase.AutoEvade:
			_leftMoveButton.isEnabled = false;
			_rightMoveButton.isEnabled = false;
			_isLeftPress = false;
			_isRightPress = false;

			
			GameUIController.GetSharedInstance ().SetOnOffGameUI (true, true);
			GameUIController.GetSharedInstance ().SetOnOffCinematicUI (false);

			PlayerController.GetSharedInstance ().SetMoveDirection (1);
			break;
			
		// Unlike the first prompt, this one does not re-show the skip button. The label sits on
		// the left at (-285, 163).
		case TutorialPhase.WaitAvoidWheatFieldTruck:
			_leftTouchGuideSprite.enabled = true;
			_leftTouchGuideSprite.alpha = 0.7f;
			_rightTouchGuideSprite.enabled = false;
			
			_tutorialScriptLabel.enabled = true;
			_tutorialScriptLabel.alpha = 1.0f;
			_tutorialScriptLabel.SetDimensions(538, 104);
			LocalizationManager.GetSharedInstance().SetLabelLocalization("TUTORIAL_BOOST", ref _tutorialScriptLabel);
			_tutorialScriptLabel.transform.localPosition = new Vector3(-285.0f, 163, 0.0f);
			Time.timeScale = 0.0f;
			
			_leftMoveButton.isEnabled = false;
			_rightMoveButton.isEnabled = false;
			StartCoroutine(TouchIndicatorActive(phase));
			break;
			
		case TutorialPhase.AvoidWheatFieldTruck :
			_touchIndicator.SetActive (false);
			_leftMoveButton.isEnabled = true;
			_rightMoveButton.isEnabled = true;
			break;
			
		// Hiding the skip button's GameObject means ProcessSkipButton can no longer be reached
		// during the closing cinematic.
		case TutorialPhase.LastBoost:
			_skipButton.gameObject.SetActive(false);
			StartCoroutine(CompleteCinematic());
			break;
			
		// Reached by a skip or by a direct SetPhase call. Each run adds 5000 gold and 10 cash,
		// marks the tutorial clear and selects bike 0. It then opens the unlock popup, whose OK
		// callback shows the completion UI. The retry analytics read the crash flags set in
		// CrashCoroutine.
		case TutorialPhase.TutorialEnd:
			_leftMoveButton.isEnabled = false;
			_rightMoveButton.isEnabled = false;
			_tutorialScriptLabel.enabled = false;
			_leftTouchGuideSprite.enabled = false;
			_rightTouchGuideSprite.enabled = false;
			_centerBackgroundSprite.enabled = false;
			_tutorialScriptLabel.enabled = false;
			GameDataManager.SetGold(GameDataManager.GetGold() + 5000);
			GameDataManager.SetCash(GameDataManager.GetCash() + 10);
			GameDataManager.SetIsTutorialClear (true);
		
			GameDataManager.SetSelectedBikeIndex (0) ;		
			_congratulationLabel.enabled = false;
			_finishedTutorialLabel.enabled = false;
			AudioManager.GetSharedInstance().PlayAudioSource("Unlock Popup");
			GameObject	unlockUIObject = (GameObject)Instantiate(Resources.Load("Prefab/UI/UnlockUI"));
			unlockUIObject.transform.parent = transform;
			unlockUIObject.transform.localPosition = Vector3.zero;
			unlockUIObject.transform.localScale = Vector3.one;
			UnlockUIController	unlockUIController = unlockUIObject.GetComponent<UnlockUIController>();
			unlockUIController.SetBikeUnlock(0, 0, UnlockUIController.UnlockType.Reward, new EventHandler(ProcessBikeUnlockOKButton));
			_fallingPaper.Play();
			LandScapeUIUtility.Set_IMAX_UIAlignment(_fallingPaper.gameObject, LandScapeUIUtility.AlignmentType.Alignment_Top);
			PlugInManager.GetInstance().FlurryLogEventSend("Tutorial", _isCrashTruck == true ? "Retry" : "No_Retry", "PlayTutorial5_Retry");
			PlugInManager.GetInstance().FlurryLogEventSend("Tutorial", _isCrashObstacle == true ? "Retry" : "No_Retry", "PlayTutorial2_Retry");
			break;
		}
		
		// The phase is assigned after setup, so code inside the cases above still sees the
		// previous phase.
		_tutorialPhase = phase;
	}
	
	/// <summary>
	/// After 3.2 s the player cheers and the game UI hides. One second later the cinematic UI and
	/// the congratulation labels fade in over 0.3 s. Both waits use scaled time.
	/// </summary>
	private IEnumerator CompleteCinematic()
	{
		yield return	new WaitForSeconds(3.2f);
		PlayerController.GetSharedInstance().SetCheer(0);
		GameUIController.GetSharedInstance().SetOnOffGameUI(false, true);
		yield	return	new WaitForSeconds(1.0f);
		GameUIController.GetSharedInstance().SetOnOffCinematicUI(true);
		_congratulationLabel.enabled = true;
		_finishedTutorialLabel.enabled = true;
		_congratulationLabel.alpha = 0.0f;
		_finishedTutorialLabel.alpha = 0.0f;
		TweenAlpha.Begin(_congratulationLabel.gameObject, 0.3f, 1.0f);
		TweenAlpha.Begin(_finishedTutorialLabel.gameObject, 0.3f, 1.0f);
	}
	
	/// <summary>
	/// Waits one second of real time, then enables both buttons and plays the press-here indicator
	/// on the prompted side. That side is left (-284) for the control and truck prompts and right
	/// (284) for the obstacle prompt.
	/// </summary>
	private IEnumerator TouchIndicatorActive(TutorialPhase phase)
	{
		for (float duration = 0.0f; duration < 1.0f;)
		{
			duration += RealTime.deltaTime;
			yield	return	null;
		}
		// If a skip reached TutorialEnd during the delay, returning here keeps the buttons
		// disabled and the indicator hidden.
		if (_tutorialPhase == TutorialPhase.TutorialEnd)
		{
			yield break;
		}
		// Both buttons are enabled, but only the prompted one advances the phase. The other one
		// still steers the player.
		_leftMoveButton.isEnabled = true;
		_rightMoveButton.isEnabled = true;
		_touchIndicator.SetActive(true);
		_touchIndicator.GetComponent<AnimationIgnoreTimeScale>().PlayAnimation("fx_press_here");

		switch (phase)
		{
		case TutorialPhase.WaitLeftMoveInput:
			_touchIndicator.transform.localPosition = new Vector3(-284.0f, -69.0f, 0.0f);
			break;
		case TutorialPhase.WaitAvoidObstacle:
			_touchIndicator.transform.localPosition = new Vector3(284.0f, -69.0f, 0.0f);
			break;
		case TutorialPhase.WaitAvoidWheatFieldTruck :
			_touchIndicator.transform.localPosition = new Vector3(-284.0f, -69.0f, 0.0f);
			break;
		}
	}
	
	/// <summary>
	/// Counts 0.3 s of real time, because the phase holds timeScale at 0 until a button is pressed.
	/// </summary>
	private IEnumerator GetCoinPhaseCoroutine()
	{
		for (float duration = 0.0f; duration < 0.3f;)
		{
			duration += RealTime.deltaTime;
			yield	return	null;
		}
		_leftMoveButton.isEnabled = true;
		_rightMoveButton.isEnabled = true;
	}
	
	/// <summary>
	/// Waits in scaled time, so it completes only after the game has been unfrozen.
	/// </summary>
	private IEnumerator GetCoinPhaseEndCoroutine()
	{
		yield	return	new WaitForSeconds(0.3f);
		_centerBackgroundSprite.enabled = false;
	}
	
	/// <summary>
	/// Enables both buttons at once, reaching the same end state GetCoinPhaseCoroutine reaches
	/// after its delay.
	/// </summary>
	private	void EnjoyJumtPhaseEvent(object obj)
	{
		_leftMoveButton.isEnabled = true;
		_rightMoveButton.isEnabled = true;
	}
	
	/// <summary>
	/// Hides the background at once, as GetCoinPhaseEndCoroutine does after 0.3 s.
	/// </summary>
	private void EnjoyJumpPhaseEndEvent(object obj)
	{
		_centerBackgroundSprite.enabled = false;
	}
	
	/// <summary>
	/// The unlock popup created in TutorialEnd calls this when OK is pressed, and it opens the
	/// tutorial completion UI.
	/// </summary>
	private void ProcessBikeUnlockOKButton(object obj)
	{
		TutorialCompleteUIController.GetSharedInstance().SetOnUI();
	}

	void Update()
	{
		switch (_tutorialPhase)
		{
		case TutorialPhase.WaitLeftMoveInput:

			break;
			
		case TutorialPhase.MoveLeft:
			if (_leftTouchGuideSprite.alpha > 0.0f)
			{
				// Fades at 5 per real second, so a guide at alpha 0.7 reaches zero in about 0.14 s
				// (0.7 / 5).
				_leftTouchGuideSprite.alpha -= 5.0f * RealTime.deltaTime;
				
			}
			if (_tutorialScriptLabel.alpha > 0.0f)
			{
				_tutorialScriptLabel.alpha -= 5.0f * RealTime.deltaTime;
			}
			break;
			
		case TutorialPhase.WaitAvoidObstacle:

			break;
			
		case TutorialPhase.AvoidObstacle:
			if (_rightTouchGuideSprite.alpha > 0.0f)
			{
				_rightTouchGuideSprite.alpha -= 5.0f * RealTime.deltaTime;
			}
			if (_tutorialScriptLabel.alpha > 0.0f)
			{
				_tutorialScriptLabel.alpha -= 5.0f * RealTime.deltaTime;
			}
			break;

		case TutorialPhase.SetCenter:

			if (_evadeTime < _evadeDuration)
			{
				// Progress is elapsed time over duration; with a 2 s duration, 1 s in gives t =
				// 0.5. Time is added after posX is computed, so the last applied t stays below 1.
				// This uses scaled Time.deltaTime, unlike the real-time fades.
				float	posX = TweenManager.easeInOutQuad(_startPosX, 0.0f, _evadeTime / _evadeDuration);
				_evadeTime += Time.deltaTime;
				
				PlayerController.GetSharedInstance ().SetPosX (posX);
			}

			break;
			
		case TutorialPhase.AutoEvade:
			// Once x exceeds 1.5, the rightward move started in AutoEvade stops.
			if (PlayerController.GetSharedInstance ().transform.position.x > 1.5f)
			{
				PlayerController.GetSharedInstance ().SetMoveDirection (0);
			}
			break;
			
		case TutorialPhase.WaitAvoidWheatFieldTruck:

			break;
			
		case TutorialPhase.AvoidWheatFieldTruck:
			if (_leftTouchGuideSprite.alpha > 0.0f)
			{
				_leftTouchGuideSprite.alpha -= 5.0f * RealTime.deltaTime;
			}
			if (_tutorialScriptLabel.alpha > 0.0f)
			{
				_tutorialScriptLabel.alpha -= 5.0f * RealTime.deltaTime;
			}
			
			break;
		}
		
		// Clamps the player's forward z to 4000 in every phase, None and TutorialEnd included.
		if (PlayerController.GetSharedInstance ().transform.position.z > 4000.0f)
		{
			PlayerController.GetSharedInstance ().transform.position = new Vector3 (0.0f, 0.0f, 4000.0f);
		}
	}

	/// <summary>
	/// Each pause during the tutorial sends an exit event, and resuming sends nothing.
	/// </summary>
	void OnApplicationPause(bool isPause)
	{
		if (isPause == true)
		{
			PlugInManager.GetInstance().FlurryLogEventSend("Tutorial", "Tutorial_Exit", "PlayTutorial");
		}
	}
	
	/// <summary>
	/// Phases are listed in the order the tutorial runs. Code here compares them only for equality,
	/// never by numeric value.
	/// </summary>
	public enum TutorialPhase
	{
		None,
		WaitLeftMoveInput,
		MoveLeft,
		WaitAvoidObstacle,
		AvoidObstacle,
		WaitGetCoin,
		GetCoin,
		WaitEnjoyJumpTime,
		EnjoyJumpTime,
		SetCenter,
		AutoEvade,
		WaitAvoidWheatFieldTruck,
		AvoidWheatFieldTruck,
		LastBoost,
		TutorialEnd
	}
}
