/*
 * Moves a train toward the player once the player comes close enough, in both gameplay and the
 * main menu. Awake takes the player transform and velocity from whichever controller is active,
 * then places the train anchor ahead. Update waits for the trigger distance, then slides the
 * anchor back along local z every frame without stopping.
 */
using UnityEngine;

public class RailwayTrainController : MonoBehaviour {
	
	private GameObject _trainAnchor = null;
	
	private bool _isOn = false;
	
	private float _velocity = 0f;

	private Transform _playerTransform = null;
	private float _playerVelocity = 0f;
	
	public bool _isExpress = false;
	
	
	void Awake() {
		
		if (CharacterInfoManager.GetSharedInstance()._isMainMenu == true) {
			_playerTransform = MainMenuCharacterController.GetSharedInstance().transform;
			_playerVelocity = MainMenuCharacterController.GetSharedInstance().GetPlayerVelocity();
		}
		else {
			_playerTransform = PlayerController.GetSharedInstance().transform;
			_playerVelocity = CharacterInfoManager.GetSharedInstance()._maxVelocity;
		}
		
		
		// Express trains move at 40 units per second, others at 24.
		_velocity = _isExpress==true? 40: 24;
		
		_trainAnchor = transform.Find("TrainAnchor").gameObject;
		// Starts the anchor two seconds of its own travel ahead. For express that is 80, so it
		// reaches local z 0 two seconds after starting.
		_trainAnchor.transform.localPosition = new Vector3(0f, 0f, _velocity *2f);
		
	}
	
	
	// Update is called once per frame
	void Update () {
		
		if (_isOn == false) {
			if (transform.position.z < _playerTransform.position.z + (_playerVelocity *2f)) {
				_isOn = true;
			}
		}
		else {
			_trainAnchor.transform.localPosition += new Vector3(0f, 0f, -_velocity *Time.deltaTime);
		}
	}
}
