/*
 * Runs the fever truck: a prefab created on first use and left inactive until SetFeverTruckStart
 * turns it on in front of the player, with a slow-motion entrance. After that, LateUpdate keeps it
 * 9.5 units ahead of the player on z. While active, its collision callback knocks away the
 * obstacles it hits, launching them, playing a crash sound and showing a coin reward sized by the
 * background theme. Its trigger callback collects coins, coin sacks, booster items and collection
 * items it passes through. GetOutFeverTruck plays the exit animation and deactivates the object
 * 3.5 scaled seconds later.
 */
using UnityEngine;
using System.Collections;

public class FeverTrailerController : MonoBehaviour
{
	/// <summary>
	/// Created on the first call to GetSharedInstance.
	/// </summary>
	private static FeverTrailerController _sharedInstance;
	
	public static FeverTrailerController GetSharedInstance ()
	{
		// Unity's overloaded null check also treats a destroyed instance as null, so a destroyed
		// truck is rebuilt from the prefab on the next call.
		if (_sharedInstance == null)
		{
			var prefab = Instantiate(Resources.Load("Prefab/Object/Common/FeverTruck")) as GameObject;
			_sharedInstance = prefab.AddComponent<FeverTrailerController>();
			// Left inactive so LateUpdate and the physics callbacks stay idle until
			// SetFeverTruckStart activates it.
			prefab.SetActive(false);
		}
		return _sharedInstance;
	}
	
	/// <summary>
	/// Assigned by SetFeverTruckStart before _isFeverTruckOn becomes true; LateUpdate reads it only
	/// while that flag is on.
	/// </summary>
	private Transform _playerTransform;
	
	private bool _isFeverTruckOn;
	/// <summary>
	/// When true, LateUpdate stops copying the player's x, so the truck keeps its own lateral
	/// position while exiting.
	/// </summary>
	private bool _isTruckOut;
	
	/// <summary>
	/// Cycles 0, 1, 2, 0 across coin-type pickups, so "Get Gold0", "Get Gold1" and "Get Gold2" are
	/// played in turn.
	/// </summary>
	private int _coinSoundIndex;
	
	//----------process
	private void ProcessNormalCollision (Rigidbody rig, string audioPath)
	{
		// Kinematic or fully frozen bodies are neither launched nor deactivated, but the sound and
		// coin reward below still apply. This is why several OnCollisionEnter cases clear
		// isKinematic or constraints before calling here.
		if ((rig.isKinematic == false) && (rig.constraints != RigidbodyConstraints.FreezeAll))											//충돌한 객체가 kinematic이 아니고 constrient가 모두 freeze 되지 않은 경우
		{
			// Random.Range(0, 2) on ints yields 0 or 1, choosing a left or right launch. The
			// vector points mostly along +z. For example, (-0.5, 0.45, 5) normalizes to about
			// (-0.099, 0.089, 0.991), so at speed 70 the body flies forward at roughly 69 units/s
			// with slight sideways and upward drift.
			var randomVector = (Random.Range(0, 2) == 0)? new Vector3(-0.5f, 0.2f + (Random.value * 0.5f), 5).normalized : new Vector3(0.5f, 0.2f + (Random.value * 0.5f), 5).normalized;
			rig.velocity = randomVector * 70.0f;
			
			// Hides the launched object one scaled second later. The coroutine runs on the truck,
			// so deactivating the truck before then stops it.
			StartCoroutine(DeactiveCoroutine(rig.gameObject));
		}

		if (audioPath != null)																																	//객체의 종류에 따라 부딪쳤을 때 재생되는 오디오가 다름
		{
			// The sound is placed at this truck's own rigidbody position, not at the struck
			// object.
			AudioManager.GetSharedInstance().PlaySimple3DSound (audioPath, rigidbody.transform.position);
		}
		
		var currBackgroundTheme = BackgroundManager.GetSharedInstance().GetBackgroundTheme();												//테마에 따라 코인 자동습득량이 다름
		// For example, in WheatField the coin effect gets arguments 10 and 1 and the UI shows 10
		// gold. In any theme not listed here it gets 10 and 2 and shows 20.
		if ((currBackgroundTheme == BackgroundManager.BackgroundTheme.WheatField) || (currBackgroundTheme == BackgroundManager.BackgroundTheme.JungleForest) || (currBackgroundTheme == BackgroundManager.BackgroundTheme.ExpressRailway))
		{
			// The boolean argument is true only while the player is not boosting.
			EffectManager.GetSharedInstance().PlayGetCoinsEffect(GameUIController.GetSharedInstance().GetUICenterPosition(), 10, 1, PlayerController.GetSharedInstance().GetIsBoost() == false, false);
			GameUIController.GetSharedInstance().PlayGetGoldUIEffect(10, 2.0f);				
		}
		else
		{
			EffectManager.GetSharedInstance().PlayGetCoinsEffect(GameUIController.GetSharedInstance().GetUICenterPosition(), 10, 2, PlayerController.GetSharedInstance().GetIsBoost() == false, false);
			GameUIController.GetSharedInstance().PlayGetGoldUIEffect(20, 2.0f);
		}
	}
	
