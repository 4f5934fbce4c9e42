/*
 * Lays out decorative background tiles end to end along z in front of the menu character and
 * recycles them as it rides past. AddObjectTile picks a random tile prefab for the theme and
 * places it at the running length. Update destroys tiles well behind the character and appends one
 * whenever the last tile falls behind it. Chasing-cop props add their materials to a shared list
 * that SetTwist writes to.
 */
using UnityEngine;
using System.Collections.Generic;

public class MainMenuObjectTileManager : MonoBehaviour
{
	// singleton
	private static MainMenuObjectTileManager _sharedInstance = null;
	
	/// <summary>
	/// Running z at which the next tile is placed; it grows by each tile's furthest child position.
	/// </summary>
	private float _length = 0;
	
	/// <summary>
	/// Counts volcano tiles placed so far; every third one (counts 2, 5, 8, ...) is the fixed Tile0
	/// and the rest are Tile1 to Tile3 chosen at random.
	/// </summary>
	private int _volcanoTunnelTileIndex = 0;
	
	private List<Transform> _tileTransformList = new List<Transform>();
	
	private List<Material> _sharedMaterialList = new List<Material>();
	
	/////////////////////////////////////////////////////////////
	
	// singleton function
	public static MainMenuObjectTileManager GetSharedInstance()
	{
		if(_sharedInstance == null)
		{
			GameObject sharedObject = new GameObject("MainMenuObjectMananger");
			_sharedInstance = sharedObject.AddComponent<MainMenuObjectTileManager>();
		}
		
		return _sharedInstance;
	}
	
	public void AddObjectTile(BackgroundManager.BackgroundTheme theme)
	{
		GameObject newPrefab = null;
		
		switch(theme)
		{
		case BackgroundManager.BackgroundTheme.WheatField:
			newPrefab = Instantiate(Resources.Load("Prefab/Background/MainMenuTile/WheatFieldTile/Tile" + Random.Range(0, 3))) as GameObject;
			break;
		case BackgroundManager.BackgroundTheme.JungleForest:
			newPrefab = Instantiate(Resources.Load("Prefab/Background/MainMenuTile/JungleForestTile/Tile" + Random.Range(0, 3))) as GameObject;
			break;
		case BackgroundManager.BackgroundTheme.VolcanoTunnel:
			if(_volcanoTunnelTileIndex % 3 == 2)
				newPrefab = Instantiate(Resources.Load("Prefab/Background/MainMenuTile/VolcanoTunnelTile/Tile0")) as GameObject;
			else
				newPrefab = Instantiate(Resources.Load("Prefab/Background/MainMenuTile/VolcanoTunnelTile/Tile" + Random.Range(1, 4))) as GameObject;
			
			++_volcanoTunnelTileIndex;
			break;
		case BackgroundManager.BackgroundTheme.ExpressRailway:
			newPrefab = Instantiate(Resources.Load("Prefab/Background/MainMenuTile/ExpressRailwayTile/Tile" + Random.Range(0, 3))) as GameObject;
			break;
		case BackgroundManager.BackgroundTheme.SnowStorm:
			newPrefab = Instantiate(Resources.Load("Prefab/Background/MainMenuTile/SnowStormTile/Tile" + Random.Range(0, 3))) as GameObject;
			break;
		case BackgroundManager.BackgroundTheme.HalloweenFestival:
			newPrefab = Instantiate(Resources.Load("Prefab/Background/MainMenuTile/HalloweenFestivalTile/Tile" + Random.Range(0, 3))) as GameObject;
			break;
		}
		
		// A theme with no case here leaves nothing placed, and _length does not change.
		if(newPrefab == null)
		{
			return;
		}
		
		newPrefab.transform.parent = transform;
		newPrefab.transform.localPosition = new Vector3(0, 0, _length);
		
		// A tile's length is taken from its child with the largest local z; with no child beyond 0
		// it adds nothing, so the next tile overlaps it.
		float max = 0;
		for(int i=0;i<newPrefab.transform.childCount;++i)
		{
            float temp = newPrefab.transform.GetChild(i).localPosition.z;
            if (temp > max)
				max = temp;
		}

        _length += max;
		
		_tileTransformList.Add(newPrefab.transform);
	}
	
	public void AddChallengeRoadChasingCop(bool isLeft)
	{
		GameObject newPrefab = Instantiate(Resources.Load("Prefab/Object/ChallengeRoadTheme/ChasingCop")) as GameObject;
		newPrefab.transform.parent = transform;
		
		ChallengeRoadCopController copController = newPrefab.GetComponent<ChallengeRoadCopController>();
		copController.SetChasingCop(isLeft);
		
		Renderer[] rendererList = newPrefab.GetComponentsInChildren<Renderer>();
		foreach(Renderer render in rendererList)
		{
			// Only the first material of each renderer is collected, and duplicates are skipped.
			if(_sharedMaterialList.Contains(render.sharedMaterial) == false)
				_sharedMaterialList.Add(render.sharedMaterial);
		}
	}
	
	public void SetTwist(float xValue, float yValue)
	{
		foreach(Material material in _sharedMaterialList)
		{
			material.SetFloat("_QOffset", xValue);
			material.SetFloat("_yOffset", yValue);
		}
	}
	
	public List<Material> GetSharedMaterialList()
	{
		// Returns the live list, so callers see later additions and their changes affect SetTwist.
		return _sharedMaterialList;
	}
	
	//////////////////////////////////////////////////////////////////////
	
	void Update()
	{
		float characterZPosition = MainMenuCharacterController.GetSharedInstance().transform.position.z;
			
		// Iterates backwards so RemoveAt does not shift the entries still to be visited.
		for(int i=_tileTransformList.Count-1;i>=0;--i)
		{
			Transform eachTileTransform = _tileTransformList[i];
			
			// A tile is dropped once the character is more than 250 units past its origin.
			if(characterZPosition > eachTileTransform.position.z + 250)
			{
				_tileTransformList.RemoveAt(i);
					
				Destroy(eachTileTransform.gameObject);
			}
		}
		
		// Tiles are only appended while at least one exists, so the first tile must come from an
		// outside AddObjectTile call.
		if(_tileTransformList.Count == 0)
			return;
		
		// One tile is appended per frame at most, once the newest tile's origin is behind the
		// character.
		if(_tileTransformList[_tileTransformList.Count-1].position.z < characterZPosition)
		{
			AddObjectTile(MainMenuUIBackgroundController.GetSharedInstance().GetBackgroundTheme());
		}
	}
}
