/*
 * Runs a police car that trails the player on one side, either in the main menu or during play.
 * SetChasingCop places the car 150 units behind the player at x = ±13 and starts its effects.
 * While _isChasing holds, Update eases the car each frame toward a point ahead of the player.
 * Charge ends the chase with a random stop animation. A collision with a listed object type stops
 * the animation, hands the body to physics and ends the chase.
 */
using UnityEngine;

public class ChallengeRoadCopController : MonoBehaviour 
{
	Transform				_playerTransform;
	
	bool					_isLeft;
	public bool				_isChasing;
	/// <summary>
	/// Seconds until the main-menu chase picks a new random target offset.
	/// </summary>
	float					_distanceRefreshTime = 1;
	
	AudioSource				_carSkidAudio;
	ParticleSystem			_skidDust;
	
	/// <summary>
	/// Z offset ahead of the player that the car eases toward: 60 in the menu and 40 in play. In
	/// the menu, Update later re-rolls it to 53 to 58.
	/// </summary>
	float					_randPosZ;
	float					_randPosX;

	void Awake()
	{
		if(CharacterInfoManager.GetSharedInstance()._isMainMenu)
		{
			_playerTransform = MainMenuCharacterController.GetSharedInstance().transform;
			_randPosZ = 60;
		}
		else
		{
			_playerTransform = PlayerController.GetSharedInstance().transform;
			_randPosZ = 40;
		}

		_carSkidAudio = transform.Find("AudioAnchor").audio;
		_skidDust = Util.SearchHierarchyForNode(transform, "SkidDust").particleSystem;
	}

	public void SetChasingCop(bool isLeft)
	{
		_isChasing = true;
		
		_isLeft = isLeft;
		transform.position = new Vector3((isLeft) ? -13 : 13, 0, _playerTransform.position.z-150);

		if(CharacterInfoManager.GetSharedInstance()._isMainMenu)
		{
			if(_isLeft)
			{
				_skidDust.Play();
			}
			else
			{
				_skidDust.Stop();
				Util.SearchHierarchyForNode(transform, "CarDustLeft").particleSystem.Stop();
				Util.SearchHierarchyForNode(transform, "CarDustRight").particleSystem.Stop();
			}
		}
		else
		{
			audio.Play();
		}
	}

	public void Charge(bool isLeft)
	{
		// Only a car that is still kinematic can charge, so a car already knocked loose by a
		// collision ignores the call. Random.Range(1,4) picks stop animation 1, 2 or 3.
		if(rigidbody.isKinematic)
		{
			_isChasing = false;
			animation.Play((isLeft) ? "police_stop_left_"+Random.Range(1,4) : "police_stop_right_"+Random.Range(1,4));
			_carSkidAudio.Play();
			_skidDust.Play();
		}
	}

	void Update()
	{
		if(_isChasing)
		{
			if(CharacterInfoManager.GetSharedInstance()._isMainMenu) // WE DON'T USE TWEENING BECAUSE OF RANDOM VALUE
			{
				// A lerp factor of deltaTime*0.5 closes about 0.8% of the gap per frame at 60 fps,
				// which gives a slow drift. Here x aims at -9 or 3 plus a jitter of up to ±1.5.
				transform.position = new Vector3((_isLeft) ? Mathf.Lerp(transform.position.x, -9+_randPosX, Time.deltaTime*0.5f) : Mathf.Lerp(transform.position.x, 3+_randPosX, Time.deltaTime*0.5f), 
				                                 0.1f, 
				                                 Mathf.Lerp(transform.position.z, _playerTransform.position.z + _randPosZ, Time.deltaTime*0.5f)
				                                 );
				
				_distanceRefreshTime -= Time.deltaTime;
				if(_distanceRefreshTime < 0)
				{
					_randPosZ = 53+Random.value*5;
					_randPosX = -1.5f+Random.value*3;
					
					// The next re-roll comes after 0.5 to 1 second.
					_distanceRefreshTime = 0.5f+Random.value*0.5f;
				}
			}
			else
			{
				// In play, x stays pinned to the outer lane and only z follows the player, with a
				// lerp factor of deltaTime*3.
				transform.position = new Vector3((_isLeft) ? -13 : 13, 
				                                 0.1f, 
				                                 Mathf.Lerp(transform.position.z, _playerTransform.position.z + _randPosZ, Time.deltaTime*3)
				                                 );				
			}
		}
		
		// JUST REMOVE
		if(_playerTransform.position.z > transform.position.z + 200)
		{
			Destroy(gameObject);
		}
	}
	
	void OnCollisionEnter(Collision coll)
	{
		ObjectController objectCtrl = coll.gameObject.GetComponent<ObjectController>();
		if(objectCtrl != null)
		{
			ObjectManager.ObjectType objectType = objectCtrl.GetObjectType();
			switch(objectType)
			{
			case ObjectManager.ObjectType.ChallengeRoadSwat:
				animation.Stop();
				rigidbody.isKinematic = false;
				
				_isChasing = false;
				
				float velocity = coll.rigidbody.velocity.magnitude;
				Vector3 force = new Vector3((Random.value > 0.5f) ? -0.2f : 0.5f, 0.5f, -1);
				force.Normalize();
				rigidbody.velocity = force * velocity * 1.5f;
				break;
			case ObjectManager.ObjectType.ChallengeRoadTrafficCar:
				animation.Stop();
				rigidbody.isKinematic = false;
				
				_isChasing = false;
				break;
			case ObjectManager.ObjectType.TrapJumpingBoard:
			case ObjectManager.ObjectType.ChallengeRoadFakeJumpingBoard:
				animation.Stop();
				rigidbody.isKinematic = false;
				
				_isChasing = false;
				break;
			case ObjectManager.ObjectType.ChallengeRoadFallingTruck:
				animation.Stop();
				rigidbody.isKinematic = false;
				
				_isChasing = false;
				// The truck pushes the car sideways, away from the truck's x, with a force of
				// 10000, and the trailer controller is told to crash.
				rigidbody.AddForce((coll.transform.position.x > transform.position.x) ? -10000 : 10000, 0, 0);
				
				ChallengeRoadTraillerController.GetSharedInstance().SetCrash();
				break;
			}
		}
	}
}
