/*
 * Pools two trains, one per lane at x -3 and x 3, each with six normal and six express cars under
 * a lane anchor, and drives them along -z. Awake instantiates and lays out every car, then hides
 * both anchors. The SetOn methods place an anchor, show one car set, start its sound and set a
 * speed. Update moves the running anchors each frame unless the player has crashed, and
 * SetOffTrain reparents and hides both lanes and clears the run flags.
 */
using UnityEngine;

public class TrainController : MonoBehaviour {
	static TrainController _sharedInstance;
	
	/// <summary>
	/// Index 0 of each array is a head car; indices 1 to 5 are body cars.
	/// </summary>
	GameObject[] _leftTrainObject;
	GameObject[] _rightTrainObject;
	
	GameObject[] _leftExpressTrainObject;
	GameObject[] _rightExpressTrainObject;
	
	GameObject _leftTrainAnchor;
	GameObject _rightTrainAnchor;
	
	bool _isLeftRun;
	bool _isRightRun;
	
	float _leftTrainVelocity;
	float _rightTrainVelocity;
	
	bool _isLeftBreak;
	bool _isRightBreak;
	
	float _leftBreakDistance;
	float _rightBreakDistance;
	
	/// <summary>
	/// The spark flags remember whether a lane's particle systems were last played or stopped, so
	/// Update calls Play or Stop only when that changes.
	/// </summary>
	bool _isLeftSpark;
	bool _isRightSpark;
	
	/// <summary>
	/// Lazy creation puts the controller on a new object, whose Awake builds all 24 cars at once.
	/// </summary>
	public static TrainController GetSharedInstance() {
		if(_sharedInstance == null) {
			GameObject trainAnchor = new GameObject("TrainController");
			_sharedInstance = trainAnchor.AddComponent<TrainController>();
		}
		return _sharedInstance;
	}
	
	void Awake() {
		_leftTrainObject = new GameObject[6];
		_rightTrainObject = new GameObject[6];
		_leftExpressTrainObject = new GameObject[6];
		_rightExpressTrainObject = new GameObject[6];
		_leftTrainAnchor = new GameObject("LeftTrain");
		_leftTrainAnchor.transform.parent = transform;
		_rightTrainAnchor = new GameObject("RightTrain");
		_rightTrainAnchor.transform.parent = transform;
		for(int i = 0; i < 6; i++) {
			if(i == 0) {
				_leftTrainObject[i] = Instantiate(Resources.Load("Prefab/Object/RailroadTheme/NormalTrainHead")) as GameObject;
				_rightTrainObject[i] = Instantiate(Resources.Load("Prefab/Object/RailroadTheme/NormalTrainHead")) as GameObject;
				_leftExpressTrainObject[i] = Instantiate(Resources.Load("Prefab/Object/RailroadTheme/ExpressTrainHead")) as GameObject;
				_rightExpressTrainObject[i] = Instantiate(Resources.Load("Prefab/Object/RailroadTheme/ExpressTrainHead")) as GameObject;
			} else {
				_leftTrainObject[i] = Instantiate(Resources.Load("Prefab/Object/RailroadTheme/TrainBody")) as GameObject;
				_rightTrainObject[i] = Instantiate(Resources.Load("Prefab/Object/RailroadTheme/TrainBody")) as GameObject;
				_leftExpressTrainObject[i] = Instantiate(Resources.Load("Prefab/Object/RailroadTheme/ExpressTrainBody")) as GameObject;
				_rightExpressTrainObject[i] = Instantiate(Resources.Load("Prefab/Object/RailroadTheme/ExpressTrainBody")) as GameObject;
			}
			_leftTrainObject[i].transform.parent = _leftTrainAnchor.transform;
			_leftTrainObject[i].transform.rotation = Quaternion.Euler(0, 180, 0);
			_leftExpressTrainObject[i].transform.parent = _leftTrainAnchor.transform;
			_leftExpressTrainObject[i].transform.rotation = Quaternion.Euler(0, 100, 0);

			_rightTrainObject[i].transform.parent = _rightTrainAnchor.transform;
			_rightTrainObject[i].transform.rotation = Quaternion.Euler(0, 180, 0);
			_rightExpressTrainObject[i].transform.parent = _rightTrainAnchor.transform;
			_rightExpressTrainObject[i].transform.rotation = Quaternion.Euler(0, 180, 0);
			// Awake places cars 0 and 1 at local z 0, car 2 at 17.3, and each later car 13.8
			// further on: 0, 0, 17.3, 31.1, 44.9, 58.7. Only cars 0 and 1 of each set get a
			// TrainCollisionController.
			if(i <= 1) {
				_leftTrainObject[i].transform.localPosition = Vector3.zero;
				_rightTrainObject[i].transform.localPosition = Vector3.zero;
				_leftExpressTrainObject[i].transform.localPosition = Vector3.zero;
				_rightExpressTrainObject[i].transform.localPosition = Vector3.zero;
				_leftTrainObject[i].AddComponent<TrainCollisionController>();
				_rightTrainObject[i].AddComponent<TrainCollisionController>();
				_leftExpressTrainObject[i].AddComponent<TrainCollisionController>();
				_rightExpressTrainObject[i].AddComponent<TrainCollisionController>();
			} else if(i == 2) {
				_leftTrainObject[i].transform.localPosition = new Vector3(0,0,17.3f);
				_rightTrainObject[i].transform.localPosition = new Vector3(0,0,17.3f);
				_leftExpressTrainObject[i].transform.localPosition = new Vector3(0,0,17.3f);
				_rightExpressTrainObject[i].transform.localPosition = new Vector3(0,0,17.3f);
			} else {
				_leftTrainObject[i].transform.localPosition = _leftTrainObject[i-1].transform.localPosition + new Vector3(0,0,13.8f);
				_rightTrainObject[i].transform.localPosition = _rightTrainObject[i-1].transform.localPosition + new Vector3(0,0,13.8f);
				_leftExpressTrainObject[i].transform.localPosition = _leftExpressTrainObject[i-1].transform.localPosition + new Vector3(0,0,13.8f);
				_rightExpressTrainObject[i].transform.localPosition = _rightExpressTrainObject[i-1].transform.localPosition + new Vector3(0,0,13.8f);
			}
		}
		// Both anchors start hidden, so no train shows until a SetOn call.
		_leftTrainAnchor.SetActive(false);
		_rightTrainAnchor.SetActive(false);
	}
	
