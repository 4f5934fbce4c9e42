/*
 * Keeps a lazily created singleton that owns a pool of two ghost riders, built when the manager
 * starts. ReLoadGhostRider destroys any existing riders and builds a fresh pair through
 * GhostRiderController.CreatePlayerObject. CallGhostRider reuses the first inactive rider by
 * placing it 10 units behind the player at a random X, and tells the player which side to look
 * back toward. CallGhostRider depends on Start having cached the player transform.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GhostRiderManager : MonoBehaviour {
    private static GhostRiderManager _sharedInstance;

    private Transform _playerTransform;
    
    private List<GhostRiderController> _ghostRiderCtrlList = new List<GhostRiderController>();

    /// <summary>
    /// Creates a new GameObject holding the manager the first time it is requested.
    /// </summary>
    public static GhostRiderManager GetSharedInstance() {
        if (_sharedInstance == null) {
            GameObject go = new GameObject("GhostRiderManager");
            _sharedInstance = go.AddComponent<GhostRiderManager>();
        }
        return _sharedInstance;
    }

	// Use this for initialization
	void Start () {
        ReLoadGhostRider();

	    _playerTransform = PlayerController.GetSharedInstance().transform;
	}

    /// <summary>
    /// Only the first inactive rider is respawned. If both riders are active, nothing happens.
    /// </summary>
    public void CallGhostRider() {
        for (int i = 0; i < _ghostRiderCtrlList.Count; i++) {
            if (!_ghostRiderCtrlList[i].gameObject.activeInHierarchy) {
                // Random.value lies in [0, 1], so X falls between -4.5 and 4.5, the wider lane
                // limit.
                float randPosX = -4.5f + UnityEngine.Random.value * 9f;
                _ghostRiderCtrlList[i].ResetRider(new Vector3(randPosX, 0, _playerTransform.position.z + -10f));
                

                // Passes true when the rider spawns to the left of the player and false otherwise.
                if (randPosX < _playerTransform.position.x) {
                    PlayerController.GetSharedInstance().SetLookBack(true);
                }
                else {
                    PlayerController.GetSharedInstance().SetLookBack(false);
                }
				
                break;
			}
		}
	}

    public void ReLoadGhostRider() {
        // Walks backward so that removing items does not shift the ones still to be visited.
        for (int i = _ghostRiderCtrlList.Count - 1; i >= 0; i--) {
            GhostRiderController ghostRiderCtrl = _ghostRiderCtrlList[i];
            _ghostRiderCtrlList.Remove(ghostRiderCtrl);
            Destroy(ghostRiderCtrl.gameObject);
        }

        for (int i = 0; i < 2; i++) {
            GameObject go = GhostRiderController.CreatePlayerObject();
            // Adding the component runs its Awake, which relies on the child nodes
            // CreatePlayerObject just built.
            GhostRiderController ghostRiderController = go.AddComponent<GhostRiderController>();
            _ghostRiderCtrlList.Add(ghostRiderController);

            // The second rider starts inactive, so the first CallGhostRider finds it free.
            if (i == 1) {
                go.SetActive(false);
            }
        }
    }

    public List<GhostRiderController> GetRiderList() {
        return _ghostRiderCtrlList;
    }
    
    /// <summary>
    /// Forwards the same values to both pooled riders.
    /// </summary>
    public void SetTwist(float xValue, float yValue) {
        if (_ghostRiderCtrlList.Count > 0) {
            _ghostRiderCtrlList[0].SetTwist(xValue, yValue);
            _ghostRiderCtrlList[1].SetTwist(xValue, yValue);
        }
    }
}
