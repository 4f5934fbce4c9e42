// Stand-in for the Unity Ads package (UnityEngine.Advertisements): there is no ad network; an ad
// is ready once Initialize ran, and each ad shown is watched to the end, reported on the next frame.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Failed,
		Skipped,
		Finished
	}

	public class ShowOptions
	{
		public bool pause;
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		private static bool _isInitialized;

		public static bool isSupported
		{
			get { return true; }
		}

		public static void Initialize(string appId, bool testMode)
		{
			Debug.Log("Ads: Initialize(" + appId + ", " + testMode + ")");
			_isInitialized = true;
		}

		public static bool IsReady()
		{
			return _isInitialized;
		}

		public static void Show(string zoneId, ShowOptions options)
		{
			Debug.Log("Ads: Show(" + zoneId + ")");
			Engine.NextFrame(() =>
			{
				if(options != null && options.resultCallback != null)	options.resultCallback(ShowResult.Finished);
			});
		}
	}
}
