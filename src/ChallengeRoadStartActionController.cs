/*
 * Plays the challenge road opening. It finds six child cop cars, ChasingCop0 to ChasingCop5, and
 * waits two seconds. It then slides each car forward in a straight line by four times the maximum
 * velocity over three seconds and plays sound on cars 0, 2, 3 and 5. The object destroys itself
 * 3.5 seconds later, after the slides end.
 */
using UnityEngine;
using System.Collections;

public class ChallengeRoadStartActionController : MonoBehaviour 
{
	GameObject[] 		_chasingCopCar;

	float				_playerVelocity;

	void Start () 
	{
		_chasingCopCar = new GameObject[6];
		for(int i=0; i<6; i++)
		{
			_chasingCopCar[i] = transform.Find("ChasingCop"+i).gameObject;
		}

		_playerVelocity = CharacterInfoManager.GetSharedInstance()._maxVelocity;

		StartCoroutine(SetOnChasing());
	}
	
	IEnumerator SetOnChasing()
	{
		yield return new WaitForSeconds(2);

		for(int i=0; i<6; i++)
		{
			TweenManager.GetSharedInstance().PositionEase(_chasingCopCar[i], 
			                                              TweenManager.EaseType.Linear, 
			                                              new Vector3(_chasingCopCar[i].transform.position.x, 0, _chasingCopCar[i].transform.position.z + _playerVelocity * 4), 
			                                              3, 
			                                              false, false, 
			                                              null, null
			                                              );

			if(i == 0 || i == 2 || i == 3 || i == 5)
			{
				_chasingCopCar[i].audio.Play();
			}
		}
		
		Destroy(gameObject, 3.5f);
	}
}
