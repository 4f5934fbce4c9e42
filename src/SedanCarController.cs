/*
 * Chooses a sedan's material once in Awake from the background theme, read from the game or
 * main-menu background controller. SnowStorm uses materials 2–3, other themes use 0–1, and the
 * gameplay tutorial always uses 0.
 */
using UnityEngine;

public class SedanCarController : MonoBehaviour {
	
	public Material[] _carMaterials;
	
	void Awake() {
		
		if (CharacterInfoManager.GetSharedInstance()._isMainMenu == false) {
			if (BackgroundManager.GetSharedInstance().GetBackgroundTheme() == BackgroundManager.BackgroundTheme.SnowStorm) {
				// Integer Random.Range excludes the max, so this picks index 2 or 3. At least four
				// materials must be assigned.
				renderer.sharedMaterial = _carMaterials[UnityEngine.Random.Range(2, 4)];
			}
			else {
				if (GameManager.GetSharedInstance()._isTutorial == true) {
					renderer.sharedMaterial = _carMaterials[0];
				}
				else {
					// Picks index 0 or 1.
					renderer.sharedMaterial = _carMaterials[UnityEngine.Random.Range(0, 2)];
				}
			}
		}
		else {
			if (MainMenuUIBackgroundController.GetSharedInstance().GetBackgroundTheme() == BackgroundManager.BackgroundTheme.SnowStorm) {
				renderer.sharedMaterial = _carMaterials[UnityEngine.Random.Range(2, 4)];
			}
			else {
				renderer.sharedMaterial = _carMaterials[UnityEngine.Random.Range(0, 2)];
			}
		}
	}
}
