/*
 * Trigger that hurts the player bike on entry while the player is Normal. It passes -10 and a
 * vector from Util.GetVelocityVector3, built from (0, 1, 5) and half the player's speed, to
 * SetPlusMinusPlayerHp.
 */
using UnityEngine;

public class StingerCollisionController : MonoBehaviour
{
	private void OnTriggerEnter(Collider coll) 
	{
		if(coll.tag == "PlayerBikeTag" && PlayerController.GetSharedInstance().GetPlayerState() == PlayerController.PlayerState.Normal)
		{
			PlayerController.GetSharedInstance().SetPlusMinusPlayerHp(-10, 
			                                                          Util.GetVelocityVector3(new Vector3(0, 1, 5), 
			                                                          PlayerController.GetSharedInstance().GetVelocity() * 0.5f),
			                                                          false);
			
			// HP is read again after the damage, so a hit that drops it to zero or below skips
			// SetStrumble.
			if(PlayerController.GetSharedInstance().GetPlayerHp() > 0)
			{
				PlayerController.GetSharedInstance().SetStrumble();
			}//if
		}//if
	}//OnTriggerEnter
}//class
