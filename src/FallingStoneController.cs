/*
 * After SetFalling, waits until the stone group is less than two seconds of max-speed travel ahead
 * of the player. It then releases eleven tunnel props with a sideways push.
 */
using UnityEngine;

public class FallingStoneController : MonoBehaviour 
{
	private bool				_isFalling;
	private Transform			_playerTransform;
	private float				_playerVelocity;
	
	private bool				_isTrigger;
	private bool				_isLeft;
	
	public void SetFalling(bool isLeft)
	{
		_playerTransform		= PlayerController.GetSharedInstance().transform;
		_playerVelocity			= CharacterInfoManager.GetSharedInstance()._maxVelocity;
		_isFalling				= true;
		_isLeft					= isLeft;
	}
	
	void Update()
	{
		if(_isFalling)
		{
			// For example, a max velocity of 20 triggers this when the stones are under 40 units
			// ahead.
			if(transform.position.z < _playerTransform.position.z + _playerVelocity * 2.0f)
			{
				if(!_isTrigger)
				{
					_isTrigger						= true;										
					
					// Children named ANB_T3_TunnelProp0 through ANB_T3_TunnelProp10 must exist and
					// have rigidbodies.
					for(int i = 0; i < 11; i++)
					{
						Transform t					= transform.Find("ANB_T3_TunnelProp" + i);
						t.rigidbody.isKinematic		= false;
						t.rigidbody.AddForce(_isLeft ? 20000 : -20000, 0, 0);
					}
					
					// The camera shakes only past z=4500.
					if(_playerTransform.position.z > 4500)
					{
						CameraController.GetSharedInstance().CameraShakeOn(new Vector3(0.08f, 0.08f, 0.08f), 1.0f);
					}
				}
			}
		}
	}
}
