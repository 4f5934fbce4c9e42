/*
 * Builds and drives a rival bike whose rider runs beside the player, swerves when something is
 * ahead, and falls as a ragdoll when it crashes. CreatePlayerObject picks a bike prefab by
 * background theme and nests the rider under the "Sheet" node. Awake, which runs once the
 * component is added, finds those child paths and caches bone transforms and materials. While the
 * state is Run, Update works out sideways speed (_moveAcc) and target X (_movePosX), and
 * LateUpdate applies them with a forward speed that follows the player. SetCrash turns on ragdoll
 * physics and a coroutine hides the object five seconds later.
 */
using UnityEngine;
using System.Collections;

public class GhostRiderController : MonoBehaviour {
    private Transform _characterTransform;
    private GhostRiderState _ghostRiderState;
    private bool _isLeftSlide;
    private float _waterSlidingTime;
    private bool _isWaterSliding;
    /// <summary>
    /// Sideways speed in units per second. Update adds it to _movePosX each frame and zeroes it
    /// when the rider reaches a lane edge.
    /// </summary>
    private float _moveAcc;
    /// <summary>
    /// Target X position, worked out in Update and written to the transform in LateUpdate.
    /// </summary>
    private float _movePosX;
    /// <summary>
    /// Yaw in degrees. LateUpdate eases it toward _waterSlidingTime * 80, and its sign comes from
    /// _isLeftSlide.
    /// </summary>
    private float _rotateY;
    private float _currentVelocity;
    /// <summary>
    /// A single layer-12 trigger hit subtracts 100, so this start value and the 40 set in
    /// ResetRider both lead to a crash on the first hit.
    /// </summary>
    private float _healthPoint = 30;
    /// <summary>
    /// Seconds of immunity after ResetRider. Update counts it down only in the Run state, and
    /// OnTriggerEnter ignores every hit while it is positive.
    /// </summary>
    private float _unbeatableTime;
    private bool _isEvade;
    /// <summary>
    /// -1 steers left, 1 steers right, and 0 means no swerve is in progress.
    /// </summary>
    private int _evadeDirection;
    private GameObject _runColliderNode;
    private GameObject _ragdollColliderNode;
    private Transform _root;
    private Transform _leftHip;
    private Transform _rightHip;
    private Transform _leftCalf;
    private Transform _rightCalf;
    private Transform _spine;
    private Transform _leftUpperArm;
    private Transform _rightUpperArm;
    private Transform _leftForeArm;
    private Transform _rightForeArm;
    private Transform _head;
    /// <summary>
    /// Distinct shared materials of every child renderer. SetTwist writes to these directly, so the
    /// change reaches every renderer that uses them.
    /// </summary>
    private System.Collections.Generic.List<Material> _sharedMaterials = new System.Collections.Generic.List<Material>();

    private BackgroundManager.BackgroundTheme _backgroundTheme;
    /// <summary>
    /// Countdown in seconds between taunt clips. It runs only while no swerve is in progress.
    /// </summary>
    private float _ridiculeTime = 3;
    private int _bikeIndex;


