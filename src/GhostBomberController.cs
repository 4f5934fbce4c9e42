/*
 * Each frame sets the child Ghost's local Z to half its distance to the player, minus 0.4 times
 * the player's velocity.
 */
using UnityEngine;

public class GhostBomberController : MonoBehaviour 
{
	private bool 	_isPumpkin;
	private bool	_isDrop;
	
	void Awake()
	{
	}
	
	void Update()
	{
		Vector3 play_position	= PlayerController.GetSharedInstance().transform.position;
		
		Transform tr			= transform.Find("Ghost");
		tr.localPosition		= new Vector3(0, 1.5f, (transform.position.z - play_position.z) * 0.5f - PlayerController.GetSharedInstance().GetVelocity() * 0.4f);
	}	
}
