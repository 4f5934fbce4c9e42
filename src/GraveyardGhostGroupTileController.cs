/*
 * Spawns a row of three ghosts ahead of the tile and sends them toward the player once the player
 * gets close. Awake caches the player, the top speed and the three hidden Ghost children, and
 * SetCoinIndex then picks their lanes. Update waits until the player is two seconds of top-speed
 * travel away, shows all ghosts, and moves them back along z every frame after that.
 */
using UnityEngine;

public class GraveyardGhostGroupTileController : MonoBehaviour {
    private Transform _playerTransform;
    private float _playerVelocity;
    /// <summary>
    /// Ghost speed in units per second. It is also used for the start offset, so the 48-unit lead
    /// is closed in two seconds.
    /// </summary>
    private float _velocity;
    private bool _isOn = false;
    private GameObject[] _ghostObject = new GameObject[3];

    private void Awake() {
        _playerTransform = PlayerController.GetSharedInstance().transform;
        _playerVelocity = CharacterInfoManager.GetSharedInstance()._maxVelocity;
        _velocity = 24f;
        for (int i=0; i<3; i++) {
            // The children must be named Ghost0 to Ghost2. They stay hidden until the trigger
            // fires.
            _ghostObject[i] = transform.Find("Ghost"+i).gameObject;
            _ghostObject[i].SetActive(false);
        }
    }

    /// <summary>
    /// This relies on Awake having filled _ghostObject and _velocity. Any index other than 0, 1 or
    /// 2 leaves the positions untouched.
    /// </summary>
    public void SetCoinIndex(int index) {
        if(index == 0) {
            _ghostObject[0].transform.localPosition = new Vector3(0, 2, _velocity*2);
            _ghostObject[1].transform.localPosition = new Vector3(3, 2, _velocity*2);
            _ghostObject[2].transform.localPosition = new Vector3(-3, 2, _velocity*2);
        }
        else if(index == 1) {
            _ghostObject[0].transform.localPosition = new Vector3(-3, 2, _velocity*2);
            _ghostObject[1].transform.localPosition = new Vector3(3, 2, _velocity*2);
            _ghostObject[2].transform.localPosition = new Vector3(0, 2, _velocity*2);
        }
        else if(index == 2) {
            _ghostObject[0].transform.localPosition = new Vector3(-3, 2, _velocity*2);
            _ghostObject[1].transform.localPosition = new Vector3(0, 2, _velocity*2);
            _ghostObject[2].transform.localPosition = new Vector3(3, 2, _velocity*2);
        }
    }
    
    private void Update () {
        if(!_isOn) {
            // For example, with a _maxVelocity of 20 the ghosts appear when the player is within
            // 40 units of the tile in z.
            if(_playerTransform.position.z > transform.position.z - _playerVelocity*2) {
                _isOn = true;
                _ghostObject[0].SetActive(true);
                _ghostObject[1].SetActive(true);
                _ghostObject[2].SetActive(true);
            }
        }
        else {
            for (int i=0; i<3; i++) {
                _ghostObject[i].transform.localPosition += new Vector3(0f, 0f, -_velocity * Time.deltaTime);
            }
        }
    }
}
