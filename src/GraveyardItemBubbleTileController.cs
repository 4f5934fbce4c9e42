/*
 * Shows three ghosts across the lanes once the player is near the tile, then moves them back
 * toward the player. Their speed is the player's velocity as sampled once in Start.
 */
using UnityEngine;

public class GraveyardItemBubbleTileController : MonoBehaviour {
    private Transform _playerTransform;
    private float _playerVelocity;
    private bool _isOn = false;
    private GameObject[] _ghostObject = new GameObject[3];

    private void Start() {
        _playerTransform = PlayerController.GetSharedInstance().transform;
        _playerVelocity = PlayerController.GetSharedInstance().GetVelocity();
        for (int i=0; i<3; i++) {
            _ghostObject[i] = transform.Find("ItemBubbleGhost"+i).gameObject;
            // Lanes x = -3, 0 and 3 for i = 0, 1 and 2. Each ghost starts two seconds of player
            // travel ahead.
            _ghostObject[i].transform.localPosition = new Vector3(-3 + i*3, 2, _playerVelocity*2);
            _ghostObject[i].SetActive(false);
        }
    }
    
    private void Update () {
        if(!_isOn) {
            if(_playerTransform.position.z > transform.position.z - _playerVelocity*2) {
                _isOn = true;
                _ghostObject[0].SetActive(true);
                _ghostObject[1].SetActive(true);
                _ghostObject[2].SetActive(true);
            }
        }
        else {
            for (int i=0; i<3; i++) {
                // This uses the speed captured in Start. Later changes to the player's velocity do
                // not affect it.
                _ghostObject[i].transform.localPosition += new Vector3(0f, 0f, -_playerVelocity * Time.deltaTime);
            }
        }
    }
}
