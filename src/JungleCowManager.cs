/*
 * Singleton that spawns jungle hazards around the player: rolling stones, a final large stone, and
 * groups of three bison. It prunes bison that fall 50 units behind the player. It keeps the first
 * stone and bison materials so SetTwist can update their shader offsets.
 */
using UnityEngine;
using System.Collections.Generic;

public class JungleCowManager : MonoBehaviour {
    private static JungleCowManager _sharedInstance;
    private Material _cowMat;
    private Material _rollingStoneMat;
    private int _oldIndex;
    private Transform _playerTransform;
    private float _playerVelocity;
    private List<GameObject> _cowList = new List<GameObject>();
    private Vector3 _startPos;

    /// <summary>
    /// The instance is created lazily on a new GameObject. Start, which sets the player reference
    /// that Update needs, then runs on a later frame.
    /// </summary>
    public static JungleCowManager GetSharedInstance() {
        if(_sharedInstance == null) {
            var obj = new GameObject("JungleCowManager");
            _sharedInstance = obj.AddComponent<JungleCowManager>();
        }
        return _sharedInstance;
    }
    
    void Start () {
        _oldIndex = Random.Range(0, 3);
        _playerTransform = PlayerController.GetSharedInstance().transform;
        _playerVelocity = CharacterInfoManager.GetSharedInstance()._maxVelocity;

    }

    public void LoadRollingStone() {
        // One random draw picks both the prefab and the speed. Above 0.6 gives RollingStone0 at
        // -20; otherwise RollingStone1 at -30.
        var randValue = Random.value;
        var rollingStone = (GameObject)Instantiate(Resources.Load("Prefab/Object/JungleTheme/RollingStone" + (randValue > 0.6f ? 0 : 1)));
        rollingStone.transform.parent = transform;
        _oldIndex = Util.RandomCount(_oldIndex, 0, 3);
        // A lane index of 0, 1 or 2 maps to x = -3, 0 or 3. The stone spawns 100 units ahead of
        // the player.
        rollingStone.transform.position = new Vector3(-3 + _oldIndex*3, 2, PlayerController.GetSharedInstance().transform.position.z + 100);
        rollingStone.rigidbody.velocity = new Vector3(0, 0, randValue > 0.6f ? -20 : -30);
        if(_rollingStoneMat == null) {
            // sharedMaterial is kept, so SetTwist changes every renderer that shares it.
            _rollingStoneMat = rollingStone.renderer.sharedMaterial;
        }
        Destroy(rollingStone, 5f);
    }

    public void LoadLastRollingStone() {
        var rollingStone = (GameObject)Instantiate(Resources.Load("Prefab/Object/JungleTheme/RollingStone1"));
        rollingStone.transform.parent = transform;
        rollingStone.GetComponent<ObjectController>().SetObjectType(ObjectManager.ObjectType.NoneInteractionObject);
        _oldIndex = Util.RandomCount(_oldIndex, 0, 3);
        // The final stone is centered at height 20 and 150 units ahead. It is set as
        // non-interaction so it plays no gameplay role.
        rollingStone.transform.position = new Vector3(0, 20, PlayerController.GetSharedInstance().transform.position.z + 150);
        rollingStone.rigidbody.velocity = new Vector3(0, 0, -20);
        rollingStone.transform.localScale = new Vector3(2f, 2f, 1.9999f);
        Destroy(rollingStone, 5f);
    }

    public void LoadCowTile(Vector3 startPos) {
        // Each call overwrites the trigger origin, so all listed bison wait on the latest start
        // position.
        _startPos = startPos;

        for (int i=0; i<3; i++) {
            var cow = (GameObject)Instantiate(Resources.Load("Prefab/Object/JungleTheme/Bison"));
            cow.transform.parent = transform;
            // The bison are spread randomly over x in [-4, 4] and at z offsets 34, 37 and 40. They
            // are turned 180 degrees to face back toward the player.
            cow.transform.position = startPos + new Vector3(-4 + Random.value*8, 0, 34 + 3 * i);
            cow.transform.rotation = Quaternion.Euler(0, 180, 0);
            cow.AddComponent<TrainCollisionController>();
            if(_cowMat == null) {
                _cowMat = cow.transform.Find("Bison_Body").renderer.sharedMaterial;
            }
            _cowList.Add(cow);
        }
    }

    public void SetTwist(float xValue, float yValue) {
        // Either material stays null until its first stone or bison has spawned, so early calls
        // skip it.
        if(_cowMat != null) {
            _cowMat.SetFloat("_QOffset", xValue);
            _cowMat.SetFloat("_yOffset", yValue);
        }
        if(_rollingStoneMat != null) {
            _rollingStoneMat.SetFloat("_QOffset", xValue);
            _rollingStoneMat.SetFloat("_yOffset", yValue);
        }
    }

    public void RemoveAllCow() {
        // Iterating in reverse keeps indexes valid while items are removed.
        for (int i=_cowList.Count-1; i>=0; i--) {
            var go = _cowList[i];
            _cowList.Remove(go);
            Destroy(go);
        }
    }

    private void Update () {
        for (int i=_cowList.Count-1; i>=0; i--) {
            var go = _cowList[i];
            // Only kinematic bison are moved by hand, at 17 units per second, once the player is
            // within two seconds of top-speed travel of _startPos.
            if(_cowList[i].rigidbody.isKinematic == true) {
                if(_startPos.z < _playerTransform.position.z + _playerVelocity*2) {
                    _cowList[i].transform.position += new Vector3(0, 0, -17f*Time.deltaTime);
                }
            }
            if(_cowList[i].transform.position.z < PlayerController.GetSharedInstance().transform.position.z - 50) {
                _cowList.Remove(go);
                Destroy(go);
            }
        }
    }
}
