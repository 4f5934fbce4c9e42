/*
 * Runs once in the first scene to prepare the app, then moves on to the next scene. Start sizes
 * the UI root, keeps the screen awake, and resets the rating counters when the installed version
 * has changed. It then brings up the managers and native services and picks a text-table index
 * from the device language. Loading that table is asynchronous, and its completion calls
 * LoadMainScene. That method starts a coroutine that waits one second and then loads either the
 * tutorial path or the main menu, depending on tutorial progress.
 */
using UnityEngine;
using System.Collections;

public class CISceneManager : MonoBehaviour {
	
	UITexture				_grbMarkTexture;
	
	void Start () 
	{
		GetComponent<UIRoot>().manualHeight			= LandScapeUIUtility.GetManualHeight();
		
		Screen.sleepTimeout				= SleepTimeout.NeverSleep;
		
		_grbMarkTexture					= transform.Find("GRBMarkTexture").GetComponent<UITexture>();
		LandScapeUIUtility.Set_IMAX_UIAlignment(_grbMarkTexture.gameObject, LandScapeUIUtility.AlignmentType.Alignment_Top);
		
		
		string 							lastPlayingAppVersion			= GameDataManager.GetLastPlayingVersion();
		// The comparison must happen before the current version is saved below; otherwise it would
		// always match, and the counters would never reset after an update.
		if(lastPlayingAppVersion != PlugInManager.GetInstance().GetBundleVersion())
		{
			//for rating
			GameDataManager.SetCurrentVersionPlayCount(0);
			GameDataManager.SetRatingCount(0);
		}
		
		DailyQuestManager.GetSharedInstance();
		
		GameDataManager.SetLastPlayVersion(PlugInManager.GetInstance().GetBundleVersion());
		
		PlugInManager.GetInstance().InitInAppPurchase();
		PlugInManager.GetInstance().InitVungle();
		PlugInManager.GetInstance().AuthenticateGameCenter();
		PlugInManager.GetInstance().StartDetectPlaybackStateChange();
		
		if(UnityEngine.Advertisements.Advertisement.isSupported){
			UnityEngine.Advertisements.Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID", false);
		}
		
		LocalNotificationManager.GetSharedInstance();
		
		
		string							deviceLanguageCode	= PlugInManager.GetInstance().GetDeviceLanguageCode();
		// Only the first two letters pick a language, so "en-US" maps to "en". Chinese keeps the
		// full code because script or region decides between the two Chinese tables, e.g.
		// "zh-Hant" stays whole and selects index 4.
		string							languageCode		= deviceLanguageCode.Substring(0, 2); 
		
		if(languageCode == "zh")	
			languageCode			= deviceLanguageCode;
		
		// This compares the full code to exactly "ko", unlike the switch below, so a code with a
		// region suffix leaves the mark hidden.
		if(PlugInManager.GetInstance().GetDeviceLanguageCode() == "ko")
		{
			_grbMarkTexture.enabled						= true;
		}
		
		
		switch(languageCode)
		{
				
			case "en"					:
				LocalizationManager.GetSharedInstance().LoadText (0, LoadMainScene);			break;
			case "ko"					:
				LocalizationManager.GetSharedInstance().LoadText (1, LoadMainScene);			break;
			case "ja"					:
				LocalizationManager.GetSharedInstance().LoadText (2, LoadMainScene);			break;
			case "zh-Hans"		:			case "zh_CN"		:
				LocalizationManager.GetSharedInstance().LoadText (3, LoadMainScene);			break;
			case "zh-Hant"		:			case "zh_TW"		:			case "zh_HK"		:			case "zh-HK"		:
				LocalizationManager.GetSharedInstance().LoadText (4, LoadMainScene);			break;
			case "ru"					:
				LocalizationManager.GetSharedInstance().LoadText (5, LoadMainScene);			break;
			case "de"					:
				LocalizationManager.GetSharedInstance().LoadText (6, LoadMainScene);			break;
			case "es"					:
				LocalizationManager.GetSharedInstance().LoadText (7, LoadMainScene);			break;
			case "fr"					:
				LocalizationManager.GetSharedInstance().LoadText (8, LoadMainScene);			break;
			case "it"					:
				LocalizationManager.GetSharedInstance().LoadText (9, LoadMainScene);			break;
			case "tr"					:
				LocalizationManager.GetSharedInstance().LoadText (10, LoadMainScene);			break;
			case "pt"					:
				LocalizationManager.GetSharedInstance().LoadText (11, LoadMainScene);			break;
			case "nl"					:
				LocalizationManager.GetSharedInstance().LoadText (12, LoadMainScene);			break;
			case "th"					:
				LocalizationManager.GetSharedInstance().LoadText (13, LoadMainScene);			break;
			case "ar"					:
				LocalizationManager.GetSharedInstance().LoadText (14, LoadMainScene);			break;
			case "vi"					:
				LocalizationManager.GetSharedInstance().LoadText (15, LoadMainScene);			break;
			case "id"					:
			case "in"					:
				LocalizationManager.GetSharedInstance().LoadText (16, LoadMainScene);			break;
			case "ms"					:
				LocalizationManager.GetSharedInstance().LoadText (17, LoadMainScene);			break;
			// Any unlisted language falls back to the same table as English.
			default						:
				
				LocalizationManager.GetSharedInstance().LoadText (0, LoadMainScene);			break;
				
		}
	}
	
	void LoadMainScene(object obj)
	{
		StartCoroutine(LoadMainSceneCoroutine());
	}
	
	IEnumerator	LoadMainSceneCoroutine()
	{
		// Players who have not cleared the tutorial skip the menu and go straight to the loading
		// scene with a preset bike index. Others first start the new-version check, whose result
		// arrives later through the plug-in callback, and then the menu loads.
		if(!GameDataManager.GetIsTutorialClear())
		{
			yield return 		new 			WaitForSeconds(1f);
			GameDataManager.SetSelectedBikeIndex(6);
			Application.LoadLevel("GameLoadingScene");
		}
		
		else
		{
			PlugInManager.GetInstance().CheckNewAvailableVersion();
			yield return 		new 			WaitForSeconds(1f);
			Application.LoadLevel("MainMenuScene");
			
		}
	}
}