	public void SetOnTrain(float posZ) {
		// The first roll picks the lanes: below 0.4 left only, below 0.8 right only, below 0.9
		// left then right, otherwise right then left. A second roll gives the first train a 50%
		// express chance. A paired second train is always normal and starts 100 further ahead, at
		// posZ+300.
		float value = Random.value;
		if(value < 0.4f) {
			value = Random.value;
			SetOnLeftTrain(new Vector3(-3,0,posZ+200), value > 0.5f ? true : false);
		} else if(value < 0.8f) {
			value = Random.value;
			SetOnRightTrain(new Vector3(3,0,posZ+200), value > 0.5f ? true : false);
		} else if(value < 0.9f) {
			value = Random.value;
			SetOnLeftTrain(new Vector3(-3,0,posZ+200), value > 0.5f ? true : false);
			SetOnRightTrain(new Vector3(3,0,posZ+300), false);
			
		} else {
			value = Random.value;
			SetOnRightTrain(new Vector3(3,0,posZ+200), value > 0.5f ? true : false);
			SetOnLeftTrain(new Vector3(-3,0,posZ+300), false);
		}
	}

	/// <summary>
	/// Both lanes start as express trains at world z 100, whatever the player's position.
	/// </summary>
	public void SetOnStartTrain() {
		SetOnRightTrain(new Vector3(3,0,100), true);
		SetOnLeftTrain(new Vector3(-3,0,100), true);
	}
	