	private void ProcessHeavyCollision (Rigidbody rig, string audioPath)
	{
		// Unlike ProcessNormalCollision, there is no kinematic check here: the body is forced
		// dynamic and detached from its parent before the launch.
		rig.isKinematic = false;
		rig.transform.parent = null;
		
		// (±1, 1, 3) normalizes to about (±0.30, 0.30, 0.90), so at speed 50 the prop leaves at
		// roughly 45 units/s forward and 15 units/s up and sideways, a steeper arc than the normal
		// case. No deactivation is scheduled here; the callers schedule it for every sibling,
		// including the struck object.
		var randomVector = (Random.Range(0, 2) == 0)? new Vector3(-1, 1, 3).normalized : new Vector3(1, 1, 3).normalized;
		rig.velocity = randomVector * 50.0f;
		
		var currBackgroundTheme = BackgroundManager.GetSharedInstance().GetBackgroundTheme();
		if ((currBackgroundTheme == BackgroundManager.BackgroundTheme.WheatField) || (currBackgroundTheme == BackgroundManager.BackgroundTheme.JungleForest) || (currBackgroundTheme == BackgroundManager.BackgroundTheme.ExpressRailway))
		{
			EffectManager.GetSharedInstance().PlayGetCoinsEffect(GameUIController.GetSharedInstance().GetUICenterPosition(), 10, 1, PlayerController.GetSharedInstance().GetIsBoost() == false, false);	
			GameUIController.GetSharedInstance().PlayGetGoldUIEffect(10, 2.0f);
		}
		else
		{
			EffectManager.GetSharedInstance().PlayGetCoinsEffect(GameUIController.GetSharedInstance().GetUICenterPosition(), 10, 2, PlayerController.GetSharedInstance().GetIsBoost() == false, false);
			GameUIController.GetSharedInstance().PlayGetGoldUIEffect(20, 2.0f);
		}
		
		if (audioPath != null)
		{
			AudioManager.GetSharedInstance().PlaySimple3DSound (audioPath, rigidbody.transform.position);
		}
	}

	private IEnumerator DeactiveCoroutine (GameObject obj)
	{
		// WaitForSeconds uses scaled time, so while the entrance holds the time scale at 0.3 this
		// lasts about 3.3 real seconds.
		yield return new WaitForSeconds(1);
		
		// Unity's null check also catches objects destroyed during the wait.
		if (obj != null)
			obj.SetActive(false);
	}
	
	
	
