/*
 * Runs a wagon toward the player once the player comes within two seconds of top-speed travel, in
 * either the game or the main menu scene. In the game it stops moving while the player is crashed.
 */
using UnityEngine;

public class GraveyardHalloweenWagonController : MonoBehaviour {
    private GameObject _wagonObject;
    private bool _isOn = false;
    private float _velocity;
    private Transform _playerTransform;
    private float _playerVelocity;
    /// <summary>
    /// This is read only in Awake, so it must be set before then. Express wagons move at 45 units
    /// per second and others at 15.
    /// </summary>
    public  bool _isExpress;

    private void Awake() {
        if(CharacterInfoManager.GetSharedInstance()._isMainMenu == false) {
            _playerTransform = PlayerController.GetSharedInstance().transform;
        }
        else {
            _playerTransform = MainMenuCharacterController.GetSharedInstance().transform;
        }
        _wagonObject = transform.Find("Wagon").gameObject;
        _velocity = _isExpress==true ? 45 : 15;
        _playerVelocity = CharacterInfoManager.GetSharedInstance()._maxVelocity;
        // The start lead equals two seconds of wagon travel: 90 units for an express wagon, 30 for
        // a normal one.
        _wagonObject.transform.localPosition = new Vector3(0, 0, _velocity*2);
    }
    
    private void Update () {
        if(!_isOn) {
            if(transform.position.z < _playerTransform.position.z + _playerVelocity*2) {
                _isOn = true;
                _wagonObject.SetActive(true);
            }
        }
        else {
            // The main menu has no PlayerController state to check, so there the wagon always
            // keeps moving.
            if(CharacterInfoManager.GetSharedInstance()._isMainMenu == false) {
                if(PlayerController.GetSharedInstance().GetPlayerState () != PlayerController.PlayerState.Crashed) {
                    _wagonObject.transform.localPosition += new Vector3(0f, 0f, -_velocity * Time.deltaTime);
                }
            }
            else {
                _wagonObject.transform.localPosition += new Vector3(0f, 0f, -_velocity * Time.deltaTime);
            }
        }
    }
}