    /// <summary>
    /// Themes not listed keep index 0. For example, SnowStorm loads "Prefab/Bike/GhostBike_4". The
    /// bike is placed at y = -100 and returned without a GhostRiderController; the caller adds it,
    /// and Awake then depends on the names set here.
    /// </summary>
    public static GameObject CreatePlayerObject() {
        int bikeIndex = 0;
        switch (BackgroundManager.GetSharedInstance().GetBackgroundTheme()) {
            case BackgroundManager.BackgroundTheme.WheatField:
                bikeIndex = 1;
                break;
            case BackgroundManager.BackgroundTheme.JungleForest:
                bikeIndex = 2;
                break;
            case BackgroundManager.BackgroundTheme.ExpressRailway:
                bikeIndex = 3;
                break;
            case BackgroundManager.BackgroundTheme.VolcanoTunnel:
                bikeIndex = 3;
                break;
            case BackgroundManager.BackgroundTheme.SnowStorm:
                bikeIndex = 4;
                break;
            case BackgroundManager.BackgroundTheme.HalloweenFestival:
                bikeIndex = 5;
                break;
            case BackgroundManager.BackgroundTheme.ChallengeRoad:
                bikeIndex = 5;
                break;
        }
        
        GameObject bike = Instantiate(Resources.Load("Prefab/Bike/GhostBike_" + bikeIndex)) as GameObject;
        bike.name = "GhostRider";
        bike.transform.localPosition = new Vector3(0f, -100, 0f);
        bike.transform.localRotation = Quaternion.identity;
        
        bike.transform.Find("Body_0").GetComponent<SkinnedMeshRenderer>().castShadows = false; // 그림자제거


        GameObject rider = Instantiate(Resources.Load("Prefab/Character/GhostRider")) as GameObject;
        // Awake looks this child up as "Sheet/GhostRiderCharacter", so this name and the parent
        // node must match that path.
        rider.name = "GhostRiderCharacter";
        rider.transform.parent = bike.transform.Find("Sheet");
        rider.transform.localPosition = Vector3.zero;
        rider.transform.localRotation = Quaternion.identity;
        PlayerAnimationController animationController = rider.AddComponent<PlayerAnimationController>();
        animationController.AddGhostAnimation(bikeIndex);

        return bike;
    }

    /// <summary>
    /// Repeats the theme-to-index mapping in CreatePlayerObject, so the lane clamp (index 3) and
    /// the effect in ResetRider (index 4 and above) match the prefab that was loaded.
    /// </summary>
    void Awake() {
        _bikeIndex = 0;
        switch (BackgroundManager.GetSharedInstance().GetBackgroundTheme()) {
            case BackgroundManager.BackgroundTheme.WheatField:
                _bikeIndex = 1;
                break;
            case BackgroundManager.BackgroundTheme.JungleForest:
                _bikeIndex = 2;
                break;
            case BackgroundManager.BackgroundTheme.ExpressRailway:
                _bikeIndex = 3;
                break;
            case BackgroundManager.BackgroundTheme.VolcanoTunnel:
                _bikeIndex = 3;
                break;
            case BackgroundManager.BackgroundTheme.SnowStorm:
                _bikeIndex = 4;
                break;
            case BackgroundManager.BackgroundTheme.HalloweenFestival:
                _bikeIndex = 5;
                break;
            case BackgroundManager.BackgroundTheme.ChallengeRoad:
                _bikeIndex = 5;
                break;
        }

        // While running, only this trigger collider is live. The ragdoll collider stays disabled
        // until SetOnOffRagdoll(true) swaps them.
        _runColliderNode = transform.Find("Parent_Bone/Parent_Point/Body_Bone/RunColliderNode").gameObject;
        _runColliderNode.gameObject.tag = "GhostRiderTag";
        _runColliderNode.collider.isTrigger = true;

        _ragdollColliderNode = transform.Find("Parent_Bone/Parent_Point/Body_Bone/RagdollColliderNode").gameObject;
        _ragdollColliderNode.collider.enabled = false;
        _ragdollColliderNode.gameObject.tag = "GhostRiderTag";
        _ragdollColliderNode.layer = 10;

        _characterTransform = transform.Find("Sheet/GhostRiderCharacter");
        
        _ghostRiderState = GhostRiderState.Run;

        _backgroundTheme = BackgroundManager.GetSharedInstance().GetBackgroundTheme();

        _movePosX = transform.position.x;
        // Starts 15 units per second faster than the player. LateUpdate then eases it toward the
        // player's speed minus 1.
        _currentVelocity = PlayerController.GetSharedInstance().GetVelocity() + 15;



        // Each bone found here must carry a collider and a rigidbody, because SetOnOffRagdoll and
        // SetRagdollVelocity use both without checks.
        _root = _characterTransform.Find("Bip001/Bip001 Pelvis");
        _leftHip = _root.Find("Bip001 L Thigh");
        _rightHip = _root.Find("Bip001 R Thigh");
        _leftCalf = _leftHip.Find("Bip001 L Calf");
        _rightCalf = _rightHip.Find("Bip001 R Calf");
        _spine = _root.Find("Bip001 Spine");
        _leftUpperArm = _spine.Find("Bip001 Neck/Bip001 L Clavicle/Bip001 L UpperArm");
        _rightUpperArm = _spine.Find("Bip001 Neck/Bip001 R Clavicle/Bip001 R UpperArm");
        _leftForeArm = _leftUpperArm.Find("Bip001 L Forearm");
        _rightForeArm = _rightUpperArm.Find("Bip001 R Forearm");
        _head = _spine.Find("Bip001 Neck/Bip001 Head");

        // Contains keeps duplicates out, so renderers that share a material add it only once.
        _sharedMaterials.Clear();
        Renderer[] allRenderers = transform.GetComponentsInChildren<Renderer>();
        foreach (Renderer allRenderer in allRenderers) {
            if (!_sharedMaterials.Contains(allRenderer.sharedMaterial)) {
                _sharedMaterials.Add(allRenderer.sharedMaterial);
            }
        }
    }

