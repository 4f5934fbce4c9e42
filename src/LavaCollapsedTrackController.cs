/*
 * Knocks a collapsing section over when the player is three seconds of top-speed travel away. It
 * breaks the BreakPart of two sibling tracks, BreakTrack0 and BreakTrack1, as it hits them. Each
 * part breaks once: its collider turns off, its dust plays, gravity takes it, and the camera
 * shakes outside the main menu.
 */
using UnityEngine;

public class LavaCollapsedTrackController : MonoBehaviour {
    private Transform _playerTransform;
    private bool _isTrigger = false;
    private Transform _forceNode;
    private Transform _breakPart0;
    private Transform _breakPart1;
    private bool _isBroken0 = false;
    private bool _isBroken1 = false;
    private float _distance;

	void Start () {
        if(CharacterInfoManager.GetSharedInstance()._isMainMenu == false) {
            _playerTransform = PlayerController.GetSharedInstance().GetCharacterTransform();
        }
        else {
            _playerTransform = MainMenuCharacterController.GetSharedInstance().GetCharacterTransform();
        }
        // For example, a _maxVelocity of 20 gives a 60-unit trigger lead.
        _distance = CharacterInfoManager.GetSharedInstance()._maxVelocity*3f;
        _breakPart0 = transform.parent.Find("BreakTrack0/BreakPart");
        _breakPart1 = transform.parent.Find("BreakTrack1/BreakPart");
        _forceNode = transform.Find("ForceNode");
	}
	
	void Update () {
        if(_isTrigger == false) {
            var playerPos = _playerTransform.position;
            if(transform.position.z - _distance < playerPos.z) {
                _isTrigger = true;
                rigidbody.isKinematic = false;
                // A single push along ForceNode's forward axis, applied at ForceNode's position so
                // the body tips and rotates instead of sliding.
                rigidbody.AddForceAtPosition(_forceNode.forward*500000f, _forceNode.position);
            }
        }
	}

    void OnCollisionEnter(Collision coll) {
        // Contacts with anything other than the two break parts are ignored.
        if(coll.gameObject == _breakPart0.gameObject) {
            if(_isBroken0 == false) {
                _isBroken0 = true;
                // Disabling the part's collider lets it drop through instead of holding up the
                // falling section.
                _breakPart0.collider.enabled = false;
                _breakPart0.parent.Find("BreakDustEffect").particleSystem.Play();
                _breakPart0.rigidbody.useGravity = true;
                if(CharacterInfoManager.GetSharedInstance()._isMainMenu == false) {
                    CameraController.GetSharedInstance().CameraShakeOn(new Vector3(0, 0.2f, 0), 0.2f);
                }
            }
        }
        else if(coll.gameObject == _breakPart1.gameObject) {
            if(_isBroken1 == false) {
                _isBroken1 = true;
                _breakPart1.collider.enabled = false;
                _breakPart1.parent.Find("BreakDustEffect").particleSystem.Play();
                _breakPart1.rigidbody.useGravity = true;
                if(CharacterInfoManager.GetSharedInstance()._isMainMenu == false) {
                    CameraController.GetSharedInstance().CameraShakeOn(new Vector3(0, 0.2f, 0), 0.2f);
                }
            }
        }
    }
}
