/*
 * Spawns rows of three ghost bombers 100 units ahead of the player at x = -3.3, 0 and 3.3. One
 * lane is left open with a coin sack; the others get pumpkins, or optionally one curse bomber. The
 * open lane alternates between the centre and another lane on each row. Update moves each ghost
 * child and destroys bombers whose ghost is 30 units behind the player.
 */
using UnityEngine;

public class GhostBomberManager : MonoBehaviour 
{
	private static GhostBomberManager 	_sharedInstance;
	
	private System.Collections.Generic.List<GameObject> _ghostBomberList = new System.Collections.Generic.List<GameObject>();
	
	/// <summary>
	/// Lane index: 0 is left, 1 is centre, 2 is right; the first row opens the centre.
	/// </summary>
	private int _lastOpenIndex			= 1;
	
	public static GhostBomberManager GetSharedInstance()
	{
		if(_sharedInstance == null)
		{
			GameObject go 	= new GameObject("GhostBomberManager");
			_sharedInstance = go.AddComponent<GhostBomberManager>();
		}
		
		return _sharedInstance;
	}
	
	public void LoadPumkinBomberLine(bool isCurseBottle)
	{
		int curse_bottle	= -1;
		if(isCurseBottle)
		{
			// If the chosen lane equals the open lane, the coin branch wins and this row gets no
			// curse bomber.
			curse_bottle	= Util.RandomCount(_lastOpenIndex, 0, 3);	
		}
	
		for(int i = 0; i < 3; i++)
		{
			if(i != _lastOpenIndex)
			{
				if(i == curse_bottle)
				{
					LoadCurseGhostBomber(i);
				}
				else
				{
					LoadPumkinGhostBomber(i);
				}
			}
			else
			{
				LoadCoinGhostBomber(i);
			}
		}
		
		// A centre opening is followed by a lane from Util.RandomCount, and any other opening by
		// the centre, so the centre opens at least every other row.
		if(_lastOpenIndex == 1)
		{
			_lastOpenIndex	= Util.RandomCount(1, 0, 3);
		}
		else
		{
			_lastOpenIndex	= 1;
		}
	}
	
	private void LoadCoinGhostBomber(int line)
	{
		GameObject go		= (GameObject)Instantiate(Resources.Load("Prefab/Object/GraveyardTheme/GhostBomber_CoinSack"));		
		go.transform.parent = transform;
		go.transform.position 	= new Vector3(-3.3f + 3.3f * line, 0, 100.0f + PlayerController.GetSharedInstance().transform.position.z);
		
		_ghostBomberList.Add(go);
	}
	
	private void LoadPumkinGhostBomber(int line)
	{
		GameObject go 		= (GameObject)Instantiate(Resources.Load("Prefab/Object/GraveyardTheme/GhostBomber_Pumkin"));		
		go.transform.parent = transform;
		go.transform.position 	= new Vector3(-3.3f + 3.3f * line, 0, 100.0f + PlayerController.GetSharedInstance().transform.position.z);
		
		_ghostBomberList.Add(go);
	}
	
	private void LoadCurseGhostBomber(int line)
	{
		GameObject go 			= (GameObject)Instantiate(Resources.Load("Prefab/Object/GraveyardTheme/GhostBomber_Curse"));		
		go.transform.parent 	= transform;
		go.transform.position	= new Vector3(-3.3f + 3.3f * line, 0, 100.0f + PlayerController.GetSharedInstance().transform.position.z);
		
		_ghostBomberList.Add(go);
	}
	
	public void SetTwist(float xValue, float yValue)
	{
		// Only the first bomber in the list is read, and the values go to its shared material.
		if(_ghostBomberList.Count > 0)
		{
			_ghostBomberList[0].transform.Find("Ghost/ANB_T7_Ghost").renderer.sharedMaterial.SetFloat("_QOffset", xValue);
			_ghostBomberList[0].transform.Find("Ghost/ANB_T7_Ghost").renderer.sharedMaterial.SetFloat("_yOffset", yValue);
		}
	}
	
	void Update() 
	{
		Vector3 play_position 	= PlayerController.GetSharedInstance().transform.position;
		
		// Walks the list backwards so removing an entry does not skip the next one.
		for(int i = _ghostBomberList.Count - 1; i >= 0; i--)
		{
			GameObject go 		= _ghostBomberList[i];
			
			Transform tr 		= go.transform.Find("Ghost");
			// Keeps the ghost halfway between its bomber and the player along Z.
			tr.localPosition 	= new Vector3(0, 1.5f, (go.transform.position.z - play_position.z) * 0.5f);
			
			if(tr.position.z < play_position.z -30)
			{
				_ghostBomberList.Remove(go);
				Destroy(go);
			}
		}		
	}
}