	void OnCollisionEnter (Collision coll)
	{
		// Objects without an ObjectController, and object types not listed below, are ignored.
		var objController = coll.gameObject.GetComponent("ObjectController") as ObjectController;
		if (objController != null)
		{
			var objType = objController.GetObjectType();
			switch (objType)
			{
				case	ObjectManager.ObjectType.DamagedCar:								//그냥 ProcessNormalCollision으로 처리하자(2012.12.17)
				{
					ProcessNormalCollision(coll.rigidbody, "Sounds/Crash/SFX_Crash_Car_3D");
					break;
				}
				case	ObjectManager.ObjectType.RustyDrum_Normal:
				case	ObjectManager.ObjectType.RustyDrum_Damaged:							//그냥 ProcessNormalCollision으로 처리하자(2012.12.17)
				{
					ProcessNormalCollision(coll.rigidbody, "Sounds/Crash/SFX_Crash_Drum_3D");
					break;
				}
				// The two fence cases are the only ones that also clear the object's interaction
				// type after processing.
				case	ObjectManager.ObjectType.WireFence:
				{
					ProcessNormalCollision(coll.rigidbody, "Sounds/Crash/SFX_Crash_Fence_3D");
					objController.SetNoneInteractionType();
					
					break;													
				}
				case	ObjectManager.ObjectType.HalfDamagedWireFence:							//반만 깨진 철조망(중앙은 뚫려있음)은 일반 철조망처럼 동작
				{
					ProcessNormalCollision(coll.rigidbody, "Sounds/Crash/SFX_Crash_Fence_3D");
					objController.SetNoneInteractionType();
					
					break;
				}
				case	ObjectManager.ObjectType.CarBox:
				{
					ProcessNormalCollision(coll.rigidbody, null);
					break;
				}
				case	ObjectManager.ObjectType.WheatGroup:									//밀 더미-나무 더미와 비슷함(2012.12.14)
				{
					ProcessNormalCollision(coll.rigidbody, null);
					break;
				}
				case	ObjectManager.ObjectType.CanyonRock:																		//캐년 바위
				{
					ProcessNormalCollision(coll.rigidbody, null);
					break;
				}
				case	ObjectManager.ObjectType.HiddenGroundTrap:
				{
					ProcessNormalCollision(coll.rigidbody, "Sounds/Crash/SFX_Crash_Wood_3D");
					break;
				}
				case	ObjectManager.ObjectType.BigBrokenTree:
				case	ObjectManager.ObjectType.SwingTree:
				{
					ProcessNormalCollision(coll.rigidbody, "Sounds/Crash/SFX_Crash_Wood_3D");
					break;
				}
				case	ObjectManager.ObjectType.JungleRollingStone:
				{
					ProcessNormalCollision(coll.rigidbody, null);
					break;
				}
				// Stops the animation and makes the body dynamic first, because
				// ProcessNormalCollision does not launch kinematic bodies.
				case	ObjectManager.ObjectType.Bison:
				{
					coll.gameObject.animation.Stop();	
					coll.rigidbody.isKinematic = false;
					
					ProcessNormalCollision(coll.rigidbody, null);
					break;
				}
				// Also hides the renderer of the child named "Rope". Find returns null if that
				// child is absent, so the prefab must contain it.
				case	ObjectManager.ObjectType.StoneWeightTrap:
				{
					coll.rigidbody.isKinematic = false;
					(coll.transform.Find("Rope").renderer as Renderer).enabled = false;
					
					ProcessNormalCollision(coll.rigidbody, null);
					break;
				}
				case	ObjectManager.ObjectType.MineCar:
				{
					ProcessNormalCollision(coll.rigidbody, "Sounds/Crash/SFX_Crash_Wood_3D");
					break;
				}
				case	ObjectManager.ObjectType.WaterTank:
				{
					ProcessNormalCollision(coll.rigidbody, "Sounds/Crash/SFX_Crash_Wood_3D");
					break;
				}
				// Clears the constraints so the FreezeAll check in ProcessNormalCollision cannot
				// block the launch.
				case	ObjectManager.ObjectType.FallingStone:
				{
					coll.rigidbody.constraints = RigidbodyConstraints.None;
					
					ProcessNormalCollision(coll.rigidbody, null);
					break;
				}
				case ObjectManager.ObjectType.HorribleTree:
				{
					coll.rigidbody.isKinematic = false;
					
					ProcessNormalCollision(coll.rigidbody, "Sounds/Crash/SFX_Crash_Wood_3D");
					break;
				}
				// The renderer is hidden before the launch, so the body flies off unseen.
				case ObjectManager.ObjectType.TombStoneTrap:
				{
					coll.gameObject.renderer.enabled = false;
					coll.rigidbody.isKinematic = false;
					
					ProcessNormalCollision(coll.rigidbody, null);
					break;
				}
				case ObjectManager.ObjectType.CatacombCasket:
				{
					ProcessNormalCollision(coll.rigidbody, null);
					break;
				}
				case ObjectManager.ObjectType.RunningMineCar:
				{
					coll.rigidbody.isKinematic = false;
					
					ProcessNormalCollision(coll.rigidbody, null);
					break;
				}
				case ObjectManager.ObjectType.RunningExpressMineCar:
				{
					coll.rigidbody.isKinematic = false;
					
					ProcessNormalCollision(coll.rigidbody, null);
					break;
				}
				// Disables the parent's DangerousEvadeNode collider before detaching, because once
				// parent is null the node can no longer be reached through this transform. The
				// wagon is destroyed 5 seconds later, after the 1-second deactivation from
				// ProcessNormalCollision.
				case ObjectManager.ObjectType.HalloweenWagon:
				{
					if (coll.transform.parent != null)
					{
						(coll.transform.parent.Find("DangerousEvadeNode").collider as Collider).enabled = false;
					}
					coll.transform.parent = null;
					coll.gameObject.animation.Stop();
					coll.rigidbody.isKinematic = false;
					
					ProcessNormalCollision(coll.rigidbody, null);
					Destroy(coll.gameObject, 5);
					break;
				}
				// Same steps as HalloweenWagon.
				case ObjectManager.ObjectType.ExpressHalloweenWagon:
				{
					if (coll.transform.parent != null)
					{
						(coll.transform.parent.Find("DangerousEvadeNode").collider as Collider).enabled = false;
					}
					coll.transform.parent = null;
					coll.gameObject.animation.Stop();
					coll.rigidbody.isKinematic = false;
					
					ProcessNormalCollision(coll.rigidbody, null);
					Destroy(coll.gameObject, 5);
					break;
				}
				case	ObjectManager.ObjectType.GrimReaper:																		//사신은 어차피 회피기동으로 피할 수 없음
				{
					ProcessNormalCollision(coll.rigidbody, null);
					break;
				}
				
				// The SWATController sits on the parent, so the struck collider is expected to be
				// a child of it. Constraints are cleared so the launch is not blocked.
				case ObjectManager.ObjectType.ChallengeRoadSwat:
				{
					coll.rigidbody.constraints = RigidbodyConstraints.None;
					(coll.transform.parent.GetComponent<SWATController>() as SWATController).SetCrashed();
					ProcessNormalCollision(coll.rigidbody, "Sounds/Crash/SFX_Crash_Car_3D");
					break;
				}
				case ObjectManager.ObjectType.ChallengeRoadTrafficCar:
				{
					(coll.gameObject.GetComponent<ChallengeRoadCarController>() as ChallengeRoadCarController).SetIsCrashed();
					coll.rigidbody.constraints = RigidbodyConstraints.None;
					ProcessNormalCollision(coll.rigidbody, "Sounds/Crash/SFX_Crash_Car_3D");
				
					break;
				}
				// The body is made dynamic before the launch; chasing is turned off only when a
				// ChallengeRoadCopController is present.
				case ObjectManager.ObjectType.ChallengeRoadCop:
				{
					coll.rigidbody.isKinematic = false;
					coll.gameObject.animation.Stop();
					var challengeRoadCop = coll.gameObject.GetComponent<ChallengeRoadCopController>() as ChallengeRoadCopController;
					if (challengeRoadCop != null)
					{
						(coll.gameObject.GetComponent<ChallengeRoadCopController>() as ChallengeRoadCopController)._isChasing = false;
					}
					ProcessNormalCollision(coll.rigidbody, "Sounds/Crash/SFX_Crash_Car_3D");
					break;
				}
				
				//----------StageFeverPropObject
				case ObjectManager.ObjectType.WheatFieldTruck:
				{
					// Detaches every child of the struck object's parent, makes each one dynamic
					// and schedules its deactivation, so the whole prop group falls apart. The
					// loop runs from the last index down because detaching a child shifts the
					// later indices; with 3 children it visits 2, 1, 0. Each child is expected to
					// carry a Rigidbody.
					var parent = coll.transform.parent;
					if (parent != null)
					{
						for (var i = parent.childCount - 1; i >=0; --i)
						{
							var child = parent.GetChild(i);
							child.parent = null;
							
							(child.rigidbody as Rigidbody).isKinematic = false;
							StartCoroutine(DeactiveCoroutine((child as Transform).gameObject));
						}
					}
					
					// The struck object is itself one of those children, so it is launched here
					// and also deactivated by the loop's coroutine.
					ProcessHeavyCollision(coll.rigidbody, "Sounds/Crash/SFX_Crash_Car_3D");
					break;
				}
				case ObjectManager.ObjectType.RailwayTrain:
				{
					// Same group breakup as WheatFieldTruck.
					var parent = coll.transform.parent;
					if (parent != null)
					{
						for (var i = parent.childCount - 1; i >=0; --i)
						{
							var child = parent.GetChild(i);
							child.parent = null;
							
							(child.rigidbody as Rigidbody).isKinematic = false;
							StartCoroutine(DeactiveCoroutine((child as Transform).gameObject));
						}
					}
					
					ProcessHeavyCollision(coll.rigidbody, "Sounds/Crash/SFX_Crash_Car_3D");
					break;	
				}
				case ObjectManager.ObjectType.RailwayExpressTrain:
				{
					var parent = coll.transform.parent;
					if (parent != null)
					{
						for (var i = parent.childCount - 1; i >=0; --i)
						{
							var child = parent.GetChild(i);
							child.parent = null;
							
							(child.rigidbody as Rigidbody).isKinematic = false;
							StartCoroutine(DeactiveCoroutine((child as Transform).gameObject));
						}
					}
					
					ProcessHeavyCollision(coll.rigidbody, "Sounds/Crash/SFX_Crash_Car_3D");
					break;	
				}
				case ObjectManager.ObjectType.SnowplowCar:
				{
					var parent = coll.transform.parent;
					if (parent != null)
					{
						for (var i = parent.childCount - 1; i >=0; --i)
						{
							var child = parent.GetChild(i);
							child.parent = null;
							
							(child.rigidbody as Rigidbody).isKinematic = false;
							StartCoroutine(DeactiveCoroutine((child as Transform).gameObject));
						}
					}
					
					ProcessHeavyCollision(coll.rigidbody, "Sounds/Crash/SFX_Crash_Car_3D");
					break;	
				}
				//---------
			}
		}
	}
	
