/*
 * Drives the collapse at the end of a railroad tunnel. Start caches the player's transform and max
 * velocity. On the first frame this object lies less than twice that velocity ahead of the player
 * in z, Update starts a delayed drop of this road piece, releases two rows of stone props and
 * shakes the camera, then asks the game manager for the theme-change cinematic.
 */
using UnityEngine;
using System.Collections;

public class RailroadTunnelLastRoadController : MonoBehaviour {
	
	private Transform _playerTransform = null;
	private float _playerVelocity = 0f;
	
	private bool _isTrigger = false;
	
	// Use this for initialization
	void Start () {
		_playerTransform = PlayerController.GetSharedInstance().transform;
		_playerVelocity = CharacterInfoManager.GetSharedInstance()._maxVelocity;
	}
	
	private IEnumerator RoadDrop() {
		// The road falls 1.1 seconds after the props start falling.
		yield return new WaitForSeconds(1.1f);

		rigidbody.isKinematic = false;
		rigidbody.AddForce(0f, -100f, 0f);
	}
	
	// Update is called once per frame
	void Update () {
		if (_isTrigger == false) {
			if (transform.position.z < _playerTransform.position.z + (_playerVelocity *2f)) {
				// Set before the effects so the collapse runs only once.
				_isTrigger = true;

                StartCoroutine(RoadDrop());

				for (int loopCount=0; loopCount<11; loopCount++) {
					Transform tempObjTransform = transform.Find("FallingWallStoneLast0/ANB_T3_TunnelProp"+loopCount);
					tempObjTransform.rigidbody.isKinematic = false;
					// Integer Random.Range excludes its max, so speeds are whole numbers from -15
					// to -6 here and -10 to -6 below.
					tempObjTransform.rigidbody.velocity = new Vector3(0f, Random.Range(-15, -5), 0f);
					tempObjTransform = transform.Find("FallingWallStoneLast1/ANB_T3_TunnelProp"+loopCount);
					tempObjTransform.rigidbody.isKinematic = false;
					tempObjTransform.rigidbody.velocity = new Vector3(0f, Random.Range(-10, -5), 0f);
				}
				
				CameraController.GetSharedInstance().CameraShakeOn(new Vector3(0.13f, 0.13f, 0.13f), 2f);
				GameManager.GetSharedInstance().SetThemeChangeCinematic();
			}
		}
	}
}
