/*
 * Drives a traffic car forward along z and, when it is set up to, makes it brake near the player
 * or slide into another lane. Update sets the rigidbody velocity until a collision marks the car
 * crashed. LateUpdate moves the car between lanes by writing its position and yaw directly. The
 * car destroys itself once the player is 30 units past it.
 */
using UnityEngine;

public class ChallengeRoadCarController : MonoBehaviour 
{
	Transform			_playerTransform;
	float				_velocity;
	
	bool				_isCrashed;
	
	bool				_isJumping;
	/// <summary>
	/// Seconds that a car hit by a jumping board keeps its forward speed; Update counts this down.
	/// </summary>
	float				_jumpingTime = 0.5f;
	
	bool				_isChangeLine;
	float				_triggerDistance;
	int					_currLine;
	int					_targetLine;
	float				_moveDuration;
	bool				_isMove;
	
	bool				_isBreak;
	bool				_isBreakingSignal;

	void Start () 
	{
		_playerTransform = PlayerController.GetSharedInstance().transform;
		
		_velocity = 14;
	}
	
	/// <summary>
	/// Lane indices map to x as -3.6 + 3.6 * index, so lanes 0, 1 and 2 sit at -3.6, 0 and 3.6. The
	/// turn signal on the side of the target lane starts here and stops when the move finishes in
	/// LateUpdate.
	/// </summary>
	public void SetChangeLine(int currLine, int targetLineIndex)
	{
		_currLine = currLine;
		_targetLine = targetLineIndex;
		_triggerDistance = 50;
		
		_isChangeLine = true;
		
		transform.Find((_currLine > _targetLine) ? "LeftTurnSignal" : "RightTurnSignal").particleSystem.Play();
	}
	
	public void SetBreak()
	{
		_isBreak = true;
	}

	void Update () 
	{
		if(!_isCrashed)
		{
			if(_isBreak)
			{
				// Braking starts once the player's z passes the car's z minus 30. It removes 25
				// units of speed per second, so the starting speed of 14 reaches zero in about
				// 0.56 s. The halo and stop animation change only on the first braking frame.
				if(_playerTransform.position.z > transform.position.z-30 && _velocity > 0)
				{
					_velocity -= 25*Time.deltaTime;
					
					if(!_isBreakingSignal)
					{
						_isBreakingSignal = true;
						transform.Find("Halo2").particleSystem.startSize = 4;
						transform.Find("Halo3").particleSystem.startSize = 4;
						
						animation.Play("Ambulance_stop");
					}
				}
			}
			
			if(PlayerController.GetSharedInstance().GetPlayerState() != PlayerController.PlayerState.Crashed)
			{
				rigidbody.velocity = new Vector3(0, 0, _velocity);
			}
			else
			{
				rigidbody.velocity = new Vector3(0, 0, 0);
			}
		}
		else if(_isJumping)
		{
			rigidbody.velocity = new Vector3(0, 0, _velocity);
			
			_jumpingTime -= Time.deltaTime;
			if(_jumpingTime < 0)
			{
				_isJumping = false;
			}
		}
		
		// remove
		if(_playerTransform.position.z > transform.position.z+30)
		{
			Destroy(gameObject);
		}
	}

	void LateUpdate () 
	{
		if(PlayerController.GetSharedInstance().GetPlayerState() != PlayerController.PlayerState.Crashed && 
			!_isCrashed && _isChangeLine)
		{
			if(!_isMove)
			{
				if(transform.position.z - _triggerDistance < _playerTransform.position.z)
				{
					_isMove = true;
				}
			}
			else
			{
				_moveDuration += Time.deltaTime;
				
				// The move uses one second of _moveDuration. Yaw follows a sine that peaks at 10
				// degrees at 0.5 s and returns to 0 at 1 s, and it is negative when the car moves
				// left.
				float posX = TweenManager.easeInOutQuad(-3.6f+3.6f * _currLine, -3.6f+3.6f * _targetLine, _moveDuration);
				transform.position = new Vector3(posX, transform.position.y, transform.position.z);
				
				float ease = Mathf.Sin(_moveDuration*180*Mathf.Deg2Rad) * 10;
				transform.rotation = Quaternion.Euler(0, (_currLine > _targetLine) ? -ease : ease, 0);

				if(_moveDuration > 1)
				{
					_isMove = false;
					_isChangeLine = false;
					
					transform.Find((_currLine > _targetLine) ? "LeftTurnSignal" : "RightTurnSignal").particleSystem.Stop();
				}
			}
		}
	}

	public void SetIsCrashed()
	{
		_isCrashed = true;
	}

	/// <summary>
	/// Each listed hit marks the car crashed and frees its rigidbody constraints, so Update and
	/// LateUpdate stop driving it. A SWAT hit also throws the car back and up, to a random side, at
	/// 1.5 times the SWAT car's speed.
	/// </summary>
	void OnCollisionEnter(Collision coll)
	{
		ObjectController objectCtrl = coll.gameObject.GetComponent<ObjectController>();
		if(objectCtrl != null)
		{
			ObjectManager.ObjectType objectType = objectCtrl.GetObjectType();
			switch(objectType)
			{
			case ObjectManager.ObjectType.ChallengeRoadSwat:
				_isCrashed = true;
				rigidbody.constraints = RigidbodyConstraints.None;
				
				float velocity = coll.rigidbody.velocity.magnitude;
				Vector3 force = new Vector3((Random.value > 0.5f) ? -0.2f : 0.5f, 0.5f, -1);
				force.Normalize();
				rigidbody.velocity = force * velocity * 1.5f;
				break;
			case ObjectManager.ObjectType.ChallengeRoadTrafficCar:
				_isCrashed = true;
				rigidbody.constraints = RigidbodyConstraints.None;
				break;
			case ObjectManager.ObjectType.ChallengeRoadCop:
				_isCrashed = true;
				rigidbody.constraints = RigidbodyConstraints.None;
				break;
			case ObjectManager.ObjectType.TrapJumpingBoard:
				_isJumping = true;
				_isCrashed = true;
				
				rigidbody.AddForceAtPosition(Vector3.up * 700000, coll.contacts[0].point); 
				rigidbody.constraints = RigidbodyConstraints.None;
				break;
			}
		}
	}
}