	void SetOnLeftTrain(Vector3 pos, bool isExpress) {
		// Making every car kinematic lets the anchor move them without physics pushing them
		// around.
		SetOnOffTrainIsKinematic(true);
		_leftTrainAnchor.transform.position = pos;
		_leftTrainAnchor.SetActive(true);
		for(int i = 0; i < 6; i++) {
			// Each car is reparented and its rotation reset, so a car that left the anchor since
			// the last run returns to the standard layout.
			_leftTrainObject[i].transform.parent = _leftTrainAnchor.transform;
			_leftTrainObject[i].transform.rotation = Quaternion.Euler(0, 180, 0);
			_leftExpressTrainObject[i].transform.parent = _leftTrainAnchor.transform;
			_leftExpressTrainObject[i].transform.rotation = Quaternion.Euler(0, 180, 0);
			if(isExpress) {
				_leftExpressTrainObject[i].SetActive(true);
				_leftTrainObject[i].SetActive(false);
			} else {
				_leftTrainObject[i].SetActive(true);
				_leftExpressTrainObject[i].SetActive(false);
			}
			// Spawn layout: car 1 at 17.3, then steps of 13.8, giving 0, 17.3, 31.1, 44.9, 58.7,
			// 72.5.
			if(i == 0) {
				_leftTrainObject[i].transform.localPosition = Vector3.zero;
				_leftExpressTrainObject[i].transform.localPosition = Vector3.zero;
			} else if(i == 1) {
				_leftTrainObject[i].transform.localPosition = new Vector3(0,0,17.3f);
				_leftExpressTrainObject[i].transform.localPosition = new Vector3(0,0,17.3f);
			} else {
				_leftTrainObject[i].transform.localPosition = _leftTrainObject[i-1].transform.localPosition + new Vector3(0,0,13.8f);
				_leftExpressTrainObject[i].transform.localPosition = _leftExpressTrainObject[i-1].transform.localPosition + new Vector3(0,0,13.8f);
			}
		}
		// Express trains move at 40 units per second and normal ones at 24. Only the head car's
		// audio is played.
		if(isExpress) {
			_leftExpressTrainObject[0].audio.Play();
			_leftTrainVelocity = 40f;
		} else {
			_leftTrainObject[0].audio.Play();
			_leftTrainVelocity = 24f;
		}
		_isLeftRun = true;
	}
	
	/// <summary>
	/// This mirrors SetOnLeftTrain for the right anchor. pos becomes the head car's world position,
	/// because the head sits at local zero.
	/// </summary>
	public void SetOnRightTrain(Vector3 pos, bool isExpress) {
		SetOnOffTrainIsKinematic(true);
		_rightTrainAnchor.transform.position = pos;
		_rightTrainAnchor.SetActive(true);
		for(int i = 0; i < 6; i++ ) {
			_rightTrainObject[i].transform.parent = _rightTrainAnchor.transform;
			_rightTrainObject[i].transform.rotation = Quaternion.Euler(0, 180, 0);
			_rightExpressTrainObject[i].transform.parent = _rightTrainAnchor.transform;
			_rightExpressTrainObject[i].transform.rotation = Quaternion.Euler(0, 180, 0);
			if(isExpress) {
				_rightExpressTrainObject[i].SetActive(true);
				_rightTrainObject[i].SetActive(false);
			} else {
				_rightTrainObject[i].SetActive(true);
				_rightExpressTrainObject[i].SetActive(false);
			}
			if(i == 0) {
				_rightTrainObject[i].transform.localPosition = Vector3.zero;
				_rightExpressTrainObject[i].transform.localPosition = Vector3.zero;
			} else if(i == 1) {
				_rightTrainObject[i].transform.localPosition = new Vector3(0,0,17.3f);
				_rightExpressTrainObject[i].transform.localPosition = new Vector3(0,0,17.3f);
			} else {
				_rightTrainObject[i].transform.localPosition = _rightTrainObject[i-1].transform.localPosition + new Vector3(0,0,13.8f);
				_rightExpressTrainObject[i].transform.localPosition = _rightExpressTrainObject[i-1].transform.localPosition + new Vector3(0,0,13.8f);
			}
		}
		if(isExpress) {
			_rightExpressTrainObject[0].audio.Play();
			_rightTrainVelocity = 40f;
		} else {
			_rightTrainObject[0].audio.Play();
			_rightTrainVelocity = 24f;
		}
		_isRightRun = true;
	}
	
	/// <summary>
	/// The null checks skip lanes whose anchors no longer exist. Only the normal-car arrays are
	/// reparented and zeroed here; the next SetOn call lays out both sets again.
	/// </summary>
	public void SetOffTrain() {
		if(_leftTrainAnchor != null) {
			for(int i = 0;  i < 6; i++) {
				_leftTrainObject[i].transform.parent = _leftTrainAnchor.transform;
				_leftTrainObject[i].transform.localPosition = Vector3.zero;
				
			}
			_leftTrainAnchor.SetActive(false);
		}
		
		if(_rightTrainAnchor != null) {
			for(int i = 0;  i < 6; i++) {
				_rightTrainObject[i].transform.parent = _rightTrainAnchor.transform;
				_rightTrainObject[i].transform.localPosition = Vector3.zero;
			}
			_rightTrainAnchor.SetActive(false);
		
		}
		_isRightRun = false;
		_isLeftRun = false;
	}
	
