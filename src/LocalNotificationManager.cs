using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

/// <summary>
/// This class is in charge of the Local Notification.
/// Local Notification is a notification that a game will fire at when calling RegistForLocalNotification.
/// </summary>
public class LocalNotificationManager : MonoBehaviour
{
	#region Sharedinstance
    private static LocalNotificationManager _sharedInstance = null;
	
	/// <summary>
	/// Return the unique instance of LocalNotificationManager
	/// </summary>
	public static LocalNotificationManager GetSharedInstance() {
		if(_sharedInstance == null) {
			GameObject go = new GameObject("LocalNotificationManager");
			_sharedInstance = go.AddComponent<LocalNotificationManager>();
			DontDestroyOnLoad(_sharedInstance.gameObject);
		}
		return _sharedInstance;
	}
	#endregion


    public void RegisterForLocalNotification() {
    }

    public void RegistNotification() {
        StartCoroutine(RegistNotificationCoroutine());
    }

    private IEnumerator RegistNotificationCoroutine () {
        TextAsset pushData = Resources.Load("PushScript/PushData") as TextAsset;
        string[] pushTexts = pushData.text.Split(null);

        for (int i = 0; i < pushTexts.Length; i++) {
            if (i % 8 == 0) {
                switch (pushTexts[i]) {
                    case "daily":
                        // daily
                        int dailyYear = DateTime.Today.AddHours(12).AddMinutes(12).AddDays(1).Year;
                        int dailyMonth = DateTime.Today.AddHours(12).AddMinutes(12).AddDays(1).Month;
                        int dailyDay = DateTime.Today.AddHours(12).AddMinutes(12).AddDays(1).Day;
                        int dailyHour = DateTime.Today.AddHours(12).AddMinutes(12).AddDays (1).Hour;
                        int dailyMinute = DateTime.Today.AddHours(12).AddMinutes(12).AddDays(1).Minute;
                        string key = string.Format("{0:D2}", dailyMonth) + "-" + string.Format("{0:D2}", dailyDay) + "-" + dailyYear.ToString().Substring(2);
#if UNITY_ANDROID
                        // 0 = daliy
                        PlugInManager.GetInstance().RegistAndroidLocalNotification("0", key, LocalizationManager.GetSharedInstance().GetScript("TITLE", true), LocalizationManager.GetSharedInstance().GetScript("PUSH_DAILY", false), dailyYear + "/" + dailyMonth + "/" + dailyDay + "/" + dailyHour + "/" + dailyMinute);
#endif
#if UNITY_IPHONE
                        NotificationServices.RegisterForLocalNotificationTypes(LocalNotificationType.Alert);
                        LocalNotification notificationDaily = new LocalNotification();
                        notificationDaily.fireDate = new DateTime(dailyYear, dailyMonth, dailyDay, dailyHour, dailyMinute, 0);
                        notificationDaily.alertBody = LocalizationManager.GetSharedInstance().GetScript("PUSH_DAILY", false); // if PUSH_DAILY has  %d it should be changed to %%d
                        PlugInManager.GetInstance().RegistLocalNotification(notificationDaily);
#endif

                        break;
                    case "date":
                        // date
                        int year = int.Parse (pushTexts[i + 2]);
                        int month = int.Parse(pushTexts[i + 3]);
                        int day = int.Parse(pushTexts[i + 4]);
                        int hour = int.Parse(pushTexts[i + 5]);
                        int minute = 0;
                        string messageTag = pushTexts[i + 7];
                        string message = LocalizationManager.GetSharedInstance().GetScript(messageTag, false);
                        message = message.Replace("%%", "%");
                        // 오늘과 노티일의 비교를 통한, 알림
                        DateTime todayDate = DateTime.Now;
                        DateTime notiDate = new DateTime(year, month, day, hour, 0, 0);
                        int valueComparer = DateTime.Compare(todayDate, notiDate);
                        // 0 은 같음, -1은 todayDate 가 이전 시간임. 
                        if (valueComparer < 0)
                        {
#if UNITY_ANDROID
                            PlugInManager.GetInstance().RegistAndroidLocalNotification((i / 8).ToString(), pushTexts[i + 1], LocalizationManager.GetSharedInstance().GetScript("TITLE", true), message, year + "/" + month + "/" + day + "/" + hour + "/" + minute);
#endif
#if UNITY_IPHONE
                            LocalNotification notificationSpecialDay = new LocalNotification();
                            notificationSpecialDay.fireDate = new DateTime(year, month, day, hour, minute, 0);
                            notificationSpecialDay.alertBody = message; // if PUSH_DAILY has  %d it should be changed to %%d
                            PlugInManager.GetInstance().RegistLocalNotification(notificationSpecialDay);
                            Debug.Log("Message:" + message + year + "-" + month + "-" + day + "-" + hour + "-" + minute);
#endif

                            yield return null;
                        }

                        break;
                }
            }
        }
    }

    public void RegistStarterPackNoti(DateTime fireDate) {
        TextAsset pushData = Resources.Load("PushScript/PushData") as TextAsset;
        string[] pushTexts = pushData.text.Split(null);

        for (int i = 0; i < pushTexts.Length; i++) {
            if (i % 8 == 0) {
                switch (pushTexts[i]) {
                    case "starterpack":
                        string messageTag = pushTexts[i + 7];

                        int year = fireDate.Year;
                        int month = fireDate.Month;
                        int day = fireDate.Day;
                        int hour = fireDate.Hour;
                        int minute = fireDate.Minute;
                        string notiKey = string.Format("{0:D2}", month) + "-" +string.Format("{0:D2}", day) + "-"+year.ToString().Substring(2);
#if UNITY_ANDROID
                        // 1 = starter pack
                        PlugInManager.GetInstance().RegistAndroidLocalNotification("1", notiKey, LocalizationManager.GetSharedInstance().GetScript("TITLE", true), LocalizationManager.GetSharedInstance().GetScript(messageTag, false), year + "/" + month + "/" + day + "/" + hour + "/" + minute);
#endif
#if UNITY_IPHONE
                        LocalNotification notificationStarterPack = new LocalNotification();
                        notificationStarterPack.fireDate = new DateTime(year, month, day, hour, minute, 0);
                        notificationStarterPack.alertBody = LocalizationManager.GetSharedInstance().GetScript(messageTag, false);
                        PlugInManager.GetInstance().RegistLocalNotification(notificationStarterPack);
#endif
                        break;
                }
            }
        }
    }
}
