/*
 * On start, moves the jumping board back in proportion to the player's max velocity and loads
 * pickups into the flame rings' item nodes.
 */
using UnityEngine;

public class GhostFlameRingController : MonoBehaviour 
{
	void Start()
	{
		// For example, a max velocity of 20 gives scale 20*2*0.6/8=3, which puts the board at z =
		// -2.5 - 12 = -14.5.
		float scale			= CharacterInfoManager.GetSharedInstance()._maxVelocity * 2.0f * 0.6f/ 8.0f;
		Transform tr		= transform.Find("Graveyard_JumpingBoard");
		tr.localPosition	= new Vector3(tr.localPosition.x, 0, -2.5f + -scale * 4.0f);
		
		Transform fl		= transform.Find("GhostFlameRingSecond");
		Transform tr_fl		= null;
		
		bool isMystery		= false;
		
		// If the optional second ring exists, it randomly gets a coin sack or a curse mystery box,
		// and the main ring gets the other kind. Without the second ring, the main ring gets a
		// coin sack.
		if(fl != null)
		{
			tr_fl			= Util.SearchHierarchyForNode(fl, "ItemNode");
			
			if(Random.value > 0.5f)
			{
				ObjectManager.GetSharedInstance().LoadSingleCoinSack(tr_fl, tr_fl.position);
				isMystery	= true;
			}
			else
			{
				ObjectManager.GetSharedInstance().LoadSingleMysteryBox(tr_fl, tr_fl.position, PlayerController.ItemType.Curse);				
			}
		}
		
		fl					= transform.Find("GhostFlameRing");
		tr_fl				= Util.SearchHierarchyForNode(fl, "ItemNode");

		if(!isMystery)
		{
			ObjectManager.GetSharedInstance().LoadSingleCoinSack(tr_fl, tr_fl.position);			
		}
		else
		{
			ObjectManager.GetSharedInstance().LoadSingleMysteryBox(tr_fl, tr_fl.position, PlayerController.ItemType.Curse);
		}
	}
	
	void Update()
	{
	}
}