	void OnTriggerEnter (Collider coll)
	{
		// Triggers without an ObjectController are ignored.
		var objController = coll.GetComponent("ObjectController") as ObjectController;
		if (objController == null)
			return;
		
		var objType = objController.GetObjectType();
		switch (objType)
		{
			//-------------Interactable
			case	ObjectManager.ObjectType.Coin:
			{
				// On a normal run this adds 1 gold, or 3 when _isGadgetUse[3] is set. During boost
				// it adds 5 rush-time gold, or 15 with that entry set.
				if (PlayerController.GetSharedInstance().GetIsBoost() == false)
				{
					GameManager.GetSharedInstance().AddGold(CharacterInfoManager.GetSharedInstance()._isGadgetUse[3]? 3 : 1);
				}
				else
				{
					GameManager.GetSharedInstance().AddRushTimeGold(CharacterInfoManager.GetSharedInstance()._isGadgetUse[3]? 15 : 5);
				}
				// The next line advances the rotating index, with 2 wrapping to 0.
				AudioManager.GetSharedInstance().PlayAudioSource("Get Gold" + _coinSoundIndex);
				_coinSoundIndex = (_coinSoundIndex == 2)? 0 : _coinSoundIndex + 1;
				Destroy(coll.gameObject);			
				break;
			}
			
			case	ObjectManager.ObjectType.KingCoin:
			{
				// Outside boost, no AddGold call is made here; the pickup goes through the coin
				// effect and the gold UI effect with count 1 or 3 and a shown amount of 5 or 15.
				// During boost, 10 or 30 rush-time gold is added.
				if (PlayerController.GetSharedInstance().GetIsBoost() == false)
				{
					var pickUpCount = CharacterInfoManager.GetSharedInstance()._isGadgetUse[3]? 3 : 1;
					
					EffectManager.GetSharedInstance().PlayGetCoinsEffect(GameUIController.GetSharedInstance().GetUICenterPosition(), 5, pickUpCount, PlayerController.GetSharedInstance().GetIsBoost() == false, false);
					GameUIController.GetSharedInstance().PlayGetGoldUIEffect(CharacterInfoManager.GetSharedInstance()._isGadgetUse[3]? 15 : 5, 2.0f);
				}
				else
				{
					GameManager.GetSharedInstance().AddRushTimeGold(CharacterInfoManager.GetSharedInstance()._isGadgetUse[3]? 30 : 10);
				}	
					
				AudioManager.GetSharedInstance().PlayAudioSource("Get Gold" + _coinSoundIndex);
				_coinSoundIndex = (_coinSoundIndex == 2)? 0 : _coinSoundIndex + 1;
				
				Destroy(coll.gameObject);
				break;
			}

			case ObjectManager.ObjectType.CoinSack:
			{
				// The sack amount comes from the picked-up object's ObjectController;
				// GhostCoinSack below uses a fixed 30 instead.
				PlayerController.GetSharedInstance().GetCoinSack(objController.GetCoinSackAmount());
				PlayerController.GetSharedInstance().PlayGetBigGoldEffect();
				AudioManager.GetSharedInstance().PlayAudioSource("Get Gold" + _coinSoundIndex);
				_coinSoundIndex = (_coinSoundIndex == 2)? 0 : _coinSoundIndex + 1;
				
				Destroy(coll.gameObject);
				break;
			}

			case ObjectManager.ObjectType.GhostCoinSack:
			{
				PlayerController.GetSharedInstance().GetCoinSack(30);
				PlayerController.GetSharedInstance().PlayGetBigGoldEffect();
				AudioManager.GetSharedInstance().PlayAudioSource("Get Gold" + _coinSoundIndex);
				_coinSoundIndex = (_coinSoundIndex == 2)? 0 : _coinSoundIndex + 1;
				
				Destroy(coll.gameObject);
				break;
			}

			case	ObjectManager.ObjectType.Alphabet:
			{
				// Alphabet and BoostCharger pickups each add 0.25 to the booster gauge.
				PlayerController.GetSharedInstance().AddBoosterGauge(0.25f);
				Destroy(objController.gameObject);
				break;
			}
			case	ObjectManager.ObjectType.BoostCharger:
			{
				PlayerController.GetSharedInstance().AddBoosterGauge(0.25f);
				Destroy(objController.gameObject);
				break;	
			}
			
			case	ObjectManager.ObjectType.CollectionItem:
			{
				// Requires a CollectionItemController on the same object. The result of
				// PickUpCollectionItem is passed to the UI as isNew.
				var colletionItemType = (coll.GetComponent("CollectionItemController") as CollectionItemController).GetCollectionItemType();
				var isNew = ObjectManager.GetSharedInstance().PickUpCollectionItem(colletionItemType);
				CollectionUIController.GetSharedInstance().PlayGetCollectionAction(coll.transform.position, colletionItemType, isNew);
				
				GameUIController.GetSharedInstance().SetOnOffCollectionUI(true);
				
				PlayerController.GetSharedInstance().SetCheer(-1);
					
				Destroy(objController.gameObject);
				break;
			}
			//------------
		}
	}
	
