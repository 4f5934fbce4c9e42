/*
 * Runs a free-trial overlay that starts a run on the last bike. GetSharedInstance builds it on
 * first use under the game UI panel. Awake wires the button and back button, spawns a spinning
 * marker above the camera and turns fog off. ProcessTrialButton tears all of that down, switches
 * bike, revives, turns the game UI on and logs the stage start.
 */
using UnityEngine;

public class HoverStarTrialUIController : MonoBehaviour {
	
	private static HoverStarTrialUIController _sharedInstance;
	
	private UIButton _trialButton;
	
	GameObject _hoverStarTrialDirectionObj;
	Transform _bikePoint;
	
	/// <summary>
	/// Lazily instantiates the prefab under the game UI's "Panel" child with zero offset and unit
	/// scale, then adds this component, whose Awake wires the button and marker.
	/// </summary>
	public static HoverStarTrialUIController GetSharedInstance()
	{
		if(_sharedInstance == null)
		{
			GameObject hoverStarTrialUIOrigin = (GameObject)Instantiate(Resources.Load("Prefab/UI/HoverStarTrialUI"));
			hoverStarTrialUIOrigin.transform.parent = GameUIController.GetSharedInstance().transform.Find("Panel");
			hoverStarTrialUIOrigin.transform.localPosition = Vector3.zero;
			hoverStarTrialUIOrigin.transform.localScale = Vector3.one;

			_sharedInstance = hoverStarTrialUIOrigin.AddComponent<HoverStarTrialUIController>();
		}
		return _sharedInstance;
	}

	void Awake () {
	
		_trialButton = transform.Find("FreeTrialButton").GetComponent<UIButton>();
		UIEventListener.Get(_trialButton.gameObject).onClick += ProcessTrialButton;
		
		// Bike Direction
		_hoverStarTrialDirectionObj = (GameObject)Instantiate(Resources.Load("Prefab/UI/HoverStarTrialDirectionRoot"));
		// The marker is a separate root object placed in world space 20 units above the camera, so
		// it must be destroyed on its own.
		_hoverStarTrialDirectionObj.transform.position = CameraController.GetSharedInstance().transform.position + new Vector3(0f, 20f, 0f);
		_bikePoint = _hoverStarTrialDirectionObj.transform.Find("Point");
		
		RenderSettings.fog = false;
		
		BackButtonEventManager.GetSharedInstance().AddEventHandler(new EventHandler(BackButtonEvent));
	}
	
	void BackButtonEvent(object obj)
	{
		ProcessTrialButton(null);
	}
	
	void ProcessTrialButton(GameObject uiObject)
	{
		// Unhooked before destruction so the back button cannot rerun this teardown on a destroyed
		// object.
		BackButtonEventManager.GetSharedInstance().RemoveEventHandler(new EventHandler(BackButtonEvent));
		Destroy(_hoverStarTrialDirectionObj);
		Destroy(gameObject);

		RenderSettings.fog = true;
		AudioManager.GetSharedInstance().PlayAudioSource("ButtonSound");

		// The last bike index; with a count of 5 this selects bike 4.
		PlayerController.GetSharedInstance().ChangeBike(Constants._bikeCount - 1);

		GameManager.GetSharedInstance().Revive(true);

		GameUIController.GetSharedInstance().SetOnOffGameUI(true, true);

		// Flurry - Progress 1 - 1 : Starting Point
		BackgroundManager.BackgroundTheme bgTheme = BackgroundManager.GetSharedInstance().GetBackgroundTheme();
		// The label adds one to the theme value; a theme with value 2 gives "Stage_3_" plus its
		// name.
		PlugInManager.GetInstance().FlurryLogEventSend("StagePlay", "Stage_" + ((int)bgTheme + 1) + "_" + bgTheme.ToString(), "StageHoverStarTrial");

	}

	void Update ()
	{
		// Spins at 90 degrees per second of scaled time.
		_bikePoint.transform.Rotate(0f, 90f * Time.deltaTime, 0f);
	}
}
