/*
 * Runs a one-off tornado sequence. A lazily created singleton holds the tornado particle prefab
 * and a drop tile, and Start caches the player, the sound and the shared materials before hiding
 * the object until SetOnTornado shows it. Update waits until the player passes z 3500, then keeps
 * the funnel ahead of the player and widens the gap to 70 before raining cars and drums. At z 4950
 * it calls SetOffTornado, which stops the debris particles and, ten seconds later, destroys the
 * drops and hides everything again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TornadoController : MonoBehaviour {
	static TornadoController _sharedInstance;
	Transform _playerTransform;
	
	/// <summary>
	/// _active turns on once the gap reaches 70 and gates dropping. _dropCoolTime counts down each
	/// frame between drops.
	/// </summary>
	bool _active = false;
	float _dropCoolTime = 0.5f;
	List<GameObject> _dropObjList = new List<GameObject>();
	
	ParticleSystem _tornado;
	
	List<Material> _sharedMaterialList = new List<Material>();
	
	bool _isAlive;
	
	bool _isTornadoOn;
	/// <summary>
	/// The child must be named "Tornado" because Start finds the particle system by that name.
	/// </summary>
	public static TornadoController GetSharedInstance() {
		if(_sharedInstance == null) {
			GameObject tornadoObj = new GameObject("TornadoController");
			_sharedInstance = tornadoObj.AddComponent<TornadoController>();
			GameObject snowvilleTornado = Instantiate(Resources.Load("Prefab/Object/SnowVilleTheme/Tornado")) as GameObject;
			snowvilleTornado.name = "Tornado";
			snowvilleTornado.transform.parent = tornadoObj.transform;
			snowvilleTornado.transform.localPosition = Vector3.zero;
		}
		return _sharedInstance;
	}
	
	
	// Use this for initialization
	void Start () {
		_playerTransform = PlayerController.GetSharedInstance().transform;
		_tornado = transform.Find("Tornado").particleSystem;
		GameObject tornadoDropObj = Instantiate(Resources.Load("Prefab/Background/ObjectTile/SnowVille/TornadoDropObjectTile")) as GameObject;
		tornadoDropObj.transform.parent = transform;
		tornadoDropObj.transform.localPosition = new Vector3(0,0,3560);
		tornadoDropObj.name = "TornadoDropObjectTile";
		
		// Playing the clip, then setting time 0.01 and speed 0, freezes the truck on its first
		// frame until TruckActionStart releases it.
		tornadoDropObj.transform.Find("TruckBack03").animation.Play("Truck_tornado");
		tornadoDropObj.transform.Find("TruckBack03").animation["Truck_tornado"].time = 0.01f;
		tornadoDropObj.transform.Find("TruckBack03").animation["Truck_tornado"].speed = 0f;
		
		AudioManager.GetSharedInstance().Add3DAudioClip("Sounds/Theme/SFX_STG5_Snow_Hurricane", "TornadoSound", _tornado.transform, 1f, 500.0f, true);
		
		// Distinct shared materials are collected once so that SetTwist edits each material a
		// single time. Any renderer using those materials changes with them.
		Renderer[] rderer = (Renderer[])gameObject.GetComponentsInChildren<Renderer>();
		foreach(Renderer r in rderer) {
			if(!_sharedMaterialList.Contains(r.sharedMaterial)) {
				_sharedMaterialList.Add(r.sharedMaterial);
			}
		}
			
		gameObject.SetActive(false);
	}
	
	public void SetOnTornado() {
		gameObject.SetActive(true);
		AudioManager.GetSharedInstance().PlayAudioSource("TornadoSound");
		
		_isAlive = true;
		_isTornadoOn = false;
		StartCoroutine(TruckActionStart());
	}
	
	IEnumerator TruckActionStart() {
		GameObject truck = transform.Find("TornadoDropObjectTile/TruckBack03").gameObject;
		truck.animation.Play("Truck_tornado");
		truck.animation["Truck_tornado"].time = 0.01f;
		truck.animation["Truck_tornado"].speed = 0f;
		// The delay shrinks with the bike index: index 0 waits 5.5 s, and index 5 waits 5.5 - 1.5
		// = 4.0 s.
		yield return new WaitForSeconds(5.5f - PlayerController.GetSharedInstance().GetBikeIndex() * 0.3f);
		
		// Detaching keeps the truck unaffected when TornadoTileOff deactivates the tile. It is
		// tweened 250 units forward over 10 s, then destroyed.
		truck.transform.parent = null;
		truck.animation.Play("Truck_tornado");
		truck.animation["Truck_tornado"].speed = 1f;
		TweenManager.GetSharedInstance().PositionEase(truck.gameObject,
		                                              TweenManager.EaseType.EaseInQuad,
		                                              truck.transform.position + new Vector3(0,0,250),
		                                              10f,
		                                              false,
		                                              false,
		                                              null,
		                                              null);
		Destroy(truck, 10f);
	}
	
	public void SetOffTornado() {
		_isAlive = false;
		_active = false;
		
		// Only these three debris emitters are stopped here; the main tornado system is not
		// stopped during the ten-second TornadoOff wait.
		_tornado.transform.Find("Drum").particleSystem.Stop();
		_tornado.transform.Find("Car").particleSystem.Stop();
		_tornado.transform.Find("PurpleCar").particleSystem.Stop();
		
		StartCoroutine(TornadoOff());
	}
	
	IEnumerator TornadoOff() {
		yield return new WaitForSeconds(10);
		
		RemoveTornadoDropObj();
		
		gameObject.SetActive(false);
	}
	
	
	
	IEnumerator TornadoTileOff() {
		yield return new WaitForSeconds(1);
		transform.Find("TornadoDropObjectTile").gameObject.SetActive(false);
	}
	
	public void SetTwist(float xValue, float yValue) {
		foreach(Material m in _sharedMaterialList) {
			m.SetFloat("_QOffset", xValue);
			m.SetFloat("_yOffset", yValue);
		}
	}
	
	/// <summary>
	/// A single roll chooses the prefab: below 0.25, 0.5 and 0.75 give the three car sets at 25%
	/// each, below 0.85 gives the first drum (10%), and anything else gives the second drum (15%).
	/// </summary>
	void DropObject(Vector3 pos) {
		float randomValue = Random.value;
		GameObject dropObj = null;
		if(randomValue < 0.25f) {
			dropObj = Instantiate(Resources.Load("Prefab/Object/Common/Carset0")) as GameObject;
		} else if(randomValue < 0.5f) {
			dropObj = Instantiate(Resources.Load("Prefab/Object/Common/Carset1")) as GameObject;
		} else if(randomValue < 0.75f) {
			dropObj = Instantiate(Resources.Load("Prefab/Object/Common/Carset2")) as GameObject;
		} else if(randomValue < 0.85f) {
			dropObj = Instantiate(Resources.Load("Prefab/Object/Common/RustyDrum0")) as GameObject;
		} else {
			dropObj = Instantiate(Resources.Load("Prefab/Object/Common/RustyDrum1")) as GameObject;
		}
		dropObj.transform.position = pos;
		dropObj.transform.rotation = Random.rotation;
		dropObj.rigidbody.velocity = new Vector3(0,-5,-1);
		dropObj.GetComponent<ObjectController>().SetObjectType(ObjectManager.ObjectType.TornadoDropObject);
		_dropObjList.Add(dropObj);
	}

	void RemoveTornadoDropObj() {
		// Walking backwards keeps the indices of entries not yet visited valid while removing.
		for(int i = _dropObjList.Count - 1; i >= 0; i--) {
			GameObject drop = _dropObjList[i];
			_dropObjList.Remove(drop);
			Destroy(drop);
		}
	}
	public bool GetIsTornadoOn() {
		return _isTornadoOn;
	}
	
	public Vector3 GetTornadoPosition() {
		return _tornado.transform.position;
	}
	
	float _distance;
	void Update () {
		if(_isAlive) {
			Vector3 playerPos = _playerTransform.position;
			if(!_isTornadoOn) {
				// The trigger fires once. The funnel appears 15 ahead of the player, and the drop
				// tile is hidden a second later.
				if(playerPos.z > 3500f) {
					_tornado.Play();
					_distance = 15;
					_tornado.transform.position = new Vector3(0, 0, _playerTransform.position.z + 15);
					_isTornadoOn = true;
					CameraController.GetSharedInstance().SetCameraState(CameraController.CameraState.TornadoStartAction);
					StartCoroutine(TornadoTileOff());
				}
			} else {
				Vector3 pos = _tornado.transform.position;
				// The funnel moves only when the player comes within _distance of it. It then
				// snaps to the player's x while the gap grows by 15 per second, reaching 70 after
				// about (70-15)/15 ≈ 3.7 s.
				if(pos.z - _distance < playerPos.z) {
					_tornado.transform.position = new Vector3(playerPos.x, 0, playerPos.z + _distance);
					if(_distance < 70) {
						_distance += Time.deltaTime * 15;
					} else {
						_active = true;
					}
				}
				
				if(_active && PlayerController.GetSharedInstance().GetPlayerState() != PlayerController.PlayerState.Crashed && pos.z < 4850) {
					_dropCoolTime -= Time.deltaTime;
					if(_dropCoolTime < 0) {
						// Drops spawn at x between -3 and 3, 30 units up, ahead by 2.5 s of the
						// player's velocity plus up to 10. At velocity 20 that is 50 to 60 units
						// ahead, and the next drop waits 0.8 to 1.5 s.
						DropObject(new Vector3(-3 + Random.value * 6, 30, playerPos.z + PlayerController.GetSharedInstance().GetVelocity() * 2.5f + Random.value * 10));
						_dropCoolTime = 0.8f + Random.value * 0.7f;
					}
				}
				
				// SetOffTornado clears _isAlive, so this end branch runs only once.
				if(pos.z > 4950) {
					SetOffTornado();
					CameraController.GetSharedInstance().SetCameraState(CameraController.CameraState.TornadoEndAction);
					PlayerController.GetSharedInstance().SetInToTheTornado();
					GameManager.GetSharedInstance().SetThemeChangeCinematic();
				}
			}
		}
	}
}