    /// <summary>
    /// Ragdoll is turned off first so the bones become kinematic before the object is reactivated
    /// and moved. The character's local pose is then reset because the ragdoll may have moved it.
    /// </summary>
    public void ResetRider(Vector3 startPos) {
        SetOnOffRagdoll(false);

        gameObject.SetActive(true);
        transform.position = startPos;
        transform.rotation = Quaternion.identity;

        _characterTransform.transform.localPosition = Vector3.zero;
        _characterTransform.transform.localRotation = Quaternion.identity;
        PlayAnimation(Constants._aniNameRun);

        _ghostRiderState = GhostRiderState.Run;
        _healthPoint = 40;

        _isEvade = false;
        _evadeDirection = 0;

        _movePosX = transform.position.x;

        PlayerController playerController = PlayerController.GetSharedInstance();
        // Gives a catch-up burst. With the player at 20, the rider starts at 55, and LateUpdate
        // eases that toward 19.
        _currentVelocity = playerController.GetVelocity() + 35;

        _unbeatableTime = 2.0f;

        BackgroundManager.BackgroundTheme backgroundTheme = BackgroundManager.GetSharedInstance().GetBackgroundTheme();
        // Indices 4 and 5 (SnowStorm, HalloweenFestival, ChallengeRoad) start a
        // TronEffectController cycle on Body_0.
        if (_bikeIndex >= 4) {
            Transform stick = transform.Find("Body_0");
            stick.GetComponent<TronEffectController>().SetOnTronEffectCycle(3, 0.1f, 2);
        }
    }

    /// <summary>
    /// Plays the same clip on the bike and on the character so their motions stay in step.
    /// </summary>
    void PlayAnimation(string aniName) {
        animation.Play(aniName);
        _characterTransform.animation.Play(aniName);
    }

    void CrossfadeAnimation(string aniName, float fadeLength) {
        animation.CrossFade(aniName, fadeLength);
        _characterTransform.animation.CrossFade(aniName, fadeLength);
    }

    public Transform GetBikeTransform() {
        return transform;
    }

    public Transform CharacterTransform() {
        return _characterTransform;
    }

    public void SetGhostRiderState(GhostRiderState state) {
        _ghostRiderState = state;
    }

    public GhostRiderState GetGhostRiderState() {
        return _ghostRiderState;
    }

    /// <summary>
    /// Only layer-12 colliders do damage, and only after the post-reset immunity has run out.
    /// </summary>
    void OnTriggerEnter(Collider coll) {
        if (_unbeatableTime > 0) {
            return;
        }

		if (coll.gameObject.layer == 12) {
            SetPlusMinusHealthPoint(-100);
		}
    }

    /// <summary>
    /// Any change that leaves health at zero or below calls SetCrash.
    /// </summary>
    void SetPlusMinusHealthPoint(float amount) {
        _healthPoint += amount;

        if (_healthPoint <= 0) {
            SetCrash();
        }
    }
    
