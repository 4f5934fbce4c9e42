/*
 * Places one reward on a random spot of a police barricade and destroys the barricade once it is
 * 100 units behind the player.
 */
using UnityEngine;

public class CopBarricadeController : MonoBehaviour 
{
	public Transform[] 		_randomSpot;
	private Transform 		_playerTransform;
	
	void Start()
	{
		_playerTransform		= PlayerController.GetSharedInstance().transform;
	}
	
	public void SetRandomSpot(bool isCollection)
	{
		// The integer Range excludes its upper bound, so count is always a valid index; an empty
		// _randomSpot array makes the indexing below throw.
		int count				= UnityEngine.Random.Range(0, _randomSpot.Length);
		
		if(isCollection)
		{
			GameObject item						= CollectionItemController.LoadCollectionItem(BackgroundManager.GetSharedInstance().GetBackgroundTheme());
			item.transform.parent				= _randomSpot[count];
			item.transform.localPosition		= Vector3.zero;
		}
		else
		{
			// About 30% of the time a coin sack, otherwise a boost charger.
			if(UnityEngine.Random.value > 0.7f)
			{
				ObjectManager.GetSharedInstance().LoadSingleCoinSack(_randomSpot[count] ,_randomSpot[count].position);		
			}
			else
			{
				ObjectManager.GetSharedInstance().LoadSingleBoostCharger(_randomSpot[count] ,_randomSpot[count].position);		
			}
		}
	}
	
	void Update() 
	{
		if(transform.position.z < _playerTransform.position.z - 100.0f)
		{
			Destroy(gameObject);	
		}	
	}
}
