/*
 * Spawns and times the challenge road content ahead of the player from one lazily created manager.
 * Its Update runs only while the game is playing on the ChallengeRoad theme. Distance thresholds
 * trigger explosion tankers every 700 units, cop barricades every 500 and coin tiles every 80.
 * Timers spawn traffic cars, SWAT calls and a left and a right chasing cop, and each cop cycles
 * between waiting, chasing and charging. Placing a barricade can set the falling-truck flag, which
 * pauses the traffic, SWAT and charge timers and holds back jump tiles.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChallengeRoadTrafficManager : MonoBehaviour
{
	static ChallengeRoadTrafficManager 	_sharedInstance;

	Transform			_playerTransform;
	float				_playerVelocity;
	
	/// <summary>
	/// Each distinct shared material of spawned cars and cops, collected once so that SetTwist can
	/// update all of them every frame.
	/// </summary>
	List<Material>		_sharedMaterialList = new List<Material>();
	
	List<Transform>		_coinTileList = new List<Transform>();
	float				_coinTileDistance = 10f;
	
	float				_trafficCarRegenTime = 3f;
	bool				_isFallingTruckOn;
	
	/// <summary>
	/// Z key of the next barricade, stepping by 500. Its value when a barricade is placed decides
	/// what extra content comes with it. The tanker distance works the same way with steps of 700.
	/// </summary>
	int 				_copBarricadeNextDistance = 500;
	int 				_explosionTankerNextDistance = 3000;

	/// <summary>
	/// Tiles left before a jump tile. At 0 the next coin tile is a jump tile, and the count
	/// restarts at 5 or 6.
	/// </summary>
	int					_jumpingBoardCool = 3;

	// chasing cop
	float										_leftChasingCopRegenTime = Random.Range(8, 13);
	/// <summary>
	/// Both respawn times start as whole seconds from 8 to 12, because the int overload of
	/// Random.Range excludes its upper bound.
	/// </summary>
	float										_rightChasingCopRegenTime = Random.Range(8, 13);
	float										_leftChasingCopChargeTime;
	float										_rightChasingCopChargeTime;
	/// <summary>
	/// True while that side's cop is out and counting down to its charge, and false while it waits
	/// to respawn.
	/// </summary>
	bool										_isLeftChasingCop;
	bool										_isRightChasingCop;
	ChallengeRoadCopController					_leftChasingCop;
	ChallengeRoadCopController					_rightChasingCop;
	
	// swat
	SWATController								_leftSwatCtrl;
	SWATController								_rightSwatCtrl;
	/// <summary>
	/// The first SWAT call comes after 15 to 19 whole seconds, and later calls every 5 to 10
	/// seconds.
	/// </summary>
	float										_swatCallTime = Random.Range(15, 20);
	int 										_swatWalkietalkieIndex;
	
	// singleton
	public static ChallengeRoadTrafficManager GetSharedInstance()
	{
		if(_sharedInstance == null)  
		{
			GameObject go = new GameObject("ChallengeRoadTrafficManager");
			_sharedInstance = go.AddComponent<ChallengeRoadTrafficManager>();
		}
		return _sharedInstance;
	}

	void Awake()
	{
		_playerTransform = PlayerController.GetSharedInstance().transform;
		_playerVelocity = CharacterInfoManager.GetSharedInstance()._maxVelocity;

		// prepare swat car
		ChallengeRoadTraillerController.GetSharedInstance();
		
		GameObject swatCarPrefab = (GameObject)Instantiate(Resources.Load("Prefab/Object/ChallengeRoadTheme/SwatCar"));
		_leftSwatCtrl = swatCarPrefab.GetComponent<SWATController>();
		
		swatCarPrefab = (GameObject)Instantiate(Resources.Load("Prefab/Object/ChallengeRoadTheme/SwatCar"));
		_rightSwatCtrl = swatCarPrefab.GetComponent<SWATController>();
		
		// Both SWAT cars wait behind the start at z -30, one on each side, until SetOnCar brings
		// them in.
		_leftSwatCtrl.transform.position = new Vector3(-3, 0, -30);
		_rightSwatCtrl.transform.position = new Vector3(3, 0, -30);
	}

	public void LoadExplosionTanker(float posZ)
	{
		GameObject tankerPrefab = (GameObject)Instantiate(Resources.Load("Prefab/Object/ChallengeRoadTheme/ExplosionTanker"));
		tankerPrefab.transform.position = new Vector3((Random.value > 0.5f) ? 9.3f : -9.3f, 0, posZ);
	}
	
	public void LoadCoinTile(Vector3 pos)
	{ 
		// While the falling truck is on, this extra count cancels the decrement below, so no jump
		// tile appears. A count of 0 goes to 1 and then back to 0 on a normal tile.
		if(_isFallingTruckOn == true)
		{
			_jumpingBoardCool++;
		}
		
		// _copBarricadeNextDistance-500 is the key of the barricade just placed, and a tile
		// starting less than 120 before it gets the same hold. Example: with the next key at 1500
		// and a tile at z 900, 900 < 1000 and 1020 > 1000, so the count is raised.
		if(pos.z < _copBarricadeNextDistance-500 && // if compare now position and copBarricade (previous chunk copBarricade) position
		   pos.z + 120f > _copBarricadeNextDistance-500)
		{
			_jumpingBoardCool++;
		}
		
		// Jump tiles pick variant 0 to 7 and normal tiles pick 0 to 3. Both kinds are parented
		// here and listed so Update can remove them.
		if(_jumpingBoardCool == 0)
		{
			GameObject coinTilePrefab = (GameObject)Instantiate(Resources.Load("Prefab/Background/ObjectTile/Challenge Road/Jump/Tile"+Random.Range(0,8)));
			coinTilePrefab.transform.parent = transform;
			coinTilePrefab.transform.position = pos;
			_coinTileList.Add(coinTilePrefab.transform);
			
			_jumpingBoardCool = Random.Range(5, 7);
		}
		else
		{
			_jumpingBoardCool--;
			
			GameObject coinTilePrefab = (GameObject)Instantiate(Resources.Load("Prefab/Background/ObjectTile/Challenge Road/Tile"+Random.Range(0,4)));
			coinTilePrefab.transform.parent = transform;
			coinTilePrefab.transform.position = pos;
			_coinTileList.Add(coinTilePrefab.transform);
		}
	}

	void LoadTrafficCar(int lineIndex)
	{
		int rand = Random.Range(0,3);
		GameObject carset = (GameObject)Instantiate(Resources.Load("Prefab/Object/Common/Carset"+ rand));
		carset.transform.parent = transform;
		// The car appears 150 units ahead of the player, at lane x -3.6, 0 or 3.6.
		carset.transform.position = new Vector3(-3.6f + lineIndex*3.6f, 0, _playerTransform.localPosition.z + 150);
		carset.AddComponent<ChallengeRoadCarController>();
		
		// Carset 0 changes lane: an outer lane always moves to the middle lane, and the middle
		// lane gets its target from Util.RandomCount. Carset 1 brakes, and carset 2 drives
		// straight.
		if(rand == 0)
		{
			int targetLineIndex = (lineIndex==1) ? Util.RandomCount(lineIndex, 0, 3) : 1;
			carset.GetComponent<ChallengeRoadCarController>().SetChangeLine(lineIndex, targetLineIndex);
		}
		else if(rand == 1)
		{
			carset.GetComponent<ChallengeRoadCarController>().SetBreak();
		}
		
		carset.GetComponent<ObjectController>().SetObjectType(ObjectManager.ObjectType.ChallengeRoadTrafficCar);
		// Only z movement stays free. ChallengeRoadCarController clears these constraints when the
		// car crashes and sets x itself during lane changes.
		carset.rigidbody.constraints = RigidbodyConstraints.FreezePositionX|RigidbodyConstraints.FreezePositionY|RigidbodyConstraints.FreezeRotationX|RigidbodyConstraints.FreezeRotationY|RigidbodyConstraints.FreezeRotationZ;
		
		for(int j=0; j<4; j++) // all carset has halo
		{
			carset.transform.Find("Halo"+j).particleSystem.Play();
		}

		if(rand == 1)
		{
			if(!_sharedMaterialList.Contains(carset.transform.Find("Ambulance").renderer.sharedMaterial))
			{
				_sharedMaterialList.Add(carset.transform.Find("Ambulance").renderer.sharedMaterial);
			}
		}
		else
		{
			if(!_sharedMaterialList.Contains(carset.renderer.sharedMaterial))
			{
				_sharedMaterialList.Add(carset.renderer.sharedMaterial);
			}
		}
	}

	void LoadCopBarricade()
	{
		GameObject copBarricadePrefab = (GameObject)Instantiate(Resources.Load("Prefab/Object/ChallengeRoadTheme/CopBarricade"+Random.Range(0,4)));
		copBarricadePrefab.transform.parent = transform;
		copBarricadePrefab.transform.position = new Vector3(0, 0, _playerTransform.position.z + 200);

		// first create copBarricade
		_isFallingTruckOn = false;
		// The falling-truck flag is cleared on every barricade, so it lasts until the next one.
		// The first matching branch wins, keyed on the distance before Update adds 500. Examples:
		// 500 and 5500 get a double spot, 1500 and 4000 a falling truck, 2500 and 5000 a mystery
		// box, 1000, 2000 and 3000 a coin bag, and 3500 a single spot.
		if(_copBarricadeNextDistance == 500)
		{
			copBarricadePrefab.GetComponent<CopBarricadeController>().SetRandomSpot(true);
		}
		// falling truck
		else if(_copBarricadeNextDistance == 1500)
		{
			_isFallingTruckOn = true;
			ChallengeRoadTraillerController.GetSharedInstance().SetOnFallingTruck();
		}
		// mystery box
		else if(_copBarricadeNextDistance % 2500 == 0)
		{
			GameObject mysteryBox = (GameObject)Instantiate(Resources.Load("Prefab/Background/ObjectTile/MysteryBoxTile"));
			mysteryBox.transform.parent = copBarricadePrefab.transform;
			mysteryBox.transform.localPosition = new Vector3(0, 0, 30);
		}
		// falling truck on
		else if(_copBarricadeNextDistance % 2500 == 1500)
		{
			_isFallingTruckOn = true;
			ChallengeRoadTraillerController.GetSharedInstance().SetOnFallingTruck();
		}
		// coin bag
		else if(_copBarricadeNextDistance % 1000 == 0)
		{
			GameObject coinBag = (GameObject)Instantiate(Resources.Load("Prefab/Background/ObjectTile/CoinSackTile"));
			coinBag.transform.parent = copBarricadePrefab.transform;
			coinBag.transform.localPosition = new Vector3(0, 0, 30);
		}
		// double spot
		else if(_copBarricadeNextDistance % 5000 == 500)
		{
			copBarricadePrefab.GetComponent<CopBarricadeController>().SetRandomSpot(true);
		}
		else
		{
			copBarricadePrefab.GetComponent<CopBarricadeController>().SetRandomSpot(false);
		}
	}
	
	void LoadChasingCop(Vector3 pos, bool isLeft)
	{
		GameObject chasingCopPrefab = (GameObject)Instantiate(Resources.Load("Prefab/Object/ChallengeRoadTheme/ChasingCop"));
		chasingCopPrefab.transform.parent = transform;
		// The new cop replaces the stored reference for its side, and its renderer materials join
		// the twist list.
		chasingCopPrefab.GetComponent<ChallengeRoadCopController>().SetChasingCop(isLeft);
		
		Renderer[] allRenderers = chasingCopPrefab.GetComponentsInChildren<Renderer>();
		foreach(Renderer rd in allRenderers)
		{
			Material sharedMaterial = rd.sharedMaterial;
			if(!_sharedMaterialList.Contains(sharedMaterial))
			{
				_sharedMaterialList.Add(sharedMaterial);
			}
		}
		
		if(isLeft)
		{
			_leftChasingCop = chasingCopPrefab.GetComponent<ChallengeRoadCopController>();
		}
		else
		{
			_rightChasingCop = chasingCopPrefab.GetComponent<ChallengeRoadCopController>();
		}
	}
	
	void LoadTrafficCarGroup()
	{
		LoadTrafficCar(Random.Range(0, 3));
	}

	/// <summary>
	/// Forces the left cop to charge now and restarts the left respawn timer at 1 to 4 seconds.
	/// RightCopCharge mirrors it for the right side.
	/// </summary>
	public void LeftCopCharge()
	{
		_leftChasingCop.Charge(true);

		_isLeftChasingCop = false;
		_leftChasingCopRegenTime = 1 + Random.value*3;
	}
	
	public void RightCopCharge()
	{
		_rightChasingCop.Charge(false);
				
		_isRightChasingCop = false;
		_rightChasingCopRegenTime = 1 + Random.value*3;
	}

	public ChallengeRoadCopController GetLeftChasingCop()
	{
		return _leftChasingCop;
	}
	
	public ChallengeRoadCopController GetRightChasingCop()
	{
		return _rightChasingCop;
	}

	// twisting
	public void SetTwist(float xValue, float yValue)
	{
		// Sets both offsets on every collected material, then passes the offsets to the left SWAT
		// controller.
		foreach(Material material in _sharedMaterialList)
		{
			material.SetFloat("_QOffset", xValue);
			material.SetFloat("_yOffset", yValue);
		}
		
		_leftSwatCtrl.SetTwist(xValue, yValue);
	}
	
	void Update()
	{
		if(GameManager.GetSharedInstance().GetGameState() == GameManager.GameState.Playing &&
			BackgroundManager.GetSharedInstance().GetBackgroundTheme() == BackgroundManager.BackgroundTheme.ChallengeRoad)
		{
			// twisting
			SetTwist(GameManager.GetSharedInstance()._twistValue, GameManager.GetSharedInstance()._twistYValue);
			
			// load chunks
			if(_playerTransform.position.z > _explosionTankerNextDistance - 100)
			{
				// A tanker is placed at the threshold itself once the player is within 100 of it:
				// first at 3000, then every 700.
				LoadExplosionTanker(_explosionTankerNextDistance);
				_explosionTankerNextDistance += 700;
			}

			if(_playerTransform.position.z > _copBarricadeNextDistance - 200)
			{
				// The distance is read before the increment, so the first barricade, placed 200
				// ahead of the player, uses key 500.
				LoadCopBarricade(); // except the 0 distance
				_copBarricadeNextDistance += 500;
			}
			
			// traffic car
			if(_trafficCarRegenTime > 0)
			{
				if(!_isFallingTruckOn)
				{
					_trafficCarRegenTime -= Time.deltaTime;
				}
			}
			else
			{
				// A car would appear at player z + 150, so spawning is skipped for 5 seconds when
				// that point lands within 150 of the next barricade key. Example: with the next
				// key at 1500 and the player at 1250, 1400 > 1350, so no car spawns.
				if(_playerTransform.position.z + 150 > _copBarricadeNextDistance - 150)
				{
					_trafficCarRegenTime = 5;
				}
				else
				{
					LoadTrafficCarGroup();
					_trafficCarRegenTime = 1f + Random.value*0.4f;
				}
			}

			// swat
			if(!_isFallingTruckOn)
			{
				if(_swatCallTime < 0)
				{
					// Each branch sends a single SWAT car alone in the left or right lane 15% of
					// the time, with the flag false or true. Each of the last two branches sends
					// both cars 20% of the time, one 10 units behind the other.
					float randVal = Random.value;
					if(randVal < 0.15f)
					{
						_leftSwatCtrl.SetOnCar(new Vector3(-3.3f, 0, _playerTransform.position.z + 150), false);
					}
					else if(randVal < 0.3f)
					{
						_rightSwatCtrl.SetOnCar(new Vector3(3.3f, 0, _playerTransform.position.z + 150), false);
					}
					else if(randVal < 0.45f)
					{
						_leftSwatCtrl.SetOnCar(new Vector3(-3.3f, 0, _playerTransform.position.z + 150), true);
					}
					else if(randVal < 0.6f)
					{
						_rightSwatCtrl.SetOnCar(new Vector3(3.3f, 0, _playerTransform.position.z + 150), true);
					}
					else if(randVal < 0.8f)
					{
						_leftSwatCtrl.SetOnCar(new Vector3(3.3f, 0, _playerTransform.position.z + 150), false);
						_rightSwatCtrl.SetOnCar(new Vector3(-3.3f, 0, _playerTransform.position.z + 140), true);
					}
					else
					{
						_leftSwatCtrl.SetOnCar(new Vector3(-3.3f, 0, _playerTransform.position.z + 140), true);
						_rightSwatCtrl.SetOnCar(new Vector3(3.3f, 0, _playerTransform.position.z + 150), false);
					}
					
					AudioManager.GetSharedInstance().PlayAudioSource("Walkie talkie"+_swatWalkietalkieIndex);
					_swatWalkietalkieIndex++;
					if(_swatWalkietalkieIndex == 3)
					{
						_swatWalkietalkieIndex = 0;
					}
					
					_swatCallTime = 5 + Random.value*5;
				}
				else
				{
					_swatCallTime -= Time.deltaTime;
				}
			}

			// cop car
			if(!_isLeftChasingCop)
			{
				// Each side cycles through three steps. It counts down the respawn time, then
				// spawns a cop and sets a charge time of 3 to 5 whole seconds, then counts that
				// down and charges.
				if(_leftChasingCopRegenTime > 0)
				{
					_leftChasingCopRegenTime -= Time.deltaTime;
				}
				else
				{
					LoadChasingCop(new Vector3(0, 0, _playerTransform.position.z + _playerVelocity*2.6f), true);
					_isLeftChasingCop = true;
					_leftChasingCopChargeTime = Random.Range(3, 6);
				}
			}
			else if(!_isFallingTruckOn)
			{
				if(_leftChasingCopChargeTime > 0)
				{
					// The charge countdown pauses while the truncated player z modulo 5000 lies
					// between 400 and 480. For example, z 5450.7 gives 450, so the countdown
					// waits.
					int posZ = (int)_playerTransform.position.z % 5000;
					if(posZ > 400 && posZ < 480)
					{
						// wait
					}
					else
					{
						_leftChasingCopChargeTime -= Time.deltaTime;
					}
				}
				else
				{
					if(_leftChasingCop != null)
					{
						_leftChasingCop.Charge(true);
					}
					
					_isLeftChasingCop = false;
					_leftChasingCopRegenTime = 1 + Random.value*3;

					// If the other cop would charge within half a second, its timer is raised to
					// 0.5 so the two charges stay apart.
					if(_isRightChasingCop && _rightChasingCopChargeTime < 0.5f)
					{
						_rightChasingCopChargeTime = 0.5f;
					}
				}
			}
		
			
			if(!_isRightChasingCop)
			{
				if(_rightChasingCopRegenTime > 0)
				{
					_rightChasingCopRegenTime -= Time.deltaTime;
				}
				else
				{
					LoadChasingCop(new Vector3(0, 0, _playerTransform.position.z + _playerVelocity*2.6f), false);
					_isRightChasingCop = true;
					_rightChasingCopChargeTime = Random.Range(3, 6);
				}
			}
			else if(!_isFallingTruckOn)
			{
				if(_rightChasingCopChargeTime > 0)
				{
					int posZ = (int)_playerTransform.position.z % 5000;
					if(posZ > 400 && posZ < 480)
					{
						// wait
					}
					else
					{
						_rightChasingCopChargeTime -= Time.deltaTime;
					}
				}
				else
				{
					if(_rightChasingCop != null)
					{
						_rightChasingCop.Charge(false);
					}

					_isRightChasingCop = false;
					_rightChasingCopRegenTime = 1 + Random.value*3;

					if(_isLeftChasingCop && _leftChasingCopChargeTime < 0.5f)
					{
						_leftChasingCopChargeTime = 0.5f;
					}
				}
			}
			
			// load coin tile chunk
			if(_coinTileDistance < _playerTransform.position.z)
			{
				// Thresholds run 10, 90, 170 and so on, and each tile is placed 150 units beyond
				// its threshold.
				LoadCoinTile(new Vector3(0, 0, _coinTileDistance+150));
				_coinTileDistance += 80;
			}
				
			// remove coin tile
			for(int i=_coinTileList.Count-1; i>=0; i--)
			{
				Transform tileTransform = _coinTileList[i];
				if(tileTransform.position.z < _playerTransform.position.z - 150)
				{
					_coinTileList.Remove(tileTransform);
					Destroy(tileTransform.gameObject);
				}
			}
		}
	}
}
