/*
 * Moves a snowplow toward the player after a trigger distance is reached. Start takes the player
 * source, sets a speed of 10 and places the plow 25 units ahead locally. Update waits for the
 * trigger, then slides it back along local z every frame.
 */
using UnityEngine;


public class SnowStormSnowplowCarController : MonoBehaviour {
	
	private GameObject _snowplowCarObject = null;
	
	private bool _isOn = false;
	
	private float _velocity = 0f;
	
	private Transform _playerTransform = null;
	private float _playerVelocity = 0f;
	
	void Start () {
		
		if (CharacterInfoManager.GetSharedInstance()._isMainMenu == false) {
			_playerTransform = PlayerController.GetSharedInstance().transform;
			_playerVelocity = CharacterInfoManager.GetSharedInstance()._maxVelocity;
		}
		else {
			_playerTransform = MainMenuCharacterController.GetSharedInstance().transform;
			_playerVelocity = MainMenuCharacterController.GetSharedInstance().GetPlayerVelocity();
		}
		
		_velocity = 10f;
		
		_snowplowCarObject = transform.Find("Snowplowcar").gameObject;
		_isOn = false;
		// 10 × 2.5 = 25 units, which the plow covers in 2.5 seconds, the same factor used in the
		// trigger check.
		_snowplowCarObject.transform.localPosition = new Vector3(0f, 0f, _velocity *2.5f);
	}
	
	// Update is called once per frame
	void Update () {
		
		if (_isOn == false) {
			// Gameplay uses the player's current velocity. The main menu uses the value cached in
			// Start.
			float maxVelocity = CharacterInfoManager.GetSharedInstance()._isMainMenu==true? _playerVelocity: PlayerController.GetSharedInstance().GetVelocity();
			if (transform.position.z < _playerTransform.position.z + (maxVelocity *2.5f)) {
				_isOn = true;
			}
		}
		else {
			_snowplowCarObject.transform.localPosition += new Vector3(0f, 0f, -_velocity *Time.deltaTime);
		}
	}
}