	/// <summary>
	/// The slide lasts 0.6 s. Its direction comes from the current sideways speed: negative slides
	/// left, and zero or positive slides right.
	/// </summary>
	public void SetSlideOnWaterHarard() {
        _isWaterSliding = true;
        _waterSlidingTime = 0.6f;

        _isLeftSlide = _moveAcc < 0 ? true : false;
    }

    // 정식 충돌
    public void SetCrash() {
        animation.Stop();
        _characterTransform.animation.Stop();

        SetOnOffRagdoll(true);

        _ghostRiderState = GhostRiderState.Crashed;
        SetRagdollVelocity(new Vector3(Random.value * 1000, 2000, 10000));
        rigidbody.AddForce(new Vector3(Random.value * 100000, 300000, 1500000));

        StartCoroutine(SetOffGhost());
    }

    // 루드맨 on - off
    void SetOnOffRagdoll(bool isOn) {
        _root.collider.enabled = isOn;
        _leftHip.collider.enabled = isOn;
        _rightHip.collider.enabled = isOn;
        _leftCalf.collider.enabled = isOn;
        _rightCalf.collider.enabled = isOn;
        _spine.collider.enabled = isOn;
        _leftUpperArm.collider.enabled = isOn;
        _rightUpperArm.collider.enabled = isOn;
        _leftForeArm.collider.enabled = isOn;
        _rightForeArm.collider.enabled = isOn;
        _head.collider.enabled = isOn;
        _runColliderNode.collider.enabled = !isOn;
        _ragdollColliderNode.collider.enabled = isOn;

        rigidbody.interpolation = isOn ? RigidbodyInterpolation.Interpolate : RigidbodyInterpolation.None;
        rigidbody.isKinematic = false;
        rigidbody.useGravity = isOn;
        rigidbody.constraints = isOn ? RigidbodyConstraints.None : RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ;

        _root.rigidbody.interpolation = isOn ? RigidbodyInterpolation.Interpolate : RigidbodyInterpolation.None;
        _root.rigidbody.isKinematic = !isOn;
        _leftHip.rigidbody.isKinematic = !isOn;
        _rightHip.rigidbody.isKinematic = !isOn;
        _leftCalf.rigidbody.isKinematic = !isOn;
        _rightCalf.rigidbody.isKinematic = !isOn;
        _spine.rigidbody.isKinematic = !isOn;
        _leftUpperArm.rigidbody.isKinematic = !isOn;
        _rightUpperArm.rigidbody.isKinematic = !isOn;
        _leftForeArm.rigidbody.isKinematic = !isOn;
        _rightForeArm.rigidbody.isKinematic = !isOn;
        _head.rigidbody.isKinematic = !isOn;
    }

    // 엎어진 캐릭터 강체에 힘 가하기
    void SetRagdollVelocity(Vector3 vel) {
        _root.rigidbody.AddForce(vel);
        _leftHip.rigidbody.AddForce(vel);
        _rightHip.rigidbody.AddForce(vel);
        _leftCalf.rigidbody.AddForce(vel);
        _rightCalf.rigidbody.AddForce(vel);
        _spine.rigidbody.AddForce(vel);
        _leftUpperArm.rigidbody.AddForce(vel);
        _rightUpperArm.rigidbody.AddForce(vel);
        _leftForeArm.rigidbody.AddForce(vel);
        _rightForeArm.rigidbody.AddForce(vel);
        _head.rigidbody.AddForce(vel);
    }

    /// <summary>
    /// Deactivating the object leaves it free for GhostRiderManager.CallGhostRider to reuse.
    /// </summary>
    IEnumerator SetOffGhost() {
        yield return new WaitForSeconds(5.0f);

        gameObject.SetActive(false);
    }

