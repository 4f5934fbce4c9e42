/*
 * Rewards a near miss with a train: when the player's bike enters the trigger during play, the
 * booster gauge gains 0.25 after a short delay. An analytics event is also logged, and the
 * tutorial advances if active.
 */
using UnityEngine;
using System.Collections;

public class TrainCollisionController : MonoBehaviour {
	bool _isEvade;
	// Use this for initialization
	void Start () {
	
	}
	
	void OnTriggerEnter(Collider coll) {
		if(coll.tag == "PlayerBikeTag" && !_isEvade && !CharacterInfoManager.GetSharedInstance()._isMainMenu
		   && PlayerController.GetSharedInstance().GetPlayerState() == PlayerController.PlayerState.OnPlay 
		   && !PlayerController.GetSharedInstance().GetIsUnbeatable()) {
			// _isEvade blocks repeat triggers until the coroutine ends, so one pass yields one
			// reward.
			_isEvade = true;
			StartCoroutine(EvadeCoroutine());
		}
	}
	
	IEnumerator EvadeCoroutine() {
		yield return new WaitForSeconds(0.2f);
		// The state is checked again after 0.2 s, so a player who crashed or became unbeatable
		// meanwhile gets nothing.
		if(!CharacterInfoManager.GetSharedInstance()._isMainMenu
		   && PlayerController.GetSharedInstance().GetPlayerState() == PlayerController.PlayerState.OnPlay
		   && !PlayerController.GetSharedInstance().GetIsUnbeatable()) {
			PlayerController.GetSharedInstance().AddBoosterGauge(0.25f);
			
			BackgroundManager.BackgroundTheme currentTheme = BackgroundManager.GetSharedInstance().GetBackgroundTheme();
			
			PlugInManager.GetInstance().FlurryLogEventSend("StagePlay", "Stage_" + ((int)currentTheme + 1) + "_" + currentTheme.ToString(), "StageDodgeBoost");
			
			if(GameManager.GetSharedInstance()._isTutorial) {
				TutorialUIController.GetSharedInstance().SetPhase(TutorialUIController.TutorialPhase.LastBoost);
			}
		}
		_isEvade = false;
	}
}
