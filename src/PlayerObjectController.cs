/*
 * Builds and drives the player's visible bike and rider. It loads a bike prefab by index and seats
 * a character on the bike's "Sheet" node. It also looks up the effect, collider and bone nodes,
 * and caches each distinct shared material for shader parameter updates. Callers then use the
 * public methods to play particles, animations and boost visuals. OnTriggerEnter turns contact
 * with track objects into calls on the PlayerController, GameManager, UI and audio singletons. On
 * a crash or fall, the character and bike are unparented and switched to rigidbody physics; Revive
 * puts them back under this transform and turns physics off. CreatePlayerObject must run before
 * any method that uses the cached nodes, because it assigns them all.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// 플레이어컨트롤 객체를 컨트롤 하는 클래스.
public class PlayerObjectController : MonoBehaviour
{
	/// 플레이어 오토바이 트랜스폼
	Transform _bikeTransform;
	/// 플레이어 캐릭터 트랜스폼
	Transform _characterTransform;
	
	/// 기관총 파티클
	ParticleSystem _leftGunFire, _rightGunFire;
	
	/// 터보 페러퓨넬 오브젝트
	GameObject _boosterObject;
	/// 좌측 엔진 부스터 오브젝트
	GameObject _leftBoostEngine;
	/// 우측 엔진 부스터 오브젝트
	GameObject _rightBoostEngine;
	/// 좌측 엔진 이펙트
	ParticleSystem _leftBoosterEffect;
	/// 우측 엔진 이펙트
	ParticleSystem _rightBoosterEffect;
	
	/// 피버 모드에서 대쉬하는 이펙트
	ParticleSystem _feverDashEffect;
	/// 피버 모드에서 대쉬하는 쇼크웨이브 이펙트
	GameObject _feverSonicBoomEffectObject;
	
	/// 떨어질 때의 경고 이펙트
	ParticleSystem _fallWarningEffect;
	
	/// 수갑 오브젝트
	GameObject _shacklesObject;
	
	/// <summary>
	/// Character bone transforms, found by fixed paths in CreatePlayerObject. Each one needs a
	/// collider and a rigidbody, because SetOnOffCharacterRagdoll and SetRagdollVelocity access
	/// both directly.
	/// </summary>
	Transform _root;
	Transform _leftHip;
	Transform _rightHip;
	Transform _leftCalf;
	Transform _rightCalf;
	Transform _spine;
	Transform _leftUpperArm;
	Transform _rightUpperArm;
	Transform _leftForeArm;
	Transform _rightForeArm;
	Transform _head;
	/// <summary>
	/// True while the character's rigidbodies are simulated. Update reads it, and turning ragdoll
	/// off clears it, so the lava sink step runs once per fall.
	/// </summary>
	bool _isRagdoll = false;
	
	/// <summary>
	/// On bike 5 these hold the nodes named LeftBoostEffect/RightBoostEffect. On every other bike
	/// they hold FrontBoostEffect/RearBoostEffect.
	/// </summary>
	ParticleSystem _frontBoostEffect, _rearBoostEffect;
	ParticleSystem _frontJetEffect, _rearJetEffect;
	
	ParticleSystem _getGoldParticle;
	ParticleSystem _getBigGoldParticle;
	ParticleSystem _getBoostParticle;
	/// <summary>
	/// Set when a timed boost effect is pending. StopBoostEffect stops the effect only if this is
	/// still true when its delay ends.
	/// </summary>
	bool _isBoostOff = false;

	/// <summary>
	/// The run collider is active while riding; the ragdoll collider is active only after a crash
	/// or fall. SetOnOffBikeRagdoll always sets them to opposite states.
	/// </summary>
	GameObject _runColliderNode;
	GameObject _ragdollColliderNode;

	Transform _seatTransform;
	/// <summary>
	/// Raycast origins for GetIsLavaTrackFloor; each wheel is probed at its centre and 0.7 units to
	/// either side.
	/// </summary>
	Transform _frontTireGroundingPoint;
	Transform _rearTireGroundingPoint;

	/// <summary>
	/// Index of the bike currently built. Value 5 turns on the jet, ground-effect and JetEffect
	/// branches, and values 4 and 5 turn on the tron calls.
	/// </summary>
	int _bikeIndex = 0;
	ParticleSystem _bikeGroundEffect;	// 바이크5 Ground 이펙트
	
	/// <summary>
	/// Every distinct shared material under this object. SetTwist and SetPlayerEmissionColor write
	/// to all of them.
	/// </summary>
	List<Material> _sharedMaterialList = new List<Material>();
	
	ParticleSystem _frontWheelDustParticle;
	ParticleSystem _rearWheelDustParticle;
	
	/// <summary>
	/// Cycles 0 → 1 → 2 → 0, so successive pickups play "Get Gold0", "Get Gold1", "Get Gold2", then
	/// "Get Gold0" again.
	/// </summary>
	int _coinSoundIndex = 0;
	float _fallCheckTime = 0f;
	
	void Start () 
	{
	
	}

	//플레이어에 트리거가 걸렸을 때
	void OnTriggerEnter (Collider coll) 
	{
		// Only colliders that carry an ObjectController are handled. Object types with no case
		// below pass through without effect.
		ObjectController objectController = coll.GetComponent<ObjectController>();
		if(objectController != null)
		{
			switch(objectController.GetObjectType())
			{
				case ObjectManager.ObjectType.Coin:	// 코인
					{
						// Outside boost, a coin adds 1 gold, or 3 when gadget slot 3 is in use.
						// During boost it adds 5, or 15, to rush-time gold instead.
						if(PlayerController.GetSharedInstance().GetIsBoost() == false)
						{
							GameManager.GetSharedInstance().AddGold(CharacterInfoManager.GetSharedInstance()._isGadgetUse[3]? 3 : 1);
						}
						else
						{
							GameManager.GetSharedInstance().AddRushTimeGold(CharacterInfoManager.GetSharedInstance()._isGadgetUse[3]? 15 : 5);
						}
						
						PlayGetGoldEffect();
					}
					// This runs for the Coin case after the braced block, so the sound plays in
					// both the boost and non-boost branches.
					AudioManager.GetSharedInstance().PlayAudioSource("Get Gold" + _coinSoundIndex);
					_coinSoundIndex = (_coinSoundIndex == 2)? 0 : (_coinSoundIndex + 1);

					// The pickup is destroyed so it cannot trigger a second time.
					Destroy(objectController.gameObject);
					break;
				
				case ObjectManager.ObjectType.KingCoin:	// 황금 코인
					// Outside boost, a king coin does not call AddGold here. Instead it passes a
					// count of 5 and the gadget multiplier (3 or 1) to the coin effect, starting
					// from the UI centre, and shows 15 or 5 on the gold UI for 2.0.
					if(PlayerController.GetSharedInstance().GetIsBoost() == false)
					{
						int mulValue = (CharacterInfoManager.GetSharedInstance()._isGadgetUse[3])? 3 : 1;
						EffectManager.GetSharedInstance().PlayGetCoinsEffect(GameUIController.GetSharedInstance().GetUICenterPosition(), 5, mulValue, PlayerController.GetSharedInstance().GetIsBoost() == false, false);
						GameUIController.GetSharedInstance().PlayGetGoldUIEffect((CharacterInfoManager.GetSharedInstance()._isGadgetUse[3])? 15 : 5, 2.0f);
					}
					else
					{
						GameManager.GetSharedInstance().AddRushTimeGold(CharacterInfoManager.GetSharedInstance()._isGadgetUse[3]? 15 : 5);
					}

					PlayGetBigGoldEffect();
						
					AudioManager.GetSharedInstance().PlayAudioSource("Get Gold" + _coinSoundIndex);
					_coinSoundIndex = (_coinSoundIndex == 2)? 0 : (_coinSoundIndex + 1);

					Destroy(objectController.gameObject);
					break;

				case ObjectManager.ObjectType.CoinSack:			// 코인 자루
				{
					// The sack's amount comes from the object itself. The ghost-town sack below
					// always passes a fixed 30.
					PlayerController.GetSharedInstance().GetCoinSack(objectController.GetCoinSackAmount());
					PlayGetBigGoldEffect();
						
					AudioManager.GetSharedInstance().PlayAudioSource("Get Gold" + _coinSoundIndex);
					_coinSoundIndex = (_coinSoundIndex == 2)? 0 : (_coinSoundIndex + 1);

					Destroy(objectController.gameObject);
					break;
				}

				case ObjectManager.ObjectType.GhostCoinSack:	// 유령마을 코인 자루
				{
					PlayerController.GetSharedInstance().GetCoinSack(30);
					PlayGetBigGoldEffect();
						
					AudioManager.GetSharedInstance().PlayAudioSource("Get Gold" + _coinSoundIndex);
					_coinSoundIndex = (_coinSoundIndex == 2)? 0 : (_coinSoundIndex + 1);

					Destroy(objectController.gameObject);
					break;
				}

				case ObjectManager.ObjectType.MysteryBox:
					// The item type is read from an ItemBubbleController on the same object before
					// the bubble is destroyed, so both components must be present.
					PlayerController.GetSharedInstance().GetMysteryBox(coll.GetComponent<ItemBubbleController>().GetItemType());
					Destroy(objectController.gameObject);
					break;
				
				case ObjectManager.ObjectType.WaterHazard:
					// Water and oil make the same slide call. Neither object is destroyed, so it
					// stays on the track.
					PlayerController.GetSharedInstance().SetSlideOnWaterHarard();
					break;
				
				case ObjectManager.ObjectType.Oil:
					PlayerController.GetSharedInstance().SetSlideOnWaterHarard();
					break;
				
				case ObjectManager.ObjectType.JumpingBoard:
				case ObjectManager.ObjectType.TrapJumpingBoard:
				case ObjectManager.ObjectType.ChallengeRoadFakeJumpingBoard:
					// A board only launches a running player, so touching one while jumping,
					// crashed or in another state does nothing. All three board types behave the
					// same here.
					if(PlayerController.GetSharedInstance().GetPlayerState() == PlayerController.PlayerState.Run)
					{
						PlayerController.GetSharedInstance().Jump(false);

						AudioManager.GetSharedInstance().PlayAudioSource("Jump Voice" + Random.Range(0, 3));

						// During a jump mission, each board jump counts as 1. In JungleForest and
						// ExpressRailway, jumps past z 4500 are not counted.
						if(GameUIController.GetSharedInstance().GetMissionType() == GameUIController.MissionType.JumpX10 || 
						   GameUIController.GetSharedInstance().GetMissionType() == GameUIController.MissionType.JumpX30)
						{
							BackgroundManager.BackgroundTheme curTheme = BackgroundManager.GetSharedInstance().GetBackgroundTheme();
							if(curTheme == BackgroundManager.BackgroundTheme.JungleForest || curTheme == BackgroundManager.BackgroundTheme.ExpressRailway)
							{
								if(PlayerController.GetSharedInstance().transform.position.z > 4500)
								{
									// 마무리 지점에서 처치 후 점프를 하면 99/03 에 버그가 나더라. 그래서 위치를 검사해준다.
								}
								else
								{
									GameUIController.GetSharedInstance().MissionSuccess(1);
								}
							}
							else
							{
								GameUIController.GetSharedInstance().MissionSuccess(1);
							}
						}
					
						CameraController.GetSharedInstance().SetCameraState(CameraController.CameraState.Jump);
					}
					
					break;
					
				case ObjectManager.ObjectType.Alphabet:
					// Each pickup adds a quarter to the booster gauge, so four pickups add 1.0 in
					// total. The object is destroyed after the gauge update.
					PlayerController.GetSharedInstance().AddBoosterGauge(1 / 4f);	// x0.5 초를 채워주는 타이밍이니, 1/4.
					AudioManager.GetSharedInstance().PlayAudioSource("Jump Voice" + Random.Range(0, 3));
					Destroy(objectController.gameObject);
					break;
				
				
				case ObjectManager.ObjectType.BoostCharger:
					PlayerController.GetSharedInstance().AddBoosterGauge(1 / 4f);	// x0.5 초를 채워주는 타이밍이니, 1/4.
					AudioManager.GetSharedInstance().PlayAudioSource("Jump Voice" + Random.Range(0, 3));
					Destroy(objectController.gameObject);
					break;

				case ObjectManager.ObjectType.LavaGeyser:	// 라바 트랙 용암
					// Hazards share one pattern: they act only on a running, vulnerable player,
					// take HP with a knockback vector, and apply a follow-up only if HP stays
					// above 0. Lava costs 10 HP, then gives 1.0 of invulnerability and a stumble.
					if(PlayerController.GetSharedInstance().GetIsUnbeatable() == false && PlayerController.GetSharedInstance().GetPlayerState() == PlayerController.PlayerState.Run)
					{
						PlayerController.GetSharedInstance().SetPlusMinusPlayerHp(-10, Util.GetVelocityVector3(new Vector3(0, 1.0f, 1.0f), PlayerController.GetSharedInstance().GetVelocity() * 0.5f), false);
						if(PlayerController.GetSharedInstance().GetPlayerHp() > 0)
						{
							PlayerController.GetSharedInstance().SetUnbeatable(1.0f, false);
							PlayerController.GetSharedInstance().SetStrumble();
						}
					}
					break;
					
				case ObjectManager.ObjectType.SnowVilleManhole:	// 눈 마을 맨홀
					// The manhole costs the same 10 HP. A survivor is instead thrown into a forced
					// jump, and the camera switches to its jump state.
					if(PlayerController.GetSharedInstance().GetIsUnbeatable() == false && PlayerController.GetSharedInstance().GetPlayerState() == PlayerController.PlayerState.Run)
					{
						PlayerController.GetSharedInstance().SetPlusMinusPlayerHp(-10, Util.GetVelocityVector3(new Vector3(0, 1.0f, 1.0f), PlayerController.GetSharedInstance().GetVelocity() * 0.5f), false);
						if(PlayerController.GetSharedInstance().GetPlayerHp() > 0)
						{
							PlayerController.GetSharedInstance().SetUnbeatable(1.0f, false);
							PlayerController.GetSharedInstance().Jump(true);
							CameraController.GetSharedInstance().SetCameraState(CameraController.CameraState.Jump);
						}
					}
					break;
					
				case ObjectManager.ObjectType.StoneHeadFlameThrower:
					if(PlayerController.GetSharedInstance().GetIsUnbeatable() == false && PlayerController.GetSharedInstance().GetPlayerState() == PlayerController.PlayerState.Run)
					{
						// The flamethrower costs 20 HP. The flame effect plays whether or not the
						// player survives, but burning is applied only to a survivor.
						PlayerController.GetSharedInstance().SetPlusMinusPlayerHp(-20, Util.GetVelocityVector3(new Vector3(0, 1.0f, 5.0f), PlayerController.GetSharedInstance().GetVelocity() * 0.3f), true);
						EffectManager.GetSharedInstance().PlayCharacterFlameEffect();
						if(PlayerController.GetSharedInstance().GetPlayerHp() > 0)
						{
							PlayerController.GetSharedInstance().SetBurn();
						}
					}
					break;
					
				case ObjectManager.ObjectType.GhostFlameRing:	// 유령 마을 불꽃 링
					// Unlike the other hazards, the ring checks only invulnerability and not the
					// Run state, so it also hits a jumping player. It costs 30 HP and shakes the
					// camera by 0.3 on each axis for 0.3.
					if(PlayerController.GetSharedInstance().GetIsUnbeatable() == false)
					{
						PlayerController.GetSharedInstance().SetPlusMinusPlayerHp(-30, Util.GetVelocityVector3(new Vector3(0, 1.0f, 5.0f), PlayerController.GetSharedInstance().GetVelocity() * 0.5f), true);
						EffectManager.GetSharedInstance().PlayCharacterFlameEffect();
						CameraController.GetSharedInstance().CameraShakeOn(new Vector3(0.3f, 0.3f, 0.3f), 0.3f);
						
						if(PlayerController.GetSharedInstance().GetPlayerHp() > 0)
						{
							PlayerController.GetSharedInstance().SetBurn();
						}
					}

					break;

				case ObjectManager.ObjectType.BreakPumpkin:		// 유령 마을 부서지는 호박박스
					if(PlayerController.GetSharedInstance().GetIsUnbeatable() == false && PlayerController.GetSharedInstance().GetPlayerState() == PlayerController.PlayerState.Run)
					{
						// The pumpkin costs 30 HP; a survivor is set spinning.
						PlayerController.GetSharedInstance().SetPlusMinusPlayerHp(-30, Util.GetVelocityVector3(new Vector3(0, 1.0f, 5.0f), PlayerController.GetSharedInstance().GetVelocity() * 0.5f), false);

						if(PlayerController.GetSharedInstance().GetPlayerHp() > 0)
						{
							PlayerController.GetSharedInstance().SetSpin(true);
						}
					}

					break;
				
				case ObjectManager.ObjectType.CursePool:		// 유령 마을 저주의 함정
					
					// Curses a running, vulnerable player. The pool is not destroyed.
					if(PlayerController.GetSharedInstance().GetIsUnbeatable() == false && PlayerController.GetSharedInstance().GetPlayerState() == PlayerController.PlayerState.Run && PlayerController.GetSharedInstance().GetPlayerState() != PlayerController.PlayerState.Crashed)
					{
						PlayerController.GetSharedInstance().GetCurse(3.0f);
					}
					break;
				
				
				case ObjectManager.ObjectType.CollectionItem:	// 수집 요소
				{
					CollectionItemController.CollectionItemType type = coll.GetComponent<CollectionItemController>().GetCollectionItemType();
					
					// PickUpCollectionItem's result tells the UI whether this item is new, and the
					// UI animation starts from the item's world position.
					bool isGetNewCollectionItem = ObjectManager.GetSharedInstance().PickUpCollectionItem(type);
					CollectionUIController.GetSharedInstance().PlayGetCollectionAction(coll.transform.position, type, isGetNewCollectionItem);

					GameUIController.GetSharedInstance().SetOnOffCollectionUI(true);
					
					PlayerController.GetSharedInstance().SetCheer(-1);
					
					Destroy(objectController.gameObject);
					break;
				}
			}			
		}
	}

// ==================================================================================== //
// custom method.
// ==================================================================================== //
	
	public void CreatePlayerObject(int bikeIndex)
	{
		// On a rebuild, the character is detached first so that destroying the old bike does not
		// destroy it; the same character is then reused.
		if(_bikeTransform != null)
		{
			_characterTransform.parent = null;
			Destroy(_bikeTransform.gameObject);
		}
		
		_bikeIndex = bikeIndex;
		// The prefab path is built from the index: bikeIndex 2 loads "Prefab/Bike/Bike_2". The
		// bike is placed at this transform's origin with no rotation.
		GameObject obj = (GameObject)Instantiate(Resources.Load("Prefab/Bike/Bike_" + bikeIndex));
		obj.name = "Bike";
		obj.transform.parent = transform;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localRotation = Quaternion.identity;
		obj.AddComponent<BikeCollisionController>();
		
		// Indices at or above Constants._bikeCount skip the colour texture step.
		if(bikeIndex < Constants._bikeCount)
		{
			obj.GetComponent<BikeColorController>().SetBikeTexture(GameDataManager.GetBikeColorSelectedIndex(bikeIndex));
		}
		_bikeTransform = obj.transform;
		
		// The character is instantiated only on the first call; later calls just reparent it onto
		// the new bike.
		if(_characterTransform == null)
		{
			GameObject characterObj = null;
			characterObj = (GameObject)Instantiate(Resources.Load("Prefab/Character/Amanda"));	// 초기화작업을 Awake에서 하고 있으니까, 셋팅을 이 다음에 해야 한다.
			characterObj.name = "Character";
			_characterTransform = characterObj.transform;
		}
		// The character sits at the zero offset of the "Sheet" node, which is also cached below as
		// _seatTransform and is the node Revive reuses.
		_characterTransform.parent = _bikeTransform.Find("Sheet");
		_characterTransform.localPosition = Vector3.zero;
		_characterTransform.localRotation = Quaternion.identity;
		_characterTransform.gameObject.AddComponent<PlayerAnimationController>().AddPlayerCharacterAnimation(_bikeIndex);		// 재생하는 애니가 Interpolation 밖으로 나가는 경우가 있었다. 동기화 안 된 경우.
		
		// The two engine children are the objects that SkyBoosterOnCoroutine slides into place.
		_boosterObject		= _bikeTransform.Find("Sheet/Booster01").gameObject;
		_leftBoostEngine	= _bikeTransform.Find("Sheet/Booster01/Booster01").gameObject;
		_rightBoostEngine	= _bikeTransform.Find("Sheet/Booster01/Booster02").gameObject;
		_leftBoosterEffect	= _leftBoostEngine.transform.Find("BoosterEffect").GetComponent<ParticleSystem>();
		_rightBoosterEffect = _rightBoostEngine.transform.Find("BoosterEffect").GetComponent<ParticleSystem>();
		
		// The fever effect is placed 0.7 up and 2.7 forward of this transform, tilted 13 degrees
		// about x.
		_feverSonicBoomEffectObject = (GameObject)Instantiate(Resources.Load("Prefab/Effect/FeverEffect"));
		_feverSonicBoomEffectObject.transform.parent = transform;
		_feverSonicBoomEffectObject.transform.localPosition = new Vector3(0, 0.7f, 2.7f);
		_feverSonicBoomEffectObject.transform.localScale = Vector3.one;
		
		_feverSonicBoomEffectObject.transform.localRotation = Quaternion.Euler(13, 0, 0);
		
		GameObject feverDashEffect = (GameObject)Instantiate(Resources.Load("Prefab/Effect/FX_Booster"));
		_feverDashEffect = feverDashEffect.GetComponent<ParticleSystem>();
		_feverDashEffect.transform.parent = _bikeTransform;	// 파버 모드일 때, 이펙트가 Pool 이었는데. Pool 에서 유저에게 쏘는 이펙트.
		
		// The warning effect starts 2.3 up. SetOnOffFallWarningEffect later moves it 0.7 to either
		// side at height 2.0.
		GameObject fallWarningEffect = (GameObject)Instantiate(Resources.Load("Prefab/Effect/FallWarningEffect"));
		fallWarningEffect.transform.parent = transform;
		fallWarningEffect.transform.localPosition = new Vector3(0, 2.3f, 0);
		_fallWarningEffect = fallWarningEffect.GetComponent<ParticleSystem>();
		
		// The small coin burst is parented to the character 0.4 above it, so it follows the rider.
		obj = (GameObject)Instantiate(Resources.Load("Prefab/Effect/FX_Coin_Small"));
		obj.transform.parent = _characterTransform;
		obj.transform.position = _characterTransform.position + new Vector3(0, 0.4f, 0);
		_getGoldParticle = obj.GetComponent<ParticleSystem>();
		
		_shacklesObject = _bikeTransform.Find("Sheet/Shackles").gameObject;

		_seatTransform = _bikeTransform.Find("Sheet");
		
		_frontWheelDustParticle = _bikeTransform.Find("Dust_Front").GetComponent<ParticleSystem>();
		_rearWheelDustParticle 	= _bikeTransform.Find("Dust_Rear").GetComponent<ParticleSystem>();

		// These two points are the raycast origins used by GetIsLavaTrackFloor.
		_frontTireGroundingPoint = Util.SearchHierarchyForNode(_bikeTransform, "Front_Friction_Point");
		_rearTireGroundingPoint = Util.SearchHierarchyForNode(_bikeTransform, "Back_Friction_Point");

		// Lower bones are found relative to bones found earlier (calves under hips, arms and head
		// under spine). If a path does not match, Find returns null, and the ragdoll methods would
		// then throw on that bone.
		_root 			= _characterTransform.Find("Bip001/Bip001 Pelvis");
		_leftHip 		= _characterTransform.Find("Bip001/Bip001 Pelvis/Bip001 L Thigh");
		_rightHip 		= _characterTransform.Find("Bip001/Bip001 Pelvis/Bip001 R Thigh");
		_leftCalf 		= _leftHip.Find("Bip001 L Calf");
		_rightCalf 		= _rightHip.Find("Bip001 R Calf");
		_spine 			= _characterTransform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1");
		_leftUpperArm 	= _spine.Find("Bip001 Neck/Bip001 L Clavicle/Bip001 L UpperArm");
		_rightUpperArm 	= _spine.Find("Bip001 Neck/Bip001 R Clavicle/Bip001 R UpperArm");
		_leftForeArm 	= _leftUpperArm.Find("Bip001 L Forearm");
		_rightForeArm 	= _rightUpperArm.Find("Bip001 R Forearm");
		_head 			= _spine.Find("Bip001 Neck/Bip001 Head");

		// Bike 5 starts its jet effects now and keeps them playing. It also gets its own ground
		// effect, which exists for no other bike.
		if(bikeIndex == 5)	// 점프 제트 바이크
		{
			_frontBoostEffect 	= Util.SearchHierarchyForNode(_bikeTransform, "LeftBoostEffect").GetComponent<ParticleSystem>();
			_rearBoostEffect 	= Util.SearchHierarchyForNode(_bikeTransform, "RightBoostEffect").GetComponent<ParticleSystem>();

			_frontJetEffect 	= Util.SearchHierarchyForNode(_bikeTransform, "LeftJetEffect").GetComponent<ParticleSystem>();
			_rearJetEffect 		= Util.SearchHierarchyForNode(_bikeTransform, "RightJetEffect").GetComponent<ParticleSystem>();
			
			_frontJetEffect.Play();
			_rearJetEffect.Play();
			
			// 바이크 5 번 바퀴 Ground Effect
			GameObject groundEffectObj = (GameObject)Instantiate((Resources.Load("Prefab/Effect/Bike5_GroundEffect")));
			groundEffectObj.transform.parent = transform;
			_bikeGroundEffect = groundEffectObj.GetComponent<ParticleSystem>();
		}
		else
		{
			// 좌우 부스터 이펙트에 캐릭터 주변 이펙트(애프턴 이펙트)만 킨 것과 같다.
			_frontBoostEffect 	= Util.SearchHierarchyForNode(_bikeTransform, "FrontBoostEffect").GetComponent<ParticleSystem>();
			_rearBoostEffect 	= Util.SearchHierarchyForNode(_bikeTransform, "RearBoostEffect").GetComponent<ParticleSystem>();
		}

		// The ragdoll collider starts disabled, so only the run collider touches the world until a
		// crash or fall.
		_runColliderNode 		= _bikeTransform.Find("Parent_Bone/Parent_Point/Body_Bone/RunColliderNode").gameObject;
		_ragdollColliderNode 	= _bikeTransform.Find("Parent_Bone/Parent_Point/Body_Bone/RagdollColliderNode").gameObject;
		_ragdollColliderNode.collider.enabled = false;
	
		_characterTransform.GetComponent<CharacterColorController>().SetCharacterColor(bikeIndex, GameDataManager.GetBikeColorSelectedIndex(bikeIndex));

		obj = (GameObject)Instantiate(Resources.Load("Prefab/Effect/FX_Coin_Big"));
		obj.transform.parent = _characterTransform;
		obj.transform.position = _characterTransform.position + new Vector3(0, 0.3f, 0);
		obj.name = "GetCoinEffect";
		_getBigGoldParticle = obj.GetComponent<ParticleSystem>();
		
		obj = (GameObject)Instantiate(Resources.Load("Prefab/Effect/BoostGetEffect"));
		obj.transform.parent = _spine;
		obj.transform.localPosition = Vector3.zero;
		_getBoostParticle = obj.GetComponent<ParticleSystem>();
		
		// Gathers materials from every renderer under this transform, including the character and
		// the effects just created. The Contains check keeps each material once, even across
		// repeated calls.
		Renderer[] rendererList = transform.GetComponentsInChildren<Renderer>();
		foreach(Renderer renderer in rendererList)
		{
			foreach(Material material in renderer.sharedMaterials)	// sharedMaterial 일 때는 sharedMaterials 로 하자. 재질색 shader 가 검은색으로 나온다.
			{
				if(_sharedMaterialList.Contains(material) == false)
				{
					_sharedMaterialList.Add(material);
				}
			}
		}
		
		// On bike 5, the JetEffect children stay hidden until SetOnOffBoostEffect(true) shows
		// them.
		if(_bikeIndex == 5)
		{
			_frontBoostEffect.transform.Find("JetEffect").gameObject.SetActive(false);
			_rearBoostEffect.transform.Find("JetEffect").gameObject.SetActive(false);
		}
		
		// The shackles and the sky booster start hidden and are shown only through their setters.
		_shacklesObject.SetActive(false);
		_boosterObject.SetActive(false);
		
		// Newly gathered materials get GameManager's current twist values and a black _Color.
		SetTwist(GameManager.GetSharedInstance().GetTwistValue(), GameManager.GetSharedInstance().GetTwistYValue());
		
		SetPlayerEmissionColor(Color.black);
	}
	
	public void SetOnOffFeverSonicBoomEffect(bool isOn)
	{
		// Both fever effects always start and stop together.
		if(isOn)
		{
			_feverSonicBoomEffectObject.particleSystem.Play();
			_feverDashEffect.Play();
		}
		else
		{
			_feverSonicBoomEffectObject.particleSystem.Stop();
			_feverDashEffect.Stop();
		}
	}
	
	public void PlayGetGoldEffect()
	{
		_getGoldParticle.Play();
	}
	
	/// <summary>
	/// 획득한 황금 코인 이펙트를 플레이한다.
	/// </summary>
	public void PlayGetBigGoldEffect()
	{
		_getBigGoldParticle.Play();
	}

	/// <summary>
	/// 획득한 부스터 이펙트를 플레이한다.
	/// </summary>
	public void PlayGetBoostEffect()
	{
		_getBoostParticle.Play();
	}

	/// <summary>
	/// 부스트 효과를 킨다.
	/// </summary>
	public void SetOnOffBoostEffect(bool isOn, float duration = 0f)
	{
		// Turning on plays both boost effects, and on bike 5 also shows their JetEffect children.
		// A positive duration schedules StopBoostEffect. A duration of 0 clears _isBoostOff, so an
		// earlier timed call will not stop the effect: for example, calling (true, 2) and then
		// (true) within 2 seconds leaves it running.
		if(isOn)
		{
			if(_bikeIndex == 5)
			{
				_frontBoostEffect.transform.Find("JetEffect").gameObject.SetActive(true);
				_rearBoostEffect.transform.Find("JetEffect").gameObject.SetActive(true);
			}
			
			_frontBoostEffect.Play();
			_rearBoostEffect.Play();
			
			if(duration  > 0)
			{
				_isBoostOff = true;
				StartCoroutine(StopBoostEffect(duration));
			}
			else
			{
				_isBoostOff = false;
			}
		}
		else
		{
			if(_bikeIndex == 5)
			{
				_frontBoostEffect.transform.Find("JetEffect").gameObject.SetActive(false);
				_rearBoostEffect.transform.Find("JetEffect").gameObject.SetActive(false);
			}
			
			_frontBoostEffect.Stop();
			_rearBoostEffect.Stop();
		}
	}

	/// <summary>
	/// After the delay, the effect is stopped only if _isBoostOff is still set; a later untimed
	/// call clears the flag and cancels the stop.
	/// </summary>
	IEnumerator StopBoostEffect(float delay)
	{
		yield return new WaitForSeconds(delay);
		if(_isBoostOff)	// 중간에 리스폰 기다리느라 즉사하면 Update에서 지운다.
		{
			if(_bikeIndex == 5)
			{
				_frontBoostEffect.transform.Find("JetEffect").gameObject.SetActive(false);
				_rearBoostEffect.transform.Find("JetEffect").gameObject.SetActive(false);
			}

			_frontBoostEffect.Stop();
			_rearBoostEffect.Stop();
			_isBoostOff = false;
		}
	}
	
	public void SetOnTronEffectCycle()
	{
		// Only bikes 4 and 5 call the TronEffectController on their "Body_0" node; on any other
		// bike this method does nothing.
		if(_bikeIndex == 5 || _bikeIndex == 4)	// 치타가 만일 트론이면 4번 바이크도 트론화 한다.
		{
			_bikeTransform.Find("Body_0").GetComponent<TronEffectController>().SetOnTronEffectCycle(3.0f, 0.1f, 2.0f);
		}
	}
	
	public void SetOnTronEffect(float tronEffectPower)
	{
		if(_bikeIndex == 5 || _bikeIndex == 4)	// 치타가 만일 트론이면 4번 바이크도 트론화 한다.
		{
			_bikeTransform.Find("Body_0").GetComponent<TronEffectController>().SetOnTronEffect(tronEffectPower);
		}
	}
	
	public void SetOffTronEffect()
	{
		if(_bikeIndex == 5 || _bikeIndex == 4)	// 치타가 만일 트론이면 4번 바이크도 트론화 한다.
		{
			_bikeTransform.Find("Body_0").GetComponent<TronEffectController>().SetOffTronEffect(false);
		}
	}
	
	/// <summary>
	/// Plays the same clip name on both bike and character, so both Animation components must
	/// contain a clip with that name.
	/// </summary>
	public void PlayAnimation(string aniName)
	{
		_bikeTransform.animation.Play(aniName);
		_characterTransform.animation.Play(aniName);
	}
	
	public void CrossfadeAnimation(string aniName, float fadeLength)
	{
		_bikeTransform.animation.CrossFade(aniName, fadeLength);
		_characterTransform.animation.CrossFade(aniName, fadeLength);
	}
	
	public void CrossfadeAnimationOnlyCharacter(string aniName, float fadeLength)
	{
		_characterTransform.animation.CrossFade(aniName, fadeLength);
	}
	
	public void CrossfadeAnimationOnlyBike(string aniName, float fadeLength)
	{
		_bikeTransform.animation.CrossFade(aniName, fadeLength);
	}
	
	/// <summary>
	/// Use this overload when the bike and character clips have different names; both fades share
	/// one length.
	/// </summary>
	public void CrossfadeAnimation(string characterAniName, string bikeAniName, float fadeLength)
	{
		_bikeTransform.animation.CrossFade(bikeAniName, fadeLength);
		_characterTransform.animation.CrossFade(characterAniName, fadeLength);
	}

	/// <summary>
	/// Also called when ragdoll is switched, so the animation no longer drives the bones while
	/// rigidbodies do.
	/// </summary>
	public void StopAnimation()
	{
		_bikeTransform.animation.Stop();
		_characterTransform.animation.Stop();
	}
	
	/// <returns>The bike transform.</returns>
	public Transform GetBikeTransform()
	{
		return _bikeTransform;
	}
	
	public Transform GetBikeSeatTransform()
	{
		return _seatTransform;
	}
	
	public Transform GetCharacterRootTransform()
	{
		return _root;
	}

	public void SetWheelDustColor(BackgroundManager.BackgroundTheme theme)
	{
		// Most themes use the same brown (0.647, 0.514, 0.29). JungleForest uses 158/255, 149/255,
		// 134/255, about (0.62, 0.58, 0.53), and SnowStorm uses white. Themes with no case keep
		// the previous colour.
		switch(theme)
		{
			case BackgroundManager.BackgroundTheme.WheatField:					// 밀밭 (파란색)

				_frontWheelDustParticle.startColor	= new Color(0.647f, 0.514f, 0.29f, 1);
				_rearWheelDustParticle.startColor	= new Color(0.647f, 0.514f, 0.29f, 1);
				break;

			case BackgroundManager.BackgroundTheme.JungleForest:				// 정글 (빨간색)

				_frontWheelDustParticle.startColor	= new Color(158 / 255f, 149 / 255f, 134 / 255f, 1);
				_rearWheelDustParticle.startColor	= new Color(158 / 255f, 149 / 255f, 134 / 255f, 1);
				break;

			case BackgroundManager.BackgroundTheme.ExpressRailway:				// 급행 철도 (보라색)

				_frontWheelDustParticle.startColor	= new Color(0.647f, 0.514f, 0.29f, 1);
				_rearWheelDustParticle.startColor	= new Color(0.647f, 0.514f, 0.29f, 1);
				break;

			case BackgroundManager.BackgroundTheme.VolcanoTunnel:				// 화산터널 (주황색)

				_frontWheelDustParticle.startColor	= new Color(0.647f, 0.514f, 0.29f, 1);
				_rearWheelDustParticle.startColor	= new Color(0.647f, 0.514f, 0.29f, 1);
				break;

			case BackgroundManager.BackgroundTheme.SnowStorm:					// 눈마을 (하늘색)

				_frontWheelDustParticle.startColor	= new Color(1, 1, 1, 1);
				_rearWheelDustParticle.startColor	= new Color(1, 1, 1, 1);
				break;

			case BackgroundManager.BackgroundTheme.HalloweenFestival:			// 유령마을 (갈색계열)

				_frontWheelDustParticle.startColor	= new Color(0.647f, 0.514f, 0.29f, 1);
				_rearWheelDustParticle.startColor	= new Color(0.647f, 0.514f, 0.29f, 1);
				break;
				
			case BackgroundManager.BackgroundTheme.ChallengeRoad:				// 도전의 길 (크림빨)
			{
				_frontWheelDustParticle.startColor	= new Color(0.647f, 0.514f, 0.29f, 1);
				_rearWheelDustParticle.startColor	= new Color(0.647f, 0.514f, 0.29f, 1);
				break;
			}
		}
	}

	public void SetOnOffWheelDust(bool isFrontOn, bool isRearOn)
	{
		// Front and rear dust are switched independently, so one wheel can raise dust while the
		// other does not.
		if(isFrontOn)
		{
			_frontWheelDustParticle.Play();
		}
		else
		{
			_frontWheelDustParticle.Stop();
		}

		if(isRearOn)
		{
			_rearWheelDustParticle.Play();	
		}
		else
		{
			_rearWheelDustParticle.Stop();	
		}
	}
	
	public void SkyBoosterOn()
	{
		StartCoroutine(SkyBoosterOnCoroutine());
	}
	
	IEnumerator SkyBoosterOnCoroutine()
	{
		// The engines slide in from x -10 and x +10 to their rest positions over 0.2. The wait
		// matches that time, so the flames start only once the engines are in place.
		_boosterObject.SetActive(true);
		TweenManager.GetSharedInstance().PositionEase(_leftBoostEngine.gameObject, 
													TweenManager.EaseType.Linear,
													new Vector3(-10, 0, 0), 
													Vector3.zero,
													0.2f, 
													true,
													false,
													null, null);
		TweenManager.GetSharedInstance().PositionEase(_rightBoostEngine.gameObject, 
													TweenManager.EaseType.Linear,
													new Vector3(10, 0, 0), 
													Vector3.zero,
													0.2f, 
													true,
													false,
													null, null);
		yield return new WaitForSeconds(0.2f);
		_leftBoosterEffect.Play();
		_rightBoosterEffect.Play();
	}
	
	public void SkyBoosterOff()
	{
		// Stops at once, with no reverse tween.
		_leftBoosterEffect.Stop();
		_rightBoosterEffect.Stop();
		_boosterObject.SetActive(false);
	}
	
	/// <param name="isOn">If set to <c>true</c> is on.</param>
	public void SetOnOffShackles(bool isOn)
	{
		_shacklesObject.SetActive(isOn);
	}
	
	/// <param name="isOn">If set to <c>true</c> is on.</param>
	public void SetOnOffBike5GroundEffect(bool isOn)
	{
		// Only bike 5 has a ground effect; on any other bike the field was never set, so the call
		// does nothing.
		if(_bikeIndex == 5)	// 바이크 5 번의 경우
		{
			if(isOn)
			{
				_bikeGroundEffect.Play();
			}
			else
			{
				_bikeGroundEffect.Stop();
			}
		}
	}
	
	// 캐릭터의 강체 스위치
	void SetOnOffCharacterRagdoll(bool isOn)
	{
		// Turning ragdoll on enables each bone collider and makes each rigidbody non-kinematic, so
		// physics moves the bones. Turning it off makes them kinematic again so animation can
		// drive them. Only the root gets interpolation.
		_isRagdoll = isOn;
		StopAnimation();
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
		
		_root.rigidbody.interpolation = isOn? RigidbodyInterpolation.Interpolate : RigidbodyInterpolation.None;
	}
	
	// 바이크의 강체 스위치
	void SetOnOffBikeRagdoll(bool isOn)
	{
		// While ragdoll is on, the bike falls under gravity with no constraints. While it is off,
		// FreezeAll keeps it from moving on its own under the parent.
		_runColliderNode.collider.enabled 		= !isOn;
		_ragdollColliderNode.collider.enabled 	= isOn;

		_bikeTransform.rigidbody.interpolation	= isOn? RigidbodyInterpolation.Interpolate : RigidbodyInterpolation.None;
		_bikeTransform.rigidbody.useGravity		= isOn;
		_bikeTransform.rigidbody.constraints = !isOn? RigidbodyConstraints.FreezeAll : RigidbodyConstraints.None;
	}
	
	// 강체의 속도 셋팅
	void SetRagdollVelocity(Vector3 vel)
	{
		// Every bone gets the same velocity, so the body leaves as one piece instead of
		// stretching.
		_root.rigidbody.velocity		= vel;
		_leftHip.rigidbody.velocity 	= vel;
		_rightHip.rigidbody.velocity 	= vel;
		_leftCalf.rigidbody.velocity 	= vel;
		_rightCalf.rigidbody.velocity 	= vel;
		_spine.rigidbody.velocity 		= vel;
		_leftUpperArm.rigidbody.velocity 	= vel;
		_rightUpperArm.rigidbody.velocity 	= vel;
		_leftForeArm.rigidbody.velocity 	= vel;
		_rightForeArm.rigidbody.velocity 	= vel;
		_head.rigidbody.velocity 		= vel;
	}
	
	/// <param name="isOn">If set to <c>true</c> is on.</param>
	public void SetOnOffRunCollider(bool isOn)
	{
		_runColliderNode.collider.enabled = isOn;
	}
	
	public void SetCrash(Vector3 flyingVelocity)
	{
		// Swaps the rider's normal mesh for the crash mesh.
		_characterTransform.Find("Body_0_2").GetComponent<SkinnedMeshRenderer>().enabled = false;
		_characterTransform.Find("Body_CommonDie").GetComponent<SkinnedMeshRenderer>().enabled = true;
		
		// Physics is switched on before the velocities are set, because kinematic rigidbodies are
		// not moved by velocity.
		SetOnOffCharacterRagdoll(true);
		SetOnOffBikeRagdoll(true);

		_characterTransform.parent	= null;
		_bikeTransform.parent 		= null;

		SetRagdollVelocity(flyingVelocity);
		_bikeTransform.rigidbody.velocity = flyingVelocity;
	}
	
	public void SetFall(Vector3 flyingVelocity)
	{
		SetOnOffBikeRagdoll(true);
		_bikeTransform.parent = null;
		
		// On a fall while not jumping, the bike flies first and the rider follows after 0.4
		// (FallCoroutine). On a fall during a jump, both detach at once. For example, at speed 20
		// the bike gets (0, -8, 14) and the rider gets 0.9 of that, (0, -7.2, 12.6).
		if(PlayerController.GetSharedInstance().GetPlayerState() != PlayerController.PlayerState.Jump)
		{
			_bikeTransform.rigidbody.velocity = flyingVelocity;

			StartCoroutine(FallCoroutine());
		}
		else
		{
			SetOnOffCharacterRagdoll(true);
			_characterTransform.parent	= null;
			
			_bikeTransform.rigidbody.velocity = new Vector3(0, -8.0f, PlayerController.GetSharedInstance().GetVelocity() * 0.7f);
			SetRagdollVelocity(_bikeTransform.rigidbody.velocity * 0.9f);
		}
	}
	
	IEnumerator FallCoroutine()
	{
		// The rider takes the bike's velocity at that moment times 1.1: a bike moving at (0, -5,
		// 10) gives the bones (0, -5.5, 11).
		yield return new WaitForSeconds(0.4f);
		SetOnOffCharacterRagdoll(true);
		_characterTransform.parent	= null;
		
		SetRagdollVelocity(_bikeTransform.rigidbody.velocity * 1.1f);
	}
	
	public void Revive()
	{
		// The respawn z comes from the ragdoll root, and x and y reset to 0. In VolcanoTunnel, a
		// root between 4000 and 4500 (exclusive) is pulled back to 3900; for example, 4200 becomes
		// 3900 and 4600 stays 4600. Other themes always use the root's z.
		if(BackgroundManager.GetSharedInstance().GetBackgroundTheme() == BackgroundManager.BackgroundTheme.VolcanoTunnel)
		{
			if(_root.position.z > 4000)
			{
				if(_root.position.z < 4500)
				{
					// 4000 ~ 4500 의 경우엔 굳이 바닥을 움직여줘야 한다. 왜냐면 중간에 만일 떨어지면 컨트롤이 안 되니까.
					transform.position = new Vector3(0, 0, 3900);
				}
				else
				{
					transform.position = new Vector3(0, 0, _root.position.z);
				}
			}
			else
			{
				transform.position = new Vector3(0, 0, _root.position.z);	// 이 경우는 마봉 맵의, 4000 이전일 경우.
			}
		}
		else
		{
			transform.position = new Vector3(0, 0, _root.position.z);
		}
		
		// Reparenting happens before physics is turned off and local poses are zeroed, so the
		// zeroed offsets are relative to the restored parents.
		_bikeTransform.parent = transform;
		_characterTransform.parent = _bikeTransform.Find("Sheet");
		SetOnOffCharacterRagdoll (false);
		SetOnOffBikeRagdoll (false);
		PlayAnimation(Constants._aniNameRun);
		_characterTransform.localPosition = Vector3.zero;
		_characterTransform.localRotation = Quaternion.identity;
		_bikeTransform.localPosition = Vector3.zero;
		_bikeTransform.localRotation = Quaternion.identity;

		// Restores the normal mesh and hides the crash mesh, reversing SetCrash.
		_characterTransform.Find("Body_0_2").GetComponent<SkinnedMeshRenderer>().enabled = true;
		_characterTransform.Find("Body_CommonDie").GetComponent<SkinnedMeshRenderer>().enabled = false;
	}
	
	public void SetTwist(float xValue, float yValue)
	{
		// These are shared materials, so any renderer elsewhere that uses the same material
		// changes as well.
		foreach(Material material in _sharedMaterialList)
		{
			material.SetFloat("_QOffset", xValue);
			material.SetFloat("_yOffset", yValue);
		}
	}
	
	public void SetPlayerEmissionColor(Color emissionColor)
	{
		foreach(Material material in _sharedMaterialList)
		{
			material.SetColor("_Color", emissionColor);
		}
	}
	
	/// <summary>
	/// 라이브트랙 배경의 바닥에서 용암이 차오르기 시작할 때 플레이어가 바닥을 밟고 있는지 Ray를 쏴서 체크한다.
	/// </summary>
	/// <returns>The is lava track floor.</returns>
	public OnFloorState GetIsLavaTrackFloor()
	{
		// Past z 4400, before z 150, or when not running, this returns OnFloor without any
		// raycasts.
		if(transform.position.z > 4400 || transform.position.z < 150 || PlayerController.GetSharedInstance().GetPlayerState() != PlayerController.PlayerState.Run)
		{
			return OnFloorState.OnFloor;
		}
		else
		{
			Vector3 tireRaycastPosition = Vector3.zero; 
			
			// 뒷바퀴
			tireRaycastPosition = _rearTireGroundingPoint.position + new Vector3(0, 0.5f, 0);
			bool rearTireIsOnFloor = Physics.Raycast(tireRaycastPosition, -Vector3.up, 2.0f);
			bool rearTireLeftIsOnFloor = Physics.Raycast(tireRaycastPosition + new Vector3(-0.7f, 0f, 0f), -Vector3.up, 2.0f);
			bool rearTireRightIsOnFloor = Physics.Raycast(tireRaycastPosition + new Vector3(0.7f, 0f, 0f), -Vector3.up, 2.0f);

			// 앞바퀴
			tireRaycastPosition = _frontTireGroundingPoint.position + new Vector3(0, 0.5f, 0); 
			bool frontTireIsOnFloor = Physics.Raycast(tireRaycastPosition, -Vector3.up, 2.0f);
			bool frontTireLeftIsOnFloor = Physics.Raycast(tireRaycastPosition + new Vector3(-0.7f, 0f, 0f), -Vector3.up, 2.0f);
			bool frontTireRightIsOnFloor = Physics.Raycast(tireRaycastPosition + new Vector3(0.7f, 0f, 0f), -Vector3.up, 2.0f);

			// Checks run in order. Both centre rays missing gives Fall. Otherwise any left ray
			// missing gives LeftStagger, even if a right ray also misses. Then any right ray
			// missing gives RightStagger.
			if(rearTireIsOnFloor == false && frontTireIsOnFloor == false)
			{
				return OnFloorState.Fall;
			}
			else if(rearTireLeftIsOnFloor == false || frontTireLeftIsOnFloor == false)
			{
				return OnFloorState.LeftStagger;
			}
			else if(rearTireRightIsOnFloor == false || frontTireRightIsOnFloor == false)
			{
				return OnFloorState.RightStagger;
			}
			else
			{
				return OnFloorState.OnFloor; 
			}
		}
	}

	/// <summary>
	/// 용암트랙 바닥에서 용암이 솟았을 시 바닥에서 이펙트
	/// </summary>
	public void SetOnOffFallWarningEffect(OnFloorState state)
	{
		// OnFloor and Fall stop the warning. LeftStagger moves it to x -0.7 and plays it (with
		// children) only if it is not already playing. RightStagger moves it to x +0.7 and calls
		// Play on every call.
		switch(state)
		{
			case OnFloorState.OnFloor:
			case OnFloorState.Fall:
				_fallWarningEffect.Stop();
				break;
			
			case OnFloorState.LeftStagger:
				if(_fallWarningEffect.isPlaying == false)
				{
					_fallWarningEffect.transform.localPosition = new Vector3(-0.7f, 2.0f, 0.0f);
					_fallWarningEffect.Play(true);	// 자식들 포함
					break;
				}
				else break;
			
			case OnFloorState.RightStagger:
				
				_fallWarningEffect.transform.localPosition = new Vector3(0.7f, 2.0f, 0.0f);
				_fallWarningEffect.Play();

				break;
		}
	}
	
	
	void Update()
	{
		// During a fall, once the root drops below y -7.5 while ragdoll is on, both bike and rider
		// freeze and the lava effect plays at y -6 under the root. Turning ragdoll off clears
		// _isRagdoll, so this happens once per fall.
		if(PlayerController.GetSharedInstance().GetPlayerState() == PlayerController.PlayerState.Fall)
		{
			if(_root.position.y < -7.5f)	// 늪의 높이보다 빡세게 들어가 보이지만, 플레이어가 처박혀서 중간에 그만 둬질 수 있으니.
			{
				if(_isRagdoll)
				{
					SetOnOffBikeRagdoll(false);
					SetOnOffCharacterRagdoll(false);
					EffectManager.GetSharedInstance().PlayFallInLavaEffect(new Vector3(_root.position.x, -6, _root.position.z));
				}
			}
		}
	}
	
	/// <summary>
	/// Results of GetIsLavaTrackFloor, which are passed to SetOnOffFallWarningEffect.
	/// </summary>
	public enum OnFloorState
	{
		OnFloor,
		LeftStagger,
		RightStagger,
		Fall,
	}
}
