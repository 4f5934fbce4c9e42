/*
 * Drops a track piece in front of the player. Once the player is within a randomized distance, the
 * piece falls and spins. On its first collision it plays dust, lets the sibling BreakPart fall
 * under gravity and, outside the main menu, shakes the camera.
 */
using UnityEngine;

public class LavaBreakTrackController : MonoBehaviour {
    private Transform _playerTransform;
    private bool _isTrigger = false;
    private bool _isBroken = false;
    private Transform _dropTrack;
    private float _distance;
    private float _rotateAngle;

	void Start () {
        if(CharacterInfoManager.GetSharedInstance()._isMainMenu == false) {
            _playerTransform = PlayerController.GetSharedInstance().GetCharacterTransform();
        }
        else {
            _playerTransform = MainMenuCharacterController.GetSharedInstance().GetCharacterTransform();
        }
        _dropTrack = transform.parent.Find("BreakPart");
        // The trigger lead is 1.8 to 2.1 seconds of top-speed travel. At a _maxVelocity of 20 that
        // is 36 to 42 units.
        _distance = CharacterInfoManager.GetSharedInstance()._maxVelocity*(1.8f + Random.value*0.3f);
        transform.rotation = Random.rotation;
        // Spin rate of 100 to 300 degrees per second, applied about local z in LateUpdate.
        _rotateAngle = 100f + Random.value*200;
	}
	
	void Update () {
        var playerPos = _playerTransform.position;
        if(_isTrigger == false) {
            if(transform.position.z - _distance < playerPos.z) {
                _isTrigger = true;
                rigidbody.isKinematic = false;
                rigidbody.velocity = new Vector3(0f, -15f, 0f);
            }
        }
	}

    void LateUpdate () {
        if(_isTrigger == true) {
            transform.Rotate(0f, 0f, _rotateAngle * Time.deltaTime);
        }
    }

    void OnCollisionEnter(Collision coll) {
        // Only the first contact, with anything, breaks the track. Later collisions are ignored.
        if(_isBroken == false) {
            _isBroken = true;
            transform.parent.Find("BreakDustEffect").particleSystem.Play();
            _dropTrack.rigidbody.useGravity = true;

            if(CharacterInfoManager.GetSharedInstance()._isMainMenu == false) {
                CameraController.GetSharedInstance().CameraShakeOn(new Vector3(0, 0.2f, 0), 0.2f);
            }
        }
    }
}
