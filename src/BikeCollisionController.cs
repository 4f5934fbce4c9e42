/*
 * Turns bike collisions into gameplay results. OnCollisionEnter reads the ObjectController of
 * whatever the bike hits and prepares that object's physics for its object type, for example by
 * unfreezing it, detaching it or stopping its animation. It then hands a damage value, shake
 * strength, optional sound path and flying velocity to ProcessNormalCollision, or a damage value
 * and sound to ProcessHeavyCollision for trucks, trains and snowplows. Both process methods read
 * the PlayerController singleton. If the player is unbeatable they return at once; in Normal or
 * Jump state the player loses HP and gets a hit reaction plus camera shake; in Fever state the
 * obstacle is flung away and rush-time gold is awarded.
 */
using UnityEngine;
using System.Collections;

public class BikeCollisionController : MonoBehaviour
{
	/// <summary>
	/// Handles a light obstacle hit. isUnbeatable only reaches SetSpin on hits above 20 damage, and
	/// the GrimReaper case is the only caller that passes false.
	/// </summary>
	void ProcessNormalCollision(int damage, float cameraShakingSensitivity, Collision coll, string audioPath, Vector3 flyingVelocity, bool isUnbeatable = true)
	{
		// The early return also skips the sound at the end, so an unbeatable player's hits play no
		// sound and award no gold.
		if(PlayerController.GetSharedInstance().GetIsUnbeatable())
			return;
		
		PlayerController player = PlayerController.GetSharedInstance();
		
		if(player.GetPlayerState() == PlayerController.PlayerState.Normal || player.GetPlayerState() == PlayerController.PlayerState.Jump)
		{
			// Damage is applied before the HP check below, so a hit that takes HP to zero gets no
			// slide, stumble or spin reaction; the camera still shakes.
			player.SetPlusMinusPlayerHp(-damage, flyingVelocity, false);
			
			if(player.GetPlayerHp() > 0)
			{
				// The reaction follows the damage size: 5 (half-damaged fence) slides, 10 or 20
				// (fence, wheat, rock, car box) stumbles, and 30 and up spins.
				if(damage <= 5)
					player.SetSlideOnWaterHarard();
				else if(damage <= 20)
					player.SetStrumble();
				else
					player.SetSpin(isUnbeatable);
			}
			
			// The shake uses the same strength on all three axes for 0.3 seconds; callers pass 0.2
			// for light obstacles and 0.3 for the rest.
			CameraController.GetSharedInstance().CameraShakeOn(new Vector3(cameraShakingSensitivity, cameraShakingSensitivity, cameraShakingSensitivity), 0.3f);
		}
		else if(player.GetPlayerState() == PlayerController.PlayerState.Fever && !coll.rigidbody.isKinematic && coll.rigidbody.constraints != RigidbodyConstraints.FreezeAll)
		{
			Vector3 startPos;
			// Random.Range with int bounds excludes the maximum, so this picks left or right with
			// equal odds.
			if(Random.Range(0, 2) == 0)
				startPos = new Vector3(-0.5f, Random.value * -0.5f, 5.0f).normalized;
			else
				startPos = new Vector3(0.5f, Random.value * -0.5f, 5.0f).normalized;
			
			coll.rigidbody.velocity = startPos * 90.0f;
			
			// Damage 200 comes only from ChallengeRoadFallingTruck, which pays 500 gold and is not
			// deactivated.
			if(damage == 200)
				GameManager.GetSharedInstance().AddRushTimeGold(500);
			else
			{
				// Every other flung obstacle is deactivated one second after launch.
				StartCoroutine(DeactiveCoroutine(coll.gameObject));
				
				// These three themes pay 10 gold per flung obstacle; every other theme pays 20.
				if(BackgroundManager.GetSharedInstance().GetBackgroundTheme() == BackgroundManager.BackgroundTheme.WheatField ||
					BackgroundManager.GetSharedInstance().GetBackgroundTheme() == BackgroundManager.BackgroundTheme.JungleForest ||
					BackgroundManager.GetSharedInstance().GetBackgroundTheme() == BackgroundManager.BackgroundTheme.ExpressRailway)
				{
					GameManager.GetSharedInstance().AddRushTimeGold(10);
				}
				else
					GameManager.GetSharedInstance().AddRushTimeGold(20);
			}
		}
		
		// Callers pass a null audioPath for a silent hit. The sound plays at the obstacle's
		// position, not the bike's.
		if(audioPath != null)
			AudioManager.GetSharedInstance().PlaySimple3DSound(audioPath, coll.transform.position);
	}
	
