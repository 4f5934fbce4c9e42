using UnityEngine;

using System;

public class RollingPumkinController : MonoBehaviour {
	
	private Transform _playerTransform = null;
	private float _playerVelocity = 0f;
	
	private bool _isOn = false;
	
	private bool _isLeft = false;
	
	public bool _isPumkinBomb = false;
	
	// Use this for initialization
	void Start () {
		_playerTransform = PlayerController.GetSharedInstance().transform;
		_playerVelocity = CharacterInfoManager.GetSharedInstance()._maxVelocity;
		
		// Spot side is fixed at start; a pumpkin at x below 0 is pushed toward +x, others toward
		// -x.
		_isLeft = transform.position.x < 0f? true: false;
	}
	
	public bool GetIsBomb() {
		return _isPumkinBomb;
	}
	
	void FixedUpdate () {
		if (_isOn == false) {
			// _isOn is set once force is applied, so the pumpkin is pushed a single time when it
			// comes in range.
			if (transform.position.z < _playerTransform.position.z + (_playerVelocity *2f)) {
				
				rigidbody.isKinematic = false;
				collider.enabled = true;
				
				// Bombs get a random force of 3000 to 11500, plain pumpkins 5500 to 6500, signed
				// by side.
				float leftValue = _isLeft==true? 3000f + UnityEngine.Random.value *8500f: -3000f - UnityEngine.Random.value *8500f;
				if (_isPumkinBomb == false) {
					leftValue = _isLeft==true? 5500f + UnityEngine.Random.value *1000f: -5500f - UnityEngine.Random.value *1000f;
				}
				
				rigidbody.AddForce(new Vector3(leftValue, 0f, 0f));
				_isOn = true;
			}
		}
	}
}
