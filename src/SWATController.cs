/*
 * Controls a pair of SWAT vehicles, of which only one is active at a time. Awake finds both and
 * hides them. SetOnCar places both at a position, shows the big one for express or the small one
 * otherwise, and sets the speed. Update then drives the active car's rigidbody toward negative z,
 * or holds it still while the player is crashed. SetCrashed stops Update from touching the
 * velocity. SetTwist writes the same two shader offsets to both cars' shared materials.
 */
using UnityEngine;

using System;


public class SWATController : MonoBehaviour {

	private Transform _playerTransform = null;
	
	private GameObject[] _carObject = null;
	
	private bool _isRun = false;
	private float _carVelocity = 0f;
	private bool _isExpress = false;
	
	Transform _sirenTransform;
	
	void Awake() {
		
		_playerTransform = PlayerController.GetSharedInstance().transform;
		
		_carObject = new GameObject[2];
		
		_carObject[0] = transform.Find("BigSWAT").gameObject;
		_carObject[1] = transform.Find("SmallSWAT").gameObject;
		
		_carObject[0].SetActive(false);
		_carObject[1].SetActive(false);
	}
	
	public void SetOnCar(Vector3 pos, bool isExpress) {
		
		float randomValue = UnityEngine.Random.value;
		
		SetOnSwatCar(pos, isExpress);
	}
	
	private void SetOnSwatCar(Vector3 pos, bool isExpress) {
		 
		// Runs before the cars are placed, so both are locked to z movement with no rotation.
		SetOnOffCarIsKinematic(true);
		 
		_isExpress = isExpress;
		for (int loopCount=0; loopCount<2; loopCount++) {
			
			_carObject[loopCount].transform.position = pos;
			// Express cars are turned 180 degrees about y. Others are tilted -90 degrees about x.
			_carObject[loopCount].transform.localRotation = isExpress==true? Quaternion.Euler(0f, 180f, 0f): Quaternion.Euler(-90f, 0f, 0f);
			
		}
		
		_carObject[0].SetActive(isExpress);
		_carObject[1].SetActive(!isExpress);
		
		if (isExpress == true) {
			
			// The big express car moves at 40 units per second and the small one at 24.
			_carVelocity = 40f;
		}
		else {
			
			_carVelocity = 24f;
		}
		
		// Update only sets velocity after this flag is true, so cars do nothing until placed.
		_isRun = true;
	}
	
	public void SetCrashed() {
		_isRun = false;
	}
	
	public void SetOnOffCarIsKinematic(bool isOn) {
		// Freezes x and y position and all rotation on both rigidbodies, leaving only z motion.
		_carObject[0].rigidbody.constraints = RigidbodyConstraints.FreezePositionX|
											RigidbodyConstraints.FreezePositionY|
											RigidbodyConstraints.FreezeRotationX|
											RigidbodyConstraints.FreezeRotationY|
											RigidbodyConstraints.FreezeRotationZ;
		
		_carObject[0].rigidbody.constraints = RigidbodyConstraints.FreezePositionX|
											RigidbodyConstraints.FreezePositionY|
											RigidbodyConstraints.FreezeRotationX|
											RigidbodyConstraints.FreezeRotationY|
											RigidbodyConstraints.FreezeRotationZ;
		
		_carObject[1].rigidbody.constraints = RigidbodyConstraints.FreezePositionX|
											RigidbodyConstraints.FreezePositionY|
											RigidbodyConstraints.FreezeRotationX|
											RigidbodyConstraints.FreezeRotationY|
											RigidbodyConstraints.FreezeRotationZ;
		
		_carObject[1].rigidbody.constraints = RigidbodyConstraints.FreezePositionX|
											RigidbodyConstraints.FreezePositionY|
											RigidbodyConstraints.FreezeRotationX|
											RigidbodyConstraints.FreezeRotationY|
											RigidbodyConstraints.FreezeRotationZ;
	}
	
	public void SetTwist(float xValue, float yValue) {
		if (_carObject.Length > 0 && _carObject[0] != null) {
			// These are shared materials, so the change reaches every renderer that uses the same
			// material.
			_carObject[0].renderer.sharedMaterial.SetFloat("_QOffset", xValue);
			_carObject[0].renderer.sharedMaterial.SetFloat("_yOffset", yValue);
			_carObject[1].renderer.sharedMaterial.SetFloat("_QOffset", xValue);
			_carObject[1].renderer.sharedMaterial.SetFloat("_yOffset", yValue);
		}
	}
	
	void Update() {
		if (_isRun == true) {
			if (PlayerController.GetSharedInstance().GetPlayerState() != PlayerController.PlayerState.Crashed) {
				// Index 0 is the big car for express and 1 the small car otherwise, matching which
				// one SetOnSwatCar activated.
				_carObject[_isExpress==true? 0: 1].rigidbody.velocity = new Vector3(0f, 0f, -_carVelocity);
			}
			else {
				_carObject[_isExpress==true? 0: 1].rigidbody.velocity = new Vector3(0f, 0f, 0f);
			}
		}
	}
}
