/*
 * Moves a truck toward the player after the player comes within range. Awake takes the player
 * source, sets a speed of 24, places the anchor 60 units ahead and finds the horn on Truck0. In
 * gameplay the truck moves only while the player is not crashed and sounds its horn after its
 * first movement frames. In the main menu it always moves and never honks.
 */
using UnityEngine;


public class WheatFieldTruckController : MonoBehaviour {
	
	private GameObject _truckAnchor = null;
	
	private bool _isOn = false;
	
	private float _velocity = 0f;
	
	private Transform _playerTransform = null;
	private float _playerVelocity = 0f;
	
	private AudioSource _hornAudio = null;
	/// <summary>
	/// The horn plays once this runs below zero, after about 0.1 seconds of movement.
	/// </summary>
	private float _hornCoolTime = 0.1f;
	
	void Awake() {
		if (CharacterInfoManager.GetSharedInstance()._isMainMenu == true) {
			_playerTransform = MainMenuCharacterController.GetSharedInstance().transform;
			_playerVelocity = MainMenuCharacterController.GetSharedInstance().GetPlayerVelocity();
		}
		else {
			_playerTransform = PlayerController.GetSharedInstance().transform;
			_playerVelocity = CharacterInfoManager.GetSharedInstance()._maxVelocity;
		}
		
		_velocity = 24f;
		
		_truckAnchor = transform.Find("TruckAnchor").gameObject;
		// 24 × 2.5 = 60 units, covered in 2.5 seconds, matching the trigger factor below.
		_truckAnchor.transform.localPosition = new Vector3(0f, 0f, _velocity *2.5f);
		
		_hornAudio = _truckAnchor.transform.Find("Truck0").audio;
	}
	
	// Update is called once per frame
	void Update () {
		
		if (_isOn == false) {
			if (transform.position.z < _playerTransform.position.z + (_playerVelocity *2.5f)) {
				_isOn = true;
			}
		}
		else {
			if (CharacterInfoManager.GetSharedInstance()._isMainMenu == false) {
				// While the player is crashed, both movement and the horn timer pause.
				if (PlayerController.GetSharedInstance().GetPlayerState() != PlayerController.PlayerState.Crashed) {
					_truckAnchor.transform.localPosition += new Vector3(0f, 0f, -_velocity *Time.deltaTime);
				
					_hornCoolTime -= Time.deltaTime;
					if (_hornCoolTime < 0f) {
						_hornAudio.Play();
						// Reset to 1000 seconds, so the horn effectively plays only once.
						_hornCoolTime = 1000f;
					}
				}
			}
			else {
				_truckAnchor.transform.localPosition += new Vector3(0f, 0f, -_velocity *Time.deltaTime);
			}
		}
	}
}