	/// <summary>
	/// Sets isKinematic on all 24 cars at once, whichever lane is running.
	/// </summary>
	public void SetOnOffTrainIsKinematic(bool isOn) {
		for(int i = 0; i < 6; i++) {
			_leftTrainObject[i].rigidbody.isKinematic = isOn;
			_rightTrainObject[i].rigidbody.isKinematic = isOn;
			_leftExpressTrainObject[i].rigidbody.isKinematic = isOn;
			_rightExpressTrainObject[i].rigidbody.isKinematic = isOn;
		}
	}
	
	/// <summary>
	/// Writes the offsets to the shared materials of the left head cars and of the left express
	/// head's Spark0 child. Because these materials are shared, every renderer using them changes
	/// too.
	/// </summary>
	public void SetTwist(float xValue, float yValue) {
		_leftTrainObject[0].renderer.sharedMaterial.SetFloat("_QOffset", xValue);
		_leftTrainObject[0].renderer.sharedMaterial.SetFloat("_yOffset", yValue);
		_leftExpressTrainObject[0].renderer.sharedMaterial.SetFloat("_QOffset", xValue);
		_leftExpressTrainObject[0].renderer.sharedMaterial.SetFloat("_yOffset", yValue);
		_leftExpressTrainObject[0].transform.Find("Spark0").renderer.sharedMaterial.SetFloat("_QOffset", xValue);
		_leftExpressTrainObject[0].transform.Find("Spark0").renderer.sharedMaterial.SetFloat("_yOffset", yValue);
	}
	
	/// <summary>
	/// Returns the lane anchor, whose position matches the head car's.
	/// </summary>
	public Transform GetTrainTransform(bool isLeft) {
		return isLeft ? _leftTrainAnchor.transform : _rightTrainAnchor.transform;
	}
	
	/// <summary>
	/// Each running lane moves toward -z by velocity times frame time: at 40 units per second and
	/// 60 fps, about 0.67 units per frame. While the player is crashed the anchors freeze and their
	/// particles are stopped once, then played again when movement resumes.
	/// </summary>
	void Update() {
		if(_isLeftRun){
			if(PlayerController.GetSharedInstance().GetPlayerState() != PlayerController.PlayerState.Crashed) {
				_leftTrainAnchor.transform.position += new Vector3(0,0,-_leftTrainVelocity*Time.deltaTime);
				if(!_isLeftSpark) {
					ParticleSystem[] particleSystems = _leftTrainAnchor.GetComponentsInChildren<ParticleSystem>();
					foreach(ParticleSystem p in particleSystems) {
						p.Play();
					}
					_isLeftSpark = true;
				}
			} else {
				if(_isLeftSpark) {
					ParticleSystem[] particleSystems = _leftTrainAnchor.GetComponentsInChildren<ParticleSystem>();
					foreach(ParticleSystem p in particleSystems) {
						p.Stop();
					}
					_isLeftSpark = false;
				}
			}
		}
		if(_isRightRun){
			if(PlayerController.GetSharedInstance().GetPlayerState() != PlayerController.PlayerState.Crashed) {
				_rightTrainAnchor.transform.position += new Vector3(0,0,-_rightTrainVelocity*Time.deltaTime);
				if(!_isRightSpark) {
					ParticleSystem[] particleSystems =_rightTrainAnchor.GetComponentsInChildren<ParticleSystem>();
					foreach(ParticleSystem p in particleSystems) {
						p.Play();
					}
					_isRightSpark = true;
				}
			} else {
				if(_isRightSpark) {
					ParticleSystem[] particleSystems = _rightTrainAnchor.GetComponentsInChildren<ParticleSystem>();
					foreach(ParticleSystem p in particleSystems) {
						p.Stop();
					}
					_isRightSpark = false;
				}
			}
		}
	
	}
}
