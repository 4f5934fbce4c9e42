// Stand-in for the engine's Android bridge (AndroidJavaClass, AndroidJavaObject) and for the
// game's Android activity behind it: its store, ad network, leaderboard, analytics and sharing
// are not rebuilt. Settings: GAME_PACKAGE_NAME, GAME_BUNDLE_VERSION, GAME_NEWEST_VERSION and
// GAME_LANGUAGE (by default the machine's locale). Answers that the platform gives by callback
// reach the PlugInManager object as a message on the next frame.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	public class AndroidJavaClass
	{
		public AndroidJavaClass(string className)
		{
		}

		// The only static field read is UnityPlayer's currentActivity.
		public FieldType GetStatic<FieldType>(string fieldName)
		{
			return (FieldType)(object)new AndroidJavaObject();
		}
	}

	public class AndroidJavaObject
	{
		internal AndroidJavaObject()
		{
		}

		public void Call(string methodName, params object[] args)
		{
			Debug.Log("Android: " + methodName + "(" + string.Join(", ", args) + ")");
			AndroidPlatform.Run(methodName, args);
		}

		public ReturnType Call<ReturnType>(string methodName, params object[] args)
		{
			return (ReturnType)AndroidPlatform.Answer(methodName, args);
		}
	}

	/// <summary>The activity's side. Nothing in the game sets PurchasesSucceed; only a test may.</summary>
	public static class AndroidPlatform
	{
		public static bool PurchasesSucceed;

		private static readonly List<long> _scores = new List<long>();
		private static readonly List<string> _sold = new List<string>();
		private static bool _isConnected;

		internal static void Run(string method, object[] args)
		{
			switch(method)
			{
				case "CheckIsNewAvailableVersion":
					Send("CheckIsNewAvailableVersionCallback", Setting("GAME_NEWEST_VERSION", BundleVersion()));
					break;
				case "RequestProduct":
					if(PurchasesSucceed)
					{
						_sold.Add((string)args[0]);
						Send("RequestProductSuccessCallback", null);
					}
					else					Send("RequestProductFailedCallback", "PopupOpen");
					break;
				case "RestoreProducts":
					Send("RestoreProductsCallback", string.Join("/", _sold));
					break;
				case "PlayVungleAd":
					Send("VungleStartViewCallback", null);
					Send("VungleCompletedViewCallback", "true");
					break;
				case "ConnectGooglePlayServices":
					_isConnected = true;
					break;
				case "PostScore":
					_scores.Add(Convert.ToInt64(args[0]));
					Send("ReportScoreCallback", null);
					break;
				case "RequestScore":
					Send("RetrieveTab" + args[0] + "_ScoresCallback", Scores());
					break;
				case "AndroidFacebookPosting":
					Send("PostingCallback", "Posted");
					break;
				case "RequestLeaderboard":
				case "UnlockAchievement":
				case "FlurryLogEvent":
				case "FlurryLogSimpleEvent":
				case "OpenFacebookPage":
				case "RegistLocalNotification":
					break;
				default:
					throw new Exception("Android: no method " + method);
			}
		}

		internal static object Answer(string method, object[] args)
		{
			switch(method)
			{
				case "GetPackageName":						return Setting("GAME_PACKAGE_NAME", "com.example.bikerunner");
				case "GetIsNetworkAvailable":				return true;
				case "GetCurrentBundleVersion":				return BundleVersion();
				case "GetLanguageCode":						return LanguageCode();
				case "GetLocalizedPriceString":				return string.Empty;
				case "GetDefaultPriceString":				return args[0];
				case "GetIsConnectGooglePlayGameServices":	return _isConnected;
				default:									throw new Exception("Android: no method " + method);
			}
		}

		// RankingUIController reads: name, best score, my rank ("-" if none), then name, score, rank per row.
		private static string Scores()
		{
			if(_scores.Count == 0)		return string.Empty;
			List<long> sorted = new List<long>(_scores);
			sorted.Sort((a, b) => b.CompareTo(a));
			string result = "Player\n" + sorted[0] + "\n1";
			for(int i = 0; i < sorted.Count; i++)
				result += "\nPlayer\n" + sorted[i] + "\n" + (i + 1);
			return result;
		}

		private static void Send(string methodName, string arg)
		{
			Engine.NextFrame(() =>
			{
				GameObject receiver = GameObject.Find("PlugInManager");
				if(receiver == null)	return;
				if(arg == null)			receiver.SendMessage(methodName);
				else					receiver.SendMessage(methodName, arg);
			});
		}

		private static string BundleVersion()
		{
			return Setting("GAME_BUNDLE_VERSION", "1.0");
		}

		// "en", "ko", ... as the device reports it; Chinese as "zh-Hans" or "zh-Hant".
		private static string LanguageCode()
		{
			string name = Setting("GAME_LANGUAGE", CultureInfo.CurrentCulture.Name);
			if(name == string.Empty)	name = Setting("LANG", "en").Split('.')[0];
			name = name.Replace('_', '-');
			string language = name.Split('-')[0].ToLowerInvariant();
			if(language == "zh")
				return name.Contains("Hant") || name.Contains("TW") || name.Contains("HK") || name.Contains("MO") ? "zh-Hant" : "zh-Hans";
			return language.Length < 2 ? "en" : language;
		}

		private static string Setting(string name, string fallback)
		{
			string value = Environment.GetEnvironmentVariable(name);
			return string.IsNullOrEmpty(value) ? fallback : value;
		}
	}
}
