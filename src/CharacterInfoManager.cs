/*
 * Keeps player and run data across scenes in one lazily created object. It holds stats for the
 * chosen bike, per-stage result counters sized by the stage count, gadget flags sized by the
 * gadget enum and per-theme collection flags. GetIsCollecting maps a theme and a collection item
 * type numbered across all themes to a slot in that theme's list.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterInfoManager : MonoBehaviour 
{
	private static CharacterInfoManager _sharedInstance;
	
	public bool _isMainMenu = false;
	
	public int _selectedStageIndex;
	
	public int _missionIndex;
	
	public int _reviveCount = 0;
	
	/// <summary>
	/// The defaults take the first entry of each Constants table and are set when the component is
	/// added.
	/// </summary>
	public int _maxHealthPoint = Constants._playerMaxHp[0];
	
	public float _maxVelocity = Constants._playerMaxVelocity[0];
	
	public float _handling = Constants._playerHandle[0];
	
	public int[] _earnedCoins = new int[Constants._stageCount];
	
	public int[] _earnedBucks = new int[Constants._stageCount];
	
	public int[] _earnedDamage = new int[Constants._stageCount];
	
	public float[] _clearTime = new float[Constants._stageCount];
	
	public int[] _magnet = new int[Constants._stageCount];
	
	public int[] _trailler = new int[Constants._stageCount];
	
	public int[] _skyBoost = new int[Constants._stageCount];
	
	public int[] _shackles = new int[Constants._stageCount];
	
	public int[] _curse = new int[Constants._stageCount];
	
	public int[] _die = new int[Constants._stageCount];
	
	
	public bool[] _isGadgetUse = new bool[(int)GadgetManager.GadgetType.Max];
	
	public bool[] _isGadgetRunOut = new bool[(int)GadgetManager.GadgetType.Max];
	
	public bool[] _isCollectionComplete = new bool[(int)BackgroundManager.BackgroundTheme.Max];
	
	/// <summary>
	/// The outer index is the theme value and the inner index is the item's position within that
	/// theme, as GetIsCollecting reads it.
	/// </summary>
	public List< List<bool> > _collectionList = new List< List<bool> >();
	
	public static CharacterInfoManager GetSharedInstance()
	{
		// The first call creates the object, and DontDestroyOnLoad keeps it and its data through
		// scene loads; later calls return the same instance.
		if(_sharedInstance == null)
		{	
			GameObject obj = new GameObject("CharacterInfoManager");
			_sharedInstance = obj.AddComponent<CharacterInfoManager>();
			
			DontDestroyOnLoad(obj);
		}
		
		return _sharedInstance;
	}
	
	public bool GetIsCollecting(BackgroundManager.BackgroundTheme theme, CollectionItemController.CollectionItemType type)
	{
		int themeValue = (int)theme;
		int addingValue = 0;
		
		// Item types are numbered across all themes, so the counts of earlier themes are summed
		// and subtracted. Example: with counts 4 and 6 for themes 0 and 1, theme 2 gives
		// addingValue 10, and type 12 reads slot 2 of _collectionList[2].
		for(int i = 0; i < themeValue; ++i)
		{
			addingValue += Constants._collectionCount[i];
		}
		
		return _collectionList[themeValue][(int)type - addingValue];
	}
}