	/// <summary>
	/// Handles hits on large vehicles. Unlike ProcessNormalCollision, it always spins a surviving
	/// player and builds its own flying velocity. In Fever it launches the body without checking
	/// its kinematic state or constraints.
	/// </summary>
	void ProcessHeavyCollision(int damage, Rigidbody rig, string audioPath)
	{
		PlayerController player = PlayerController.GetSharedInstance();
		
		if(player.GetIsUnbeatable())
			return;
		
		if(player.GetPlayerState() == PlayerController.PlayerState.Normal || player.GetPlayerState() == PlayerController.PlayerState.Jump)
		{
			// The base vector has negative z and y 2, and it goes to Util.GetVelocityVector3
			// together with half the player's current velocity.
			player.SetPlusMinusPlayerHp(-damage, Util.GetVelocityVector3(new Vector3(0.0f, 2.0f, -5.0f), player.GetVelocity() * 0.5f), false);
			
			if(player.GetPlayerHp() > 0)
				player.SetSpin(true);

			// Heavy hits always shake at 0.3, whatever the damage.
			CameraController.GetSharedInstance().CameraShakeOn(new Vector3(0.3f, 0.3f, 0.3f), 0.3f);
		}
		else if(player.GetPlayerState() == PlayerController.PlayerState.Fever)
		{
			// The vehicle is made dynamic and detached first, so the velocity set below acts on a
			// free body rather than a kinematic child of its former parent.
			rig.isKinematic = false;
			rig.transform.parent = null;
			
			Vector3 startPos;
			// This is the same coin flip as the light case, but with a wider sideways lean and a
			// fixed downward tilt. After normalizing and scaling, the speed is 90.
			if(Random.Range(0, 2) == 0)
				startPos = new Vector3(-1.0f, -0.3f, 3.0f).normalized;
			else
				startPos = new Vector3(1.0f, -0.3f, 3.0f).normalized;
			
			rig.rigidbody.velocity = startPos * 90.0f;

			// Heavy Fever hits pay a flat 10 gold in every theme and are not deactivated here;
			// where that happens, the boost branches in OnCollisionEnter start it.
			GameManager.GetSharedInstance().AddRushTimeGold(10);
		}
		
		if(audioPath != null)
			AudioManager.GetSharedInstance().PlaySimple3DSound(audioPath, rig.transform.position);
	}	
	
	/// <summary>
	/// Waits one second, then deactivates obj. The null test covers an object destroyed during the
	/// wait.
	/// </summary>
	IEnumerator DeactiveCoroutine(GameObject obj)
	{
		yield return new WaitForSeconds(1.0f);
		
		if(obj != null)
			obj.SetActive(false);
	}
	