	/// <summary>
	/// Must run before the truck does anything. It records the player transform, resets both flags,
	/// activates the object and places it at x 0, 10 units ahead of the player; LateUpdate then
	/// holds it 9.5 ahead at the player's x.
	/// </summary>
	public void SetFeverTruckStart ()
	{
		_playerTransform = PlayerController.GetSharedInstance().transform;	
		
		_isFeverTruckOn = true;
		_isTruckOut = false;
		
		gameObject.SetActive(true);
		
		var playerPos = _playerTransform.position;
		transform.position = new Vector3(0, 0, playerPos.z + 10);
		
		// Slow motion for the entrance. FeverTruckEntrance later hands the time scale to
		// TweenManager.TimeScaleEase with 0.3 and 1.0.
		Time.timeScale = 0.3f;
		
		animation.Play("show");
		CameraController.GetSharedInstance().SetCameraState(CameraController.CameraState.FeverTruckEntrance);
		AudioManager.GetSharedInstance().PlaySimpleSound("Sounds/Theme/SFX_STG1_Wheat_Truck_Horn_3D", 1.0f, false);
		
		// The game UI stays hidden during the entrance; the coroutine turns it back on.
		GameUIController.GetSharedInstance().SetOnOffGameUI(false, true);
		StartCoroutine(FeverTruckEntrance());
	}
	