    /// <summary>
    /// Does nothing while the object is inactive in the hierarchy. Otherwise it sets both float
    /// properties on every collected material.
    /// </summary>
    public void SetTwist(float xValue, float yValue) {
        if (gameObject.activeInHierarchy) {
            foreach (Material sharedMaterial in _sharedMaterials) {
                sharedMaterial.SetFloat("_QOffset", xValue);
                sharedMaterial.SetFloat("_yOffset", yValue);
            }
        }
    }
    
    /// <summary>
    /// After 0.3 s, the swerve is cleared only if the rider is still running. The next Update can
    /// then raycast again and start a new swerve.
    /// </summary>
    IEnumerator EvadeEnd() {
        yield return new WaitForSeconds(0.3f);
        
        if(_ghostRiderState == GhostRiderState.Run){
            _isEvade = false;
            _evadeDirection = 0;
            CrossfadeAnimation(Constants._aniNameRun, 0.3f);
        }
    }

	// Update is called once per frame
	void Update () {
        // Once the rider has crashed, nothing here runs, including the immunity countdown.
        if (_ghostRiderState != GhostRiderState.Run) {
            return;
        }
        
        if (_unbeatableTime > 0) {
            _unbeatableTime -= Time.deltaTime;
        }

        Vector3 currPos = transform.position;
        if (!_isEvade) {
            // Casts 20 units forward from 0.3 above the bike's origin. A hit on any collider
            // counts as an obstacle.
            bool isFrontRock = Physics.Raycast(currPos + new Vector3(0, 0.3f, 0), Vector3.forward, 20f);
            if (isFrontRock) {
                _isEvade = true;
                int currPosType = 0;
                int evadeType = 0;
                
                // Sorts X into three lanes: below -0.5 is 0, above 0.5 is 2, and anything between
                // is 1.
                if ( currPos.x < -0.5f){
                    currPosType = 0;
                }
                else if(currPos.x > 0.5){
                    currPosType = 2;
                }
                else {
                    currPosType = 1;
                }
                // The swerve goes right only when evadeType is greater than the current lane. An
                // equal or smaller value swerves left.
                evadeType = Util.RandomCount(currPosType, 0, 3);
                
                // 오른쪽으로
                if (evadeType > currPosType) {
                    _evadeDirection = 1;
                    CrossfadeAnimation(Constants._aniNameRightRun, 0.3f);
                }
                // 왼쪽으로
                else {
                    _evadeDirection = -1;
                    CrossfadeAnimation(Constants._aniNameLeftRun, 0.3f);
                }
                StartCoroutine(EvadeEnd());
            }
        }

        // 회피
        if (_evadeDirection == -1) { // 왼
            // With a factor of Time.deltaTime * 10, a 60 fps frame removes about a sixth of the
            // remaining rightward speed.
            if (_backgroundTheme != BackgroundManager.BackgroundTheme.JungleForest && _backgroundTheme != BackgroundManager.BackgroundTheme.SnowStorm) { // 오른쪽으로 벅차는 힘 제거
                if (_moveAcc > 0) {
                    _moveAcc = Mathf.Lerp(_moveAcc, 0, Time.deltaTime * 10);
                }
            }
            
			// Outside a water slide, the rider speeds up leftward at 23 units/s². During a slide,
			// the slide time only runs down faster while the speed still points right.
			if (!_isWaterSliding) {
				_moveAcc -= 23.0f * Time.deltaTime;
			} else {
				if (_moveAcc > 0.0f) _waterSlidingTime -= 1.0f * Time.deltaTime;
            }
        }
        else if (_evadeDirection == 1) { // 오
            if (_backgroundTheme != BackgroundManager.BackgroundTheme.JungleForest && _backgroundTheme != BackgroundManager.BackgroundTheme.SnowStorm) { // 왼쪽으로 벅차는 힘 제거
                if (_moveAcc < 0) {
                    _moveAcc = Mathf.Lerp(_moveAcc, 0, Time.deltaTime * 10);
                }
            }
            
			if (!_isWaterSliding) {
				_moveAcc += 23.0f * Time.deltaTime;
			} else {
				if (_moveAcc < 0.0f) _waterSlidingTime -= 1.0f * Time.deltaTime;
            }
        }
        else {
            // 힘 제거
            _moveAcc = Mathf.Lerp(_moveAcc, 0, Time.deltaTime * 5);

            // 비비는 애니메이션 플레이
            if (_ridiculeTime > 0) { // 일정 시간이 지나지 않은 상태
                _ridiculeTime -= Time.deltaTime;
                if (_ridiculeTime <= 0) { // 시간이 지나면
                    _ridiculeTime = 3;
                    
                    // 애니메이션 플레이
                    // Picks one of the first four taunt clips; the array must hold at least four.
                    CrossfadeAnimation(Constants._aniNameGhostRidicule[Random.Range(0, 4)], 0.3f);
                }
            }
        }



        // The slide push weakens as the time left shrinks. With 0.6 s left, it adds 15 units/s²
        // and falls to zero as the time runs out. Sliding then ends and the yaw is reset.
        if (_isWaterSliding) {
            if (_waterSlidingTime > 0.0f) {
                if (_isLeftSlide) {
                    _moveAcc -= _waterSlidingTime * Time.deltaTime * 25.0f;
                } else {
                    _moveAcc += _waterSlidingTime * Time.deltaTime * 25.0f;
                }

                _waterSlidingTime -= Time.deltaTime;
            }
            else {
                _isWaterSliding = false;
                _rotateY = 0.0f;
            }

        } else {
            // Keeping the time at zero makes LateUpdate ease the yaw back to straight ahead.
            _waterSlidingTime = 0.0f;
        }
        
        _movePosX += _moveAcc * Time.deltaTime;

        // Index 3 (ExpressRailway, VolcanoTunnel) limits X to ±3.5, while other bikes get ±4.5.
        // Reaching an edge also zeroes the sideways speed.
        if (_bikeIndex == 3) {
            if (_movePosX < -3.5f) {
                _moveAcc = 0;
                _movePosX = -3.5f;
            }
            else if (_movePosX > 3.5f) {
                _moveAcc = 0;
                _movePosX = 3.5f;
            }
        }
        else {
            if (_movePosX < -4.5f) {
                _moveAcc = 0;
                _movePosX = -4.5f;
            }
            else if (_movePosX > 4.5f) {
                _moveAcc = 0;
                _movePosX = 4.5f;
            }
        }
    }
	