	void OnCollisionEnter(Collision coll)
	{
		ObjectController objController = coll.gameObject.GetComponent<ObjectController>();
		if(objController != null)
		{
			ObjectManager.ObjectType objType = objController.GetObjectType();
			
			// In the tutorial, any contact with an ObjectController object while not boosting
			// reports a crash. This happens before the switch, so it includes types the switch
			// does not handle and hits while unbeatable.
			if(GameManager.GetSharedInstance()._isTutorial && !PlayerController.GetSharedInstance().GetIsBoost())
			{
				TutorialUIController.GetSharedInstance().SetCrash();	
			}
			
			switch(objType)
			{
				case ObjectManager.ObjectType.DamagedCar:
					// Damaged cars hurt less in WheatField (30) than in other themes (40).
					if(BackgroundManager.GetSharedInstance().GetBackgroundTheme() == BackgroundManager.BackgroundTheme.WheatField)
					{
						// Most cases pass the base vector (0, 1, 5) and 0.7 of the player's
						// velocity as the flying velocity. Cases that differ lower the factor to
						// 0.5 or 0.3, flip z to -5, or change y.
						ProcessNormalCollision(30, 0.3f, coll, "Sounds/Crash/SFX_Crash_Car_3D", 
							Util.GetVelocityVector3(new Vector3(0.0f, 1.0f, 5.0f), PlayerController.GetSharedInstance().GetVelocity() * 0.7f));
					}
					else
					{
						ProcessNormalCollision(40, 0.3f, coll, "Sounds/Crash/SFX_Crash_Car_3D", 
							Util.GetVelocityVector3(new Vector3(0.0f, 1.0f, 5.0f), PlayerController.GetSharedInstance().GetVelocity() * 0.7f));
					}
				break;
				
				case ObjectManager.ObjectType.TornadoDropObject:
					ProcessNormalCollision(30, 0.3f, coll, "Sounds/Crash/SFX_Crash_Car_3D", 
						Util.GetVelocityVector3(new Vector3(0.0f, 1.0f, 5.0f), PlayerController.GetSharedInstance().GetVelocity() * 0.7f));
				break;
				
				case ObjectManager.ObjectType.RustyDrum_Normal:
					ProcessNormalCollision(30, 0.3f, coll, "Sounds/Crash/SFX_Crash_Drum_3D", 
						Util.GetVelocityVector3(new Vector3(0.0f, 1.0f, 5.0f), PlayerController.GetSharedInstance().GetVelocity() * 0.7f));
				break;
				
				case ObjectManager.ObjectType.RustyDrum_Damaged:
					ProcessNormalCollision(30, 0.3f, coll, "Sounds/Crash/SFX_Crash_Drum_3D", 
						Util.GetVelocityVector3(new Vector3(0.0f, 1.0f, 5.0f), PlayerController.GetSharedInstance().GetVelocity() * 0.7f));
				break;
				
				case ObjectManager.ObjectType.WireFence:
					ProcessNormalCollision(10, 0.2f, coll, "Sounds/Crash/SFX_Crash_Fence_3D", 
						Util.GetVelocityVector3(new Vector3(0.0f, 1.0f, 5.0f), PlayerController.GetSharedInstance().GetVelocity() * 0.7f));
					
					// Only the two fence types have their interaction type cleared after a hit;
					// every other obstacle keeps its type.
					objController.SetNoneInteractionType();
				break;				
			
				case ObjectManager.ObjectType.HalfDamagedWireFence:
					ProcessNormalCollision(5, 0.2f, coll, "Sounds/Crash/SFX_Crash_Fence_3D", 
						Util.GetVelocityVector3(new Vector3(0.0f, 1.0f, 5.0f), PlayerController.GetSharedInstance().GetVelocity() * 0.7f));
					
					objController.SetNoneInteractionType();
				break;				
				case ObjectManager.ObjectType.CarBox:
					// Car boxes pass a null sound and hit silently; damage 20 still falls in the
					// stumble band.
					ProcessNormalCollision(20, 0.2f, coll, null, 
						Util.GetVelocityVector3(new Vector3(0.0f, 1.0f, 5.0f), PlayerController.GetSharedInstance().GetVelocity() * 0.7f));
				break;
				
				case ObjectManager.ObjectType.WheatGroup:
					ProcessNormalCollision(10, 0.2f, coll, null, 
						Util.GetVelocityVector3(new Vector3(0.0f, 1.0f, 5.0f), PlayerController.GetSharedInstance().GetVelocity() * 0.7f));
				break;
				
				case ObjectManager.ObjectType.CanyonRock:
					ProcessNormalCollision(10, 0.2f, coll, null, 
						Util.GetVelocityVector3(new Vector3(0.0f, 1.0f, 5.0f), PlayerController.GetSharedInstance().GetVelocity() * 0.7f));
				break;
				
				case ObjectManager.ObjectType.HiddenGroundTrap:
					// Wood traps and trees pass only 0.3 of the player's velocity instead of 0.7.
					ProcessNormalCollision(30, 0.3f, coll, "Sounds/Crash/SFX_Crash_Wood_3D", 
						Util.GetVelocityVector3(new Vector3(0.0f, 1.0f, 5.0f), PlayerController.GetSharedInstance().GetVelocity() * 0.3f));
				break;
				
				case ObjectManager.ObjectType.BigBrokenTree:
					// Removing the hinge joint frees the tree from its anchor, so physics can move
					// it and the Fever branch can launch it.
					Destroy(coll.gameObject.hingeJoint);
					
					// y 2 makes this tree the only ProcessNormalCollision case with a raised base
					// vector.
					ProcessNormalCollision(40, 0.3f, coll, "Sounds/Crash/SFX_Crash_Wood_3D", 
						Util.GetVelocityVector3(new Vector3(0.0f, 2.0f, 5.0f), PlayerController.GetSharedInstance().GetVelocity() * 0.3f));
				break;
				
				case ObjectManager.ObjectType.SwingTree:
					ProcessNormalCollision(30, 0.3f, coll, "Sounds/Crash/SFX_Crash_Wood_3D", 
						Util.GetVelocityVector3(new Vector3(0.0f, 1.0f, 5.0f), PlayerController.GetSharedInstance().GetVelocity() * 0.3f));
				break;
				
				case ObjectManager.ObjectType.JungleRollingStone:
					// Clearing the constraints lets the stone move freely and also passes the
					// FreezeAll test in the Fever branch.
					coll.rigidbody.constraints = RigidbodyConstraints.None;
					ProcessNormalCollision(30, 0.3f, coll, null, 
						Util.GetVelocityVector3(new Vector3(0.0f, 1.0f, 5.0f), PlayerController.GetSharedInstance().GetVelocity() * 0.7f));
				break;
				
				case ObjectManager.ObjectType.Bison:
					// The animation is stopped before the body is made dynamic, so physics rather
					// than the animation moves the object after the hit.
					coll.gameObject.animation.Stop();
					coll.rigidbody.isKinematic = false;
					ProcessNormalCollision(30, 0.3f, coll, null, 
						Util.GetVelocityVector3(new Vector3(0.0f, 1.0f, 5.0f), PlayerController.GetSharedInstance().GetVelocity() * 0.7f));
				break;
				
				case ObjectManager.ObjectType.StoneWeightTrap:
					coll.rigidbody.isKinematic = false;
					// Only the Rope child's renderer is turned off; the child itself stays in the
					// hierarchy.
					coll.transform.Find("Rope").renderer.enabled = false;
					ProcessNormalCollision(40, 0.3f, coll, null, 
						Util.GetVelocityVector3(new Vector3(0.0f, 1.0f, 5.0f), PlayerController.GetSharedInstance().GetVelocity() * 0.7f));
				break;
				
				case ObjectManager.ObjectType.MineCar:
					ProcessNormalCollision(40, 0.3f, coll, "Sounds/Crash/SFX_Crash_Wood_3D", 
						Util.GetVelocityVector3(new Vector3(0.0f, 1.0f, 5.0f), PlayerController.GetSharedInstance().GetVelocity() * 0.7f));
				break;
				
				case ObjectManager.ObjectType.WaterTank:
					ProcessNormalCollision(30, 0.3f, coll, "Sounds/Crash/SFX_Crash_Wood_3D", 
						Util.GetVelocityVector3(new Vector3(0.0f, 1.0f, 5.0f), PlayerController.GetSharedInstance().GetVelocity() * 0.7f));
				break;
				
				case ObjectManager.ObjectType.FallingStone:
					coll.rigidbody.constraints = RigidbodyConstraints.None;
					ProcessNormalCollision(30, 0.3f, coll, null, 
						Util.GetVelocityVector3(new Vector3(0.0f, 1.0f, 5.0f), PlayerController.GetSharedInstance().GetVelocity() * 0.5f));
				break;
				
				case ObjectManager.ObjectType.HorribleTree:
					coll.rigidbody.isKinematic = false;
					ProcessNormalCollision(40, 0.3f, coll, null, 
						Util.GetVelocityVector3(new Vector3(0.0f, 1.0f, 5.0f), PlayerController.GetSharedInstance().GetVelocity() * 0.7f));
				break;
				
				case ObjectManager.ObjectType.TombStoneTrap:
					coll.gameObject.renderer.enabled = false;
					coll.rigidbody.isKinematic = false;
					ProcessNormalCollision(10, 0.3f, coll, null, 
						Util.GetVelocityVector3(new Vector3(0.0f, 1.0f, 5.0f), PlayerController.GetSharedInstance().GetVelocity() * 0.7f));
				break;
				
				case ObjectManager.ObjectType.CatacombCasket:
					ProcessNormalCollision(40, 0.3f, coll, null, 
						Util.GetVelocityVector3(new Vector3(0.0f, 1.0f, 5.0f), PlayerController.GetSharedInstance().GetVelocity() * 0.7f));
				break;

				
				case ObjectManager.ObjectType.RunningMineCar:
					coll.rigidbody.isKinematic = false;
					// Moving carts deal 100 damage, which is always above the spin threshold, and
					// use a base vector with z -5 instead of 5.
					ProcessNormalCollision(100, 0.3f, coll, null, 
						Util.GetVelocityVector3(new Vector3(0.0f, 1.0f, -5.0f), PlayerController.GetSharedInstance().GetVelocity() * 0.5f));
				break;

				
				case ObjectManager.ObjectType.RunningExpressMineCar:
					coll.rigidbody.isKinematic = false;
					ProcessNormalCollision(100, 0.3f, coll, null, 
						Util.GetVelocityVector3(new Vector3(0.0f, 1.0f, -5.0f), PlayerController.GetSharedInstance().GetVelocity() * 0.5f));
				break;
				
				case ObjectManager.ObjectType.HalloweenWagon:
					// The evade node is a sibling under the wagon's parent, so its collider must
					// be disabled before the wagon is detached. Once the parent is cleared, the
					// node cannot be found this way.
					if(coll.transform.parent != null)
					{
						coll.transform.parent.Find("DangerousEvadeNode").collider.enabled = false;
					}
					
					coll.transform.parent = null;
					// Stopping the animation and making the body dynamic hands the wagon to
					// physics. The delayed Destroy removes it 5 seconds later whatever the player
					// state.
					coll.gameObject.animation.Stop();
					coll.rigidbody.isKinematic = false;
					ProcessNormalCollision(100, 0.3f, coll, null, 
						Util.GetVelocityVector3(new Vector3(0.0f, 1.0f, -5.0f), PlayerController.GetSharedInstance().GetVelocity() * 0.5f));
					
					Destroy(coll.gameObject, 5.0f);
				break;

				case ObjectManager.ObjectType.ExpressHalloweenWagon:
					if(coll.transform.parent != null)
					{
						coll.transform.parent.Find("DangerousEvadeNode").collider.enabled = false;
					}
					
					coll.transform.parent = null;
					coll.gameObject.animation.Stop();
					coll.rigidbody.isKinematic = false;
					ProcessNormalCollision(100, 0.3f, coll, null, 
						Util.GetVelocityVector3(new Vector3(0.0f, 1.0f, -5.0f), PlayerController.GetSharedInstance().GetVelocity() * 0.5f));
					
					Destroy(coll.gameObject, 5.0f);
				break;
				
				case ObjectManager.ObjectType.GrimReaper:
					// This is the only call that passes false as SetSpin's isUnbeatable argument.
					ProcessNormalCollision(50, 0.3f, coll, "Sounds/Crash/SFX_Crash_Car_3D", 
						Util.GetVelocityVector3(new Vector3(0.0f, 1.0f, 5.0f), PlayerController.GetSharedInstance().GetVelocity() * 0.7f), false);
					
					// The curse is checked after the hit, and only a player who is then in Normal
					// state and not unbeatable gets it. A hit taken in Jump state damages without
					// cursing.
					if(!PlayerController.GetSharedInstance().GetIsUnbeatable() && 
						PlayerController.GetSharedInstance().GetPlayerState() == PlayerController.PlayerState.Normal &&
						PlayerController.GetSharedInstance().GetPlayerState() != PlayerController.PlayerState.Crashed)
					{
						PlayerController.GetSharedInstance().GetCurse(3.0f);
					}
				break;

				case ObjectManager.ObjectType.RollingPumkin:
					ProcessNormalCollision(50, 0.3f, coll, null, 
						Util.GetVelocityVector3(new Vector3(0.0f, 1.0f, 5.0f), PlayerController.GetSharedInstance().GetVelocity() * 0.5f));
				break;
				

				case ObjectManager.ObjectType.ChallengeRoadSwat:
					coll.rigidbody.constraints = RigidbodyConstraints.None;
					// The crash flag goes to the SWATController on the parent, not on the collided
					// object.
					coll.transform.parent.GetComponent<SWATController>().SetCrashed();
					ProcessNormalCollision(100, 0.3f, coll, null, 
						Util.GetVelocityVector3(new Vector3(0.0f, 1.0f, -5.0f), PlayerController.GetSharedInstance().GetVelocity() * 0.5f));
				break;

				case ObjectManager.ObjectType.ChallengeRoadTrafficCar:
					// The car's controller is flagged as crashed before its constraints are
					// cleared and damage is processed.
					coll.gameObject.GetComponent<ChallengeRoadCarController>().SetIsCrashed();
					coll.rigidbody.constraints = RigidbodyConstraints.None;
					ProcessNormalCollision(40, 0.3f, coll, "Sounds/Crash/SFX_Crash_Car_3D", 
						Util.GetVelocityVector3(new Vector3(0.0f, 1.0f, 5.0f), PlayerController.GetSharedInstance().GetVelocity() * 0.7f));
				break;

				case ObjectManager.ObjectType.ChallengeRoadCop:
					coll.rigidbody.isKinematic = false;
					coll.gameObject.animation.Stop();
					ProcessNormalCollision(40, 0.3f, coll, "Sounds/Crash/SFX_Crash_Car_3D", 
						Util.GetVelocityVector3(new Vector3(0.0f, 1.0f, 5.0f), PlayerController.GetSharedInstance().GetVelocity() * 0.7f));
				break;

				case ObjectManager.ObjectType.ChallengeRoadHBeam:
					coll.rigidbody.isKinematic = false;
					ProcessNormalCollision(40, 0.3f, coll, "Sounds/Crash/SFX_Crash_Car_3D", 
						Util.GetVelocityVector3(new Vector3(0.0f, 1.0f, 5.0f), PlayerController.GetSharedInstance().GetVelocity() * 0.7f));
				break;
				
				case ObjectManager.ObjectType.ChallengeRoadFallingTruck:
					coll.rigidbody.constraints = RigidbodyConstraints.None;
					// Boosting also calls CrashByBoostPlayer, but damage is still processed;
					// ProcessNormalCollision decides from the player's state whether it hurts.
					if(PlayerController.GetSharedInstance().GetIsBoost())
					{
						coll.gameObject.GetComponent<ChallengeRoadTraillerController>().CrashByBoostPlayer();
					}
				
					// Damage 200 selects the 500-gold path in the Fever branch; this case's base
					// vector also points downward with y -1.
					ProcessNormalCollision(200, 0.3f, coll, "Sounds/Crash/SFX_Crash_Car_3D", 
						Util.GetVelocityVector3(new Vector3(0.0f, -1.0f, 5.0f), PlayerController.GetSharedInstance().GetVelocity() * 0.7f));
				break;

				
				
				case ObjectManager.ObjectType.WheatFieldTruck:
					// Boosting into the truck breaks up its whole group: every child of the parent
					// is detached, made dynamic and deactivated a second later.
					if(PlayerController.GetSharedInstance().GetIsBoost())
					{
						Transform trailler = coll.transform.parent;
						if(trailler != null)
						{
							// Children are walked from last to first because clearing an item's
							// parent removes it from the child list. With 3 children, going
							// forward from index 0 would detach child 0, and index 1 would then
							// point at the former child 2, skipping one.
							for(int i = trailler.childCount - 1; i >= 0; --i)
							{
								Transform item = trailler.GetChild(i);
								item.parent = null;
								item.rigidbody.isKinematic = false;
								StartCoroutine(DeactiveCoroutine(item.gameObject));
							}
						}
					}
				
					// Heavy damage is applied whether or not the group broke up;
					// ProcessHeavyCollision decides from the player's state what it does.
					ProcessHeavyCollision(50, coll.rigidbody, "Sounds/Crash/SFX_Crash_Car_3D");
				break;
				
				case ObjectManager.ObjectType.RailwayTrain:
				
					// The same break-up as the truck, applied to every child under the train's
					// parent.
					if(PlayerController.GetSharedInstance().GetIsBoost())
					{
						Transform totalTrain = coll.transform.parent;
						if(totalTrain != null)
						{
							for(int i = totalTrain.childCount - 1; i >= 0; --i)
							{
								Transform item = totalTrain.GetChild(i);
								item.parent = null;
								item.rigidbody.isKinematic = false;
								StartCoroutine(DeactiveCoroutine(item.gameObject));
							}
						}
					}
				
					ProcessHeavyCollision(50, coll.rigidbody, "Sounds/Crash/SFX_Crash_Car_3D");
				break;
				
				
				case ObjectManager.ObjectType.RailwayExpressTrain:
					if(PlayerController.GetSharedInstance().GetIsBoost())
					{
						Transform totalTrain = coll.transform.parent;
						if(totalTrain != null)
						{
							for(int i = totalTrain.childCount - 1; i >= 0; --i)
							{
								Transform item = totalTrain.GetChild(i);
								item.parent = null;
								item.rigidbody.isKinematic = false;
								StartCoroutine(DeactiveCoroutine(item.gameObject));
							}
						}
					}
				
					// The express train deals 100 damage instead of 50.
					ProcessHeavyCollision(100, coll.rigidbody, "Sounds/Crash/SFX_Crash_Car_3D");
				break;
				
				case ObjectManager.ObjectType.SnowplowCar:
					if(PlayerController.GetSharedInstance().GetIsBoost())
					{
						// Only the snowplow body itself is released and deactivated; its parent
						// and siblings are not touched.
						coll.rigidbody.isKinematic = false;
						StartCoroutine(DeactiveCoroutine(coll.gameObject.gameObject));
					}
					
					ProcessHeavyCollision(100, coll.rigidbody, "Sounds/Crash/SFX_Crash_Car_3D");
				break;

			}
		}
			
	}
}
