/*
 * Fills a spot with the object type it is given. Boost chargers and coin sacks are loaded one unit
 * above the spot, and collection items for the theme are parented to it. Any other type is
 * ignored.
 */
using UnityEngine;


public class RandomSpotController : MonoBehaviour {
	
	public void SetRandomSpotType(BackgroundManager.BackgroundTheme theme, ObjectManager.ObjectType type) {
		switch(type) {
		case ObjectManager.ObjectType.BoostCharger: {
				ObjectManager.GetSharedInstance().LoadSingleBoostCharger(transform, transform.position + new Vector3(0f, 1f, 0f));
			}
			break;
		case ObjectManager.ObjectType.CoinSack: {
				ObjectManager.GetSharedInstance().LoadSingleCoinSack(transform, transform.position + new Vector3(0f, 1f, 0f));
			}
			break;
			
		case ObjectManager.ObjectType.CollectionItem: {
				GameObject newCollectionItem = CollectionItemController.LoadCollectionItem(theme);
				newCollectionItem.transform.parent = this.transform;
				// Zero local position puts the item exactly on the spot, with no one-unit lift.
				newCollectionItem.transform.localPosition = Vector3.zero;
			}
			break;
		}
	}
}
