/*
 * Marks a point in the tutorial level that reacts once when the collider tagged "PlayerTag" enters
 * it. The trigger type, set on each instance, picks the action. Most types move
 * TutorialUIController to a matching phase. The cheer type calls the player's SetCheer(-1)
 * instead, and the end type also sends a Flurry event. Every handled case then turns off its own
 * collider.
 */
using UnityEngine;

public class TutorialEventTriggerController : MonoBehaviour {
	public enum TutorialEventTriggerType {
		WaitMoveLeftEventTrigger,
		AvoidObstablesEventTrigger,
		GetCoinEventTrigger,
		EnjoyJumpEventTrigger,
		AutoMoveCenterEventTrigger,
		AutoEvadeEventTrigger,
		WaitAvoidWheatFieldTruckEventTrigger,
		TutorialEndEventTrigger,
		CheerEventTrigger
	}

	/// <summary>
	/// Public, so each placed trigger is given its type in the inspector.
	/// </summary>
	public TutorialEventTriggerType _triggerType;

	void OnTriggerEnter(Collider coll) {
		// Other colliders entering the volume are ignored.
		if (coll.tag == "PlayerTag") {
			switch (_triggerType) {
			case TutorialEventTriggerType.WaitMoveLeftEventTrigger:
				TutorialUIController.GetSharedInstance().SetPhase(TutorialUIController.TutorialPhase.WaitLeftMoveInput);
				// Turning off the collider stops later entries from setting the phase again.
				collider.enabled = false;
				break;
			case TutorialEventTriggerType.AvoidObstablesEventTrigger:
				TutorialUIController.GetSharedInstance().SetPhase(TutorialUIController.TutorialPhase.WaitAvoidObstacle);
				collider.enabled = false;
				break;
			case TutorialEventTriggerType.GetCoinEventTrigger:
				TutorialUIController.GetSharedInstance().SetPhase(TutorialUIController.TutorialPhase.WaitGetCoin);
				collider.enabled = false;
				break;
			case TutorialEventTriggerType.EnjoyJumpEventTrigger:
				TutorialUIController.GetSharedInstance().SetPhase(TutorialUIController.TutorialPhase.WaitEnjoyJumpTime);
				collider.enabled = false;
				break;
			case TutorialEventTriggerType.AutoMoveCenterEventTrigger:
				TutorialUIController.GetSharedInstance().SetPhase(TutorialUIController.TutorialPhase.SetCenter);
				collider.enabled = false;
				break;
			case TutorialEventTriggerType.AutoEvadeEventTrigger:
				TutorialUIController.GetSharedInstance().SetPhase(TutorialUIController.TutorialPhase.AutoEvade);
				collider.enabled = false;
				break;
			case TutorialEventTriggerType.WaitAvoidWheatFieldTruckEventTrigger:
				TutorialUIController.GetSharedInstance().SetPhase(TutorialUIController.TutorialPhase.WaitAvoidWheatFieldTruck);
				collider.enabled = false;
				break;
			case TutorialEventTriggerType.CheerEventTrigger:
				// Leaves the tutorial phase unchanged.
				PlayerController.GetSharedInstance().SetCheer(-1);
				collider.enabled = false;
				break;
			case TutorialEventTriggerType.TutorialEndEventTrigger:
				TutorialUIController.GetSharedInstance().SetPhase(TutorialUIController.TutorialPhase.TutorialEnd);
				// Logs the tutorial's completion through PlugInManager at the same moment the end
				// phase is set.
				PlugInManager.GetInstance().FlurryLogEventSend("Tutorial", "Tutorial_AllComplete", "PlayTutorial");
				collider.enabled = false;
				break;
			default : 
				break;
			}
		}
	}
}
