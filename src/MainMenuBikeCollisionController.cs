/*
 * Passes the direction of any DirectionNodeController trigger the main-menu bike enters to
 * MainMenuCharacterController; other triggers are ignored.
 */
using UnityEngine;

public class MainMenuBikeCollisionController : MonoBehaviour
{
	void OnTriggerEnter (Collider coll)
	{
		var directionNode = coll.GetComponent("DirectionNodeController") as DirectionNodeController;
		if (directionNode != null)
		{
			var direction = directionNode._directionType;
			MainMenuCharacterController.GetSharedInstance().SetDirection(direction);
		}
	}
}
