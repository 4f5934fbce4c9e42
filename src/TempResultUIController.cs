/*
 * Builds and fills a per-stage results screen. GetSharedInstance instantiates the ResultUIAnchor
 * prefab under the game UI's Panel on first use and attaches this component. Awake finds ten
 * labels under each stage anchor, plus the main button and the revive label, then hides the
 * object. SetOnTempResultUI later switches the game UI off, shows this screen and copies each
 * stage's stats from CharacterInfoManager into the labels. The main button loads MainLoadingScene
 * asynchronously.
 */
using UnityEngine;

public class TempResultUIController : MonoBehaviour
{
	static TempResultUIController _sharedInstance;
	UILabel _reviveLabel;
	UIButton _mainButton;

	UILabel[] _coinsLabel = new UILabel[7];
	UILabel[] _bucksLabel = new UILabel[7];
	UILabel[] _damageLabel = new UILabel[7];
	UILabel[] _clearTimeLabel = new UILabel[7];
	UILabel[] _magnetLabel = new UILabel[7];
	UILabel[] _traillerLabel = new UILabel[7];
	UILabel[] _skyBoostLabel = new UILabel[7];
	UILabel[] _shacklesLabel = new UILabel[7];
	UILabel[] _curseLabel = new UILabel[7];
	UILabel[] _dieLabel = new UILabel[7];
	
	
	/// <summary>
	/// Child anchor names indexed by stage; Awake pairs entry i with slot i of every label array,
	/// so this order decides which stage's stats appear under which anchor.
	/// </summary>
	string[] _anchorNameStr = {"WheatFarmAnchor", "JungleAnchor", "RailroadAnchor", "LavaAnchor", "SnowVilleAnchor", "GraveyardAnchor", "ChallengeRoadAnchor"};
	
	
	
	public static TempResultUIController GetSharedInstance()
	{
		if(_sharedInstance == null)
		{
            GameObject go = (GameObject)Object.Instantiate(Resources.Load("Prefab/UI/ResultUIAnchor"));
			
            // The local position, rotation and scale are reset next so the screen sits at the
            // Panel's origin at unit scale.
            go.transform.parent = GameUIController.GetSharedInstance().transform.Find("Panel");
			
			go.transform.localPosition = Vector3.zero;
			go.transform.localRotation = Quaternion.identity;
			go.transform.localScale = Vector3.one;

			// Awake deactivates the object, so the screen stays hidden until SetOnTempResultUI
			// shows it.
			_sharedInstance = go.AddComponent<TempResultUIController>();
		}
	
		return _sharedInstance;
	}
	
	
	
	void Awake()
	{
		for(int i = 0; i < Constants._stageCount; i++)
		{
			// Each lookup is a path such as "JungleAnchor/DieLabel"; if a child is missing, Find
			// returns null and the GetComponent call throws.
			_coinsLabel[i] = transform.Find(_anchorNameStr[i] + "/" + "EarnedCoinLabel").GetComponent<UILabel>();
			
			_bucksLabel[i] = transform.Find(_anchorNameStr[i] + "/" + "EarnedBucksLabel").GetComponent<UILabel>();
			
			_damageLabel[i] = transform.Find(_anchorNameStr[i] + "/" + "EarnedDamageLabel").GetComponent<UILabel>();
			
			_clearTimeLabel[i] = transform.Find(_anchorNameStr[i] + "/" + "ClearTimeLabel").GetComponent<UILabel>();
			
			_magnetLabel[i] = transform.Find(_anchorNameStr[i] + "/" + "EarnedIMagnetLabel").GetComponent<UILabel>();
			
			_traillerLabel[i] = transform.Find(_anchorNameStr[i] + "/" + "EarnedOptimusPrimeLabel").GetComponent<UILabel>();
			
			_skyBoostLabel[i] = transform.Find(_anchorNameStr[i] + "/" + "EarnedSkyBoostLabel").GetComponent<UILabel>();
			
			_shacklesLabel[i] = transform.Find(_anchorNameStr[i] + "/" + "EarnedShacklesLabel").GetComponent<UILabel>();
			
			_curseLabel[i] = transform.Find(_anchorNameStr[i] + "/" + "EarnedCurseLabel").GetComponent<UILabel>();
			
			_dieLabel[i] = transform.Find(_anchorNameStr[i] + "/" + "DieLabel").GetComponent<UILabel>();
		}
		
		
		_mainButton = transform.Find("MainButton").GetComponent<UIButton>();
		
		_reviveLabel = transform.Find("ReviveCountlLabel").GetComponent<UILabel>();
	
		UIEventListener.Get(_mainButton.gameObject).onClick += ProcessMainButton;
		
		gameObject.SetActive(false);
	}
	
	
	void ProcessMainButton(GameObject uiObject)
	{
		Application.LoadLevelAsync("MainLoadingScene");
		
		return;
	}
	
	public void SetOnTempResultUI()
	{
		// Turns the in-game UI off before showing this screen.
		GameUIController.GetSharedInstance().SetOnOffGameUI(false, false);
		
		this.gameObject.SetActive(true);
		
		for(int i = 0; i < Constants._stageCount; i++)
		{
			_coinsLabel[i].text = CharacterInfoManager.GetSharedInstance()._earnedCoins[i].ToString();
			_bucksLabel[i].text = CharacterInfoManager.GetSharedInstance()._earnedBucks[i].ToString();
			_damageLabel[i].text = CharacterInfoManager.GetSharedInstance()._earnedDamage[i].ToString();

			
			// The clear time is truncated to whole seconds, and here sec receives the minutes
			// while min keeps the leftover seconds: 125.7 becomes 125, so sec is 2 and min is 5,
			// which shows "2 m  5 s".
			int min = (int) CharacterInfoManager.GetSharedInstance()._clearTime[i];
			int sec = min / 60;
			min = min % 60;
			
			
			_clearTimeLabel[i].text = sec + " m  " + min + " s";
			
			_magnetLabel[i].text = CharacterInfoManager.GetSharedInstance()._magnet[i].ToString();;
			_traillerLabel[i].text = CharacterInfoManager.GetSharedInstance()._trailler[i].ToString();
			_skyBoostLabel[i].text =  CharacterInfoManager.GetSharedInstance()._skyBoost[i].ToString();
			_shacklesLabel[i].text =  CharacterInfoManager.GetSharedInstance()._shackles[i].ToString();
			_curseLabel[i].text =  CharacterInfoManager.GetSharedInstance()._curse[i].ToString();
			
			_dieLabel[i].text =  CharacterInfoManager.GetSharedInstance()._die[i].ToString();
			
			
			// The revive count is not per stage, so every pass writes the same value.
			_reviveLabel.text = CharacterInfoManager.GetSharedInstance()._reviveCount.ToString();
		
		}
	}
}
