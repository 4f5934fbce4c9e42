/*
 * Runs a mine car toward the player after a trigger distance is reached. Start picks the player
 * source (gameplay or main menu), sets the speed and places the car ahead. In gameplay the car
 * moves only while its rigidbody is kinematic and the player has not crashed. Express cars also
 * stop their child spark particles whenever they halt and replay them when they move again.
 */
using UnityEngine;


public class RunningMineCarController : MonoBehaviour {

	private GameObject _mineCarObject = null;
	
	private bool _isOn = false;
	
	private float _velocity = 0f;

	private Transform _playerTransform = null;
	private float _playerVelocity = 0f;
	
	public bool _isExpress = false;
	
	/// <summary>
	/// Starts true, so sparks are only stopped first. Replay happens only after a halt.
	/// </summary>
	private bool _isSpark = true;
	
	void Start () {
		if (CharacterInfoManager.GetSharedInstance()._isMainMenu == false) {
			_playerTransform = PlayerController.GetSharedInstance().transform;
			_playerVelocity = CharacterInfoManager.GetSharedInstance()._maxVelocity;
		}
		else {
			_playerTransform = MainMenuCharacterController.GetSharedInstance().transform;
			_playerVelocity = MainMenuCharacterController.GetSharedInstance().GetPlayerVelocity();
		}
		
		
		_mineCarObject = transform.Find("MineCar").gameObject;
		_isOn = false;
		// Express 24, normal 10. The car starts two seconds of its own travel ahead (48 or 20
		// units).
		_velocity = _isExpress==true? 24f: 10f;
		_mineCarObject.transform.localPosition = new Vector3(0f, 0f, _velocity *2f);
	}
	
	void Update () {
		
		if (_isOn == false) {
			// In gameplay the trigger uses the player's current velocity, not the max cached in
			// Start. The cached value is used only in the main menu.
			float maxVelocity = CharacterInfoManager.GetSharedInstance()._isMainMenu==true? _playerVelocity: PlayerController.GetSharedInstance().GetVelocity();
			if (transform.position.z < _playerTransform.position.z + (maxVelocity *2f)) {
				_isOn = true;
				_mineCarObject.SetActive(true);
				
				// Only normal cars play the run animation at double speed on the car and its
				// rider.
				if (_isExpress == false) {
					_mineCarObject.animation.Play("run_minecar");
					_mineCarObject.animation["run_minecar"].speed = 2f;
					
					Transform dummyTransform = _mineCarObject.transform.Find("Sheet_00/DummyMan");
					dummyTransform.animation.Play("run_minecar");
					dummyTransform.animation["run_minecar"].speed = 2f;
				}
			}
		}
		else {
			if (CharacterInfoManager.GetSharedInstance()._isMainMenu == false) {
				// A non-kinematic rigidbody means physics owns the car, so scripted movement stops
				// and sparks are shut off.
				if (_mineCarObject.rigidbody.isKinematic == true) {
					if (PlayerController.GetSharedInstance().GetPlayerState() != PlayerController.PlayerState.Crashed) {
						_mineCarObject.transform.localPosition += new Vector3(0f, 0f, -_velocity *Time.deltaTime);
						
						if (_isSpark == false && _isExpress == true) {
							_isSpark = true;
							
							ParticleSystem[] particleArray = _mineCarObject.transform.GetComponentsInChildren<ParticleSystem>();
							foreach(ParticleSystem loopItem in particleArray) {
								loopItem.Play();
							}
						}
					}
					else {
						if (_isSpark == true && _isExpress == true) {
							_isSpark = false;
							
							ParticleSystem[] particleArray = _mineCarObject.transform.GetComponentsInChildren<ParticleSystem>();
							foreach(ParticleSystem loopItem in particleArray) {
								loopItem.Stop();
							}
						}
					}
				}
				else {
					if (_isSpark == true && _isExpress == true) {
						_isSpark = false;
						
						ParticleSystem[] particleArray = _mineCarObject.transform.GetComponentsInChildren<ParticleSystem>();
						foreach(ParticleSystem loopItem in particleArray) {
							loopItem.Stop();
						}
					}
				}
			}
			else {
				// In the main menu the car always moves, with no crash or physics checks.
				_mineCarObject.transform.localPosition += new Vector3(0f, 0f, -_velocity *Time.deltaTime);
			}
		}
	}
}