	/// <summary>
	/// Does nothing after a crash, so the ragdoll physics moves the object freely.
	/// </summary>
	void LateUpdate () {
	    switch (_ghostRiderState) {
            case GhostRiderState.Run:
                break;
            default:
                return;
        }

        // The target is the player's speed minus 1, so after the burst from ResetRider the rider
        // slowly falls behind the player.
        _currentVelocity = Mathf.Lerp(_currentVelocity, PlayerController.GetSharedInstance().GetVelocity() - 1, Time.smoothDeltaTime * 1.5f);

        float posZ = transform.position.z + _currentVelocity * Time.smoothDeltaTime;
        float posX = _movePosX;
        float posY = transform.position.y;
        

        // With 0.6 s of slide left, the yaw target is 48 degrees. A left slide uses a positive yaw
        // and a right slide a negative one.
        _rotateY = Mathf.Lerp(_rotateY, _waterSlidingTime * 80.0f, Time.deltaTime * 10);

        transform.position = new Vector3(posX, posY, posZ);
        transform.rotation = Quaternion.Euler(new Vector3(0, _isLeftSlide ? _rotateY : -_rotateY, 0));

        // The rider is hidden once the player is more than 40 units ahead of it or more than 150
        // units behind it.
        if (PlayerController.GetSharedInstance().transform.position.z > transform.position.z + 40) {
            gameObject.SetActive(false);
        } else if (PlayerController.GetSharedInstance().transform.position.z < transform.position.z - 150) {
            gameObject.SetActive(false);    
        }
    }

    public enum GhostRiderState {
        Run,
        Crashed,
    }
}
