/*
 * Shows a loading spinner that is created from a prefab on first request and reused afterwards.
 * SetOnOffUI reparents it under a caller's transform and shows or hides it by position. Update
 * cycles twelve frames on unscaled time.
 */
using UnityEngine;

public class SimpleLoadingUIController : MonoBehaviour {

	private static SimpleLoadingUIController _sharedInstance;

	private UISprite _loadingIndicatorSprite;

	private int _currFrame = 0;
	private float _animTime = 0.08f;
	
	public static SimpleLoadingUIController GetSharedInstance() {
		if(_sharedInstance == null) {
			GameObject loadingUI = (GameObject)GameObject.Instantiate(Resources.Load("Prefab/UI/LoadingIndicatorUI"));
			_sharedInstance = loadingUI.AddComponent<SimpleLoadingUIController>();
		}
		return _sharedInstance;
	}
	
	// Use this for initialization
	void Awake() {	
		_loadingIndicatorSprite = transform.Find("LoadingUI/LoadingIndicatorSprite").GetComponent<UISprite>();
	}

	#region public method

	public void SetOnOffUI(Transform parentTransform, bool isOn) {
		// The spinner follows whichever parent the latest call passes, even when hiding.
		transform.parent = parentTransform;
		transform.localScale = Vector3.one;
		// Hiding moves it to y 5000 instead of deactivating it, so Update keeps running.
		transform.localPosition = isOn ? new Vector3(0f, 0f, 0f) : new Vector3(0f, 5000f, 0f);
	}
	#endregion

	private void Update () {
		_loadingIndicatorSprite.spriteName = "loading_circle_" + _currFrame; 
		// RealTime keeps the spinner turning while Time.timeScale is 0, for example during a
		// pause.
		_animTime -= RealTime.deltaTime;
		if(_animTime < 0) {
			_animTime = 0.08f;
			_currFrame++;
			if(_currFrame > 11) {
				_currFrame = 0;
			}
		}
	}
}