	private IEnumerator FeverTruckEntrance ()
	{
		// This is a scaled wait, about 3.3 real seconds at time scale 0.3.
		yield return new WaitForSeconds(1.0f);

		CameraController.GetSharedInstance().SetCameraState(CameraController.CameraState.Run);
		TweenManager.GetSharedInstance().TimeScaleEase(TweenManager.EaseType.Linear, 0.3f, 1.0f, 0.3f);
		
		yield return new WaitForSeconds(0.5f);
		GameUIController.GetSharedInstance().SetOnOffGameUI(true, true);

		animation.CrossFade("idle_00");
		
		yield return new WaitForSeconds(0.5f);
		// The player boards only after the truck has settled into idle; the run animation follows
		// 0.6 scaled seconds later.
		PlayerController.GetSharedInstance().BoardingFeverTrailer();
		
		yield return new WaitForSeconds(0.6f);
		animation.CrossFade("run", 0.6f);		
	}
	
	
	public void GetOutFeverTruck ()
	{
		StartCoroutine(GetOutFeverTruckCoroutine());
	}

	/// <summary>
	/// The truck keeps following the player on z but holds its own x while the out animation plays.
	/// Deactivating the object also stops any coroutines still running on it, including pending
	/// DeactiveCoroutine calls.
	/// </summary>
	private IEnumerator GetOutFeverTruckCoroutine ()
	{
		_isTruckOut = true;
		animation.CrossFade("out", 0.1f);
		
		yield return new WaitForSeconds(3.5f);
		
		gameObject.SetActive(false);
	}
	
	public Transform GetTruckTransform ()
	{
		// Returns null if the nested Dummy001/Dummy002 child is missing from the prefab.
		return transform.Find("Dummy001/Dummy002");
	}
	
	public void SetTwist (float xValue, float yValue)
	{
		// Writes to the shared material, so every renderer using that material changes too. In the
		// editor the change persists in the material asset.
		var truckRenderer = transform.Find("Truck").renderer as Renderer;
		truckRenderer.sharedMaterial.SetFloat("_QOffset", xValue);
		truckRenderer.sharedMaterial.SetFloat("_yOffset", yValue);
	}
	
	void LateUpdate ()
	{
		// LateUpdate runs after the frame's Update calls, so the truck is placed using the
		// player's already-moved position.
		if (_isFeverTruckOn == true)
		{
			if (_isTruckOut == true)
			{
				transform.position = new Vector3(transform.position.x, 0, _playerTransform.position.z) + new Vector3(0, 0, 9.5f);
			}
			else
			{
				transform.position = new Vector3(_playerTransform.position.x, 0, _playerTransform.position.z) + new Vector3(0, 0, 9.5f);
			}
		}
		
	}
}
